using UnityEngine;

// 플레이어가 노리는 몬스터 머리 위에 떠 있는 락온 표시
public class EnemyLockOn : MonoBehaviour
{
	// 타겟이 없으면 Player가 화면 밖 좌표(-1000, -1000, -1000)를 넘겨 표시를 감춘다
	public void RefreshLocation(Vector3 position)
	{
		// Called every unpaused frame from Player.Update; it snaps to the position with no
		// smoothing.
		transform.position = position;
	}
}

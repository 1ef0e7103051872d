using UnityEngine;

// Y드론 요격 미사일 1인칭 뷰
public class MissileCamera : MonoBehaviour
{
    [HideInInspector]
    public GameObject followMissile;    // 추적 요격 미사일 객체
    public Camera cam;

    private bool isActivated;       // Y드론요격 미사일 카메라 상태
    const float viewportWidth = 0.3f;  // 미사일 카메라 뷰포트의 폭
    Rect hideViewport;
    Rect showViewport;

    // Use this for initialization
    void Start()
    {
        showViewport = new Rect(0, 0.25f, viewportWidth, 0.4f);
        hideViewport = new Rect(0, 0, 0, 0);
        cam.enabled = false;
        isActivated = false;
        followMissile = null;
    }

    // Y드론이 미사일을 발사했기 때문에 카메라를 조정해서 출력 시작
    public void MissileLaunched(GameObject missile)
    {
        // Cancels a pending delayed shutdown so a missile launched within one second of a hit is
        // not switched off by the earlier missile's timer.
        CancelInvoke("DelayedFollowCamOff");
        cam.enabled = true;
        isActivated = true;
        followMissile = missile;
        // Places the camera 3 units behind and 1 unit above the missile, along the missile's own
        // axes, so the view turns with it.
        transform.position = followMissile.transform.position - followMissile.transform.forward * 3f + followMissile.transform.up * 1f;
        transform.rotation = followMissile.transform.rotation;
        GetComponent<Camera>().rect = showViewport;
    }

    // 추적 대상 미사일이 타격대상을 명중했기 때문에 미사일 카메라 OFF
    public void MissileDestroyed(bool immediate)
    {
        // The immediate path hides the view with a zero-size viewport and leaves cam enabled.
        if (immediate)
        {
            isActivated = false;
            GetComponent<Camera>().rect = hideViewport;
        }
        else
        {
            // 타격대상을 명중한 경우 바로 끄지 않고,
            Invoke("DelayedFollowCamOff", 1f);
        }
    }

    void DelayedFollowCamOff()
    {
        cam.enabled = false;
        isActivated = false;
        GetComponent<Camera>().rect = hideViewport;
    }

    /// <summary>
    /// LateUpdate runs after the missile has moved in Update, so the camera uses the missile's
    /// final position for the frame.
    /// </summary>
    private void LateUpdate()
    {
        if (isActivated && followMissile != null)
        {
            transform.position = followMissile.transform.position - followMissile.transform.forward * 3f + followMissile.transform.up * 1f;
            transform.rotation = followMissile.transform.rotation;
        }
    }
}

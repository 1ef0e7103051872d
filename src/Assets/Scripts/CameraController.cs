/*
 * Keeps the camera at its scene-placed offset from the player, turning that offset and the view
 * about the vertical axis when swiped. ActivatePlayerFollowingCam must run first, because
 * LateUpdate does nothing until it has found the Player. SwipeCamera only raises the target angle,
 * and LateUpdate turns toward it at 360 degrees per second.
 */
using UnityEngine;

// 플레이어를 따라다니는 메인 카메라. 스와이프 버튼으로 플레이어 주위를 90도씩 돈다.
public class CameraController : MonoBehaviour
{
	private const float smoothTime = 0.3f;
	private const float swipeAngle = 90.0f;
	private const float swipeSpeed = 360.0f;

	private Camera cam;
	private Vector3 originPosition;
	private Quaternion originRotation;
	private Transform playerTransform;
	private Vector3 velocity = Vector3.zero;
	private float currentAngle;
	private float targetAngle;

	void Awake()
	{
		// 씬에 놓인 카메라의 위치가 플레이어로부터의 거리(오프셋)
		cam = GetComponent<Camera>();
		originPosition = transform.position;
		originRotation = transform.rotation;
	}

	public void ActivatePlayerFollowingCam()
	{
		ApplyCameraConfig();

		currentAngle = 0f;
		targetAngle = 0f;
		velocity = Vector3.zero;

		playerTransform = FindObjectOfType<Player>().transform;
		transform.rotation = originRotation;
		transform.position = playerTransform.position + originPosition;
	}

	public void SwipeCamera()
	{
		targetAngle += swipeAngle;
	}

	void ApplyCameraConfig()
	{
		if (cam == null)
		{
			return;
		}

		// 옵션의 카메라 모드: 2.5D(Orthographic) / 3D(Perspective)
		ConfigData config = DataManager.Instance.configData;
		cam.orthographic = config.isOrthographic;
		cam.orthographicSize = config.camOrthographicSize;
		cam.fieldOfView = config.camFieldOfView;
	}

	void LateUpdate()
	{
		if (playerTransform == null)
		{
			return;
		}

		bool isTurning = currentAngle != targetAngle;
		if (isTurning)
		{
			currentAngle = Mathf.MoveTowards(currentAngle, targetAngle, swipeSpeed * Time.deltaTime);
			// Once a turn ends at 360 or more, both angles drop by 360 so they stay small. For
			// example, four swipes end at 360, which becomes 0, the same view.
			if (currentAngle == targetAngle && targetAngle >= 360.0f)
			{
				currentAngle -= 360.0f;
				targetAngle -= 360.0f;
			}
		}

		Quaternion swipe = Quaternion.Euler(0f, currentAngle, 0f);
		transform.rotation = swipe * originRotation;

		Vector3 targetPosition = playerTransform.position + swipe * originPosition;
		if (isTurning)
		{
			// While turning, the camera jumps to the rotated spot each frame. The damping velocity
			// is reset so that SmoothDamp starts from rest once the turn is done.
			velocity = Vector3.zero;
			transform.position = targetPosition;
		}
		else
		{
			transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref velocity, smoothTime);
		}
	}
}

/*
 * Turns mouse movement into a clamped yaw and pitch offset: Update accumulates it, and LateUpdate
 * applies it as a tilt of rectMain and as a rotation of this transform away from its starting
 * pose.
 */
using UnityEngine;

public class MainCameraEffect : MonoBehaviour {
	public RectTransform rectMain;
	public float speed = 10.0f;
	public float maxX = 200.0f;
	public float maxY = 200.0f;

	Vector2 currentPos = Vector2.zero;
	Quaternion rotation;

	private Vector3 originalPosition;
	private Quaternion originalRotation;
	
	void Start() {
		originalPosition = transform.position;
		originalRotation = transform.rotation;
	}


	void Update()
	{
		// Horizontal input is negated, so with speed 10 a Mouse X of 1 over 0.1 s lowers
		// currentPos.x by 1 degree.
		currentPos.x += Input.GetAxis("Mouse X") * - speed * Time.deltaTime;
		currentPos.y += Input.GetAxis("Mouse Y") * speed * Time.deltaTime;
	}
	
	void LateUpdate () {
		currentPos.x = Mathf.Clamp(currentPos.x, -maxX, maxX);
		currentPos.y = Mathf.Clamp(currentPos.y, -maxY, maxY);
		
		rectMain.localRotation = Quaternion.Euler(new Vector3(-currentPos.y, -currentPos.x, rectMain.localRotation.z));
		

		// Restoring the pose captured in Start each frame makes the rotation absolute rather than
		// cumulative.
		transform.position = originalPosition;
		transform.rotation = originalRotation;
		transform.RotateAround(transform.position, Vector3.up, currentPos.x);
		transform.RotateAround(transform.position, transform.right, currentPos.y);
	}
	
	private Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles) {
		Vector3 tmp = point - pivot;
		tmp = Quaternion.Euler(angles) * tmp;
		point = tmp + pivot;
		
		return point;
	}
}

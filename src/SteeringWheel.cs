/*
 * Moves the wheel sideways at start to 30% of the camera's viewport width, at the wheel's depth,
 * while keeping its own height and depth.
 */
using UnityEngine;

public class SteeringWheel : MonoBehaviour {
	public Transform wheelTransform;

	// Use this for initialization
	void Start () {
		Vector3 worldPoint = camera.ViewportToWorldPoint(new Vector3(0.3f,0,wheelTransform.localPosition.z));
		wheelTransform.position = new Vector3(worldPoint.x,wheelTransform.position.y,wheelTransform.position.z);
	}
}

/*
 * Flies this object along WaypointCam's shared waypoints. Each frame it turns gradually toward the
 * current waypoint and moves forward along its own facing. Once it is within magnitudeMax of that
 * point, it moves on to the next one, wrapping back to index 0.
 */
using UnityEngine;

public class FlyCam : MonoBehaviour
{
	private int currentWaypoint;
	public float rotateSpeed = 1.0f;
	public float moveSpeed = 10.0f;
	public float magnitudeMax = 10f;
	// Update is called once per frame
	void Update()
	{
		if (WaypointCam.waypoints.Length > 0)
		{
			// This offset is in local space and is taken before this frame's turn and move, so the
			// distance check below uses the pre-move position.
			Vector3 relativePos = transform.InverseTransformPoint(WaypointCam.waypoints[currentWaypoint].position);
			var pos = WaypointCam.waypoints[currentWaypoint].position;
			var targetRot = Quaternion.LookRotation(pos - transform.position);
			transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, Time.deltaTime * rotateSpeed);
			var forward = transform.TransformDirection(Vector3.forward);
			transform.position += forward * moveSpeed * Time.deltaTime;
			float magnitude = relativePos.magnitude;
			if (magnitude < magnitudeMax)
			{
				currentWaypoint++;
				if (currentWaypoint >= WaypointCam.waypoints.Length) { currentWaypoint = 0; }
			}
		}
	}
}

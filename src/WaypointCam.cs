/*
 * Publishes this object's Transform and its children's as the static waypoints array that FlyCam
 * reads, and draws a sphere pair at each one while draw is set.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class WaypointCam : MonoBehaviour
{
	public static Transform[] waypoints;
	public Color WaypointsColor = new Color(1.0f, 0.0f, 0.0f, 1f);
	public bool draw = true;

	void Awake()
	{
		// The result includes this object's own Transform as its first entry, so the parent itself
		// is waypoint 0.
		waypoints = gameObject.GetComponentsInChildren<Transform>();
	}
	void OnDrawGizmos()
	{
		if (draw == true)
		{
			waypoints = gameObject.GetComponentsInChildren<Transform>();
			foreach (Transform waypoint in waypoints)
			{
				Gizmos.color = WaypointsColor;
				Gizmos.DrawSphere(waypoint.position, 1);
				
				Gizmos.color = WaypointsColor;
				Gizmos.DrawWireSphere(waypoint.position, 6f);
			}
		}
	}
}

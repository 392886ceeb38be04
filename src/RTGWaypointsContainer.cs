/*
 * Holds an ordered list of waypoints. In the editor it draws them as spheres joined by lines, and
 * it turns each waypoint to face the next one.
 */
using System.Collections.Generic;
using UnityEngine;

public class RTGWaypointsContainer : MonoBehaviour
{
	public List<Transform> waypoints = new List<Transform>();

	/// <summary>
	/// Places a temporary child at the origin's position and points it at the target. Its local y
	/// angle is then the target's heading relative to the origin, in degrees.
	/// </summary>
	float GetAngulo(Transform origem, Transform target )
	{
		GameObject g = new GameObject("Bulsola");
		g.transform.parent = origem;
		g.transform.localPosition = new Vector3(0, 0, 0);
		g.transform.LookAt(target);
		float angle = g.transform.localEulerAngles.y;
		Destroy(g);
		return angle;
	}

	void OnDrawGizmos()
	{
		for (int i = 0; i < waypoints.Count; i++)
		{
				// An empty entry is skipped, so the rest are still drawn.
				if (!waypoints[i]) continue;
				Gizmos.color = Color.green;
				Gizmos.DrawSphere(waypoints[i].transform.position, 1);
				Gizmos.DrawWireSphere(waypoints[i].transform.position, 5);
				if (i < waypoints.Count - 1)
				{
					if (waypoints[i] && waypoints[i+1] && waypoints.Count > 0 && i < waypoints.Count - 1)
					{
					Gizmos.DrawLine(waypoints[i].position, waypoints[i+1].position);
						// Gizmo drawing also rotates each waypoint toward the next. The last one
						// has no successor, so it copies the previous waypoint's rotation.
						waypoints[i].LookAt(waypoints[i+1]);
					}
				}
				else if(i == waypoints.Count - 1 && i > 0 && waypoints[i-1])
				{
					waypoints[i].rotation = waypoints[i-1].rotation;
				}
		}

	}

}

/*
 * An empty MonoBehaviour with no fields and no callbacks for Engine.
 */
using UnityEngine;

public class TrackPoint2 : MonoBehaviour
{
}

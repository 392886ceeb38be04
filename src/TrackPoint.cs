/*
 * CityScene.Car adds this empty component to each car prefab it builds.
 */
using UnityEngine;

public class TrackPoint : MonoBehaviour
{
}

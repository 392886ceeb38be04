// Stand-in for HealthManager, the shooting-stage package's base class of every health script.
using UnityEngine;

public class HealthManager : MonoBehaviour
{
    public bool dead;

    public virtual void TakeDamage(Vector3 location, Vector3 direction, float damage, Collider bodyPart, GameObject origin)
    {
    }

    public virtual void TakeDamage2(Vector3 location, Vector3 direction, float damage, Collider bodyPart, GameObject origin)
    {
    }
}

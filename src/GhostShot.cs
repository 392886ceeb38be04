using UnityEngine;

/// <summary>
/// One recorded frame of a ghost run. Position and rotation are kept in plain floats so
/// BinaryFormatter can write the list that Ghost saves.
/// </summary>
[System.Serializable]
public class GhostShot
{
    public float timeMark = 0.0f;

    private float posX, posY, posZ;
    private float rotX, rotY, rotZ, rotW;

    public Vector3 posMark
    {
        get
        {
            return new Vector3(posX, posY, posZ);
        }
        set
        {
            posX = value.x;
            posY = value.y;
            posZ = value.z;
        }
    }

    public Quaternion rotMark
    {
        get
        {
            return new Quaternion(rotX, rotY, rotZ, rotW);
        }
        set
        {
            rotX = value.x;
            rotY = value.y;
            rotZ = value.z;
            rotW = value.w;
        }
    }
}

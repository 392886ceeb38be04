// Stand-in for Track_Generator, the procedural race track package. CreateTrack lays out a straight
// track along +X under a root "RTG Track": the first piece "GRID-02" spans x -200..0 with its
// "StartGrid" at the origin, and each further piece adds 200 units. The int picks the length:
// 2 + kind pieces (at least 2). Every piece is tagged "Track" with "Meshes/Road", a road collider
// "Collider-Road" whose top is at y 0 and 30 wide, and fences "Collider-Fences" on both sides; each
// piece after the grid starts with a gate, a trigger tagged "Gate", and the last one ends in the goal
// line, a trigger tagged "G". The ground is tagged "Grass", its top 0.1 below the road. The two flags
// are taken as the package's callers pass them; this track always has its colliders.
using UnityEngine;

public class Track_Generator : MonoBehaviour
{
    public const float PieceLength = 200f;

    public void CreateTrack(bool generate, bool colliders, int kind)
    {
        int pieces = Mathf.RoundToInt(Mathf.Clamp(2 + kind, 2, 50));
        var root = new GameObject("RTG Track");

        var ground = new GameObject("Terrain") { tag = "Grass" };
        ground.transform.SetParent(root.transform);
        ground.transform.position = new Vector3(0f, -0.1f, 0f);
        Box(ground, new Vector3(0f, -0.5f, 0f), new Vector3(20000f, 1f, 20000f), false);

        for (int i = 0; i < pieces; i++)
        {
            var piece = new GameObject(i == 0 ? "GRID-02" : "STRAIGHT-" + i.ToString("00")) { tag = "Track" };
            piece.transform.SetParent(root.transform);
            piece.transform.position = new Vector3(-PieceLength / 2 + PieceLength * i, 0f, 0f);

            var meshes = Child(piece, "Meshes", Vector3.zero);
            Child(meshes, "Road", Vector3.zero).AddComponent<MeshRenderer>();
            Box(Child(piece, "Collider-Road", Vector3.zero), new Vector3(0f, -0.5f, 0f), new Vector3(PieceLength, 1f, 30f), false);
            Box(Child(piece, "Collider-Fences", new Vector3(0f, 0f, 16f)), new Vector3(0f, 1f, 0f), new Vector3(PieceLength, 2f, 1f), false);
            Box(Child(piece, "Collider-Fences", new Vector3(0f, 0f, -16f)), new Vector3(0f, 1f, 0f), new Vector3(PieceLength, 2f, 1f), false);

            if (i == 0)
            {
                Child(piece, "StartGrid", new Vector3(PieceLength / 2, 0f, 0f));
            }
            else
            {
                var gate = Child(piece, "Gate", new Vector3(-PieceLength / 2 + 10f, 0f, 0f));
                gate.tag = "Gate";
                Box(gate, new Vector3(0f, 3f, 0f), new Vector3(2f, 6f, 30f), true);
            }

            if (i == pieces - 1)
            {
                var goal = Child(piece, "Goal", new Vector3(PieceLength / 2 - 10f, 0f, 0f));
                goal.tag = "G";
                Box(goal, new Vector3(0f, 3f, 0f), new Vector3(2f, 6f, 30f), true);
            }
        }
    }

    static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        child.transform.localPosition = localPosition;
        return child;
    }

    static void Box(GameObject owner, Vector3 center, Vector3 size, bool trigger)
    {
        var box = owner.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = trigger;
    }
}

// Stand-in for the Unity engine: the UI, TextMeshPro, event system and navigation classes the
// scripts use, as plain records with no drawing and no navmesh baking.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class Button : MonoBehaviour
    {
        /// <summary>True once Select gave this button the focus.</summary>
        public bool selected { get; private set; }
        public void Select() => selected = true;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public Vector3 destination;
        public float speed;
        /// <summary>Whether the agent stands on a navmesh; the host may take it off.</summary>
        public bool isOnNavMesh = true;
    }

    public enum NavMeshCollectGeometry { RenderMeshes, PhysicsColliders }

    public class NavMeshSurface : MonoBehaviour
    {
        public int layerMask = -1;
        public NavMeshCollectGeometry useGeometry;
        public int defaultArea;
        /// <summary>True once BuildNavMesh was called; nothing is baked.</summary>
        public bool built { get; private set; }
        public void BuildNavMesh() => built = true;
    }
}

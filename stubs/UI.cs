// Stand-in for UnityEngine.Events (UnityEvent), UnityEngine.UI (Graphic, Image, RawImage,
// VertexHelper) and UnityEngine.EventSystems (the pointer and drag handlers). No renderer runs
// here: a Graphic fills its VertexHelper at the end of the frame in which it was enabled, and keeps
// it in populatedMesh for the host to read.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        public readonly List<Vector3> positions = new List<Vector3>();
        public readonly List<Vector2> uvs = new List<Vector2>();
        public readonly List<int> indices = new List<int>();

        public int currentVertCount => positions.Count;
        public void Clear() { positions.Clear(); uvs.Clear(); indices.Clear(); }
        /// <summary>
        /// The color is dropped here, while Unity's VertexHelper stores it with each vertex.
        /// </summary>
        public void AddVert(Vector3 position, Color color, Vector2 uv0) { positions.Add(position); uvs.Add(uv0); }
        public void AddTriangle(int idx0, int idx1, int idx2) => indices.AddRange(new[] { idx0, idx1, idx2 });
    }

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>Stand-in only: the mesh of the last rebuild.</summary>
        public VertexHelper populatedMesh { get; private set; }

        /// <summary>
        /// Only enabling queues a rebuild here; in Unity, setting the color or changing the rect
        /// also marks the mesh dirty.
        /// </summary>
        protected virtual void OnEnable() => Engine.dirtyGraphics.Add(this);

        internal void Rebuild()
        {
            var vh = new VertexHelper();
            OnPopulateMesh(vh);
            populatedMesh = vh;
        }

        /// <summary>
        /// Fills nothing here, while Unity's Graphic adds a quad covering the rect.
        /// </summary>
        protected virtual void OnPopulateMesh(VertexHelper vh) { }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler { void OnDrop(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
}

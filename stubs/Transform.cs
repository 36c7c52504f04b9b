// Stand-in for UnityEngine's Transform, RectTransform and RectTransformUtility: the hierarchy and
// the rect geometry of an overlay canvas, where a screen point is a world point (x right, y up,
// origin at the bottom left). Rotation is kept but not applied to the geometry.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => _parent; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Only a direct child with exactly that name matches here; Unity's Find also takes a
        /// slash-separated path to a deeper descendant.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);

        /// <summary>
        /// The world position only adds up the local positions along the parent chain, while Unity
        /// also applies each parent's rotation and scale.
        /// </summary>
        public virtual Vector3 position
        {
            get => (_parent == null ? Vector3.zero : _parent.position) + localPosition;
            set => localPosition = value - (_parent == null ? Vector3.zero : _parent.position);
        }

        /// <summary>
        /// The world rotation is just the local one here, whatever the parents' rotations, unlike
        /// Unity.
        /// </summary>
        public Quaternion rotation { get => localRotation; set => localRotation = value; }

        internal Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        /// <summary>
        /// Only the world position is kept when worldPositionStays is true, while Unity also keeps
        /// the world rotation and scale.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            bool wasActive = gameObject.activeInHierarchy;
            _parent?.children.Remove(this);
            _parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) position = world;
            if (wasActive != gameObject.activeInHierarchy) Engine.Refresh(gameObject);
        }

        public void SetAsLastSibling()
        {
            if (_parent == null) return;
            _parent.children.Remove(this);
            _parent.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchoredPosition;

        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set
            {
                Vector2 change = value - offsetMin;
                sizeDelta -= change;
                anchoredPosition += Vector2.Scale(change, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set
            {
                Vector2 change = value - offsetMax;
                sizeDelta += change;
                anchoredPosition += Vector2.Scale(change, pivot);
            }
        }

        // The anchors' corners in screen space, from the parent's rect, which is read once; a rect
        // with no rect parent (the canvas) spans the screen.
        (Vector2 min, Vector2 max) Anchors
        {
            get
            {
                Rect parent = _parent is RectTransform p ? p.WorldRect : new Rect(0, 0, Screen.width, Screen.height);
                return (parent.min + Vector2.Scale(parent.size, anchorMin), parent.min + Vector2.Scale(parent.size, anchorMax));
            }
        }

        internal Rect WorldRect
        {
            get
            {
                var anchors = Anchors;
                Vector2 min = anchors.min + offsetMin, max = anchors.max + offsetMax;
                return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
            }
        }

        // Where the anchored position is measured from.
        Vector2 Reference
        {
            get
            {
                var anchors = Anchors;
                return anchors.min + Vector2.Scale(anchors.max - anchors.min, pivot);
            }
        }

        // The pivot's place on the screen.
        public override Vector3 position
        {
            get
            {
                Vector2 reference = Reference;
                return new Vector3(reference.x + anchoredPosition.x, reference.y + anchoredPosition.y, localPosition.z);
            }
            set
            {
                Vector2 reference = Reference;
                anchoredPosition = new Vector2(value.x - reference.x, value.y - reference.y);
                localPosition.z = value.z;
            }
        }

        public Rect rect
        {
            get
            {
                Rect world = WorldRect;
                return new Rect(-pivot.x * world.width, -pivot.y * world.height, world.width, world.height);
            }
        }

        // Bottom left, top left, top right, bottom right; scaled about the pivot.
        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            Vector3 p = position, s = lossyScale;
            corners[0] = new Vector3(p.x + r.xMin * s.x, p.y + r.yMin * s.y, p.z);
            corners[1] = new Vector3(p.x + r.xMin * s.x, p.y + r.yMax * s.y, p.z);
            corners[2] = new Vector3(p.x + r.xMax * s.x, p.y + r.yMax * s.y, p.z);
            corners[3] = new Vector3(p.x + r.xMax * s.x, p.y + r.yMin * s.y, p.z);
        }
    }

    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) =>
            RectangleContainsScreenPoint(rect, screenPoint, null);

        /// <summary>
        /// cam is ignored here, as if it were null, while Unity projects the point through the
        /// camera when one is given.
        /// </summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            var corners = new Vector3[4];
            rect.GetWorldCorners(corners);
            return screenPoint.x >= Mathf.Min(corners[0].x, corners[2].x) && screenPoint.x <= Mathf.Max(corners[0].x, corners[2].x)
                && screenPoint.y >= Mathf.Min(corners[0].y, corners[2].y) && screenPoint.y <= Mathf.Max(corners[0].y, corners[2].y);
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => new Vector2(worldPoint.x, worldPoint.y);
    }
}

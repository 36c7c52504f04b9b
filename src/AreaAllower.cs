using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Ensures that the assigned RectTransform can receive raytrace events.
/// If attached to an object, input blocker will automatically be created and handled under the hood.
/// Only one can be created at a time. DisableCurrentAreaAllower() to disable.
/// </summary>
public class AreaAllower : MonoBehaviour
{
    [SerializeField]
    private RectTransform allowedRect;

    private GameObject blockerGO;

    /// <summary>
    /// This tracks the single active allower. Enabling another one hides this one's blocker first.
    /// </summary>
    private static AreaAllower currentAreaAllower;
    public static void DisableCurrentAreaAllower()
    {
        // An allower must have been enabled at least once. The field stays set after that allower
        // is disabled.
        currentAreaAllower.CreateOrEnableBlocker(false);
    }

    void Start()
    {

    }

    void OnEnable()
    {
        // This falls back to the object's own rect, so the cast needs a RectTransform here.
        if (allowedRect == null)
            allowedRect = (RectTransform)transform;

        CreateOrEnableBlocker(true);
    }

    void OnDisable()
    {
        CreateOrEnableBlocker(false);
    }

    public void CreateOrEnableBlocker(bool enable)
    {
        if (enable)
        {
            // disable any active area allowers
            if (currentAreaAllower != null)
            {
                // This only hides the previous blocker. The previous component itself stays
                // enabled.
                currentAreaAllower.CreateOrEnableBlocker(false);
            }
            currentAreaAllower = this;
        }
        // Create blocker if not existing
        if (blockerGO == null)
        {
            // The blocker is parented to the nearest Canvas above this object, so one must exist.
            var canvas = base.GetComponentInParent<Canvas>();
            blockerGO = new GameObject("InputBlocker(OutsideAllowed)", new System.Type[] {
            typeof(RectTransform),typeof(CanvasRenderer),typeof(Image),typeof(BlockOutsideRect) });
            blockerGO.transform.SetParent(canvas.transform, false);
            // As the last sibling, the blocker draws and raycasts above the canvas's other
            // children.
            blockerGO.transform.SetAsLastSibling();
            RectTransform blockerRT = (RectTransform)blockerGO.transform;
            // Anchors from 0 to 1 with zero offsets stretch the blocker over the whole canvas.
            blockerRT.anchorMin = Vector2.zero; blockerRT.anchorMax = Vector2.one;
            blockerRT.offsetMin = Vector2.zero; blockerRT.offsetMax = Vector2.zero;
            var img = blockerGO.GetComponent<Image>();
            img.color = new Color(0, 0, 0, 0);   // invisible but raycastable
            img.raycastTarget = true;

            blockerGO.GetComponent<BlockOutsideRect>().Init(allowedRect);
        }

        // On a disable call with no blocker yet, a blocker is still built and then hidden.
        blockerGO.SetActive(enable);
        // re-enabling does not move the blocker to the top, so do it explicitly
        if (enable)
            blockerGO.transform.SetAsLastSibling();
    }

    // ---------------------------------------------------------------------
    // Inner raycast-filter component used on the blocker
    // ---------------------------------------------------------------------
    class BlockOutsideRect : MonoBehaviour, ICanvasRaycastFilter
    {
        private RectTransform allowed;

        public void Init(RectTransform allowedRect)
        {
            allowed = allowedRect;
        }

        /// <summary>
        /// Returning true lets the blocker take the hit and stops input. Returning false lets the
        /// ray pass through.
        /// </summary>
        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            // With no allowed rect, the blocker takes every hit.
            if (allowed == null) return true;

            // inverse of the default check: if inside the allowed rect → block
            return !RectTransformUtility.RectangleContainsScreenPoint(allowed, sp, eventCamera);
        }
    }
}

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The draggable CV. While dragged it is no raycast target, so the desk under the pointer gets the
/// drop. A desk that takes the drop starts UIController.AnimateOut, which turns canBeMoved off and
/// puts the CV back itself; a drop that nothing takes sends the CV back at once.
/// </summary>
public class Drag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public bool canBeMoved = true;
    public Vector3 startPosition;
    public Image thisImage;

    private void Awake()
    {
        // Awake runs when the CV is first shown, before it slides in, so this is where it rests.
        startPosition = transform.position;
        thisImage = GetComponent<Image>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!canBeMoved) return;
        thisImage.raycastTarget = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!canBeMoved) return;
        transform.position = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!canBeMoved) return;
        transform.position = startPosition;
        thisImage.raycastTarget = true;
    }
}

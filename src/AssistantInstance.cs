/*
 * Manages one assistant desk slot's UI. A drop on the slot is forwarded to the UIController as a
 * CV drop for this slot's desk position. Right-clicking the slot toggles a child "FireButton",
 * which is only shown when the current portrait has a mouth. A left click anywhere outside the
 * visible button hides it. Pressing the button asks the game's AssistantDesk to fire whoever sits
 * at this position.
 */
using UnityEngine;
using TMPro;
using UnityEngine.InputSystem;

[RequireComponent(typeof(Drop), typeof(PortraitInstance))]
public class AssistantInstance : MonoBehaviour
{
    [field: SerializeField]
    public DeskPosition deskPosition { get; private set; }
    private Drop drop;
    private PortraitInstance portraitInstance;

    GameObject fire_button;

    void Awake()
    {
        drop = GetComponent<Drop>();
        portraitInstance = GetComponent<PortraitInstance>();
    }

    // Start is called before the first frame update
    void Start()
    {
        if (fire_button == null)
        {
            // Hidden at start, so it only appears after a right-click.
            fire_button = transform.Find("FireButton").gameObject;
            fire_button.SetActive(false);
        }
    }

    void OnEnable()
    {
        // Drop is fetched in Awake, which runs before OnEnable. The subscription is paired with
        // the removal in OnDisable so a disabled slot never reports drops.
        drop.wasDropped += OnSelected;
    }

    void OnDisable()
    {
        drop.wasDropped -= OnSelected;
    }

    // Update is called once per frame
    void Update()
    {
        var mouse = Mouse.current;
        var position = mouse.position.ReadValue();
        if (!mouse.rightButton.wasPressedThisFrame && !mouse.leftButton.wasPressedThisFrame)
        {
            return;
        }
        var inButtonBounds = RectTransformUtility.RectangleContainsScreenPoint(GetComponent<RectTransform>(), position);
        var inMenuBounds = RectTransformUtility.RectangleContainsScreenPoint(fire_button.GetComponent<RectTransform>(), position);
        // A hidden button still has a screen rect, so a click there must not count as inside it.
        inMenuBounds = inMenuBounds && fire_button.activeSelf;
        
        // Left wins if both buttons are pressed in one frame. A left click inside the visible
        // button leaves it shown so the button's own press can be handled.
        if (mouse.leftButton.wasPressedThisFrame && !inMenuBounds)
        {
            fire_button.SetActive(false);
        }
        else if (mouse.rightButton.wasPressedThisFrame)
        {
            bool willBeActive = (inButtonBounds || inMenuBounds);
            willBeActive = willBeActive && portraitInstance.CurrentPortrait != null && portraitInstance.CurrentPortrait.Mouth != null;
            // This acts as a toggle. If the button is shown and the slot is right-clicked again,
            // the result is true && !true, which hides it.
            fire_button.SetActive(willBeActive && !fire_button.activeSelf);
        }
    }

    void OnSelected()
    {
        UIController ui = Singleton<UIController>.GetInstance();
        ui.onCVDropped.Invoke(deskPosition);
    }

    public void _OnFireButtonPressed()
    {
        AssistantDesk assistantDesk = Singleton<GameManager>.GetInstance().AssistantDesk;
        if (assistantDesk.FireAssistant(deskPosition))
        {
            fire_button.SetActive(false);
        }
    }

}

/*
 * Drives the main desk screen. It reacts to GameManager events and runs LeanTween animations on
 * the draggable CV, the large screened CV and portrait, the accept and reject buttons, and the
 * interview question controls. A generated person slides the CV in from the left, choosing an
 * assistant shrinks it away, and a screened CV drops the big CV and portrait from the top and pops
 * in the buttons. Hiring slides everything out to the right. Rejecting snapshots the CV from the
 * screen and tears it into two halves. Exit animations reset positions, rotations and scales when
 * they finish, so the next entrance starts from the layout positions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JSAM;
using Michsky.MUIP;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIController : Singleton<UIController>
{
    [HideInInspector]
    public UnityEvent onHired;
    [HideInInspector]
    public UnityEvent onRejected;
    [HideInInspector]
    public UnityEvent<DeskPosition> onCVDropped;

    /// <summary>
    /// Static so TutorialSequence can subscribe without a reference. It is raised by PlayVoice, and
    /// the null-conditional call tolerates having no listeners.
    /// </summary>
    public static Action OnAsk;

    public GameObject MainObjects;
    public GameObject ListObjects;
    public GameObject CVObjects;

    /// <summary>
    /// Indexed by the integer value of DeskPosition in UpdateAssistantDeskUI and by list order in
    /// OnInitialAssistantsGenerated, so the array order must match both.
    /// </summary>
    [SerializeField]
    private PortraitInstance[] _assitants;

    [SerializeField]
    private GameObject _draggableCV;

    [SerializeField]
    private GameObject _cvOne;

    [SerializeField]
    private CVInstance _bigCV;

    [SerializeField]
    private PortraitInstance _bigPortrait;

    [SerializeField]
    private AcceptButton _acceptButton;
    [SerializeField]
    private GameObject _rejectButton;

    [SerializeField]
    private TextMeshProUGUI _timeOfDayText;

    [SerializeField]
    private GameObject _questionBtn;

    [SerializeField]
    private QuestionPanel _questionPanel;

    [SerializeField]
    private CVInstance _soloCV;

    [SerializeField]
    private PortraitInstance _soloPortrait;

    List<GameObject> AllObjects;

    protected override void Awake() 
    {
        base.Awake();

        // The three groups ShowOnly switches between. The list is built in Awake, so the three
        // fields must be assigned before it runs.
        AllObjects = new List<GameObject>() {MainObjects, ListObjects, CVObjects};
    }

    #region Subscriptions

    private void OnEnable() {
        GameManager.PersonGenerated += EnableDraggableCV;
        GameManager.AssistantSelected += OnAssistantSelected;
        GameManager.CVScreened += OnCVScreened;
        GameManager.InitialAssitantsGenerated += OnInitialAssistantsGenerated;
        GameManager.OnInterviewStart += OnInterviewStart;
    }

    private void OnDisable() {
        GameManager.PersonGenerated -= EnableDraggableCV;
        GameManager.AssistantSelected -= OnAssistantSelected;
        GameManager.CVScreened -= OnCVScreened;
        GameManager.InitialAssitantsGenerated -= OnInitialAssistantsGenerated;
        GameManager.OnInterviewStart -= OnInterviewStart;
    }

    #endregion

    /// <summary>
    /// The person argument is not used here; the card is only shown and animated.
    /// </summary>
    private void EnableDraggableCV(Person person) {
        _draggableCV.SetActive(true);
        _cvOne.SetActive(true);
        AnimateFromLeft(_cvOne);
        AnimateFromLeft(_draggableCV);
    }

    /// <summary>
    /// Treats the current anchored x as the layout target, jumps the element to -Screen.width, then
    /// eases back over 0.35s. For example, a target of 120 on a 1920-pixel screen starts at -1920
    /// and slides to 120.
    /// </summary>
    private void AnimateFromLeft(GameObject go) {
        RectTransform rt = go.GetComponent<RectTransform>();
        float targetX = rt.anchoredPosition.x;
        rt.anchoredPosition = new Vector2(-Screen.width, rt.anchoredPosition.y);

        LeanTween.moveX(rt, targetX, .35f).setEaseOutCubic();
        
    }

    private void OnAssistantSelected(DeskPosition position) {
        AnimateOut(_cvOne);
        AnimateOut(_draggableCV);
    }

    /// <summary>
    /// Dragging is disabled first so the card cannot be grabbed mid-animation. The scale and
    /// rotation tweens share the 0.25s duration, so the completion callback on the rotation fires
    /// when both are done. It then restores the drag start position, raycasting and movability,
    /// applies a random tilt of ±10°, resets the scale to 1 and deactivates the card, so the next
    /// AnimateFromLeft starts from a clean state.
    /// </summary>
    private void AnimateOut(GameObject go) {
        RectTransform rt = go.GetComponent<RectTransform>();

        Drag drag = go.GetComponent<Drag>();
        if (drag)
            drag.canBeMoved = false;

        LeanTween.scale(rt, Vector3.zero, 0.25f).setEaseInBack();
        LeanTween.rotateZ(rt.gameObject, 25f, 0.25f).setEaseInBack().setOnComplete(() => {

            Drag d = go.GetComponent<Drag>();
            if (d) {
                // snap back to its original position
                go.transform.position = d.startPosition;
                d.thisImage.raycastTarget = true;
                d.canBeMoved = true;
            }

            go.transform.rotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(-10f, 10f));
            go.transform.localScale = Vector3.one;

            go.SetActive(false);
        });
    }

    /// <summary>
    /// The big CV and portrait use mode 0 here, while OnInterviewStart uses mode 1 for the same
    /// portrait and accept button.
    /// </summary>
    private void OnCVScreened(Person person, ModifiedCV modifiedCV) {
        _bigCV.Initialize(person, modifiedCV);
        AnimateFromTop(_bigCV.gameObject);
        AnimateFromTop(_bigPortrait.gameObject);
        AnimateStretchPop(_acceptButton.gameObject);
        AnimateStretchPop(_rejectButton);
        _bigPortrait.SetPortrait(person.Portrait, person);
        _bigPortrait.ChangeState(0);
        _acceptButton.Set(0);
    }

    /// <summary>
    /// Starts squashed to 0.6 width and 1.4 height, then springs back to full size with an
    /// overshoot over 0.25s.
    /// </summary>
    private void AnimateStretchPop(GameObject go) {
        RectTransform button = go.GetComponent<RectTransform>();
        go.SetActive(true);
        button.localScale = new Vector3(0.6f, 1.4f, 1f);
        LeanTween.scale(button, Vector3.one, 0.25f).setEaseOutBack();
    }

    /// <summary>
    /// Keeps the layout position as the end point. It starts 600 units higher, at 0.9 scale and
    /// with a random tilt of ±12°, then position, scale and tilt all settle together over 0.4s.
    /// </summary>
    private void AnimateFromTop(GameObject go) {
        go.SetActive(true);
        RectTransform rt = go.GetComponent<RectTransform>();

        Vector2 endPos = rt.anchoredPosition;
        rt.anchoredPosition = endPos + Vector2.up * 600f;
        rt.localScale = Vector3.one * 0.9f;
        rt.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(-12f, 12f));

        LeanTween.move(rt, endPos, 0.4f).setEaseOutBack();
        LeanTween.scale(rt, Vector3.one, 0.4f).setEaseOutBack();
        LeanTween.rotateZ(rt.gameObject, 0, 0.4f).setEaseOutBack();
    }

    private void OnInitialAssistantsGenerated(List<Person> assistants) {
        // Loops over the portrait slots and reads the same index from the list, so the list needs
        // at least as many assistants as there are slots.
        for(int i = 0; i < _assitants.Length; i++){
            _assitants[i].SetPortrait(assistants[i].Portrait, assistants[i]);
        }
    }

    /// <summary>
    /// Unlike OnCVScreened, this shows the portrait and buttons without entrance animations and
    /// leaves the big CV hidden.
    /// </summary>
    private void OnInterviewStart(Person person) {
        _bigPortrait.SetPortrait(person.Portrait, person);
        _bigPortrait.gameObject.SetActive(true);
        _bigPortrait.ChangeState(1);
        _acceptButton.gameObject.SetActive(true);
        _rejectButton.SetActive(true);
        _acceptButton.Set(1);
        _questionBtn.SetActive(true);
        _questionPanel.Set(person);
    }

    #region Buttons

    public void ClickOnHired()
    {
        // Listeners run before the exit animations start, and the question controls are hidden at
        // once.
        onHired.Invoke();
        AnimateButtonsOut();
        AnimatePortraitOutRight();
        AnimateCvOutRight();
        _questionBtn.SetActive(false);
        _questionPanel.gameObject.SetActive(false);
    }

    private void AnimatePortraitOutRight()
    {
        // Skips hidden portraits. The start position is captured before the tween and restored on
        // completion, so the portrait reappears in place next time.
        if (!_bigPortrait.gameObject.activeSelf) return;

        RectTransform rt = _bigPortrait.GetComponent<RectTransform>();
        Vector2 start = rt.anchoredPosition;
        Vector2 end = start + Vector2.right * 800f; // big enough to clear off

        LeanTween.move(rt, end, 0.28f)
                 .setEaseInCubic()
                 .setOnComplete(() => {
                     _bigPortrait.gameObject.SetActive(false);
                     rt.anchoredPosition = start; // reset for next time
                 });
    }

    private void AnimateCvOutRight()
    {
        if (!_bigCV.gameObject.activeSelf) return;

        RectTransform rt = _bigCV.GetComponent<RectTransform>();
        Vector2 start = rt.anchoredPosition;

        Vector2 end = start + Vector2.right * 900f;                 // slightly beyond screen
        LeanTween.move(rt, end, 0.30f).setEaseInCubic();
        LeanTween.rotateZ(rt.gameObject, UnityEngine.Random.Range(6f, 12f), 0.30f).setEaseInCubic();
        LeanTween.scale(rt, Vector3.one * 0.98f, 0.30f).setEaseInCubic();

        // A timed callback is used because three tweens run in parallel. It fires at their shared
        // 0.30s end, hides the CV and undoes the move, tilt and scale.
        LeanTween.delayedCall(0.30f, () => {
            if (_bigCV.gameObject.activeSelf)
                _bigCV.gameObject.SetActive(false);
                
            rt.anchoredPosition = start;
            rt.localRotation = Quaternion.identity;
            rt.localScale = Vector3.one;
        });
    }

    public void ClickOnRejected()
    {
        onRejected.Invoke();
        AnimateButtonsOut();
        AnimatePortraitOut();
        StartCoroutine(TearCvAndDestroy());
        _questionBtn.SetActive(false);
        _questionPanel.gameObject.SetActive(false);
    }

    private void AnimateButtonsOut()
    {
        StretchPopOut(_acceptButton.gameObject);
        StretchPopOut(_rejectButton);
    }

    /// <summary>
    /// Skips inactive buttons. The stretch to 1.15 × 0.85 takes 0.08s, and the shrink is delayed by
    /// that much and takes 0.18s, so the button is gone after 0.26s. Scale is reset to 1 before
    /// deactivating because OnInterviewStart reactivates buttons without setting their scale.
    /// </summary>
    private void StretchPopOut(GameObject go)
    {
        if (!go.activeSelf) return;
        RectTransform button = go.GetComponent<RectTransform>();

        // quick “stretch” then shrink/fade
        LeanTween.scale(button, new Vector3(1.15f, 0.85f, 1f), 0.08f).setEaseOutQuad();
        LeanTween.scale(button, Vector3.zero, 0.18f).setDelay(0.08f).setEaseInBack()
            .setOnComplete(() => { // reset to normal
                go.transform.localScale = Vector3.one;
                go.SetActive(false);
            });
    }

    /// <summary>
    /// Same as AnimatePortraitOutRight but exits to the left, used on reject.
    /// </summary>
    private void AnimatePortraitOut()
    {
        if (!_bigPortrait.gameObject.activeSelf) return;

        RectTransform rt = _bigPortrait.GetComponent<RectTransform>();
        Vector2 start = rt.anchoredPosition;
        Vector2 end = start + Vector2.left * 800f; // big enough to clear off

        LeanTween.move(rt, end, 0.28f)
                 .setEaseInCubic()
                 .setOnComplete(() => {
                     _bigPortrait.gameObject.SetActive(false);
                     rt.anchoredPosition = start; // reset for next time
                 });
    }

    /// <summary>
    /// Reads the on-screen pixels covered by a UI rect into a new texture, which the caller owns
    /// and must destroy. A null camera maps world corners as for a screen-space overlay canvas. For
    /// example, BL (100.4, 50.6) and TR (500.2, 650.0) give x=100, y=51, w=400, h=599. The clamps
    /// keep the read area on screen: with a 1920-pixel width, x=1800 and w=400, w becomes 120.
    /// </summary>
    private Texture2D CaptureRectToTexture(RectTransform rt)
    {
        Vector3[] worldCorners = new Vector3[4];
        rt.GetWorldCorners(worldCorners); // BL, TL, TR, BR in world space

        // Project to screen
        Vector2 sBL = RectTransformUtility.WorldToScreenPoint(null, worldCorners[0]);
        Vector2 sTR = RectTransformUtility.WorldToScreenPoint(null, worldCorners[2]);

        int x = Mathf.RoundToInt(sBL.x);
        int y = Mathf.RoundToInt(sBL.y);
        int w = Mathf.RoundToInt(sTR.x - sBL.x);
        int h = Mathf.RoundToInt(sTR.y - sBL.y);

        // Safety clamp
        x = Mathf.Clamp(x, 0, Screen.width - 1);
        y = Mathf.Clamp(y, 0, Screen.height - 1);
        w = Mathf.Clamp(w, 1, Screen.width - x);
        h = Mathf.Clamp(h, 1, Screen.height - y);

        Texture2D tex = new Texture2D(w, h, TextureFormat.RGBA32, false);
        tex.ReadPixels(new Rect(x, y, w, h), 0, 0);
        // Uploads the pixels without generating mipmaps and keeps the texture readable.
        tex.Apply(false, false);
        return tex;
    }

    /// <summary>
    /// Runs in order: wait for end of frame, snapshot, hide the real CV, build two halves, fly them
    /// apart, then destroy the halves and the snapshot.
    /// </summary>
    private IEnumerator TearCvAndDestroy()
    {
        if (!_bigCV.gameObject.activeSelf)
            yield break;
        // make sure canvas has finished layout & render this frame
        yield return new WaitForEndOfFrame();

        // 1) snapshot the CV
        RectTransform srcRT = _bigCV.GetComponent<RectTransform>();
        Texture2D snap = CaptureRectToTexture(srcRT);

        // 2) hide original CV immediately (so we don’t see both)
        _bigCV.gameObject.SetActive(false);

        // 3) create two UI halves
        GameObject left = CreateCvHalf("CV_LeftHalf", srcRT, snap, true);
        GameObject right = CreateCvHalf("CV_RightHalf", srcRT, snap, false);

        // 4) animate them apart + fall + spin
        RectTransform lrt = left.GetComponent<RectTransform>();
        RectTransform rrt = right.GetComponent<RectTransform>();

        Vector2 startL = lrt.anchoredPosition;
        Vector2 startR = rrt.anchoredPosition;

        // The halves drop 140 units and separate 220 units each way while tilting ±18° over 0.35s.
        // The 0.4s wait gives the tweens a margin before the objects are destroyed.
        LeanTween.move(lrt, startL + new Vector2(-220f, -140f), 0.35f).setEaseInCubic();
        LeanTween.move(rrt, startR + new Vector2(220f, -140f), 0.35f).setEaseInCubic();

        LeanTween.rotateZ(lrt.gameObject, -18f, 0.35f).setEaseInCubic();
        LeanTween.rotateZ(rrt.gameObject, 18f, 0.35f).setEaseInCubic();

        // a little extra “pop”
        LeanTween.scale(lrt, Vector3.one * 0.98f, 0.35f);
        LeanTween.scale(rrt, Vector3.one * 0.98f, 0.35f);

        yield return new WaitForSeconds(0.4f);

        Destroy(left);
        Destroy(right);
        // The snapshot was referenced only by the two halves, so it is destroyed after them.
        Destroy(snap);

        _acceptButton.gameObject.SetActive(false);
        _rejectButton.SetActive(false);
    }

    /// <summary>
    /// Each half copies the source's parent, anchors and pivot, takes half its width, and is
    /// shifted by a quarter of the original width. For example, a 600-wide CV at (0,0) gives
    /// 300-wide halves at (-150,0) and (150,0). They line up over the original when the pivot's x
    /// is 0.5.
    /// </summary>
    private GameObject CreateCvHalf(string name, RectTransform sourceRT, Texture2D snap, bool isLeft)
    {
        Transform parent = sourceRT.parent;
        GameObject go = new GameObject(name, typeof(RectTransform), typeof(CanvasRenderer), typeof(TornTextureGraphic));
        // Passing false keeps the local values set below relative to the parent instead of
        // preserving a world position.
        go.transform.SetParent(parent, false);

        RectTransform rt = go.GetComponent<RectTransform>();
        // Put it where the CV was
        rt.anchorMin = sourceRT.anchorMin;
        rt.anchorMax = sourceRT.anchorMax;
        rt.pivot = sourceRT.pivot;
        float halfW = sourceRT.sizeDelta.x * 0.5f;
        rt.sizeDelta = new Vector2(halfW, sourceRT.sizeDelta.y);
        rt.anchoredPosition = sourceRT.anchoredPosition + (isLeft ? new Vector2(-halfW * 0.5f, 0f) : new Vector2(halfW * 0.5f, 0f));
        rt.localScale = Vector3.one;
        rt.localRotation = Quaternion.identity;

        // Setup the image (raycast off)
        TornTextureGraphic g = go.GetComponent<TornTextureGraphic>();
        g.raycastTarget = false;
        g.texture = snap;
        g.leftHalf = isLeft;
        // The left half samples the snapshot's U range 0 to 0.5 and the right half 0.5 to 1.
        g.uvRect = isLeft ? new Rect(0f, 0f, 0.5f, 1f) : new Rect(0.5f, 0f, 0.5f, 1f);

        // Tear styling
        g.teeth = 28;        // number of serrations
        g.amplitude = 10f;   // how “ragged” the tear is
        return go;
    }
    

    #endregion

    #region UI navigation

    public void _OnShowMainScene()
    {
        AudioManager.PlaySound(AudioLibrarySounds.OpenUI);
        ShowOnly(MainObjects);
    }

    public void _OnShowHiredList()
    {
        AudioManager.PlaySound(AudioLibrarySounds.OpenUI);
        ShowOnly(ListObjects);
    }

    public void _OnShowDetailsOf(Person person)
    {
        AudioManager.PlaySound(AudioLibrarySounds.OpenUI);
        ShowOnly(CVObjects);
        _soloCV.Initialize(person, person.ModifiedCV);
        _soloPortrait.SetPortrait(person.Portrait, person);
    }

    /// <summary>
    /// Deactivates every active group, then activates the target. Passing one of the listed groups
    /// therefore leaves only that group visible.
    /// </summary>
    public void ShowOnly(GameObject obj)
    {
        foreach (GameObject gameObject in AllObjects)
        {
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }

        obj.SetActive(true);
    }

    #endregion
    
    /// <summary>
    /// The hour is shown from a base of 10 and the day is made one-based. For example, (0, 5, 3, 8)
    /// gives "Hour 13:00" and "Day 1 of 5". maxHour is not used.
    /// </summary>
    public void SetTimeOfDay(int currentDay, int maxDay, int currentHour, int maxHour) {
        _timeOfDayText.text = $"Hour {10 + currentHour}:00\nDay {currentDay + 1} of {maxDay}";
    }

    public void PlayVoice() {
        AudioManager.PlaySound(AudioLibrarySounds.Voice);
        // The sound plays before OnAsk fires, which TutorialSequence uses to leave the AskQuestion
        // step.
        OnAsk?.Invoke();
    }

    public void UpdateAssistantDeskUI(DeskPosition position, Person assistant)
    {
        // The enum value is used directly as an index into the portrait slots.
        _assitants[(int)position].SetPortrait(assistant.Portrait, assistant);
    }
}

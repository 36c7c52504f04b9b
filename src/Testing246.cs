using UnityEngine;

public class Testing246 : MonoBehaviour
{
    public GameObject tweenAlpha;
    public float gameScale=1;
    // Start is called before the first frame update
    void Start()
    {
		// A zero duration makes the move to x = 10 a jump, not an animation.
		LeanTween.moveX(tweenAlpha,10,0);
    }
}

using UnityEngine;

//
// Used to test LeanTween Pooling, input what you would like LeanTween to start with and test against that.
//
public class TestingMaxTweens : MonoBehaviour {
	
	
	// Use this for initialization
	void Awake () {
	
		// The pool is sized for exactly 20 tweens, which matches the 20 cubes spawned in Update.
		LeanTween.init(20);
	}
	private int tweenIter=0;

	// Update is called once per frame
	void Update () {
        if (tweenIter < 20)
        { 
        GameObject cTemp = GameObject.CreatePrimitive(PrimitiveType.Cube);
        Destroy(cTemp.GetComponent(typeof(BoxCollider)));
            float moveByAmount = 100;
            LeanTween.moveX(cTemp, moveByAmount, 2)

                .setUseEstimatedTime(true)
                .setOnComplete(() =>
            {
                Debug.Log("finishes Time:" + Time.timeScale);
            }
            )
            .setDelay(0.1f)
            ;

            tweenIter++;
        }
        // The time scale is zeroed every frame, so the moves can only advance and complete because
        // of setUseEstimatedTime.
        Time.timeScale = .0f;
    }
}

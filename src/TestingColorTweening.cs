/*
 * Runs a one-second red-to-green value tween and logs each interpolated color with the object
 * array passed by setOnUpdateParam.
 */
using UnityEngine;

public class TestingColorTweening : MonoBehaviour {

	// Use this for initialization
	void Start () {
        LeanTween.value(gameObject, Color.red, Color.green, 1).setOnUpdate(OnTweenUpdate).setOnUpdateParam(new object[] { "2" });
    }

    private void OnTweenUpdate(Color update, object obj)
    {
        object[] array = obj as object[];
        Debug.Log("update:" + update + " obj:" + array[0]);
    }
}

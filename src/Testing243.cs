/*
 * Starts two LeanTween sequences with matching step timings, so the cube's scale and the light's
 * range change together.
 */
using UnityEngine;

public class Testing243 : MonoBehaviour
{

    public GameObject cube1;
    public Light lightInScene;
    public RectTransform imageRectTransform;
    // Start is called before the first frame update
    void Start()
    {
        // The cube scales to 3 over 0.1 s, then to 5.6 over 0.2 s.
        LeanTween.sequence(true).append(
            LeanTween.scale(cube1, Vector3.one * 3, .1f)).append(
            LeanTween.scale(cube1, Vector3.one * 5.6f, .2f));

        // The light range rises from 8 to 12 over 0.1 s, then falls back to 8 over 0.2 s.
        LeanTween.sequence(true).append(
            LeanTween.value(lightInScene.gameObject, (f) =>
            {
                lightInScene.range = f;
            }, 8, 12, .1f)).append(
            LeanTween.value(lightInScene.gameObject, (f) =>
            {
                lightInScene.range = f;
            }, 12, 8, .2f));
    }

    // Update is called once per frame
    void Update()
    {

    }
}

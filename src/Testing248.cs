using UnityEngine;

public class Testing248 : MonoBehaviour
{
    public GameObject dude1;

    // Start is called before the first frame update
    void Start()
    {
        int id = LeanTween.moveX(dude1, 1, 3).id;
        Debug.Log("id:" + id);
        // The 3-second tween was just started, so this check should pass.
        if (LeanTween.isTweening(id))
        {
            Debug.Log("I am tweening!");
        }
    }
}

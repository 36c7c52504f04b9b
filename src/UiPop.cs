/*
 * Empty component whose Start and Update do nothing.
 */
using JSAM;
using UnityEngine;

public class UiPop : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}

using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A desk seat that takes a dropped CV.
/// </summary>
public class Drop : MonoBehaviour, IDropHandler
{
    public Action wasDropped;

    public void OnDrop(PointerEventData eventData)
    {
        wasDropped?.Invoke();
    }
}

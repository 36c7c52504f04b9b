using System;
using UnityEngine;

/// <summary>
/// The sprites of one face; the mouth is a separate sprite.
/// </summary>
[Serializable]
public class Portrait
{
    public Sprite Face;
    public Sprite Mouth;
}

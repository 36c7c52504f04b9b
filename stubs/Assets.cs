// Stand-in for UnityEngine's plain asset and component types (Sprite, Texture2D, Camera, Light,
// Canvas, CanvasRenderer, BoxCollider, ScriptableObject), the attributes the scripts use and
// ICanvasRaycastFilter. No renderer runs here: a texture holds no pixels.
using System;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Texture : Object { }

    public enum TextureFormat { RGBA32 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { }

        // Nothing is rendered here, so the texture stays blank.
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Camera : Behaviour { }
    public class Canvas : Behaviour { }
    public class CanvasRenderer : Component { }
    public class Collider : Component { }
    public class BoxCollider : Collider { }

    public class Light : Behaviour
    {
        public float range = 10;
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class MinAttribute : Attribute
    {
        public MinAttribute(float min) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { }
    }
}

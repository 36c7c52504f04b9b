// Stand-in for the Input System's Mouse: the host presses a button at a point, and the press is
// seen for the rest of that frame.
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public class Mouse
    {
        public static Mouse current { get; } = new Mouse();

        public Vector2Control position { get; } = new Vector2Control();
        public ButtonControl leftButton { get; } = new ButtonControl();
        public ButtonControl rightButton { get; } = new ButtonControl();

        /// <summary>Stand-in only: a press of the left or right button at a screen point, this frame.</summary>
        public void Press(Vector2 point, bool right)
        {
            position.value = point;
            (right ? rightButton : leftButton).wasPressedThisFrame = true;
        }

        internal void EndFrame() => leftButton.wasPressedThisFrame = rightButton.wasPressedThisFrame = false;
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl
    {
        public bool wasPressedThisFrame { get; internal set; }
    }

    public class Vector2Control
    {
        internal Vector2 value;
        public Vector2 ReadValue() => value;
    }
}

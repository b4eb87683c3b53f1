// Plain stand-in for Unity's Input System package, not Unity's code: callback contexts and the
// keyboard and mouse, fed by the host (Press, Set, the CallbackContext constructor).
namespace UnityEngine.InputSystem
{
    using UnityEngine.InputSystem.Controls;

    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    public class InputAction
    {
        public struct CallbackContext
        {
            readonly InputActionPhase phase;
            readonly object value;

            /// <summary>Made by the host when it delivers an action.</summary>
            public CallbackContext(InputActionPhase phase, object value = null)
            {
                this.phase = phase;
                this.value = value;
            }

            public bool started => phase == InputActionPhase.Started;
            public bool performed => phase == InputActionPhase.Performed;
            public bool canceled => phase == InputActionPhase.Canceled;
            public T ReadValue<T>() where T : struct => value is T v ? v : default;
        }
    }

    public class Keyboard
    {
        public static Keyboard current { get; } = new Keyboard();
        public ButtonControl escapeKey { get; } = new ButtonControl();
    }

    public class Mouse
    {
        public static Mouse current { get; } = new Mouse();
        public ButtonControl leftButton { get; } = new ButtonControl();
        public ButtonControl rightButton { get; } = new ButtonControl();
        public Vector2Control position { get; } = new Vector2Control();
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl
    {
        /// <summary>True from Press until the end of the frame.</summary>
        public bool wasPressedThisFrame { get; private set; }
        public void Press() => wasPressedThisFrame = true;
        internal void EndFrame() => wasPressedThisFrame = false;
    }

    public class Vector2Control
    {
        Vector2 value;
        public Vector2 ReadValue() => value;
        public void Set(Vector2 v) => value = v;
    }
}

// Stand-in for Unity's Input System package (UnityEngine.InputSystem): PlayerInput with named actions bound to
// keys by the scene; a bound key pressed through the host calls the action's `performed` callbacks with a
// CallbackContext whose `performed` is true.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        public string name { get; }
        readonly List<(KeyCode key, Vector2 direction)> bindings = new List<(KeyCode, Vector2)>();
        public event Action<CallbackContext> performed;

        public InputAction(string name) { this.name = name; }

        // A button binding, or one part of a 2D vector composite (WASD) with its direction.
        public InputAction AddBinding(KeyCode key, Vector2 direction = default)
        {
            bindings.Add((key, direction));
            return this;
        }

        internal bool Uses(KeyCode key) => bindings.Any(b => b.key == key);

        internal void KeyChanged(bool pressed)
        {
            var ctx = new CallbackContext(this, pressed);
            // Only a press reaches the callbacks and a release calls none, as this stub has no
            // started or canceled events, which Unity's InputAction raises.
            if (pressed) performed?.Invoke(ctx);
        }

        public TValue ReadValue<TValue>() where TValue : struct
        {
            object v;
            if (typeof(TValue) == typeof(Vector2))
            {
                Vector2 sum = Vector2.zero;
                foreach (var b in bindings) if (Input.IsHeld(b.key)) sum += b.direction;
                v = sum.sqrMagnitude > 1f ? sum.normalized : sum;
            }
            else v = bindings.Any(b => Input.IsHeld(b.key)) ? 1f : 0f;
            return (TValue)v;
        }

        public bool IsPressed() => bindings.Any(b => Input.IsHeld(b.key));

        public struct CallbackContext
        {
            readonly bool pressed;
            public InputAction action { get; }
            internal CallbackContext(InputAction action, bool pressed) { this.action = action; this.pressed = pressed; }
            public bool performed => pressed;
            public TValue ReadValue<TValue>() where TValue : struct => action.ReadValue<TValue>();
        }
    }

    public class InputActionAsset
    {
        readonly List<InputAction> actions = new List<InputAction>();
        public InputAction this[string name] => actions.FirstOrDefault(a => a.name == name) ?? throw new KeyNotFoundException(name);
        public InputAction Add(string name) { var a = new InputAction(name); actions.Add(a); return a; }
        internal IEnumerable<InputAction> All => actions;
    }

    public class PlayerInput : MonoBehaviour
    {
        [NonSerialized] public InputActionAsset actions = new InputActionAsset();

        private void OnEnable() => Input.KeyChanged += OnKey;
        private void OnDisable() => Input.KeyChanged -= OnKey;

        void OnKey(KeyCode key, bool pressed)
        {
            foreach (InputAction a in actions.All.Where(a => a.Uses(key)).ToList()) a.KeyChanged(pressed);
        }
    }
}

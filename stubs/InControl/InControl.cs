// Stand-in for the InControl input library: one active device whose state the host or a test sets; advanced each frame.
using UnityEngine;

namespace InControl {
    public class InputControl {
        bool next, now, before;
        /// <summary>
        /// A value set here shows in IsPressed and WasPressed only after the next frame starts,
        /// because Advance copies it from next into now.
        /// </summary>
        public void Set(bool down) { next = down; }
        public bool IsPressed => now;
        public bool WasPressed => now && !before;
        internal void Advance() { before = now; now = next; }
    }

    public class TwoAxisInputControl {
        Vector2 next, now, before;
        public void Set(Vector2 v) { next = v; }
        public Vector2 Vector => now;
        public bool WasReleased => before != Vector2.zero && now == Vector2.zero;
        internal void Advance() { before = now; now = next; }
    }

    public class InputDevice {
        public bool IsAttached = true;
        public InputControl Action1 = new InputControl(), Action2 = new InputControl();
        public TwoAxisInputControl LeftStick = new TwoAxisInputControl(), RightStick = new TwoAxisInputControl(), DPad = new TwoAxisInputControl();
        internal void Advance() {
            Action1.Advance(); Action2.Advance();
            LeftStick.Advance(); RightStick.Advance(); DPad.Advance();
        }
    }

    public static class InputManager {
        public static InputDevice ActiveDevice { get; set; } = new InputDevice();
        static InputManager() {
            Host.FrameStarted += () => ActiveDevice?.Advance();
            Host.Resetting += () => ActiveDevice = new InputDevice();
        }
    }
}

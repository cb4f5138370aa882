// Stand-in for InControl's InputManager, InputDevice and controls (InControl input library): one plain device, no gamepad is read; the host sets its control values.
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    /// <summary>
    /// Only these controls exist in this stub, while InControl's InputControlType has many more and
    /// starts with None, so a control's numeric value here differs from the library's.
    /// </summary>
    public enum InputControlType
    {
        Action1, Action2, Action3, Action4, LeftBumper, RightBumper, LeftTrigger, RightTrigger, LeftStickButton, Command,
        LeftStickX, LeftStickY, LeftStickLeft, LeftStickRight, LeftStickUp, LeftStickDown,
        RightStickX, RightStickY, RightStickLeft, RightStickRight, RightStickUp, RightStickDown,
        DPadX, DPadY, DPadLeft, DPadRight, DPadUp, DPadDown
    }

    public static class InputManager
    {
        static InputDevice activeDevice;

        /// <summary>
        /// The first read creates one plain device, and later reads return that same device.
        /// InControl needs its manager set up first and gives InputDevice.Null, not a new device,
        /// when no device is attached.
        /// </summary>
        public static InputDevice ActiveDevice { get { return activeDevice ?? (activeDevice = new InputDevice()); } }
    }

    public class InputDevice
    {
        // A control's value over frames: the base value, then changes taking effect from a frame on.
        class Track
        {
            public float baseValue;
            public readonly List<KeyValuePair<int, float>> changes = new List<KeyValuePair<int, float>>();

            public float At(int frame)
            {
                float v = baseValue;
                foreach (var c in changes) if (c.Key <= frame) v = c.Value;
                return v;
            }

            /// <summary>
            /// Schedules a value from fromFrame on. Changes older than the current frame fold into
            /// baseValue, and any change at or after fromFrame is dropped. Example at now 10:
            /// Set(1, 11, 10) then Set(0, 12, 10) leaves 1 for frame 11 and 0 from frame 12 on.
            /// </summary>
            public void Set(float value, int fromFrame, int now)
            {
                while (changes.Count > 0 && changes[0].Key <= now - 1) { baseValue = changes[0].Value; changes.RemoveAt(0); }
                changes.RemoveAll(c => c.Key >= fromFrame);
                changes.Add(new KeyValuePair<int, float>(fromFrame, value));
            }
        }

        readonly Dictionary<InputControlType, Track> tracks = new Dictionary<InputControlType, Track>();
        int lastFrame;

        public InputControl Action1 { get; private set; }
        public InputControl Action2 { get; private set; }
        public InputControl Action3 { get; private set; }
        public InputControl Action4 { get; private set; }
        public InputControl LeftBumper { get; private set; }
        public InputControl RightBumper { get; private set; }
        public InputControl LeftTrigger { get; private set; }
        public InputControl RightTrigger { get; private set; }
        public InputControl LeftStickButton { get; private set; }
        public InputControl Command { get; private set; }
        public InputControl LeftStickX { get; private set; }
        public InputControl LeftStickY { get; private set; }
        public InputControl RightStickX { get; private set; }
        public InputControl RightStickY { get; private set; }
        public InputControl DPadX { get; private set; }
        public InputControl DPadY { get; private set; }
        public InputControl DPadLeft { get; private set; }
        public InputControl DPadRight { get; private set; }
        public InputControl DPadUp { get; private set; }
        public InputControl DPadDown { get; private set; }
        public InputControl RightStickLeft { get; private set; }
        public InputControl RightStickRight { get; private set; }
        public InputControl RightStickUp { get; private set; }
        public InputControl RightStickDown { get; private set; }
        public TwoAxisInputControl LeftStick { get; private set; }
        public TwoAxisInputControl DPad { get; private set; }

        public InputDevice()
        {
            Action1 = C(InputControlType.Action1); Action2 = C(InputControlType.Action2);
            Action3 = C(InputControlType.Action3); Action4 = C(InputControlType.Action4);
            LeftBumper = C(InputControlType.LeftBumper); RightBumper = C(InputControlType.RightBumper);
            LeftTrigger = C(InputControlType.LeftTrigger); RightTrigger = C(InputControlType.RightTrigger);
            LeftStickButton = C(InputControlType.LeftStickButton); Command = C(InputControlType.Command);
            LeftStickX = C(InputControlType.LeftStickX); LeftStickY = C(InputControlType.LeftStickY);
            RightStickX = C(InputControlType.RightStickX); RightStickY = C(InputControlType.RightStickY);
            DPadX = C(InputControlType.DPadX); DPadY = C(InputControlType.DPadY);
            DPadLeft = C(InputControlType.DPadLeft); DPadRight = C(InputControlType.DPadRight);
            DPadUp = C(InputControlType.DPadUp); DPadDown = C(InputControlType.DPadDown);
            RightStickLeft = C(InputControlType.RightStickLeft); RightStickRight = C(InputControlType.RightStickRight);
            RightStickUp = C(InputControlType.RightStickUp); RightStickDown = C(InputControlType.RightStickDown);
            LeftStick = new TwoAxisInputControl(LeftStickX, LeftStickY, C(InputControlType.LeftStickLeft),
                C(InputControlType.LeftStickRight), C(InputControlType.LeftStickUp), C(InputControlType.LeftStickDown));
            DPad = new TwoAxisInputControl(DPadX, DPadY, DPadLeft, DPadRight, DPadUp, DPadDown);
        }

        InputControl C(InputControlType type) { return new InputControl(this, type); }

        public bool CommandWasPressed { get { return Command.WasPressed; } }

        // Stand-in only: sets a control's value from the next frame on (buttons 0..1, axes -1..1);
        // a stick direction or DPadX/DPadY sets the axis or buttons behind it.
        public void StandInSet(InputControlType control, float value) { int now = Now; SetFrom(control, value, now + 1, now); }

        // Stand-in only: the control is down (1) for the next frame, then up.
        public void StandInPress(InputControlType control)
        {
            int now = Now;
            SetFrom(control, 1f, now + 1, now);
            SetFrom(control, 0f, now + 2, now);
        }

        // Stand-in only: every control back to rest at once.
        public void StandInReleaseAll() { tracks.Clear(); }

        internal int Now
        {
            get
            {
                int f = Time.frameCount;
                if (f < lastFrame) tracks.Clear(); // the world was reset: time starts again
                lastFrame = f;
                return f;
            }
        }

        void SetFrom(InputControlType c, float v, int from, int now)
        {
            switch (c)
            {
                case InputControlType.LeftStickLeft: SetFrom(InputControlType.LeftStickX, -v, from, now); return;
                case InputControlType.LeftStickRight: SetFrom(InputControlType.LeftStickX, v, from, now); return;
                case InputControlType.LeftStickUp: SetFrom(InputControlType.LeftStickY, v, from, now); return;
                case InputControlType.LeftStickDown: SetFrom(InputControlType.LeftStickY, -v, from, now); return;
                case InputControlType.RightStickLeft: SetFrom(InputControlType.RightStickX, -v, from, now); return;
                case InputControlType.RightStickRight: SetFrom(InputControlType.RightStickX, v, from, now); return;
                case InputControlType.RightStickUp: SetFrom(InputControlType.RightStickY, v, from, now); return;
                case InputControlType.RightStickDown: SetFrom(InputControlType.RightStickY, -v, from, now); return;
                case InputControlType.DPadX:
                    SetFrom(InputControlType.DPadRight, Mathf.Max(0f, v), from, now); SetFrom(InputControlType.DPadLeft, Mathf.Max(0f, -v), from, now); return;
                case InputControlType.DPadY:
                    SetFrom(InputControlType.DPadUp, Mathf.Max(0f, v), from, now); SetFrom(InputControlType.DPadDown, Mathf.Max(0f, -v), from, now); return;
            }
            Track t;
            if (!tracks.TryGetValue(c, out t)) tracks[c] = t = new Track();
            t.Set(v, from, now);
        }

        float Raw(InputControlType c, int frame)
        {
            Track t;
            return tracks.TryGetValue(c, out t) ? t.At(frame) : 0f;
        }

        internal float Read(InputControlType c, int frame)
        {
            switch (c)
            {
                case InputControlType.LeftStickLeft: return Mathf.Max(0f, -Raw(InputControlType.LeftStickX, frame));
                case InputControlType.LeftStickRight: return Mathf.Max(0f, Raw(InputControlType.LeftStickX, frame));
                case InputControlType.LeftStickUp: return Mathf.Max(0f, Raw(InputControlType.LeftStickY, frame));
                case InputControlType.LeftStickDown: return Mathf.Max(0f, -Raw(InputControlType.LeftStickY, frame));
                case InputControlType.RightStickLeft: return Mathf.Max(0f, -Raw(InputControlType.RightStickX, frame));
                case InputControlType.RightStickRight: return Mathf.Max(0f, Raw(InputControlType.RightStickX, frame));
                case InputControlType.RightStickUp: return Mathf.Max(0f, Raw(InputControlType.RightStickY, frame));
                case InputControlType.RightStickDown: return Mathf.Max(0f, -Raw(InputControlType.RightStickY, frame));
                case InputControlType.DPadX: return Raw(InputControlType.DPadRight, frame) - Raw(InputControlType.DPadLeft, frame);
                case InputControlType.DPadY: return Raw(InputControlType.DPadUp, frame) - Raw(InputControlType.DPadDown, frame);
            }
            return Raw(c, frame);
        }

    }

    public class InputControl
    {
        readonly InputDevice device;
        readonly InputControlType target;

        internal InputControl(InputDevice device, InputControlType target) { this.device = device; this.target = target; }

        /// <summary>
        /// The value is looked up on every read from the schedule for the current frame; InControl
        /// instead samples the device once per tick in its manager's update.
        /// </summary>
        public float Value { get { return device.Read(target, device.Now); } }
        /// <summary>
        /// Any nonzero value counts as pressed here, with no dead zone or state threshold such as
        /// InControl applies.
        /// </summary>
        public bool IsPressed { get { return Value != 0f; } }
        /// <summary>
        /// The previous frame's value comes from the same schedule, so WasPressed holds only on the
        /// first frame a value turns nonzero.
        /// </summary>
        bool LastState { get { return device.Read(target, device.Now - 1) != 0f; } }
        public bool WasPressed { get { return IsPressed && !LastState; } }
        public bool WasReleased { get { return !IsPressed && LastState; } }

        public static implicit operator bool(InputControl control) { return control.IsPressed; }
        public static implicit operator float(InputControl control) { return control.Value; }
    }

    public class TwoAxisInputControl
    {
        readonly InputControl x, y;
        public readonly InputControl Left, Right, Up, Down;

        internal TwoAxisInputControl(InputControl x, InputControl y, InputControl left, InputControl right, InputControl up, InputControl down)
        {
            this.x = x; this.y = y; Left = left; Right = right; Up = up; Down = down;
        }

        public bool IsPressed { get { return x.IsPressed || y.IsPressed; } }
    }
}

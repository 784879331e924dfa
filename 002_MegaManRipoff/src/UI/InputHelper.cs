using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace MegaManRipoff.UI
{
    /// <summary>
    /// Reads the keyboard and player one's gamepad once per frame, and tells which controls are
    /// held (down now) or pressed (down now and up last frame).
    /// </summary>
    static class InputHelper
    {
        #region Bindings

        private static readonly Keys[] LeftKeys = { Keys.Left };
        private static readonly Buttons[] LeftButtons = { Buttons.DPadLeft, Buttons.LeftThumbstickLeft };

        private static readonly Keys[] RightKeys = { Keys.Right };
        private static readonly Buttons[] RightButtons = { Buttons.DPadRight, Buttons.LeftThumbstickRight };

        private static readonly Keys[] UpKeys = { Keys.Up };
        private static readonly Buttons[] UpButtons = { Buttons.DPadUp, Buttons.LeftThumbstickUp };

        private static readonly Keys[] DownKeys = { Keys.Down };
        private static readonly Buttons[] DownButtons = { Buttons.DPadDown, Buttons.LeftThumbstickDown };

        private static readonly Keys[] JumpKeys = { Keys.Z, Keys.Space };
        private static readonly Buttons[] JumpButtons = { Buttons.A };

        private static readonly Keys[] ShootKeys = { Keys.X };
        private static readonly Buttons[] ShootButtons = { Buttons.X, Buttons.B };

        private static readonly Keys[] StartKeys = { Keys.Enter };
        private static readonly Buttons[] StartButtons = { Buttons.Start };

        #endregion

        private static KeyboardState _keyboardState;
        private static KeyboardState _previousKeyboardState;

        private static GamePadState _gamePadState;
        private static GamePadState _previousGamePadState;

        /// <summary>
        /// Reads the new input states. Call once per frame, before any of the checks.
        /// </summary>
        public static void Update()
        {
            _previousKeyboardState = _keyboardState;
            _previousGamePadState = _gamePadState;

            _keyboardState = Keyboard.GetState();
            _gamePadState = GamePad.GetState(PlayerIndex.One);
        }

        private static bool IsDown(Keys[] keys, Buttons[] buttons, KeyboardState keyboardState, GamePadState gamePadState)
        {
            foreach (Keys key in keys)
                if (keyboardState.IsKeyDown(key))
                    return true;

            foreach (Buttons button in buttons)
                if (gamePadState.IsButtonDown(button))
                    return true;

            return false;
        }

        private static bool IsHeld(Keys[] keys, Buttons[] buttons)
        {
            return IsDown(keys, buttons, _keyboardState, _gamePadState);
        }

        private static bool IsPressed(Keys[] keys, Buttons[] buttons)
        {
            // A control counts as pressed only on the frame it goes down, so holding it does not
            // repeat.
            return IsDown(keys, buttons, _keyboardState, _gamePadState)
                && !IsDown(keys, buttons, _previousKeyboardState, _previousGamePadState);
        }

        #region Controls

        public static bool IsLeftPressed() { return IsPressed(LeftKeys, LeftButtons); }
        public static bool IsLeftHeld() { return IsHeld(LeftKeys, LeftButtons); }

        public static bool IsRightPressed() { return IsPressed(RightKeys, RightButtons); }
        public static bool IsRightHeld() { return IsHeld(RightKeys, RightButtons); }

        public static bool IsUpPressed() { return IsPressed(UpKeys, UpButtons); }

        public static bool IsDownPressed() { return IsPressed(DownKeys, DownButtons); }
        public static bool IsDownHeld() { return IsHeld(DownKeys, DownButtons); }

        public static bool IsJumpPressed() { return IsPressed(JumpKeys, JumpButtons); }
        public static bool IsJumpHeld() { return IsHeld(JumpKeys, JumpButtons); }

        public static bool IsShootPressed() { return IsPressed(ShootKeys, ShootButtons); }

        public static bool IsStartPressed() { return IsPressed(StartKeys, StartButtons); }

        #endregion

        #region Single Keys

        /// <summary>
        /// Whether a keyboard key is down now. Used by the debug controls.
        /// </summary>
        public static bool IsKeyHeld(Keys key)
        {
            return _keyboardState.IsKeyDown(key);
        }

        /// <summary>
        /// Whether a keyboard key is down now and was up last frame. Used by the debug controls.
        /// </summary>
        public static bool IsKeyPressed(Keys key)
        {
            return _keyboardState.IsKeyDown(key) && !_previousKeyboardState.IsKeyDown(key);
        }

        #endregion
    }
}

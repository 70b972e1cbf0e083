using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace SystemInput
{
    /// <summary>
    /// 游戏杆: one of the four XInput pads, polled on a background thread (StartPolling); events are
    /// raised on that thread. Unless IsDefaultEnable is turned off, a pad drives the focused window
    /// through keys: A Enter, B Esc, X F2, Y F3, LB F12, RB F1, Back Esc, Start Enter, D-pad and left
    /// stick the arrows.
    /// </summary>
    public class XboxController
    {
        /// <summary>
        /// A stick past this (of 32767) counts as pushed.
        /// </summary>
        public const int StickThreshold = 18000;

        private const int MaxControllerCount = 4;
        private static readonly XboxController[] Controllers = new XboxController[MaxControllerCount];
        private static Thread _pollingThread;
        private static volatile bool _keepPolling;

        private readonly int _playerIndex;
        private XInputState _gamepadStatePrev;
        private XInputState _gamepadStateCurrent;

        public event EventHandler<XboxControllerStateChangedEventArgs> StateChanged;
        public event EventHandler<XboxControllerStateChangedEventArgs> LeftStickChanged;
        public event EventHandler<XboxControllerKeyStateChangedEventArgs> APressed;
        public event EventHandler<XboxControllerKeyStateChangedEventArgs> BPressed;
        public event EventHandler<XboxControllerKeyStateChangedEventArgs> XPressed;
        public event EventHandler<XboxControllerKeyStateChangedEventArgs> YPressed;

        /// <summary>
        /// true: the pad's presses are also sent as keys (see the class summary).
        /// </summary>
        public bool IsDefaultEnable { get; set; } = true;

        /// <summary>
        /// Polls per second.
        /// </summary>
        public static int UpdateFrequency { get; set; } = 25;

        public bool IsConnected { get; private set; }

        public bool IsLeftShoulderPressed => _gamepadStateCurrent.Gamepad.IsButtonPressed(ButtonFlags.XINPUT_GAMEPAD_LEFT_SHOULDER);
        public bool IsRightShoulderPressed => _gamepadStateCurrent.Gamepad.IsButtonPressed(ButtonFlags.XINPUT_GAMEPAD_RIGHT_SHOULDER);
        public bool IsLeftStickPressed => _gamepadStateCurrent.Gamepad.IsButtonPressed(ButtonFlags.XINPUT_GAMEPAD_LEFT_THUMB);
        public bool IsRightStickPressed => _gamepadStateCurrent.Gamepad.IsButtonPressed(ButtonFlags.XINPUT_GAMEPAD_RIGHT_THUMB);

        [DllImport("xinput9_1_0.dll")]
        private static extern int XInputGetState(int dwUserIndex, ref XInputState pState);

        private XboxController(int playerIndex)
        {
            _playerIndex = playerIndex;
        }

        /// <summary>
        /// The controller of player index (0..3); the same object each time.
        /// </summary>
        public static XboxController RetrieveController(int index)
        {
            lock (Controllers)
            {
                return Controllers[index] ?? (Controllers[index] = new XboxController(index));
            }
        }

        public static void StartPolling()
        {
            lock (Controllers)
            {
                if (_pollingThread != null)
                {
                    return;
                }
                _keepPolling = true;
                _pollingThread = new Thread(PollerLoop) { IsBackground = true, Name = "XboxController" };
                _pollingThread.Start();
            }
        }

        public static void StopPolling()
        {
            lock (Controllers)
            {
                _keepPolling = false;
                _pollingThread = null;
            }
        }

        private static void PollerLoop()
        {
            while (_keepPolling)
            {
                for (var i = 0; i < MaxControllerCount; i++)
                {
                    var controller = Controllers[i];
                    if (controller != null)
                    {
                        controller.UpdateState();
                    }
                }
                Thread.Sleep(1000 / Math.Max(1, UpdateFrequency));
            }
        }

        /// <summary>
        /// Reads the pad once; a pad that cannot be read (none plugged in, no XInput) is not connected.
        /// </summary>
        public void UpdateState()
        {
            var state = new XInputState();
            int result;
            try
            {
                result = XInputGetState(_playerIndex, ref state);
            }
            catch (Exception)
            {
                result = -1;
            }
            IsConnected = result == 0;
            if (!IsConnected)
            {
                // A pad pulled out counts as released once.
                state = new XInputState();
            }
            if (state.PacketNumber == _gamepadStateCurrent.PacketNumber)
            {
                return;
            }
            OnStateChanged(state);
        }

        /// <summary>
        /// Takes a new state: raises StateChanged, a Pressed event for each button that went down,
        /// LeftStickChanged when the left stick moved, and the default keys.
        /// </summary>
        public void OnStateChanged(XInputState state)
        {
            _gamepadStatePrev = _gamepadStateCurrent;
            _gamepadStateCurrent = state;
            var args = new XboxControllerStateChangedEventArgs { CurrentInputState = _gamepadStateCurrent, PreviousInputState = _gamepadStatePrev };
            StateChanged?.Invoke(this, args);

            RaiseIfDown(ButtonFlags.XINPUT_GAMEPAD_A, APressed, 0x0D);
            RaiseIfDown(ButtonFlags.XINPUT_GAMEPAD_B, BPressed, 0x1B);
            RaiseIfDown(ButtonFlags.XINPUT_GAMEPAD_X, XPressed, 0x71);
            RaiseIfDown(ButtonFlags.XINPUT_GAMEPAD_Y, YPressed, 0x72);
            RaiseIfDown(ButtonFlags.XINPUT_GAMEPAD_LEFT_SHOULDER, LBPressed, 0x7B);
            RaiseIfDown(ButtonFlags.XINPUT_GAMEPAD_RIGHT_SHOULDER, RBPressed, 0x70);
            RaiseIfDown(ButtonFlags.XINPUT_GAMEPAD_BACK, null, 0x1B);
            RaiseIfDown(ButtonFlags.XINPUT_GAMEPAD_START, null, 0x0D);
            RaiseIfDown(ButtonFlags.XINPUT_GAMEPAD_DPAD_LEFT, null, 0x25);
            RaiseIfDown(ButtonFlags.XINPUT_GAMEPAD_DPAD_UP, null, 0x26);
            RaiseIfDown(ButtonFlags.XINPUT_GAMEPAD_DPAD_RIGHT, null, 0x27);
            RaiseIfDown(ButtonFlags.XINPUT_GAMEPAD_DPAD_DOWN, null, 0x28);

            var now = state.Gamepad;
            var before = _gamepadStatePrev.Gamepad;
            if (now.bRightTrigger > TriggerThreshold && before.bRightTrigger <= TriggerThreshold)
            {
                RightTriggerPressed?.Invoke(this, new XboxControllerTriggerChangedEventArgs { Value = now.bRightTrigger });
            }
            if (now.sThumbLX != before.sThumbLX || now.sThumbLY != before.sThumbLY)
            {
                LeftStickChanged?.Invoke(this, args);
                if (IsDefaultEnable)
                {
                    var arrow = StickArrow(now);
                    if (arrow != 0 && arrow != StickArrow(before))
                    {
                        KeyboardAPI.KeyClick(arrow);
                    }
                }
            }
        }

        private void RaiseIfDown(int button, EventHandler<XboxControllerKeyStateChangedEventArgs> pressed, int key)
        {
            if (!_gamepadStateCurrent.Gamepad.IsButtonPressed(button) || _gamepadStatePrev.Gamepad.IsButtonPressed(button))
            {
                return;
            }
            pressed?.Invoke(this, new XboxControllerKeyStateChangedEventArgs { Button = button });
            if (IsDefaultEnable)
            {
                KeyboardAPI.KeyClick(key);
            }
        }

        /// <summary>
        /// The arrow key a stick points to (right, left, up, down, in that order), or 0.
        /// </summary>
        private static int StickArrow(XInputGamepad pad)
        {
            if (pad.sThumbLX > StickThreshold) return 0x27;
            if (pad.sThumbLX < -StickThreshold) return 0x25;
            if (pad.sThumbLY > StickThreshold) return 0x26;
            if (pad.sThumbLY < -StickThreshold) return 0x28;
            return 0;
        }

        /// <summary>
        /// Trigger pressure 0..255.
        /// </summary>
        public byte LeftTrigger => _gamepadStateCurrent.Gamepad.bLeftTrigger;

        public byte RightTrigger => _gamepadStateCurrent.Gamepad.bRightTrigger;

        /// <summary>
        /// A trigger past this (of 255) counts as pressed.
        /// </summary>
        public const int TriggerThreshold = 15;

        public event EventHandler<XboxControllerKeyStateChangedEventArgs> LBPressed;
        public event EventHandler<XboxControllerKeyStateChangedEventArgs> RBPressed;

        /// <summary>
        /// The right trigger went past TriggerThreshold.
        /// </summary>
        public event EventHandler<XboxControllerTriggerChangedEventArgs> RightTriggerPressed;

        public bool IsAPressed => _gamepadStateCurrent.Gamepad.IsButtonPressed(ButtonFlags.XINPUT_GAMEPAD_A);
        public bool IsBPressed => _gamepadStateCurrent.Gamepad.IsButtonPressed(ButtonFlags.XINPUT_GAMEPAD_B);
    }
}

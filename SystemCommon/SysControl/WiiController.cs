/*
 * Shows one controller slot's connection state as text and redraws it whenever the State
 * dependency property changes. Address changes nothing on screen.
 */
using System.Windows;
using System.Windows.Controls;

namespace SystemCommon.SysControl
{
    /// <summary>
    /// Wii手柄位: one controller slot, its device address and state.
    /// </summary>
    public class WiiController : UserControl
    {
        /// <summary>
        /// State defaults to Error. The callback runs only on a change, so the constructor draws
        /// that default itself.
        /// </summary>
        public static readonly DependencyProperty StateProperty = DependencyProperty.Register("State", typeof(ControllerState), typeof(WiiController),
            new PropertyMetadata(ControllerState.Error, (d, e) => ((WiiController)d).Show()));

        private readonly TextBlock _text = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center };

        public WiiController()
        {
            Content = _text;
            Show();
        }

        /// <summary>
        /// 设备地址, null when the slot is free.
        /// </summary>
        public string Address { get; set; }

        public ControllerState State
        {
            get { return (ControllerState)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }

        private void Show()
        {
            // True and False each get their own text, and any other value, Error included, shows
            // 未连接. Only True is fully opaque.
            _text.Text = State == ControllerState.True ? "已连接" : State == ControllerState.False ? "连接中" : "未连接";
            Opacity = State == ControllerState.True ? 1 : 0.5;
        }
    }
}

/*
 * Lets the user adjust a speed limit in steps of 10, starting from the downloader's current limit.
 * Input comes from the Up and Down keys, or from the triggers of controller 0, which a 20 ms timer
 * polls while keyboard focus is inside the control. The control is its own data context, so
 * bindings see every change to Speed through PropertyChanged.
 */
using Plugin_Set.Service;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Plugin_Set
{
    /// <summary>
    /// 限速
    /// </summary>
    public partial class UserControlSpeedLimit : UserControl, INotifyPropertyChanged
    {
        public int Speed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _speed;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Notifying only on a real change keeps bindings from refreshing when the same
                // value is assigned again.
                if (_speed != value)
                {
                    _speed = value;
                    OnPropertyChanged("Speed");
                }
            }
        }
        private int _speed;
        private SystemInput.XboxController _selectedController = null;
        private System.Windows.Threading.DispatcherTimer _dispatcherTimer = null;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserControlSpeedLimit()
        {
            this.InitializeComponent();
            this.Speed = SystemDownLoad.Downloader.LimitSpeed;
            this.Loaded += UserControlSpeedLimit_Loaded;
            this.DataContext = this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void UserControlSpeedLimit_Loaded(object sender, RoutedEventArgs e)
        {
            btnA.Focus();
            // 手柄
            _selectedController = SystemInput.XboxController.RetrieveController(0);
            // Loaded can fire again when the control is reattached; stopping the old timer keeps
            // two timers from both stepping Speed on each tick.
            if (_dispatcherTimer != null) _dispatcherTimer.Stop();
            _dispatcherTimer = new DispatcherTimer();
            // A 20 ms interval gives up to 50 steps per second, so holding a trigger for one
            // second moves Speed by up to 500.
            _dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 20);
            _dispatcherTimer.Tick += new EventHandler(_dispatcherTimer_Tick);
            _dispatcherTimer.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void _dispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Triggers act only while this control holds keyboard focus, so presses meant for
                // other screens leave Speed alone.
                if (this.IsKeyboardFocusWithin)
                {
                    // A trigger counts as pressed above 15, and the right trigger wins if both are
                    // held. The bounds keep a value that starts in 0..20000 inside that range:
                    // 19990 + 10 = 20000 is the last step up, and 10 - 10 = 0 is the last step
                    // down.
                    if (_selectedController.RightTrigger > 15 && this.Speed >= 10)
                    {
                        this.Speed -= 10;
                    }
                    else if (_selectedController.LeftTrigger > 15 && this.Speed <= 19990)
                    {
                        this.Speed += 10;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from reading the controller or setting Speed is logged here
                // instead of reaching the dispatcher.
                SystemCommon.LogHelper.Error(ex, "");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Uses the same step and bounds as the triggers, so keyboard and controller stay
            // consistent.
            if (e.Key == Key.Up && this.Speed <= 19990)
            {
                this.Speed += 10;
            }
            else if (e.Key == Key.Down && this.Speed >= 10)
            {
                this.Speed -= 10;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}

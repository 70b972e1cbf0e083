/*
 * Runs as a tray application that turns input from the first Xbox controller into key presses for
 * a task manager window and watches for a four-button combination. On startup it fetches
 * controllers 0 to 3, subscribes to the first one's events, adds the tray icon and starts a 100 ms
 * timer. The StateChanged handler copies button states into fields. Each timer tick reads those
 * fields to either start the TaskManager process or open a TaskManagerWindow. Button and stick
 * handlers post key messages to that window's handle, which is captured when the window loads.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using Application = System.Windows.Application;
using MessageBox = System.Windows.Forms.MessageBox;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using SystemUtility;
using SystemInput;
using SystemCore;
using SystemCommon;
using SystemData;
using SystemData.Model;
namespace ProtectProject
{
    /// <summary>
    /// App.xaml 的互動邏輯
    /// </summary>
    public partial class App : Application, INotifyPropertyChanged
    {
        /// <summary>
        /// Passed as the lParam of every key message that SimulationKey posts.
        /// </summary>
        public const uint LPARAM = 56789;
        private XboxController _selectedController1 = null;
        private XboxController _selectedController2 = null;
        private XboxController _selectedController3 = null;
        private XboxController _selectedController4 = null;
        private DispatcherTimer _protectTimer = null;
        private System.Windows.Forms.NotifyIcon _trayIcon = null;
        private bool IsConnected = false;
        /// <summary>
        /// One-shot latch for the button combination. It starts true and is cleared when the
        /// combination triggers an action. It is set again only once all four buttons are released,
        /// so holding the combination acts just once.
        /// </summary>
        private bool IsPressed = true;
        private bool IsLeftShoulderPressed = false;
        private bool IsLeftStickPressed = false;
        private bool IsRightShoulderPressed = false;
        private bool IsRightStickPressed = false;
        /// <summary>
        /// Target of every posted key message; it stays IntPtr.Zero until a TaskManagerWindow has
        /// raised Loaded.
        /// </summary>
        private IntPtr taskManagerHwnd = IntPtr.Zero;
        public XboxController SelectedController1 { get { return _selectedController1; } }
        public XboxController SelectedController2 { get { return _selectedController2; } }
        public XboxController SelectedController3 { get { return _selectedController3; } }
        public XboxController SelectedController4 { get { return _selectedController4; } }
        public event PropertyChangedEventHandler PropertyChanged;
        public App()
        {
            InitializeComponent();
            this.DispatcherUnhandledException += App_DispatcherUnhandledException;
        }
        /// <summary>
        /// Marks any unhandled exception on the dispatcher as handled and shuts the application
        /// down instead of letting it crash.
        /// </summary>
        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            e.Handled = true;
            this.Shutdown();
        }
        /// <summary>
        /// Controllers are fetched before the timer starts because each tick writes to all four
        /// controller fields.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            ProcessHelper.VerifyProcess();
            _selectedController1 = XboxController.RetrieveController(0);
            // Every controller is set with IsDefaultEnable off, but only the first one gets
            // StateChanged, button and stick handlers.
            _selectedController1.IsDefaultEnable = false;
            _selectedController1.StateChanged += _selectedController1_StateChanged;
            _selectedController2 = XboxController.RetrieveController(1);
            _selectedController2.IsDefaultEnable = false;
            _selectedController3 = XboxController.RetrieveController(2);
            _selectedController3.IsDefaultEnable = false;
            _selectedController4 = XboxController.RetrieveController(3);
            _selectedController4.IsDefaultEnable = false;
            // RemoveTrayIcon runs first to hide and dispose any icon already present; on a fresh
            // start the field is still null, so it does nothing.
            RemoveTrayIcon();
            AddTrayIcon();
            base.OnStartup(e);
            _protectTimer = new DispatcherTimer();
            // Each 100 ms tick re-applies IsDefaultEnable = false to all four controllers and
            // evaluates the button combination.
            _protectTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            _protectTimer.Tick += ProtectTimer_Tick;
            _protectTimer.Start();
            XboxController.StartPolling();
            _selectedController1.APressed += _selectedController_APressed;
            _selectedController1.BPressed += _selectedController_BPressed;
            _selectedController1.XPressed += _selectedController_XPressed;
            _selectedController1.YPressed += _selectedController_YPressed;
            _selectedController1.LeftStickChanged += SelectedController_LeftStickChanged;
        }
        public void OnPropertyChanged(string name)
        {
            // Raises PropertyChanged through Dispatcher.BeginInvoke, so subscribers are called
            // asynchronously on the application's dispatcher rather than on the thread that
            // reported the change.
            if (PropertyChanged != null) Dispatcher.BeginInvoke((Action)(() => PropertyChanged(this, new PropertyChangedEventArgs(name))), null);
        }
        /// <summary>
        /// Mirrors the first controller's connection state, both shoulder buttons and both stick
        /// presses into fields; the timer tick, not this handler, decides what to do with them.
        /// </summary>
        private void _selectedController1_StateChanged(object sender, XboxControllerStateChangedEventArgs e)
        {
            OnPropertyChanged("SelectedController1");
            IsConnected = _selectedController1.IsConnected;
            IsLeftShoulderPressed = _selectedController1.IsLeftShoulderPressed;
            IsLeftStickPressed = _selectedController1.IsLeftStickPressed;
            IsRightShoulderPressed = _selectedController1.IsRightShoulderPressed;
            IsRightStickPressed = _selectedController1.IsRightStickPressed;
        }
        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);
            RemoveTrayIcon();
            XboxController.StopPolling();
            ProcessHelper.HideTaskBar(false);
        }
        private void ProtectTimer_Tick(object sender, EventArgs e)
        {
            _selectedController1.IsDefaultEnable = false;
            _selectedController2.IsDefaultEnable = false;
            _selectedController3.IsDefaultEnable = false;
            _selectedController4.IsDefaultEnable = false;
            bool isKeyActive = false;
            // The combination needs the controller connected with both shoulder buttons and both
            // stick presses held at once; releasing only the right stick, for example, leaves
            // isKeyActive false.
            if (IsConnected &&
               IsLeftShoulderPressed &&
               IsLeftStickPressed &&
               IsRightShoulderPressed &&
               IsRightStickPressed)
            {
                isKeyActive = true;
            }
            else
            {
                // The latch is re-armed only when all four buttons are up; a partial release, such
                // as letting go of one shoulder, keeps IsPressed false.
                if (IsLeftShoulderPressed == false &&
                   IsLeftStickPressed == false &&
                   IsRightShoulderPressed == false &&
                   IsRightStickPressed == false)
                {
                    IsPressed = true;
                }
            }
            Process processExists = ProcessHelper.ProcessExists("TaskManager");
            if (processExists == null)
            {
                // Starting the process also clears the mirrored button fields, so later ticks see
                // no combination until StateChanged reports fresh states.
                if (isKeyActive && IsPressed)
                {
                    IsPressed = false;
                    ProcessHelper.StartProcess("TaskManager.exe", "");
                    IsConnected = false;
                    IsLeftShoulderPressed = false;
                    IsLeftStickPressed = false;
                    IsRightShoulderPressed = false;
                    IsRightStickPressed = false;
                }
                else
                {
                    // While the process is absent and no armed combination is held, DisposeMiniTP
                    // is called on every tick, that is every 100 ms.
                    ProcessHelper.DisposeMiniTP();
                }
            }
            else
            {
                if (isKeyActive)
                {
                    if (IsPressed)
                    {
                        IsPressed = false;
                        // A theme key from Global is applied to the application before the window
                        // is created.
                        string themeKey = Global.GetThemeValueByRealTime();
                        ThemeHelper.ChangeTheme(this, themeKey);
                        var taskManager = new TaskManagerWindow();
                        // The handle is captured on Loaded so that the controller's key messages
                        // reach this window; the field keeps the handle after the window closes.
                        taskManager.Loaded += (obj, arg) =>
                        {
                            taskManagerHwnd = taskManager.MainHWND;
                        };
                        // ShowDialog does not return until the window closes, and IsPressed stays
                        // false, so a held combination does not open a second window.
                        taskManager.ShowDialog();
                    }
                }
            }
        }
        /// <summary>
        /// Each face button posts the virtual-key code named in its trailing comment to the task
        /// manager window.
        /// </summary>
        private void _selectedController_APressed(object sender, XboxControllerKeyStateChangedEventArgs e)
        {
            SimulationKey(0x0D); //Enter
        }
        private void _selectedController_BPressed(object sender, XboxControllerKeyStateChangedEventArgs e)
        {
            SimulationKey(0x1B); //Esc
        }
        private void _selectedController_YPressed(object sender, XboxControllerKeyStateChangedEventArgs e)
        {
            SimulationKey(0x72); //F3
        }
        private void _selectedController_XPressed(object sender, XboxControllerKeyStateChangedEventArgs e)
        {
            SimulationKey(0x71); //F2
        }
        private void SelectedController_LeftStickChanged(object sender, XboxControllerStateChangedEventArgs e)
        {
            // Stick axes are signed 16-bit values, and a direction counts only beyond 18000. X is
            // checked first, so a diagonal such as (20000, 20000) sends Right (0x27) and never Up
            // (0x26).
            if (e.CurrentInputState.Gamepad.sThumbLX > 18000)
            {
                SimulationKey(0x27);
                // Holds the handler for 200 ms after each arrow key, on top of the 100 ms spent
                // inside SimulationKey.
                System.Threading.Thread.Sleep(200);
            }
            else if (e.CurrentInputState.Gamepad.sThumbLX < -18000)
            {
                SimulationKey(0x25);
                System.Threading.Thread.Sleep(200);
            }
            else if (e.CurrentInputState.Gamepad.sThumbLY > 18000)
            {
                SimulationKey(0x26);
                System.Threading.Thread.Sleep(200);
            }
            else if (e.CurrentInputState.Gamepad.sThumbLY < -18000)
            {
                SimulationKey(0x28);
                System.Threading.Thread.Sleep(200);
            }
        }
        /// <summary>
        /// Posts WM_KEYDOWN (0x0100) and then WM_KEYUP (0x0101) for the given virtual-key code to
        /// taskManagerHwnd, 100 ms apart. PostMessage only queues each message and does not wait
        /// for it to be handled.
        /// </summary>
        private void SimulationKey(uint keyCode)
        {
            WindowsAPI.PostMessage(taskManagerHwnd, 0x0100, keyCode, LPARAM);
            System.Threading.Thread.Sleep(100);
            WindowsAPI.PostMessage(taskManagerHwnd, 0x0101, keyCode, LPARAM);
        }
        /// <summary>
        /// Hides and disposes the icon; the field keeps its reference, and AddTrayIcon builds an
        /// icon only while the field is null.
        /// </summary>
        private void RemoveTrayIcon()
        {
            if (_trayIcon != null)
            {
                _trayIcon.Visible = false;
                _trayIcon.Dispose();
            }
        }
        /// <summary>
        /// Builds the icon, its double-click handler and a two-item context menu; the icon file
        /// path is relative to the working directory.
        /// </summary>
        private void AddTrayIcon()
        {
            if (_trayIcon == null)
            {
                _trayIcon = new System.Windows.Forms.NotifyIcon()
                {
                    Icon = new System.Drawing.Icon("Resources/Logo.ico"),
                    Text = "EvvoRoPlatform"
                };
                _trayIcon.Visible = true;
                _trayIcon.DoubleClick += _trayIcon_DoubleClick;
                var menu = new System.Windows.Forms.ContextMenu();
                var menuItem_TaskManager = new System.Windows.Forms.MenuItem() { Text = "TaskManager" };
                menuItem_TaskManager.Click += (sender, args) =>
                {
                    ProcessHelper.StartProcess("TaskManager.exe", "");
                };
                var menuItem_Exit = new System.Windows.Forms.MenuItem() { Text = "Exit" };
                // Exit kills only the first process named TaskManager, if there is one, before
                // shutting this application down.
                menuItem_Exit.Click += (sender, args) =>
                {
                    var p = System.Diagnostics.Process.GetProcessesByName("TaskManager");
                    if (p.Length > 0)
                    {
                        p[0].Kill();
                    }
                    Shutdown();
                };
                menu.MenuItems.Add(menuItem_TaskManager);
                menu.MenuItems.Add(menuItem_Exit);
                _trayIcon.ContextMenu = menu;
            }
        }
        /// <summary>
        /// Brings the main window of the first TaskManager process forward through several window
        /// calls, or starts TaskManager.exe when no such process exists.
        /// </summary>
        private void _trayIcon_DoubleClick(object sender, EventArgs e)
        {
            var p = System.Diagnostics.Process.GetProcessesByName("TaskManager");
            if (p.Length > 0)
            {
                ProcessHelper.ShowWindow(p[0].MainWindowHandle, ProcessHelper.SW_SHOW);
                ProcessHelper.SetForegroundWindow(p[0].MainWindowHandle);
                ProcessHelper.SetActiveWindow(p[0].MainWindowHandle);
                ProcessHelper.SwitchToThisWindow(p[0].MainWindowHandle, true);
            }
            else
            {
                ProcessHelper.StartProcess("TaskManager.exe", "");
            }
        }
    }
}

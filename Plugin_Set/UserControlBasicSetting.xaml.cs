/*
 * Backs a settings page where the user, by keyboard or gamepad, toggles power options, picks a
 * storage drive and a playback device, and sets the master volume. On load it reads the settings
 * XML, or builds and saves defaults, then copies the stored flags onto the toggle buttons. It
 * applies them through changeAllPowerSetting, which also publishes the settings to
 * BasicSettingHelper and writes the file. saveClick rebuilds the settings from the buttons, goes
 * through the same path, and then creates or deletes the scheduled startup task in the background.
 * Volume changes come from controller triggers polled every 20 ms or from keys, and the volume bar
 * hides once the reported input idle time reaches three seconds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using CoreAudioApi;
using SystemCommon;
using SystemCommon.SysControl;
using SystemCommon.SysModel;
using SystemCore;
using SystemInput;
using Plugin_Set.Common;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace Plugin_Set
{
    public partial class UserControlBasicSetting
    {
        public UserControlBasicSetting()
        {
            // The settings file sits in a subfolder of the roaming application data folder, so
            // each Windows user has their own copy.
            _path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"DreamWorld\Setting", "BasicSetting.xml");
            InitializeComponent();
            // Setup waits for Loaded because it reads template parts and ActualWidth, which are
            // not ready before the control is templated and laid out.
            this.Loaded += new RoutedEventHandler(UserControlBasicSetting_Loaded);
        }

        void UserControlBasicSetting_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The disk list is read first because the default drive below is chosen from it.
                _hardDiskInfos = HardDiskHelper.GetDiskInfo();
                // A failure here is swallowed and leaves _audioDevices null; changeAllPowerSetting
                // and audioButton_Click both check for null.
                try
                {
                    _audioDevices = AudioDeviceManager.PlayBackDevices;

                }
                catch (Exception)
                {

                }
                saveHardDiskButton.Focus();
                if (!File.Exists(_path))
                {
                    // The default drive has the most free space: the list is sorted ascending by
                    // FreeSpace and the last entry is taken, so C: with 20 GB and D: with 300 GB
                    // gives D. The audio device starts as the "无" placeholder.
                    _basicSetting = new BasicSetting { Drive = _hardDiskInfos.OrderBy(x => x.FreeSpace).LastOrDefault().Name, AudioDevice = "无", IsHibernateEnable = false, IsLidModeEnable = false, IsScreenModeEnable = false, IsSleepEnable = false, IsUACHighLevel = false };
                    try
                    {
                        // Replaces the placeholder with the current default device's description
                        // when it can be read; otherwise "无" is kept.
                        _basicSetting.AudioDevice = AudioDeviceManager.DefaultPlaybackDevice.DeviceDescription;
                    }
                    catch (Exception)
                    {

                    }
                    // The defaults are saved at once, so later loads take the LoadFromFile branch.
                    XMLHelper<BasicSetting>.SaveToFile(_basicSetting, _path);
                }
                else _basicSetting = XMLHelper<BasicSetting>.LoadFromFile(_path);

                // The task scheduler query runs off the UI thread, and the button is set back on
                // it through Dispatcher.Invoke. _isAutoStartUp keeps this load-time state for
                // saveClick.
                Task.Factory.StartNew(() =>
                {
                    _isAutoStartUp = TaskSchedulerHelper.ExistTask("启动梦幻世界", true);
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        autoStartUpSelectableButton.IsSelected = _isAutoStartUp;
                    }));
                });

                // The flags are copied to the buttons before changeAllPowerSetting because that
                // method reads the buttons, not _basicSetting.
                screenSelectableButton.IsSelected = _basicSetting.IsScreenModeEnable;
                lidSelectableButton.IsSelected = _basicSetting.IsLidModeEnable;
                hibernateSelectableButton.IsSelected = _basicSetting.IsHibernateEnable;
                sleepSelectableButton.IsSelected = _basicSetting.IsSleepEnable;
                uacSelectableButton.IsSelected = _basicSetting.IsUACHighLevel;

                // Reapplies the stored power options, and re-saves on every load. If the stored
                // audio device is not present, it is reset to "无" here.
                changeAllPowerSetting();

                saveHardDiskButton.Content = _basicSetting.Drive;
                // Starts text scrolling when the drive name is wider than the button.
                setTxtAnimation(saveHardDiskButton, ref _sbDisk);

                audioButton.Content = _basicSetting.AudioDevice;
                setTxtAnimation(audioButton, ref _sbAudio);

            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
                DialogHelper.Alert("页面加载出现错误!", "错误", null);
            }
            // A separate try block, so a failure with the controller or audio endpoint is only
            // logged and shows no alert.
            try
            {
                _selectedController = XboxController.RetrieveController(0);
                _audioDevEnum = new MMDeviceEnumerator();
                // Volume control is wired only when at least one active render endpoint exists;
                // otherwise _audioDevice stays null, and the key handler's exceptions are caught
                // and logged.
                if (_audioDevEnum.EnumerateAudioEndPoints(EDataFlow.eRender, EDeviceState.Active).Count > 0)
                {
                    _audioDevice = _audioDevEnum.GetDefaultAudioEndpoint(EDataFlow.eRender, ERole.eMultimedia);
                    // Removing the handler before adding it keeps a single subscription if Loaded
                    // fires again. For the same reason, the old timers are stopped before they are
                    // replaced.
                    _audioDevice.AudioEndpointVolume.OnVolumeNotification -= new AudioEndpointVolumeNotificationDelegate(OnVolumeChanged);
                    _audioDevice.AudioEndpointVolume.OnVolumeNotification += new AudioEndpointVolumeNotificationDelegate(OnVolumeChanged);
                    if (_audioVolumeTimer != null) _audioVolumeTimer.Stop();
                    _audioVolumeTimer = new DispatcherTimer();
                    // At 20 ms per tick and 0.01 per step, holding a trigger sweeps the full 0 to
                    // 1 range in about 100 ticks, roughly two seconds.
                    _audioVolumeTimer.Interval = new TimeSpan(0, 0, 0, 0, 20);
                    _audioVolumeTimer.Tick += new EventHandler(_audioVolumeTimer_Tick);
                    _audioVolumeTimer.Start();
                    audioVolume.Value = _audioDevice.AudioEndpointVolume.MasterVolumeLevelScalar;
                }
                if (_hideVolumeTimer != null) _hideVolumeTimer.Stop();
                var timer = _hideVolumeTimer = new DispatcherTimer();
                timer.Interval = TimeSpan.FromSeconds(1);
                timer.Tick += ((ss, ee) =>
                {
                    // The idle value is read as milliseconds. Once it reaches 3 s the bar is
                    // collapsed; only the volume handlers make it visible again.
                    TimeSpan value = new TimeSpan(0, 0, 0, 0, Convert.ToInt32(WindowsAPI.GetLastInputTime()));
                    if (value >= new TimeSpan(0, 0, 3))
                    {
                        audioVolume.Visibility = Visibility.Collapsed;

                    }
                });
                timer.Start();
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
            }
        }

        void _audioVolumeTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Triggers change the volume only while keyboard focus is inside this page.
                if (this.IsKeyboardFocusWithin)
                {
                    // The threshold of 15 ignores light trigger pressure. The right trigger wins
                    // when both are held.
                    if (_selectedController.RightTrigger > 15)
                    {
                        // Adds 0.01 at 0.99 or below; above that it snaps to 1, so 0.995 becomes 1
                        // and the level never exceeds 1.
                        if (_audioDevice.AudioEndpointVolume.MasterVolumeLevelScalar <= 0.99f) //设置音量
                            _audioDevice.AudioEndpointVolume.MasterVolumeLevelScalar += (0.01f);
                        else _audioDevice.AudioEndpointVolume.MasterVolumeLevelScalar = 1;
                        audioVolume.Visibility = Visibility.Visible;

                    }
                    else if (_selectedController.LeftTrigger > 15)
                    {
                        // The lower bound mirrors the upper one: below 0.01 the level snaps to 0
                        // instead of going negative.
                        if (_audioDevice.AudioEndpointVolume.MasterVolumeLevelScalar >= 0.01f)
                            _audioDevice.AudioEndpointVolume.MasterVolumeLevelScalar -= (0.01f);
                        else _audioDevice.AudioEndpointVolume.MasterVolumeLevelScalar = 0;
                        audioVolume.Visibility = Visibility.Visible;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
            }
        }

        private void OnVolumeChanged(AudioVolumeNotificationData data)
        {
            // The endpoint notification may arrive on another thread, so the slider is updated
            // through the dispatcher. Any level above zero also clears mute.
            this.Dispatcher.Invoke(new Action(() =>
            {
                audioVolume.Value = data.MasterVolume;
                if (data.MasterVolume > 0)
                    _audioDevice.AudioEndpointVolume.Mute = false;
            }));
        }

        private void saveClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Drive and audio device are taken from the button text, which the click handlers
                // cycle.
                var basicSetting = new BasicSetting();
                basicSetting.IsSleepEnable = sleepSelectableButton.IsSelected;
                basicSetting.IsScreenModeEnable = screenSelectableButton.IsSelected;
                basicSetting.IsLidModeEnable = lidSelectableButton.IsSelected;
                basicSetting.IsHibernateEnable = hibernateSelectableButton.IsSelected;
                basicSetting.IsUACHighLevel = uacSelectableButton.IsSelected;
                basicSetting.Drive = this.saveHardDiskButton.Content.ToString();
                basicSetting.AudioDevice = audioButton.Content.ToString();
                // This must be assigned before changeAllPowerSetting, which reads and saves
                // _basicSetting.
                _basicSetting = basicSetting;
                changeAllPowerSetting();

                // Compared with the load-time _isAutoStartUp, the task is created only if it did
                // not exist and deleted only if it did.
                if (autoStartUpSelectableButton.IsSelected)
                {
                    Task.Factory.StartNew(() =>
                    {
                        if (!_isAutoStartUp) //如果自启动之前是关的 则开
                            TaskSchedulerHelper.CreateTask("梦幻世界.exe", "启动梦幻世界");
                    });
                }
                else
                {
                    Task.Factory.StartNew(() =>
                    {
                        if (_isAutoStartUp)
                            TaskSchedulerHelper.DeleteTask("启动梦幻世界");
                    });
                }
                //返回设置
                PluginManager.ChangeContent(MainHelper.UserControlMain.ucSetting);
                // Same navigation as backPage, but it runs after the settings have been applied
                // and saved.
                MainHelper.UserControlMain.ucSetting.FromBasic = true;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
                DialogHelper.Alert("页面加载出现错误!", "错误", null);
            }

        }
        /// <summary>
        /// 选择音频设备点击
        /// </summary>
        private void audioButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AudioHelper.Play(SysAudio.back, false);
                try
                {
                    // The device list is re-read on each click, so added or removed devices show
                    // up.
                    _audioDevices = AudioDeviceManager.PlayBackDevices;
                }
                catch (Exception)
                {
                }
                if (audioButton.Content != null && _audioDevices != null)
                {
                    // Moves to the device after the one whose description matches the button text,
                    // wrapping from the last to the first. For example, with three devices index 2
                    // goes to 0. Text that matches none, such as "无", jumps to the first.
                    var index = _audioDevices.Where(x => x.DeviceDescription == audioButton.Content.ToString()).FirstOrDefault();
                    if (index != null)
                    {
                        var i = _audioDevices.IndexOf(index);
                        if (i < _audioDevices.Count - 1)
                        {
                            audioButton.Content = _audioDevices[i + 1].DeviceDescription;
                        }
                        else
                        {
                            audioButton.Content = _audioDevices[0].DeviceDescription;
                        }
                    }
                    else
                    {
                        audioButton.Content = _audioDevices[0].DeviceDescription;
                    }
                    setTxtAnimation(audioButton, ref _sbAudio);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
                DialogHelper.Alert("页面加载出现错误!", "错误", null);
            }
        }

        /// <summary>
        /// 选择硬盘点击
        /// </summary>
        private void saveHardDiskButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AudioHelper.Play(SysAudio.back, false);
                _hardDiskInfos = HardDiskHelper.GetDiskInfo();
                if (saveHardDiskButton.Content != null)
                {
                    // Drives cycle the same way by Name, and the list is re-read on each click.
                    var index = _hardDiskInfos.Where(x => x.Name == saveHardDiskButton.Content.ToString()).FirstOrDefault();
                    if (index != null)
                    {
                        var i = _hardDiskInfos.IndexOf(index);
                        if (i < _hardDiskInfos.Count - 1)
                        {
                            saveHardDiskButton.Content = _hardDiskInfos[i + 1].Name;
                        }
                        else
                        {
                            saveHardDiskButton.Content = _hardDiskInfos[0].Name;
                        }
                    }
                    else
                    {
                        saveHardDiskButton.Content = _hardDiskInfos[0].Name;
                    }
                    setTxtAnimation(saveHardDiskButton, ref _sbDisk);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
                DialogHelper.Alert("页面加载出现错误!", "错误", null);
            }
        }


        /// <summary>
        /// 保存之后更新基础设置
        /// </summary>
        private void updateBasicSetting()
        {
            // Publishes the settings to a shared holder, so other code sees the new values without
            // reading the file.
            BasicSettingHelper.BasicSettings = _basicSetting;
        }
        /// <summary>
        /// 改变所有电源设置
        /// </summary>
        private void changeAllPowerSetting()
        {
            try
            {
                // Each power option is applied from its button's current state.
                PowerOptionHelper.ChangePowerSetting(PowerSettings.Lid, lidSelectableButton.IsSelected);
                PowerOptionHelper.ChangePowerSetting(PowerSettings.Hibernate, hibernateSelectableButton.IsSelected);
                PowerOptionHelper.ChangePowerSetting(PowerSettings.ScreenSaver, screenSelectableButton.IsSelected);
                PowerOptionHelper.ChangePowerSetting(PowerSettings.Sleep, sleepSelectableButton.IsSelected);


                AudioDevice audio = null;
                // The stored device is looked up by description. If found, it becomes the system
                // default; otherwise "无" is stored, so the file never names a device that is
                // absent.
                if (_audioDevices != null) audio = _audioDevices.Where(x => x.DeviceDescription == _basicSetting.AudioDevice).FirstOrDefault();
                if (audio != null)
                {
                    audio.SetAsDefaultDevice();
                    _basicSetting.AudioDevice = audio.DeviceDescription;
                }
                else _basicSetting.AudioDevice = "无";
                // Publishes and then saves, both after the audio device has been normalised.
                updateBasicSetting();
                XMLHelper<BasicSetting>.SaveToFile(_basicSetting, _path);
            }

            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
                DialogHelper.Alert("页面加载出现错误!", "错误", null);
            }
        }
        /// <summary>
        /// 设置文字自动滚动防止越界
        /// </summary>
        private void setTxtAnimation(Button animButton, ref Storyboard sb)
        {
            if (animButton.Content != null)
            {
                // "text" is the TextBlock's name in the button template; the as-cast gives null if
                // the template lacks it.
                var tb = animButton.Template.FindName("text", animButton) as TextBlock;
                // ActualWidth is the space the label must fit in before scrolling.
                TextAnimationHelper.SetTxtAnimation(tb, sb, animButton.ActualWidth, true);
            }
        }

        private void UserControl_KeyUp(object sender, KeyEventArgs e)
        {
            // A and Return only play the click sound here.
            if (e.Key == Key.A || e.Key == Key.Return)
            {
                AudioHelper.Play(SysAudio.back,false);
            }
            // B, Escape and Backspace leave without saving, so changed buttons are not applied.
            if (e.Key == Key.B || e.Key == Key.Escape || e.Key == Key.Back)
            {
                //返回设置
                backPage();
            }
        }

        private void btnA_Click(object sender, RoutedEventArgs e)
        {
            AudioHelper.Play(SysAudio.back, false);
            // SelectableButton is tested first, so it is toggled rather than clicked. Other
            // buttons get a raised ClickEvent, so their Click handlers run as if pressed.
            if (Keyboard.FocusedElement is SelectableButton)
            {
                var x = Keyboard.FocusedElement as SelectableButton;
                x.IsSelected = !x.IsSelected;
            }
            else if (Keyboard.FocusedElement is Button)
            {
                var x = Keyboard.FocusedElement as Button;
                x.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent, x));
            }
            else DialogHelper.Alert("按钮未获取焦点");
        }

        private void btnB_Click(object sender, RoutedEventArgs e)
        {
            backPage();
        }

        /// <summary>
        /// Leaves without applying or saving anything, unlike saveClick.
        /// </summary>
        private void backPage()
        {
            AudioHelper.Play(SysAudio.back, false);
            PluginManager.ChangeContent(MainHelper.UserControlMain.ucSetting);
            MainHelper.UserControlMain.ucSetting.FromBasic = true;
        }

        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // R/F1 and E/F12 mirror the triggers with one 0.01 step per key-down, so key
                // auto-repeat gives repeated steps.
                if (e.Key == Key.R || e.Key == Key.F1)
                {
                    if (_audioDevice.AudioEndpointVolume.MasterVolumeLevelScalar <= 0.99f) //设置音量
                        _audioDevice.AudioEndpointVolume.MasterVolumeLevelScalar += (0.01f);
                    else _audioDevice.AudioEndpointVolume.MasterVolumeLevelScalar = 1;
                    audioVolume.Visibility = Visibility.Visible;
                }

                else if (e.Key == Key.E || e.Key == Key.F12)
                {
                    if (_audioDevice.AudioEndpointVolume.MasterVolumeLevelScalar >= 0.01f)
                        _audioDevice.AudioEndpointVolume.MasterVolumeLevelScalar -= (0.01f);
                    else _audioDevice.AudioEndpointVolume.MasterVolumeLevelScalar = 0;
                    audioVolume.Visibility = Visibility.Visible;
                }

            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "");
            }
        }

        /// <summary>
        /// Path of the per-user settings XML, set in the constructor.
        /// </summary>
        string _path;
        /// <summary>
        /// Current settings, shared by load, saveClick and changeAllPowerSetting.
        /// </summary>
        BasicSetting _basicSetting;
        List<DiskInfo> _hardDiskInfos;
        /// <summary>
        /// Null when enumeration failed; every reader checks for that.
        /// </summary>
        System.Collections.ObjectModel.ReadOnlyCollection<CoreAudioApi.AudioDevice> _audioDevices;
        Storyboard _sbAudio, _sbDisk;
        /// <summary>
        /// Set only when an active render endpoint exists; the timer and key handlers use it.
        /// </summary>
        MMDevice _audioDevice; //当前音频设备
        MMDeviceEnumerator _audioDevEnum;
        XboxController _selectedController;
        DispatcherTimer _audioVolumeTimer; //音量循环
        DispatcherTimer _hideVolumeTimer;
        /// <summary>
        /// Set by the background query at load; saveClick compares against it.
        /// </summary>
        bool _isAutoStartUp;
    }
}

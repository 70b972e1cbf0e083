/*
 * Searches Bluetooth for devices whose names contain the Wii resource text and shows them in four
 * controller slots, polling until four are connected. Each pass runs on a background task and
 * lists the devices. It removes those whose remembered and connected flags disagree, then updates
 * the slots and count texts on the UI thread. If a device is still unconnected, one connect
 * attempt starts and its callback triggers the next pass; otherwise the pass calls CallBack
 * itself. Slot addresses and states persist between passes, so a slot left pending in one pass is
 * settled in a later one.
 */
using InTheHand.Net.Sockets;
using Plugin_Set.Properties;
using SystemCommon.SysControl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using SystemUtility;

namespace Plugin_Set
{
    /// <summary>
    /// UserControlConnectWiiController.xaml 的交互逻辑
    /// </summary>
    public partial class UserControlConnectWiiController : UserControl
    {
        private string _wiiName = Properties.Resources.Wii;
        private string _foundFormat = Properties.Resources.WiiControllerFoundCountFormat;
        private string _connectedFormat = Properties.Resources.WiiControllerConnectedCountFormat;

        /// <summary>
        /// Checked at the start of each pass; while false, DiscoverController does nothing, so no
        /// further pass starts.
        /// </summary>
        public bool Polling = true;
        List<BluetoothDeviceInfo> _bluetoothDevices;
        List<BluetoothDeviceInfo> _allDevices;
        List<WiiController> _controllers;

        public UserControlConnectWiiController()
        {
            InitializeComponent();
            Polling = true;
            _bluetoothDevices = new List<BluetoothDeviceInfo>();
            _allDevices = new List<BluetoothDeviceInfo>();
            // Order matters: when a connected device has no slot yet, it takes the first empty
            // slot in this list.
            _controllers = new List<WiiController>() { wii1, wii2, wii3, wii4 };
            Loaded += UserControlConnectWiiController_Loaded;
        }

        void UserControlConnectWiiController_Loaded(object sender, RoutedEventArgs e)
        {
            DiscoverController();
        }

        public void DiscoverController()
        {
            if (Polling)
            {
                ucLoading.IsActive = true;
                Task.Factory.StartNew(() =>
                  {
                      _allDevices = BluetoothHelper.GetBluetoothDevices().Where(x => x.DeviceName.Contains(_wiiName)).ToList();
                      // Remembered but not connected, or connected but not remembered; these get
                      // RemoveDevice below and are left out of _bluetoothDevices.
                      var dull = _allDevices.Where(x => (x.Remembered && !x.Connected) || (!x.Remembered && x.Connected)).ToList();

                      _bluetoothDevices = _allDevices.Where(x => (!x.Connected && !x.Remembered) || (x.Remembered && x.Connected)).ToList();
                      for (int i = 0; i < dull.Count; i++)
                      {
                          BluetoothHelper.RemoveDevice(dull[i]);
                      }

                      // Taken from _allDevices, so a connected device that was just removed as
                      // mismatched still counts here.
                      var connectedDevices = _allDevices.Where(x => x.Connected).ToList();
                      Dispatcher.Invoke(new Action(() =>
                          {
                              ucLoading.IsActive = false;
                              wiiControllerFoundCount.Text = string.Format(_foundFormat, _allDevices.Count);
                              // Fills at most four slots. Device i takes the slot that already holds
                              // its address, else the first empty one.
                              for (int i = 0; i < connectedDevices.Count && i < 4; i++)
                              {
                                  var controller = _controllers.FirstOrDefault(x => x.Address == connectedDevices[i].DeviceAddress.ToString()) ?? _controllers.FirstOrDefault(x => string.IsNullOrEmpty(x.Address));
                                  if (controller != null)
                                  {
                                      controller.Address = connectedDevices[i].DeviceAddress.ToString();
                                      controller.State = ControllerState.True;
                                  }
                              }
                              var count = _controllers.Where(x => x.State == ControllerState.True).ToList().Count;
                              wiiConnectCount.Text = string.Format(_connectedFormat, count);
                              // Runs after slot assignment, so a pending slot whose device has
                              // connected is already True; only slots still False that hold an
                              // address become Error and are freed.
                              for (int i = 0; i < _controllers.Count; i++)
                              {
                                  if (!string.IsNullOrEmpty(_controllers[i].Address) &&
                                      _controllers[i].State == ControllerState.False)
                                  {
                                      _controllers[i].State = ControllerState.Error;
                                      _controllers[i].Address = null;
                                  }
                              }
                          }));

                      bool connecting = false;
                      // Example: three remotes found, none remembered or connected, gives 3 versus
                      // 0 connected, so a connect is tried; two that are both remembered and
                      // connected give 2 versus 2, so none is.
                      if (_bluetoothDevices.Count != connectedDevices.Count && _bluetoothDevices.Count > 0)
                      {
                          connecting = CheckWiiControllerAndConnect();
                      }

                      // Keeps polling through CallBack until four remotes are connected. While a
                      // connect runs, its callback starts the next pass.
                      if (connectedDevices.Count < 4 && !connecting)
                      {
                          CallBack(null);
                      }
                  });
            }
        }

        /// <summary> 有没连接上的Wii就连接他 </summary>
        bool CheckWiiControllerAndConnect()
        {
            bool connecting = false;
            // Only devices neither remembered nor connected remain here; at most one is tried per
            // pass, the first in list order.
            var notConnectedControllers = _bluetoothDevices.Where(x => !x.Connected).ToList();
            if (notConnectedControllers.Count > 0)
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    var device = notConnectedControllers.FirstOrDefault();
                    if (device != null)
                    {
                        // && binds tighter than ||, so a slot qualifies if it is not True and
                        // already holds this address, or if its address is empty in any state;
                        // ordering by Name picks the lowest-named one.
                        var controller = _controllers.Where(x => x.State != ControllerState.True && x.Address == device.DeviceAddress.ToString() || string.IsNullOrEmpty(x.Address)).OrderBy(x => x.Name).ToList().FirstOrDefault();
                        if (controller != null)
                        {
                            // False marks a pending attempt. The pass that Connect's callback starts
                            // turns it into Error if it did not connect.
                            controller.State = ControllerState.False;
                            controller.Address = device.DeviceAddress.ToString();
                            connecting = true;
                            Task.Factory.StartNew(() =>
                            {
                                BluetoothHelper.Connect(device, CallBack);
                            });
                        }
                    }

                }));
            }
            // Set inside Dispatcher.Invoke, which runs synchronously, so the value is final here;
            // true tells the caller not to start a pass itself.
            return connecting;
        }

        /// <summary>
        /// Ignores the async result and marshals DiscoverController onto the UI thread, which then
        /// starts the next background pass.
        /// </summary>
        void CallBack(IAsyncResult iar)
        {
            Dispatcher.Invoke(new Action(DiscoverController));
        }

    }
}

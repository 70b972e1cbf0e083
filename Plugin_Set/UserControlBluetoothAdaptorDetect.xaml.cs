/*
 * Checks on a background task whether a Bluetooth adaptor is present, then shows the answer in the
 * view. Loading the control calls CheckBluetoothAdaptor. That method turns on the loading
 * indicator and calls BluetoothHelper.HasBluetooth off the UI thread, storing the answer in
 * HasBluetoothAdaptor. It then goes back through the Dispatcher to show one of the two messages,
 * set the adaptor image's opacity and stop the indicator.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SystemInput;
using System.Threading.Tasks;
using SystemCommon;
using ManagedWifi;
using SystemUtility;
using Visibility = System.Windows.Visibility;

namespace Plugin_Set
{
    public partial class UserControlBluetoothAdaptorDetect : UserControl
    {
        /// <summary>
        /// Written by the background task before the view is updated. Until the first check returns
        /// it holds its default, false.
        /// </summary>
        public bool HasBluetoothAdaptor { get; set; }

        public UserControlBluetoothAdaptorDetect()
        {
            InitializeComponent();
            this.Loaded += UserControlBluetoothAdaptorDetect_Loaded;
        }
        private void UserControlBluetoothAdaptorDetect_Loaded(object sender, RoutedEventArgs e)
        {
            CheckBluetoothAdaptor();
        }
        /// <summary>
        /// This can also be called after loading. Each call starts its own task, which re-applies
        /// the view when its own check returns.
        /// </summary>
        public void CheckBluetoothAdaptor()
        {
            ucLoading.IsActive = true;
            Task.Factory.StartNew(() =>
                                      {
                                          HasBluetoothAdaptor = BluetoothHelper.HasBluetooth();
                                          this.Dispatcher.Invoke(new Action(() =>
                                                              {
                                                                  foundBluetoothText.Visibility = HasBluetoothAdaptor
                                                                                               ? Visibility.Visible
                                                                                               : Visibility.Collapsed;
                                                                  notFoundBluetoothText.Visibility = (!HasBluetoothAdaptor)
                                                                                               ? Visibility.Visible
                                                                                               : Visibility.Collapsed;
                                                                  // Fully opaque when an adaptor is found, and half
                                                                  // transparent (0.5) when none is found.
                                                                  bluetoothAdaptor.Opacity = HasBluetoothAdaptor ? 1 : 0.5;
                                                                  ucLoading.IsActive = false;
                                                              }));
                                      });
        }

    }
}

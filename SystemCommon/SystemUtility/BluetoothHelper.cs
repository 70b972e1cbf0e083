using System;
using System.Collections.Generic;
using System.Linq;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;

namespace SystemUtility
{
    /// <summary>
    /// 蓝牙 (32feet.NET): the adapter, device discovery and pairing of HID devices such as Wii remotes.
    /// </summary>
    public static class BluetoothHelper
    {
        /// <summary>
        /// Whether the machine has a Bluetooth adapter.
        /// </summary>
        public static bool HasBluetooth()
        {
            try
            {
                return BluetoothRadio.Default != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The devices in range and the paired ones.
        /// </summary>
        public static List<BluetoothDeviceInfo> GetBluetoothDevices()
        {
            using (var client = new BluetoothClient())
            {
                return client.DiscoverDevices().Union(client.PairedDevices).GroupBy(d => d.DeviceAddress).Select(g => g.First()).ToList();
            }
        }

        /// <summary>
        /// Forgets the pairing.
        /// </summary>
        public static bool RemoveDevice(BluetoothDeviceInfo device)
        {
            return BluetoothSecurity.RemoveDevice(device.DeviceAddress);
        }

        /// <summary>
        /// Connects the device as an input device (its HID service), then calls callback.
        /// </summary>
        public static void Connect(BluetoothDeviceInfo device, AsyncCallback callback)
        {
            try
            {
                device.SetServiceState(BluetoothService.HumanInterfaceDevice, true);
            }
            catch (Exception ex)
            {
                SystemCommon.LogHelper.Error(ex, device.DeviceName);
            }
            if (callback != null)
            {
                callback(null);
            }
        }

        /// <summary>
        /// Remembered (paired) as 32feet 3 named it.
        /// </summary>
        extension(BluetoothDeviceInfo device)
        {
            public bool Remembered
            {
                get { return device.Authenticated; }
            }
        }
    }
}

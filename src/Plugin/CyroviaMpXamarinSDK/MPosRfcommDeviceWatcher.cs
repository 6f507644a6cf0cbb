/*
 * Runs a short scan for paired Bluetooth devices through one shared static DeviceWatcher and
 * gathers each result that has a non-blank name into a shared static collection.
 * getRfcommDeviceCollection waits out a watcher that is still stopping, starts it, polls until it
 * leaves the Started state, then stops it and returns the collection. The watcher is created once
 * and reused across scans, so its event handlers are attached only on the first start. Callers
 * receive the same collection instance each time, and the next scan clears it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;
using Windows.Devices.Bluetooth;
using Windows.Devices.Enumeration;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    class MPosRfcommDeviceWatcher
    {
        private static DeviceWatcher _deviceWatcher = null;
        private static ObservableCollection<MPosRfcommDevice> _resultCollection = new ObservableCollection<MPosRfcommDevice>();
        /// <summary>
        /// Set once the handlers are on the reused watcher; attaching them again would fire each
        /// handler twice per event and add every device twice.
        /// </summary>
        private static bool _handlersRegistered = false;

        /// <summary>
        /// Each polling loop is capped at 50 steps of 100 ms. For example, if enumeration completes
        /// after 1.2 s, the second loop exits at about 1.2–1.3 s, and the extra delay brings the
        /// wait to about 1.4 s before stopping.
        /// </summary>
        public static async Task<ObservableCollection<MPosRfcommDevice>> getRfcommDeviceCollection()
        {
            for (int i = 0; i < 50 && _deviceWatcher != null && _deviceWatcher.Status == DeviceWatcherStatus.Stopping; i++) await Task.Delay(100);   // a stopping watcher cannot start again
            startDeviceWatcher();
            
            for (int i = 0; i < 50 && _deviceWatcher != null && _deviceWatcher.Status == DeviceWatcherStatus.Started; i++) await Task.Delay(100);   // until EnumerationCompleted, at most 5 s
            await Task.Delay(100);     // Wait 100msec.
            stopDeviceWatcher();

            return _resultCollection;
        }

        /// <summary>
        /// Reports the size of the last scan's results and returns 0 if there is no collection.
        /// </summary>
        public static int getCurrentDeviceCount()
        {
            if (_resultCollection == null) return 0;

            MPosDebug.WriteLine("getCurrentDeviceCount : Count = " + _resultCollection.Count.ToString());

            return _resultCollection.Count;
        }

        private static void stopDeviceWatcher()
        {
            MPosDebug.WriteLine("stopDeviceWatcher : START");

            if (_deviceWatcher != null)
            {
                // Stop is called only in these two states; in any other state the watcher is left
                // as it is.
                if (DeviceWatcherStatus.Started == _deviceWatcher.Status
                 || DeviceWatcherStatus.EnumerationCompleted == _deviceWatcher.Status)
                {
                    _deviceWatcher.Stop();
                }
            }
            MPosDebug.WriteLine("stopDeviceWatcher : END");
        }

        private static void startDeviceWatcher()
        {
            MPosDebug.WriteLine("startDeviceWatcher : START");

            // Stops any running scan first so the collection is not cleared while events are still
            // adding to it.
            stopDeviceWatcher();
            if (_resultCollection != null) 
            { 
                _resultCollection.Clear(); 
            }

            // Asks for the device address and connection state, along with a selector limited to
            // paired devices, returned as association endpoints.
            String[] requestedProperties = { "System.Devices.Aep.DeviceAddress", "System.Devices.Aep.IsConnected" };
            if (_deviceWatcher == null)
            {
                // Request additional properties
                _deviceWatcher = DeviceInformation.CreateWatcher(
                        BluetoothDevice.GetDeviceSelectorFromPairingState(true),
                        requestedProperties,
                        DeviceInformationKind.AssociationEndpoint);
            }

            if (_deviceWatcher == null) 
            {
                MPosDebug.WriteLine("startDeviceWatcher : deviceWatcher is null");

                MPosDebug.WriteLine("startDeviceWatcher : END");
                return; 
            }

            // Register event handlers before starting the watcher.
            if (!_handlersRegistered)
            {
                #region type added event
                // Runs on a worker task and takes the collection lock, because Added and Removed
                // can arrive at the same time.
                _deviceWatcher.Added += async (watcher, deviceInfo) =>
                {
                    await Task.Factory.StartNew(() =>
                    {
                        if (deviceInfo.Name != "")
                        {
                            // Make sure device name isn't blank before adding
                            MPosDebug.WriteLine("startDeviceWatcher : Added");
                            lock (_resultCollection) _resultCollection.Add(new MPosRfcommDevice(deviceInfo));

                            MPosDebug.WriteLine("startDeviceWatcher : Added, id = " + deviceInfo.Id);
                        }
                    });
                };
                #endregion
                #region type EnumerationCompleted

                // Logs only. The polling loop in getRfcommDeviceCollection notices completion
                // through the watcher's status, not through this event.
                _deviceWatcher.EnumerationCompleted += async (watcher, obj) =>
                {
                    await Task.Factory.StartNew(() =>
                    {
                        MPosDebug.WriteLine("startDeviceWatcher : Enumeration completed. ");
                    });
                };
                #endregion
                #region type removed
                // Searches linearly by Id and removes the first match. The break is required
                // because removing an item inside the foreach would break the enumeration.
                _deviceWatcher.Removed += async (watcher, deviceInfoUpdate) =>
                {
                    await Task.Factory.StartNew(() =>
                    {
                        lock (_resultCollection)
                        foreach (MPosRfcommDevice rfcommInfoDisp in _resultCollection)
                        {
                            MPosDebug.WriteLine("startDeviceWatcher : deviceWatcher.Removed, rfcommInfoDisp.Id = " + rfcommInfoDisp.Id);
                            if (rfcommInfoDisp.Id == deviceInfoUpdate.Id)
                            {
                                MPosDebug.WriteLine("startDeviceWatcher : deviceWatcher.Removed, deviceInfoUpdate.Id = " + deviceInfoUpdate.Id);
                                _resultCollection.Remove(rfcommInfoDisp);
                                break;
                            }
                        }
                    });
                };
                #endregion
                #region type Stopped
                _deviceWatcher.Stopped += async (watcher, obj) =>
                {
                    await Task.Factory.StartNew(() =>
                    {
                        MPosDebug.WriteLine("startDeviceWatcher : deviceWatcher.Stopped");
                    });
                };
                #endregion

                _handlersRegistered = true;
            }

            // Empties the collection again just before Start, so only devices from this scan
            // remain.
            _resultCollection.Clear();

            _deviceWatcher.Start();

            MPosDebug.WriteLine("startDeviceWatcher : END");
        }
    }
}

/*
 * Looks up a Bluetooth RFCOMM device by host name in the collection from
 * MPosRfcommDeviceWatcher.getRfcommDeviceCollection, then reports either its connection state, its
 * access permission or its Id. Each of the three static methods fetches the collection again and
 * uses the first device whose DeviceInformation.Id contains the host name in all-lowercase or
 * all-uppercase form. The two check methods return true when the collection is null or no device
 * matches, so only an explicit reading produces false. The class keeps no fields, so calls share
 * no state and need no order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;
using System.Threading.Tasks;
using Windows.Devices.Enumeration;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
	internal class MPosRfcommBluetoothHelper
	{
		public static async Task<bool> checkRfcommConnection(string hostName)
		{
			// Starts as true so that a null collection, no matching device or an absent
			// IsConnected property all report connected.
			var isConnected = true;

			MPosDebug.WriteLine("checkRfcommConnection : START");

			// 全てのMPOSを含むコーディネートされたデバイスのコレクションを取得
			var targetDeviceCollection = await MPosRfcommDeviceWatcher.getRfcommDeviceCollection();

			// nullだった場合
			if (targetDeviceCollection is null)
			{
				MPosDebug.WriteLine("checkRfcommConnection : resultCollection is null");
				MPosDebug.WriteLine("checkRfcommConnection : END");
				return isConnected;
			}

			// IDに指定のホスト名を含むデバイスを１件取得する
			var rfcommInfoDisp = targetDeviceCollection.ToArray().Where(c => c.DeviceInformation.Id.Contains(hostName.ToLower()) || c.DeviceInformation.Id.Contains(hostName.ToUpper())).FirstOrDefault();

			// Only the first match is used; for hostName "Ab12" the test looks for "ab12" or
			// "AB12", so an Id holding "Ab12" matches neither.
			if (rfcommInfoDisp is { })
			{
				// rfcommInfoDisp.DeviceInformation.IdはrfcommInfoDisp.Idで置き換えられるけど・・・
				// せっかく作ってしまったので、デバイス情報はこちらから取得
				MPosDebug.WriteLine("checkRfcommConnection : rfcommInfoDisp.Id = " + rfcommInfoDisp.Id);

				// Asks for the AEP IsConnected property so that it is filled in device.Properties.
				var device = await Windows.Devices.Enumeration.DeviceInformation.CreateFromIdAsync(
					rfcommInfoDisp.Id
					, new List<string>()
					{
						"System.Devices.Aep.IsConnected"
					}
				);

				// If the property is absent, FirstOrDefault yields a default pair whose Value is
				// null, the cast gives null and ?? keeps true; a boxed false gives false.
				isConnected = (bool?)device.Properties.FirstOrDefault(p => p.Key == "System.Devices.Aep.IsConnected").Value ?? isConnected;
			}

			MPosDebug.WriteLine("checkRfcommConnection : isConnected = " + isConnected.ToString());
			MPosDebug.WriteLine("checkRfcommConnection : END");
			return isConnected;
		}

		public static async Task<bool> checkBluetoothPermission(string hostName)
		{
			MPosDebug.WriteLine("checkBluetoothPermission : START");

			// 全てのMPOSを含むコーディネートされたデバイスのコレクションを取得
			ObservableCollection<MPosRfcommDevice> resultCollection = null;

			// A null collection or an empty host name returns true before any device is looked up.
			resultCollection = await MPosRfcommDeviceWatcher.getRfcommDeviceCollection();

			// nullだった場合
			if (resultCollection is null)
			{
				MPosDebug.WriteLine("checkBluetoothPermission : resultCollection is null");
				MPosDebug.WriteLine("checkBluetoothPermission : END");
				return true;
			}

			// hostNameが未指定の場合
			if(hostName.Length <= 0)
			{
				MPosDebug.WriteLine("checkBluetoothPermission : hostName is empty");
				MPosDebug.WriteLine("checkBluetoothPermission : END");
				return true;
			}

			MPosDebug.WriteLine("checkBluetoothPermission : resultCollection.Count = " + resultCollection.Count);

			// IDに指定のホスト名を含むデバイスを１件取得しaccessStatusを確認
			for (var i = 0; i < resultCollection.Count; i++)
			{
				try
				{
					// First throws InvalidOperationException when no Id matches; the catch logs it
					// and the loop goes on, so no match ends with true. Each pass repeats the same
					// lookup.
					var rfcommInfoDisp = resultCollection.ToArray().Where(c => c.DeviceInformation.Id.Contains(hostName.ToLower()) || c.DeviceInformation.Id.Contains(hostName.ToUpper())).First();

					if (rfcommInfoDisp is { })
					{
						// Reads the matched device's current access status synchronously by its
						// wrapper Id.
						var device = Windows.Devices.Enumeration.DeviceAccessInformation.CreateFromId(rfcommInfoDisp.Id);
						Windows.Devices.Enumeration.DeviceAccessStatus accessStatus = device.CurrentStatus;

						MPosDebug.WriteLine("checkBluetoothPermission: accessStatus = " + accessStatus.ToString());

						// Allowed and Unspecified only leave the switch, so the loop continues;
						// DeniedByUser and DeniedBySystem return false at once, and any other
						// status also continues the loop.
						switch (accessStatus)
						{
							// 許可
							case DeviceAccessStatus.Allowed:
								MPosDebug.WriteLine("checkBluetoothPermission: DeviceAccessStatus.Allowed");

								break;

							// 許可されていない
							case DeviceAccessStatus.DeniedByUser:
								MPosDebug.WriteLine("checkBluetoothPermission: DeviceAccessStatus.DeniedByUser");
								MPosDebug.WriteLine("checkBluetoothPermission: END");
								return false;

							// 指定されていない
							case DeviceAccessStatus.Unspecified:
								MPosDebug.WriteLine("checkBluetoothPermission: DeviceAccessStatus.Unspecified");

								break;

							// システムによって許可されていない
							case DeviceAccessStatus.DeniedBySystem:
								MPosDebug.WriteLine("checkBluetoothPermission: DeviceAccessStatus.DeniedBySystem");
								return false;
						}
					}
				}
				catch (Exception ex)
				{
					MPosDebug.WriteLine("checkBluetoothPermission : ex = " + ex.Message);
				}
			}

			MPosDebug.WriteLine("checkBluetoothPermission : END");
			return true;
		}

		/// <summary>
		/// Returns the wrapper Id of the first device whose DeviceInformation.Id contains hostName
		/// lowercased or uppercased, or null when the collection is null or nothing matches.
		/// </summary>
		public static async Task<string> getRfcommId(string hostName)
		{
			MPosDebug.WriteLine("getRfcommId : START");

			// 全てのMPOSを含むコーディネートされたデバイスのコレクションを取得
			ObservableCollection<MPosRfcommDevice> resultCollection = null;

			string result = null;

			resultCollection = await MPosRfcommDeviceWatcher.getRfcommDeviceCollection();

			// nullだった場合
			if (resultCollection is null)
			{
				MPosDebug.WriteLine("getRfcommId : resultCollection is null");
				MPosDebug.WriteLine("getRfcommId : END");
				return result;
			}

			MPosDebug.WriteLine("getRfcommId : resultCollection.Count = " + resultCollection.Count);

			// IDに指定のホスト名を含むデバイスを１件取得する
			var rfcommInfoDisp = resultCollection.ToArray().Where(c => c.DeviceInformation.Id.Contains(hostName.ToLower()) || c.DeviceInformation.Id.Contains(hostName.ToUpper())).FirstOrDefault();

			if (rfcommInfoDisp is { })
			{
				result = rfcommInfoDisp.Id;
			}

			MPosDebug.WriteLine("getRfcommId : END");
			return result;
		}
	}
}

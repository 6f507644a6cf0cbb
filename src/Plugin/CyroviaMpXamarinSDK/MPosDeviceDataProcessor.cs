/*
 * Buffers bytes that arrive from a device in a MemoryStream and hands them back to awaiting
 * callers in pieces. writeData appends incoming chunks under _Locker. The two
 * getDataFromMemoryStream overloads poll the buffer every 10 ms until a byte pattern appears, a
 * byte count is reached, or a timeout expires. Both then snapshot everything buffered, cut out the
 * part they return, and call initDataStream before returning. clearDataStream leaves the field
 * null, so initDataStream has to run before the next read, and writeData skips writes while the
 * field is null.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System.IO;
using System.Diagnostics;

using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    /// <summary>
    /// Class provides for WinRT Bluetooth data processing events
    /// </summary>
    internal class MPosDeviceDataProcessor
    {
        /// <summary>
        /// Shared buffer. Each write leaves Position at the end of the stream, so Position and
        /// Length both equal the number of bytes buffered since the stream was last replaced.
        /// </summary>
        private MemoryStream _DataStream = new MemoryStream();
        /// <summary>
        /// Guards replacing _DataStream and writing to it.
        /// </summary>
        private readonly object _Locker = new object();

        /// <summary>
        /// Disposes the buffer and leaves the field null. Until initDataStream runs again,
        /// writeData drops incoming data.
        /// </summary>
        public void clearDataStream()
        {
            lock (this._Locker)
            {
                if (this._DataStream != null) { this._DataStream.Dispose(); }
                this._DataStream = null;
            }
        }

        /// <summary>
        /// Discards whatever is buffered and starts an empty stream at position 0. Both read
        /// overloads also call this at their end.
        /// </summary>
        public void initDataStream()
        {
            MPosDebug.WriteLine("MPosDeviceDataProcessor initDataStream :  START");
            lock (this._Locker)
            {
                if (this._DataStream != null)
                {
                    this._DataStream.Dispose();
                    this._DataStream = null;
                }
                this._DataStream = new MemoryStream();
                this._DataStream.Position = 0;
            }
            MPosDebug.WriteLine("MPosDeviceDataProcessor initDataStream :  END");
        }


        public void writeData(byte[] data)
        {
            lock (_Locker)
            {
                MPosDebug.WriteLine("MPosDeviceDataProcessor onDataReadEvent : data in Hexa = " + MPosByteArrayHelper.hexaString(data));
                // Null chunks are ignored, and data that arrives while the buffer is cleared is
                // dropped rather than queued.
                if ((data != null) && (this._DataStream != null))
                {
                    this._DataStream.Write(data, 0, data.Length);
                }
            }
        }

        /// <summary>
        /// Waits until expectedData appears in the buffer, then returns the bytes before its first
        /// match, excluding the pattern itself. On timeout it returns everything buffered, or null
        /// if nothing arrived.
        /// </summary>
        public async Task<byte[]> getDataFromMemoryStream(byte[] expectedData, int timeout = 2000)
        {
            MPosDebug.WriteLine("MPosDeviceDataProcessor getDataFromMemoryStream : _DataStream.Length-1 = " + ((this._DataStream != null) ? this._DataStream.Length : 0).ToString());

            List<int> indexOfPatternEquality = null;
            Stopwatch sw = new Stopwatch();
            sw.Start();
            while (true)
            {
                await Task.Delay(10);
                // The stopwatch is paused while the buffer is scanned, so the timeout counts the
                // 10 ms delays and not the search time.
                sw.Stop();
                indexOfPatternEquality = MPosByteArrayHelper.searchBytePattern(expectedData, this._DataStream.ToArray());
                if (indexOfPatternEquality.Count > 0) { break; }
                if (sw.ElapsedMilliseconds > timeout)
                {
                    MPosDebug.WriteLine("MPosDeviceDataProcessor getDataFromMemoryStream : TIME-OUT ");
                    break;
                }
                sw.Start();
            }

            byte[] data = null;
            lock (_Locker)
            {
                if(this._DataStream.Length == 0)
                {
                    MPosDebug.WriteLine("MPosDeviceDataProcessor getDataFromMemoryStream : no data read");
                    return null;
                }
                byte[] outData = this._DataStream.ToArray();
                this._DataStream.Dispose();
                this._DataStream = new MemoryStream();
                if (indexOfPatternEquality.Count > 0)
                {
                    // Example: with a 2-byte pattern first found at index 5 in 9 buffered bytes,
                    // bytes 0-4 are returned and bytes 7-8 are written to the new stream.
                    data = outData.Take(indexOfPatternEquality.First()).ToArray();
                    byte[] dataTemp = outData.Skip(indexOfPatternEquality.First() + expectedData.Length).Take(outData.Length).ToArray();
                    this._DataStream.Write(dataTemp, 0, dataTemp.Length);
                    dataTemp = null;
                }
                else
                {
                    data = outData;
                }
                outData = null;
            }
            this.initDataStream();
            MPosDebug.WriteLine("MPosDeviceDataProcessor getDataFromMemoryStream : _DataStream.Length-2 = " + ((this._DataStream != null) ? this._DataStream.Length : 0).ToString());

            return data;
        }

        /// <summary>
        /// Waits until at least expectedDataLength bytes are buffered, then returns exactly that
        /// many. A length of zero or less waits the full timeout and returns all buffered bytes.
        /// Returns null if nothing arrived.
        /// </summary>
        public async Task<byte[]> getDataFromMemoryStream(int expectedDataLength, Action<byte[]> readEvent = null, int timeout = 1500)
        {
            MPosDebug.WriteLine("MPosDeviceDataProcessor getDataFromMemoryStream : expectedDataLength = " + expectedDataLength.ToString() + ", timeout = " + timeout.ToString());
            MPosDebug.WriteLine("MPosDeviceDataProcessor getDataFromMemoryStream : _DataStream.Length-1 = " + ((this._DataStream != null) ? this._DataStream.Length : 0).ToString());

            Stopwatch sw = new Stopwatch();
            sw.Start();
            // Position serves as the count of buffered bytes because every write leaves it at the
            // end of the stream.
            while ((expectedDataLength <= 0) || (this._DataStream.Position < expectedDataLength))
            {
                await Task.Delay(10);
                sw.Stop();
                if (sw.ElapsedMilliseconds > timeout)
                {
                    MPosDebug.WriteLine("MPosDeviceDataProcessor getDataFromMemoryStream : TIME-OUT ");
                    break;
                }
                sw.Start();
            }

            byte[] data = null;
            lock (_Locker)
            {
                if(this._DataStream.Length == 0)
                {
                    MPosDebug.WriteLine("MPosDeviceDataProcessor getDataFromMemoryStream : no data read");
                    return null;
                }
                byte[] outData = this._DataStream.ToArray();
                this._DataStream.Dispose();
                this._DataStream = new MemoryStream();
                if (expectedDataLength > 0)
                {
                    // Example: expecting 4 bytes with 6 buffered, bytes 0-3 are returned and bytes
                    // 4-5 go to the new stream. On a timeout with fewer bytes than expected, Take
                    // returns only those present.
                    data = outData.Take(expectedDataLength).ToArray();
                    byte[] dataTemp = outData.Skip(expectedDataLength).Take(outData.Length).ToArray();
                    this._DataStream.Write(dataTemp, 0, dataTemp.Length);
                    dataTemp = null;
                }
                else
                {
                    data = outData;
                }
                outData = null;
            }
            // readEvent receives the same array that is returned, before the buffer is reset.
            readEvent?.Invoke(data);
            this.initDataStream();
            MPosDebug.WriteLine("MPosDeviceDataProcessor getDataFromMemoryStream : _DataStream.Length-2 = " + ((this._DataStream != null) ? this._DataStream.Length : 0).ToString());

            return data;
        }
    }
}

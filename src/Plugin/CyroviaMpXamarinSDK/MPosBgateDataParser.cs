/*
 * Splits a byte stream into frames and hands each frame's payload to the base parser's
 * dataEnqueue. Each frame starts with a three-byte header pattern, has a device id in byte 3 and a
 * big-endian payload length in bytes 4 and 5. Reads are appended to a MemoryStream, and each call
 * rescans the whole buffer and dispatches complete frames in order. An unfinished last frame is
 * kept in a fresh stream so the next read can complete it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using WinRT;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    internal class MPosBgateDataParser : MPosDataParser
    {
        /// <summary>
        /// Bytes carried between calls: everything read while no header has been seen, or only the
        /// incomplete last frame after a split.
        /// </summary>
        private MemoryStream _MemStream;

        public MPosBgateDataParser(Action<int> statusDataEvent = null, Action<int> normalDataEvent = null) : base(statusDataEvent, normalDataEvent)
        {
            MPosDebug.WriteLine("MPosDataParser MPosBgateDataParser : constructor");
            _MemStream = new MemoryStream();
        }

        public override void dataEnqueue(byte[] readByteArray, Boolean isNormalData = false)
        {
            MPosDebug.WriteLine("MPosBgateDataParser dataEnqueue : START");
            if (readByteArray != null) _MemStream.Write(readByteArray, 0, readByteArray.Length);

            if (_MemStream.Length == 0)
            {
                MPosDebug.WriteLine("MPosBgateDataParser dataEnqueue : ZERO LENGTH");
                MPosDebug.WriteLine("MPosBgateDataParser dataEnqueue : END");
            }
            byte[] tmpReadArray = _MemStream.ToArray();
            List<int> positions = MPosByteArrayHelper.searchBytePattern(new byte[] { 0x42,0x58,0x4C }, tmpReadArray);
            MPosDebug.WriteLine("MPosBgateDataParser dataEnqueue : positions.Count = " + positions.Count.ToString());

            if (positions.Count == 0)
            {
                MPosDebug.WriteLine("MPosBgateDataParser dataEnqueue : no patterns matched");
                MPosDebug.WriteLine("MPosBgateDataParser dataEnqueue : END");
                return;
            }
            MPosDebug.WriteLine("MPosBgateDataParser dataEnqueue : _MemStream.Position = " + _MemStream.Position.ToString());
            // The buffer is already copied into tmpReadArray, so the stream is replaced; bytes
            // before the first header are dropped here and only a partial tail is written back
            // below.
            _MemStream.Dispose();
            _MemStream = new MemoryStream();

            for (int i = 0; i < positions.Count; i++)   // a header pattern inside a frame (its header or payload) starts no frame
            {
                int start = positions[i];
                // Frame end is header start plus payload length plus six header bytes; for example
                // length bytes 0x00,0x03 at a header at 0 give end 9, so matches at 1 to 8 are
                // removed. Without length bytes yet, end is the buffer length and every later
                // match goes. Later iterations see the already-pruned list.
                int end = (start + 5 < tmpReadArray.Length) ? start + tmpReadArray[start + 4] * 256 + tmpReadArray[start + 5] + 6 : tmpReadArray.Length;
                positions.RemoveAll(x => x > start && x < end);
            }

            for (int i = 0; i < positions.Count; i++)
            {
                byte[] subArray = null;

                if (i + 1 < positions.Count)
                {
                    subArray = MPosByteArrayHelper.getSubDataArray(tmpReadArray, positions[i], positions[i + 1] - positions[i]);
                }
                else
                {
                    // The last frame is saved back and the loop stops if it is six bytes or fewer,
                    // or shorter than its declared length plus six; earlier frames were already
                    // dispatched and are not length-checked.
                    subArray = MPosByteArrayHelper.getSubDataArray(tmpReadArray, positions[i], tmpReadArray.Length);
                    
                    if (subArray.Length <= 6)
                    {
                        MPosDebug.WriteLine("MPosBgateDataParser dataEnqueue : NEED MORE DATA-1");
                        _MemStream.Write(subArray, 0, subArray.Length);
                        break;
                    }
                    else if(subArray.Length < (subArray[4]*256 + subArray[5] + 6))
                    {
                        MPosDebug.WriteLine("MPosBgateDataParser dataEnqueue : subArray.Length = " + subArray.Length +
                                            ", size needed = " + (subArray[4] * 256 + 
                                            subArray[5] + 
                                            6));
                        MPosDebug.WriteLine("MPosBgateDataParser dataEnqueue : NEED MORE DATA-2");
                        _MemStream.Write(subArray, 0, subArray.Length);
                        break;
                    }
                }

                // Set before dispatch so the events raised inside base.dataEnqueue report this
                // frame's device id.
                this._DeviceId = subArray[3];
                int deviceId = subArray[3];
                int dataLength = subArray[4]*256 + subArray[5];

                MPosDebug.WriteLine("MPosBgateDataParser dataEnqueue : deviceId = " + deviceId.ToString() + ", dataLength = " + dataLength.ToString());
                switch (deviceId)
                {
                    case (int)BgateDeviceId.COMMAND:
                        MPosDebug.WriteLine("MPosBgateDataParser dataEnqueue : Command");
                        // The payload follows the six header bytes; Take caps it at the declared
                        // length, and a frame cut short by the next header yields fewer bytes.
                        base.dataEnqueue(subArray.Skip(6).Take(dataLength).ToArray(), true);
                        break;
                    case (int)BgateDeviceId.PNP_COMMAND:
                        MPosDebug.WriteLine("MPosBgateDataParser dataEnqueue : PnP");
                        base.dataEnqueue(subArray.Skip(6).Take(dataLength).ToArray(), true);
                        break;
                    default:
                        // Other ids below 10 or from 20 up go straight to the data queue; ids 10
                        // to 19 go through the base status matcher.
                        base.dataEnqueue(subArray.Skip(6).Take(dataLength).ToArray(), deviceId < 10 || deviceId >= 20);
                        break;
                }
            }
            MPosDebug.WriteLine("MPosBgateDataParser dataEnqueue : END");
        }
    }
}

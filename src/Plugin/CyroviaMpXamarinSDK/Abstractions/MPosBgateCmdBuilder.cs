/*
 * Builds command packets for a USB gateway device. Each public method fills a small payload: its
 * first byte selects the operation, and its later bytes carry a target id, a mode or a setting.
 * The payload then goes to addMPosHeaderData, which prepends a six-byte header of 'B','X','L', an
 * address byte and a two-byte big-endian payload length, joining the parts with
 * MPosByteArrayHelper.concat. Most builders address the header to 0 and put the target device id
 * inside the payload, while the plug-and-play toggle addresses 0xFF. Every method is static and
 * keeps no state, so calls can come in any order.
 */
using System;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions
{
    internal class MPosBgateCmdBuilder
    {
        /// <summary>
        /// command to get usb id list.
        /// </summary>
        public static byte[] getUsbIdListCmd()
        {
            byte[] cmd = { (byte)'D' };
            // The result is 7 bytes, 'B','X','L',0x00,0x00,0x01,'D': address 0, then a one-byte
            // payload length split as 0x00,0x01.
            return addMPosHeaderData(0, cmd);
        }

        /// <summary>
        /// add cyrovia header data.
        /// </summary>
        /// <param name="deviceId">deviceId</param>
        /// <param name="data">data</param>
        /// <returns>header data</returns>
        public static byte[] addMPosHeaderData(uint deviceId, byte[] data)
        {
            byte[] header = {
                            (byte)'B', (byte)'X', (byte)'L',
                            0x0A, 0x00, 0x00
                            };

            // The initial 0x0A is always overwritten here, and only the low 8 bits of deviceId are
            // kept, so 0x1FF would be sent as 0xFF.
            header[3] = (byte)deviceId;
            // The length goes high byte first, so a 300-byte payload gives 0x01,0x2C; for payloads
            // over 65535 bytes the high byte wraps and the length no longer matches.
            header[4] = (byte)(data.Length / 256);
            header[5] = (byte)(data.Length % 256);

            return MPosByteArrayHelper.concat(header, data);
        }

        /// <summary>
        /// Get Pnp enable disable cmd.
        /// </summary>
        /// <param name="enable">enable flag</param>
        /// <returns>pnp data</returns>
        public static byte[] getPnpEnableDisableCmd(bool enable)
        {
            // Both cases use address 0xFF, and the single payload byte is 1 to enable and 0 to
            // disable.
            if (enable)
                return addMPosHeaderData(0xFF, new byte[] { 0x1 });
            else
                return addMPosHeaderData(0xFF, new byte[1]);
        }

        public static byte[] getPageStartEndCmd(uint deviceId, BgateMultiConnectionPage page)
        {
            byte[] cmd = { (byte)'p', 0x00 };
            cmd[cmd.Length - 1] = (byte)deviceId;

            // The leading 'p' becomes 'p' for START and 'q' for END, and any other enum value
            // leaves 'p' in place.
            switch (page) {
                case BgateMultiConnectionPage.START:
                    cmd[cmd.Length - 2] = (byte)'p';
                    break;
                case BgateMultiConnectionPage.END:
                    cmd[cmd.Length - 2] = (byte)'q';
                    break;
            }

            return addMPosHeaderData(0, cmd);
        }

        public static byte[] getReadModeCmd(uint deviceId, BgateDeviceReadMode mode)
        {
            byte[] cmd = { (byte)'r', 0x00, 0x01 };
            cmd[cmd.Length - 2] = (byte)deviceId;

            // Modes not listed fall to the default and send 1, the same byte as AUTO_ENABLE.
            switch (mode) {
                case BgateDeviceReadMode.ONETIME:
                    cmd[cmd.Length - 1] = 0x00;
                    break;
                case BgateDeviceReadMode.AUTO_ENABLE:
                    cmd[cmd.Length - 1] = 0x01;
                    break;
                case BgateDeviceReadMode.AUTO_DISABLE:
                    cmd[cmd.Length - 1] = 0x02;
                    break;
                default:
                    cmd[cmd.Length - 1] = 1;
                    break;
            }

            return addMPosHeaderData(0, cmd);
        }

        public static byte[] getTTYUSBSerialConfigWriteCmd(int targetTTYUSBDevId, int baudrate, int databit, int stopbit, int paritybit)
        {
            // Opcode 0x0C is followed by one byte per argument, each cut to its low 8 bits, so a
            // literal 9600 would be sent as 0x80.
            byte[] cmd = { 0x0C, 0x00, 0x00, 0x00, 0x00, 0x00 };
            cmd[1] = (byte)targetTTYUSBDevId;
            cmd[2] = (byte)baudrate;
            cmd[3] = (byte)databit;
            cmd[4] = (byte)stopbit;
            cmd[5] = (byte)paritybit;

            return addMPosHeaderData(0, cmd);
        }

        public static byte[] getTTYUSBSerialConfigurationWriteCmd(int targetTTYUSBDevId, int baudrate, int databit, int stopbit, int paritybit, int flowcontrol)
        {
            // This has the same 0x0C opcode and layout as getTTYUSBSerialConfigWriteCmd, plus a
            // seventh flow-control byte.
            byte[] cmd = { 0x0C, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            cmd[1] = (byte)targetTTYUSBDevId;
            cmd[2] = (byte)baudrate;
            cmd[3] = (byte)databit;
            cmd[4] = (byte)stopbit;
            cmd[5] = (byte)paritybit;
            cmd[6] = (byte)flowcontrol;

            return addMPosHeaderData(0, cmd);
        }

        public static byte[] getTTYUSBSerialConfigReadCmd(int targetTTYUSBDevId)
        {
            // The read requests use opcode 0x03 here and 0x0D in
            // getTTYUSBSerialConfigurationReadCmd, each followed by the target id byte.
            byte[] cmd = { 0x03, 0x00 };
            cmd[1] = (byte)targetTTYUSBDevId;

            return addMPosHeaderData(0, cmd);
        }
        public static byte[] getTTYUSBSerialConfigurationReadCmd(int targetTTYUSBDevId)
        {
            byte[] cmd = { 0x0D, 0x00 };
            cmd[1] = (byte)targetTTYUSBDevId;

            return addMPosHeaderData(0, cmd);
        }

        public static byte[] getBgateSerialNumberReadCmd()
        {
            byte[] cmd = { 0x18 };

            return addMPosHeaderData(0, cmd);
        }

        public static byte[] getUSBDeviceReadCmd(int deviceId)
        {
            // The 0x14 after 'E' is always replaced by the low byte of deviceId.
            byte[] cmd = { (byte)'E', 0x14 };
            cmd[cmd.Length - 1] = (byte)deviceId;

            return addMPosHeaderData(0, cmd);
        }

        public static byte[] getCustomDevicesReadCmd(int deviceType)
        {
            byte[] cmd = { (byte)'@', 0x02 };
            cmd[cmd.Length - 1] = (byte)deviceType;

            return addMPosHeaderData(0, cmd);
        }

        public static byte[] getaddCustomDeviceWriteCmd(int deviceType, String vid, String pid)
        {
            byte[] cmd = { (byte)'A', 0x02, 0x01, 0x02, 0x03, 0x04 };
            cmd[1] = (byte)deviceType;

            // vid and pid are parsed as decimal text by Convert.ToInt32, which throws
            // FormatException on non-numeric input, and are split big-endian: "1155" is 0x0483 and
            // gives 0x04,0x83. The initial 0x01 to 0x04 bytes are all overwritten.
            cmd[2] = (byte)(Convert.ToInt32(vid) / 256);
            cmd[3] = (byte)(Convert.ToInt32(vid) % 256);

            cmd[4] = (byte)(Convert.ToInt32(pid) / 256);
            cmd[5] = (byte)(Convert.ToInt32(pid) % 256);

            return addMPosHeaderData(0, cmd);
        }

        public static byte[] getdelCustomDeviceWriteCmd(int deviceType, String vid, String pid)
        {
            // This has the same layout as getaddCustomDeviceWriteCmd, with opcode 'B' in place of
            // 'A'.
            byte[] cmd = { (byte)'B', 0x02, 0x01, 0x02, 0x03, 0x04 };
            cmd[1] = (byte)deviceType;

            cmd[2] = (byte)(Convert.ToInt32(vid) / 256);
            cmd[3] = (byte)(Convert.ToInt32(vid) % 256);

            cmd[4] = (byte)(Convert.ToInt32(pid) / 256);
            cmd[5] = (byte)(Convert.ToInt32(pid) % 256);

            return addMPosHeaderData(0, cmd);
        }

        public static byte[] getreInitCustomDeviceTypeWriteCmd(int deviceType)
        {
            byte[] cmd = { (byte)'C', 0x02 };
            cmd[cmd.Length - 1] = (byte)deviceType;

            return addMPosHeaderData(0, cmd);
        }
    }
}

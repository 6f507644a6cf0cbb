using System;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions {
    /** ESC/POS command bytes behind MPosEscPosCmdBuilder. */
    internal class MPosEscPosCmdBuilderHelper {
        internal byte[] getPrintTextCmd(byte[] data, MPosFontAttribute attribute)
        {
            return MPosByteArrayHelper.concat(getFontAttributeCmd(attribute), data);
        }

        internal byte[] getPrintFarsiTextCmd(string data, MPosFontAttribute attribute)
        {
            return getPrintTextCmd(new MPosFarsiEncoder().getFarsiEncodingData(data), attribute);
        }

        /** GS w, GS h, GS H, ESC a, GS f, then GS k m n data (m 65..73). */
        internal byte[] getPrint1DBarcodeCmd(string data, int symbology, int width, int height, int alignment, int textPosition)
        {
            byte[] systems = { 65, 66, 68, 67, 0, 70, 71, 69, 72, 73 };   // UPC-A, UPC-E, EAN8, EAN13, -, ITF, CODABAR, CODE39, CODE93, CODE128
            if (data == null || symbology < 101 || symbology > 110 || symbology == 105) return null;
            byte[] barData = Encoding.ASCII.GetBytes(data);
            if (symbology == 110 && data.StartsWith("{C") && data.Length % 2 == 0 && data.Skip(2).All(char.IsDigit))
            {
                barData = new byte[2 + (data.Length - 2) / 2];
                barData[0] = (byte)'{'; barData[1] = (byte)'C';
                for (int i = 2; i < data.Length; i += 2) barData[1 + i / 2] = (byte)((data[i] - '0') * 10 + data[i + 1] - '0');
            }
            byte[] cmd = { 0x1D, 0x77, (byte)width, 0x1D, 0x68, (byte)height, 0x1D, 0x48, (byte)textPosition, 0x1B, 0x61, (byte)alignment,
                           0x1D, 0x66, 0x00, 0x1D, 0x6B, systems[symbology - 101], (byte)barData.Length };
            if (alignment < 0) { cmd[9] = 0x00; cmd[10] = 0x00; cmd[11] = 0x00; }
            return MPosByteArrayHelper.concat(cmd, barData);
        }

        /** The hello a printer gets when a bypass connection opens: its bytes are not known, so nothing is sent. */
        internal byte[] getSecurityCode()
        {
            return new byte[0];
        }

        private static byte[] getFontAttributeCmd(MPosFontAttribute attribute)
        {
            if (attribute == null) return new byte[0];
            byte[] cmd = { 0x1B, 0x61, (byte)attribute.Alignment, 0x1B, 0x4D, (byte)attribute.FontType, 0x1B, 0x45, (byte)(attribute.Bold ? 1 : 0),
                           0x1B, 0x2D, (byte)attribute.Underline, 0x1D, 0x42, (byte)(attribute.Reverse ? 1 : 0), 0x1D, 0x21, (byte)((int)attribute.Width | (int)attribute.Height) };
            if (attribute.Alignment == MPosAlignment.MPOS_ALIGNMENT_DEFAULT) { cmd[0] = 0x00; cmd[1] = 0x00; cmd[2] = 0x00; }
            return cmd;
        }
    }
}

using System;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions {
    /** ESC/POS command bytes behind MPosEscPosCmdBuilder. */
    internal class MPosEscPosCmdBuilderHelper {
        internal byte[] getPrintTextCmd(byte[] data, MPosFontAttribute attribute)
        {
            // A null attribute returns data itself, not a copy. Otherwise the font commands come
            // first, then the data.
            return attribute == null ? data : MPosByteArrayHelper.concat(MPosDevicePrinterImplementation.getFontAttributeCommand(attribute), data);
        }

        internal byte[] getPrintFarsiTextCmd(string data, MPosFontAttribute attribute)
        {
            return getPrintTextCmd(new MPosFarsiEncoder().getFarsiEncodingData(data), attribute);
        }

        /** GS w, GS h, GS H, ESC a, GS f, then GS k m n data (m 65..73). */
        internal byte[] getPrint1DBarcodeCmd(string data, int symbology, int width, int height, int alignment, int textPosition)
        {
            // Indexed by symbology - 101. For example, CODE39 (108) maps to index 7, giving 69.
            // Index 4 (105) has no 1D type and holds 0. Any symbology outside 101 to 110 throws.
            byte[] systems = { 65, 66, 68, 67, 0, 70, 71, 69, 72, 73 };   // UPC-A, UPC-E, EAN8, EAN13, -, ITF, CODABAR, CODE39, CODE93, CODE128
            // Byte 18 is the data length in characters. For CODE128, the subset packing sets it
            // again.
            byte[] cmd = { 0x1D, 0x77, (byte)width, 0x1D, 0x68, (byte)height, 0x1D, 0x48, (byte)textPosition, 0x1B, 0x61, (byte)alignment,
                           0x1D, 0x66, 0x00, 0x1D, 0x6B, systems[symbology - 101], (byte)data.Length };
            // Encoding.ASCII turns each character above 0x7F into '?'.
            byte[] barData = symbology == 110 ? MPosDevicePrinterImplementation.getCode128SubsetData(data, cmd) : Encoding.ASCII.GetBytes(data);   // packs "{C" digit pairs, sets cmd[18]
            // A negative alignment would have been cast to 0xFF. Bytes 9 to 11 are zeroed instead,
            // so no ESC a command is sent.
            if (alignment < 0) { cmd[9] = 0x00; cmd[10] = 0x00; cmd[11] = 0x00; }
            return MPosByteArrayHelper.concat(cmd, barData);
        }

        /** The hello a printer gets when a bypass connection opens: its bytes are not known, so nothing is sent. */
        internal byte[] getSecurityCode()
        {
            // Returns a new empty array, never null, so callers can concat it unchanged.
            return new byte[0];
        }
    }
}

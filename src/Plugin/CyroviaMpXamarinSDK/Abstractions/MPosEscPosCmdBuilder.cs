/*
 * Static wrappers for printer commands. Each method creates a new MPosEscPosCmdBuilderHelper and
 * returns what that instance's same-named method returns for the same arguments, so no helper
 * state carries over between calls.
 */
namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions {
    internal class MPosEscPosCmdBuilder {
        internal static byte[] getPrintTextCmd(byte[] data, MPosFontAttribute attribute)
        {
            return new MPosEscPosCmdBuilderHelper().getPrintTextCmd(data, attribute);
        }

        internal static byte[] getPrintFarsiTextCmd(string data, MPosFontAttribute attribute)
        {
            return new MPosEscPosCmdBuilderHelper().getPrintFarsiTextCmd(data, attribute);
        }

        internal static byte[] getPrint1DBarcodeCmd(string data, int symbology, int width, int height, int alignment, int textPosition)
        {
            return new MPosEscPosCmdBuilderHelper().getPrint1DBarcodeCmd(data, symbology, width, height, alignment, textPosition);
        }

        internal static byte[] getSecurityCode()
        {
            return new MPosEscPosCmdBuilderHelper().getSecurityCode();
        }
    }
}

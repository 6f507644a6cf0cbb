using System.Text;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    internal partial class MPosDevicePrinterImplementation
    {
        static MPosDevicePrinterImplementation()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /** Text in the attribute's code page, else in the one set by setTextEncoding. */
        private byte[] getEncodedTextData(string text, MPosFontAttribute attribute)
        {
            int codePage = (attribute != null && attribute.CodePage != 0) ? attribute.CodePage : _TextEncoding;
            switch ((MPosCodePage)codePage)
            {
                case MPosCodePage.MPOS_CODEPAGE_FARSI:
                case MPosCodePage.MPOS_CODEPAGE_FARSI_II:
                    return new MPosFarsiEncoder().getFarsiEncodingData(text, (MPosCodePage)codePage);
                case MPosCodePage.MPOS_CODEPAGE_TCVN:
                case MPosCodePage.MPOS_CODEPAGE_VISCII:
                case MPosCodePage.MPOS_CODEPAGE_ABC:
                    return new MPosVietnamEncoder().getVietnamEncodingData(text, (MPosCodePage)codePage);
                default:
                    return Encoding.GetEncoding(codePage).GetBytes(text);
            }
        }
    }
}

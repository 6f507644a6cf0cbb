/*
 * Converts text to printer bytes. The static constructor registers legacy code-page encodings
 * once; after that, each call picks a code page from the attribute or the default and routes it to
 * the Farsi encoder, the Vietnamese encoder, or a .NET Encoding.
 */
using System.Text;
using WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions;

namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK
{
    internal partial class MPosDevicePrinterImplementation
    {
        /// <summary>
        /// A static constructor runs once, before the type is first used. Without
        /// CodePagesEncodingProvider, Encoding.GetEncoding fails for legacy pages such as 437 or
        /// 874 on .NET Core and UWP.
        /// </summary>
        static MPosDevicePrinterImplementation()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /** Text in the attribute's code page, else in the one set by setTextEncoding. */
        private byte[] getEncodedTextData(string text, MPosFontAttribute attribute)
        {
            // For example, an attribute whose CodePage is 0, or a null attribute, with
            // _TextEncoding set to 1252, encodes the text as Windows-1252.
            int codePage = (attribute != null && attribute.CodePage != 0) ? attribute.CodePage : _TextEncoding;
            switch ((MPosCodePage)codePage)
            {
                case MPosCodePage.MPOS_CODEPAGE_FARSI:
                case MPosCodePage.MPOS_CODEPAGE_FARSI_II:
                    return new MPosFarsiEncoder().getFarsiEncodingData(text, (MPosCodePage)codePage);
                case MPosCodePage.MPOS_CODEPAGE_TCVN:
                case MPosCodePage.MPOS_CODEPAGE_TCVN_CAPTIAL:
                case MPosCodePage.MPOS_CODEPAGE_VISCII:
                case MPosCodePage.MPOS_CODEPAGE_ABC:
                    return new MPosVietnamEncoder().getVietnamEncodingData(text, (MPosCodePage)codePage);
                case MPosCodePage.MPOS_CODEPAGE_THAI11:
                case MPosCodePage.MPOS_CODEPAGE_THAI14:
                case MPosCodePage.MPOS_CODEPAGE_THAI16:
                case MPosCodePage.MPOS_CODEPAGE_THAI18:
                case MPosCodePage.MPOS_CODEPAGE_THAI42:
                    // All five Thai printer pages produce the same text bytes, from Windows code
                    // page 874.
                    return Encoding.GetEncoding(874).GetBytes(text);
                case MPosCodePage.MPOS_CODEPAGE_CP928:
                    return Encoding.GetEncoding(28597).GetBytes(text);
                case MPosCodePage.MPOS_CODEPAGE_HEBREW_OLD:
                case MPosCodePage.MPOS_CODEPAGE_KHMER:
                    // Encoding.ASCII replaces each character above 0x7F with '?' (0x3F), so these
                    // pages print only ASCII text correctly.
                    return Encoding.ASCII.GetBytes(text);
                default:
                    // Any other value is treated as a .NET code page number, and GetEncoding
                    // throws if that number is unknown.
                    return Encoding.GetEncoding(codePage).GetBytes(text);
            }
        }
    }
}

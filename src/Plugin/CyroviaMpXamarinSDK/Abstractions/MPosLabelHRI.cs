/*
 * Codes 0 to 3 for where a label barcode's human-readable text is printed; drawBarcode1D rejects
 * any other hri value.
 */
namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions
{
    public enum MPosLabelHRI
    {
        MPOS_LABEL_HRI_NONE = 0,
        MPOS_LABEL_HRI_TOP_PRINTING = 1,
        MPOS_LABEL_HRI_BOTTOM_PRINTING = 2,
        MPOS_LABEL_HRI_BOTH_PRINTING = 3
    }
}

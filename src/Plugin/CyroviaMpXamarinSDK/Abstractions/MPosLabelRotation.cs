/*
 * The four label rotations, in 90-degree steps coded 0 to 3; drawBarcode1D rejects any other
 * rotation value.
 */
namespace WinRT.EltaTix.Plugin.CyroviaMpXamarinSDK.Abstractions
{
    public enum MPosLabelRotation
    {
        MPOS_LABEL_ROTATION_0 = 0,
        MPOS_LABEL_ROTATION_90 = 1,
        MPOS_LABEL_ROTATION_180 = 2,
        MPOS_LABEL_ROTATION_270 = 3
    }
}

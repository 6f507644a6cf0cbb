namespace WinRT.EltaTix.UwpWrapper
{
    /** The public WinRT interface of MposConfigImplClass (nothing is called through it). */
    [Windows.Foundation.Metadata.WebHostHidden]
    public interface IMposConfigImplClass
    {
    }
}

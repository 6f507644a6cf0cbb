namespace WinRT.EltaTix.UwpWrapper.Abstractions
{
    /** Text attributes a host passes to MPosDevicePrinterImplClass.printText (values of the SDK's font enums). */
    public sealed class MPosFontAttribute
    {
        public int FontType { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int Underline { get; set; }
        /// <summary>
        /// Alignment alone starts at -1 rather than 0, so an unset alignment differs from an
        /// explicit 0.
        /// </summary>
        public int Alignment { get; set; } = -1;
        public bool Bold { get; set; }
        public int Color { get; set; }
        public bool Reverse { get; set; }
        public int CodePage { get; set; }
    }
}

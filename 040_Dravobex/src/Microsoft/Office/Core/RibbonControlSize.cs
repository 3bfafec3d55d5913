#pragma warning disable 1591

namespace Microsoft.Office.Core {
    
    
    /// <summary>
    /// RibbonControlSize Enumeration
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.RibbonControlSize")]
    public enum RibbonControlSize {
        
        /// <summary>
        /// msoControlSizeRegular
        /// </summary>
        RibbonControlSizeRegular = 0,
        
        /// <summary>
        /// msoControlSizeLarge
        /// </summary>
        RibbonControlSizeLarge = 1,
    }
}

#pragma warning restore 1591

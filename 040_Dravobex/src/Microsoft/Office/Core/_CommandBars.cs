/*
 * Declares the managed view of a COM command bar collection interface. It is imported by its
 * interface GUID and marked as a type identifier, so the runtime can treat it as equivalent to the
 * same embedded type elsewhere. It extends _IMsoDispObj and IEnumerable, names Item as its default
 * member, and declares a FindControl method that the runtime dispatches through COM.
 */
#pragma warning disable 1591

namespace Microsoft.Office.Core {
    
    
    /// <summary>
    /// _CommandBars Interface
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("000C0302-0000-0000-C000-000000000046")]
    [System.Reflection.DefaultMemberAttribute("Item")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface _CommandBars : _IMsoDispObj, System.Collections.IEnumerable {
        
        /// <summary>
        /// Each of the four arguments is optional and marshalled as a VARIANT, so a caller may omit
        /// any of them. The result comes back as a COM interface pointer, exposed as
        /// CommandBarControl.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610809352)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        Microsoft.Office.Core.CommandBarControl FindControl([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Type, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Id, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Tag, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Visible);
    }
}

#pragma warning restore 1591

/*
 * Declares the COM interfaces used to open a module file's metadata so that a symbol reader can be
 * bound to it.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Diagnostics.SymbolStore;

namespace Symboler 
{
    [ComImport, ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
     Guid("809c652e-7396-11d2-9771-00a0c9b4d50c")]
    interface IMetaDataDispenser
    {
        /// <summary>
        /// Fills the first vtable slot so OpenScope lands in the second, because IUnknown-based
        /// interfaces map methods to slots in declaration order.
        /// </summary>
        void DefineScope_Placeholder();

        void OpenScope([In, MarshalAs(UnmanagedType.LPWStr)] string szScope,
            [In] int dwOpenFlags,
            [In] ref System.Guid riid,
            [Out, MarshalAs(UnmanagedType.IUnknown)]
            out object punk);
    }

    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
CLSCompliant(true), Guid("7DAC8207-D3AE-4c75-9B67-92801A497D44")]
    public interface IMetadataImport
    {
        void Placeholder();
    }
}

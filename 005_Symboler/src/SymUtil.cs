/*
 * Opens a module's metadata through the COM metadata dispenser and passes the resulting import
 * interface to a SymBinder to obtain an ISymbolReader. The steps must run in this order: create
 * the dispenser, open a scope on the file, turn the import object into a native interface pointer,
 * then bind.
 */
using System;
using System.Security;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.Security.Policy;
using System.Diagnostics.SymbolStore;
namespace Symboler
{
    internal static class SymUtil
    {
        /// <summary>
        /// This overload creates a fresh SymBinder for each call.
        /// </summary>
        public static ISymbolReader GetSymbolReaderForFile(string pathModule, string searchPath)
        {
           
            return GetSymbolReaderForFile(new SymBinder(), pathModule, searchPath);
        }

        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public static ISymbolReader GetSymbolReaderForFile(SymBinder binder, string pathModule, string searchPath)
        {
            // These values must equal the Guid attributes on the matching interface declarations,
            // since they are the identifiers passed to CoCreateInstance and OpenScope.
            Guid CLSID_CorMetaDataDispenser = new Guid(0xe5cb7a31, 0x7512, 0x11d2, 0x89,
                0xce, 0x00, 0x80, 0xc7, 0x92, 0xe5, 0xd8);
            Guid IID_IMetaDataDispenser = new Guid(0x809c652e, 0x7396, 0x11d2, 0x97,
                0x71, 0x00, 0xa0, 0xc9, 0xb4, 0xd5, 0x0c);
            Guid IID_IMetadataImport = new Guid(0x7DAC8207, 0xD3AE, 0x4c75, 0x9B,
                0x67, 0x92, 0x80, 0x1A, 0x49, 0x7D, 0x44);

            object dispenserObj;
            NativeMethods.CoCreateInstance(ref CLSID_CorMetaDataDispenser,
                            null,
                            1,
                            ref IID_IMetaDataDispenser,
                            out dispenserObj);

            IMetaDataDispenser dispenser = (IMetaDataDispenser)dispenserObj;

            object importObj;
            dispenser.OpenScope(pathModule, 0, ref IID_IMetadataImport, out importObj);

            IntPtr unk = IntPtr.Zero;
            try
            {
                // The pointer returned here carries its own reference, which the finally block
                // releases once GetReader has returned or thrown.
                unk = Marshal.GetComInterfaceForObject(importObj, typeof(IMetadataImport));

                return binder.GetReader(unk, pathModule, searchPath);
            }
            finally
            {
                if (unk != IntPtr.Zero)
                    Marshal.Release(unk);
            }
        }
        private static class NativeMethods
        {
            [DllImport("ole32.dll")]
            public static extern int CoCreateInstance(
                [In] ref Guid rclsid,
                [In, MarshalAs(UnmanagedType.IUnknown)] object
                pUnkOuter,
                [In] uint dwClsContext,
                [In] ref Guid riid,
                [Out, MarshalAs(UnmanagedType.Interface)] out object ppv);
        }
    }
}

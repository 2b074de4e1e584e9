using System;
using System.Runtime.InteropServices;

namespace TorleLin.Helper.Imaging
{
    /// <summary>
    /// Windows structured storage declarations from ole32, used to open and walk a compound file
    /// such as a thumbs.db, and gdi32's DeleteObject.
    /// </summary>
    public static class Interop
    {
        public const int S_OK = 0;

        public const int STGM_READ = 0x00000000;
        public const int STGM_SHARE_EXCLUSIVE = 0x00000010;
        public const int STGM_SHARE_DENY_WRITE = 0x00000020;

        /// <summary>
        /// Passed to IStream.Stat so that no element name is returned.
        /// </summary>
        public const int STATFLAG_NONAME = 1;

        /// <summary>
        /// Opens the root storage of a compound file. A failing HRESULT is thrown as an exception.
        /// </summary>
        [DllImport("ole32.dll", CharSet = CharSet.Unicode, PreserveSig = false)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public static extern IStorage StgOpenStorage(
            string pwcsName,
            IStorage pstgPriority,
            int grfMode,
            IntPtr snbExclude,
            int reserved);

        /// <summary>
        /// Frees a GDI object, such as the bitmap handle that Bitmap.GetHbitmap returns.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        [ComImport]
        [Guid("0000000b-0000-0000-C000-000000000046")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IStorage
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            System.Runtime.InteropServices.ComTypes.IStream CreateStream([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, int grfMode, int reserved1, int reserved2);

            [return: MarshalAs(UnmanagedType.Interface)]
            System.Runtime.InteropServices.ComTypes.IStream OpenStream([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, IntPtr reserved1, int grfMode, int reserved2);

            [return: MarshalAs(UnmanagedType.Interface)]
            IStorage CreateStorage([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, int grfMode, int reserved1, int reserved2);

            [return: MarshalAs(UnmanagedType.Interface)]
            IStorage OpenStorage([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, IntPtr pstgPriority, int grfMode, IntPtr snbExclude, int reserved);

            void CopyTo(int ciidExclude, [MarshalAs(UnmanagedType.LPArray)] Guid[] rgiidExclude, IntPtr snbExclude, IStorage pstgDest);

            void MoveElementTo([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, IStorage pstgDest, [MarshalAs(UnmanagedType.LPWStr)] string pwcsNewName, int grfFlags);

            void Commit(int grfCommitFlags);

            void Revert();

            void EnumElements(int reserved1, IntPtr reserved2, int reserved3, out IEnumSTATSTG ppenum);

            void DestroyElement([MarshalAs(UnmanagedType.LPWStr)] string pwcsName);

            void RenameElement([MarshalAs(UnmanagedType.LPWStr)] string pwcsOldName, [MarshalAs(UnmanagedType.LPWStr)] string pwcsNewName);

            void SetElementTimes([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, ref System.Runtime.InteropServices.ComTypes.FILETIME pctime, ref System.Runtime.InteropServices.ComTypes.FILETIME patime, ref System.Runtime.InteropServices.ComTypes.FILETIME pmtime);

            void SetClass(ref Guid clsid);

            void SetStateBits(int grfStateBits, int grfMask);

            void Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag);
        }

        [ComImport]
        [Guid("0000000d-0000-0000-C000-000000000046")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IEnumSTATSTG
        {
            /// <summary>
            /// Returns S_OK when celt elements were fetched and S_FALSE (1) when fewer were left.
            /// </summary>
            [PreserveSig]
            int Next(int celt, out System.Runtime.InteropServices.ComTypes.STATSTG rgelt, out int pceltFetched);

            [PreserveSig]
            int Skip(int celt);

            void Reset();

            void Clone(out IEnumSTATSTG ppenum);
        }
    }
}

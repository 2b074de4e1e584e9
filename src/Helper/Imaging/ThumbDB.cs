using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace TorleLin.Helper.Imaging
{
    /// <summary>
    /// Reads the thumbnails that Windows caches in a thumbs.db. The file is a structured storage
    /// whose Catalog stream lists the entries by index and file name; the thumbnail of an entry is
    /// the stream named by the digits of its index in reverse order, for example "21" for 12.
    /// </summary>
    public class ThumbDB
    {
        private const string CatalogStreamName = "Catalog";

        private string _path;

        /// <summary>
        /// Initializes a new instance of the <see cref="ThumbDB"/> class.
        /// </summary>
        /// <param name="path">The path of the thumbs.db.</param>
        public ThumbDB(string path)
        {
            _path = path;
        }

        /// <summary>
        /// Gets the thumbnail cached for a file of the folder, or null when the Catalog has no
        /// entry with that name. The name is compared without case, as Windows file names are.
        /// </summary>
        /// <param name="fileName">The file name, without its folder.</param>
        /// <returns>The JPEG held in the entry's stream.</returns>
        public Image GetThumbnailImage(string fileName)
        {
            // The root is opened denying writes only: the wrapper's enumerator holds the file until
            // the collector frees it, and the next video of the folder must open it beside that.
            Interop.IStorage root = Interop.StgOpenStorage(_path, null, Interop.STGM_READ | Interop.STGM_SHARE_DENY_WRITE, IntPtr.Zero, 0);
            IBaseStorageWrapper wrapper = new IBaseStorageWrapper();
            try
            {
                wrapper.EnumIStorageObject(root);

                FileObject catalog = FindStream(wrapper.foCollection, CatalogStreamName);
                if (catalog == null)
                    return null;

                int index = FindIndex(ReadStream(catalog.FileStream), fileName);
                if (index < 0)
                    return null;

                char[] digits = index.ToString().ToCharArray();
                Array.Reverse(digits);
                FileObject entry = FindStream(wrapper.foCollection, new string(digits));
                if (entry == null)
                    return null;

                // The entry starts with a header whose first DWORD is its own length, and the
                // JPEG follows it. The memory stream stays open for the life of the image.
                byte[] data = ReadStream(entry.FileStream);
                int headerLength = BitConverter.ToInt32(data, 0);
                return Image.FromStream(new MemoryStream(data, headerLength, data.Length - headerLength));
            }
            finally
            {
                foreach (FileObject f in wrapper.foCollection)
                {
                    if (f.FileStream != null)
                        Marshal.ReleaseComObject(f.FileStream);
                    if (f.FileStorage != null)
                        Marshal.ReleaseComObject(f.FileStorage);
                }
                Marshal.ReleaseComObject(root);
            }
        }

        /// <summary>
        /// Finds a stream at the root of the storage.
        /// </summary>
        private static FileObject FindStream(FileObjectCollection collection, string name)
        {
            foreach (FileObject f in collection)
            {
                if (f.FileStream != null && f.FilePath == "" && f.FileName == name)
                    return f;
            }
            return null;
        }

        /// <summary>
        /// Reads the index of a file name in the Catalog, or -1 when it is not listed.
        /// </summary>
        private static int FindIndex(byte[] catalog, string fileName)
        {
            // Header: WORD header length, WORD version, DWORD entry count, DWORD thumbnail width
            // and DWORD thumbnail height.
            int offset = BitConverter.ToUInt16(catalog, 0);
            int count = BitConverter.ToInt32(catalog, 4);

            // Entry: DWORD entry length, DWORD index, FILETIME of the file, then the file name
            // in UTF-16 ending with a null character, padded up to the entry length.
            for (int i = 0; i < count; i++)
            {
                int entryLength = BitConverter.ToInt32(catalog, offset);
                int index = BitConverter.ToInt32(catalog, offset + 4);

                string name = Encoding.Unicode.GetString(catalog, offset + 16, entryLength - 16);
                int end = name.IndexOf('\0');
                if (end >= 0)
                    name = name.Substring(0, end);

                if (String.Equals(name, fileName, StringComparison.OrdinalIgnoreCase))
                    return index;

                offset += entryLength;
            }
            return -1;
        }

        private static byte[] ReadStream(System.Runtime.InteropServices.ComTypes.IStream stream)
        {
            System.Runtime.InteropServices.ComTypes.STATSTG stat;
            stream.Stat(out stat, Interop.STATFLAG_NONAME);

            byte[] data = new byte[stat.cbSize];
            stream.Read(data, data.Length, IntPtr.Zero);
            return data;
        }
    }
}

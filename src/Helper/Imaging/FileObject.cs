using System.Runtime.InteropServices.ComTypes;

namespace TorleLin.Helper.Imaging
{
    /// <summary>
    /// One element found in a structured storage. A storage element has FileStorage set and a
    /// stream element has FileStream set; both are left open.
    /// </summary>
    public class FileObject
    {
        /// <summary>
        /// The STGTY value of the element: 1 is storage, 2 is stream.
        /// </summary>
        public int FileType;

        public Interop.IStorage FileStorage;

        /// <summary>
        /// The concatenated names of the parent storages, empty for an element of the root.
        /// </summary>
        public string FilePath;

        public string FileName;

        public IStream FileStream;
    }
}

/*
 * Walks a COM structured-storage tree depth-first and records its storages and streams as
 * FileObject entries in foCollection, each with its parent path, name and open COM object. The
 * public overload starts at the given storage with an empty base path. The protected overload
 * enumerates one level and calls itself for every sub-storage it can open. The storage field and
 * the static BaseUrl are only held and exposed here; the enumeration reads neither.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace TorleLin.Helper.Imaging
{
    public class IBaseStorageWrapper
    {
        protected Interop.IStorage storage;
        public Interop.IStorage Storage
        {
            get { return storage; }
        }

        private static string baseUrl;
        public static string BaseUrl
        {
            get { return IBaseStorageWrapper.baseUrl; }
            // The setter stores the value with "::/" appended, so assigning "X" makes BaseUrl
            // return "X::/"; the getter does not strip it again.
            set { IBaseStorageWrapper.baseUrl = (value) + @"::/"; }
        }

        /// <summary>
        /// Every call to EnumIStorageObject appends to this collection, and nothing here clears it,
        /// so enumerating twice lists each element twice.
        /// </summary>
        public FileObjectCollection foCollection;

        public IBaseStorageWrapper()
        {
            foCollection = new FileObjectCollection();
        }

        public virtual void EnumIStorageObject(Interop.IStorage stgEnum)
        {
            EnumIStorageObject(stgEnum, "");
        }

        protected void EnumIStorageObject(Interop.IStorage stgEnum, string BasePath)
        {
            Interop.IEnumSTATSTG pIEnum;
            // The reserved arguments are passed as zero, and the returned enumerator covers only
            // the direct children of stgEnum.
            stgEnum.EnumElements(0, IntPtr.Zero, 0, out pIEnum);
            // Reset positions the enumerator on the first child before the fetch loop.
            pIEnum.Reset();

            System.Runtime.InteropServices.ComTypes.STATSTG pStatStg;
            int fetched;

            // Elements are fetched one at a time, and the loop ends as soon as Next returns
            // anything other than S_OK, which includes the end of the list.
            while (pIEnum.Next(1, out pStatStg, out fetched) == Interop.S_OK)
            {
                if (fetched == 0)
                    return;

                FileObject f = new FileObject();
                f.FileType = pStatStg.type;
                switch (pStatStg.type)
                {
                    // Type 1 is a storage. It is opened read-only, and with exclusive sharing,
                    // which structured storage requires for nested storages.
                    case 1:
                        Interop.IStorage substg = stgEnum.OpenStorage(
                                            pStatStg.pwcsName,
                                            System.IntPtr.Zero,
                                            Interop.STGM_READ | Interop.STGM_SHARE_EXCLUSIVE,
                                            System.IntPtr.Zero,
                                            0);
                        if (substg != null)
                        {
                            // No separator is inserted, so a storage "a" at the root gives its
                            // children FilePath "a", and a storage "b" inside it gives its
                            // children FilePath "ab".
                            string newBase = BasePath + pStatStg.pwcsName;
                            f.FileStorage = substg;
                            f.FilePath = BasePath;
                            f.FileName = pStatStg.pwcsName;
                            foCollection.Add(f);
                            // The storage entry is added before its children, so foCollection
                            // lists a parent ahead of everything below it.
                            EnumIStorageObject(substg, newBase);
                        }
                        break;
                    case 2:
                        // Type 2 is a stream. Unlike storages, it is added without a null check on
                        // the opened stream.
                        System.Runtime.InteropServices.ComTypes.IStream strm = stgEnum.OpenStream(
                                           pStatStg.pwcsName,
                                           IntPtr.Zero,
                                           Interop.STGM_READ | Interop.STGM_SHARE_EXCLUSIVE,
                                           0);
                        f.FilePath = BasePath;
                        f.FileName = pStatStg.pwcsName;
                        f.FileStream = strm;
                        foCollection.Add(f);
                        break;

                    // Types 3 and 4 create a FileObject that is never added, so such elements are
                    // skipped.
                    case 3: break;
                    case 4: break;
                }
            }
        }
    }
}

using System.Collections.ObjectModel;

namespace TorleLin.Helper.Imaging
{
    /// <summary>
    /// The elements of a structured storage, in the order they were found.
    /// </summary>
    public class FileObjectCollection : Collection<FileObject>
    {
    }
}

using System.Collections.ObjectModel;

namespace TorleLin.Helper.Collection
{
    /// <summary>
    /// The observable collection used for media datas, media items and radios.
    /// </summary>
    public class ExtObservableCollection<T> : ObservableCollection<T>
    {
    }
}

using System.Collections.ObjectModel;

namespace SybeMex.Revit.WPFStyles.ObservableCollections
{
    /// <summary>
    /// A collection that tells bound views of its changes.
    /// </summary>
    public class ObservableCollectionEx<T> : ObservableCollection<T>
    {
    }
}

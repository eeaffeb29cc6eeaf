using System.Collections;
using System.ComponentModel;
using System.Windows.Data;

namespace BelleRo.Utilities.Parameters.Windows
{
    /// <summary>
    /// Gives a collection parameter the WPF default view that list controls bind to; creating the
    /// view applies its sorting to the collection.
    /// </summary>
    public static class CollectionViewExtensions
    {
        public static ICollectionView GetDefaultCollectionView(this IEnumerable collection)
        {
            return CollectionViewSource.GetDefaultView(collection);
        }
    }
}

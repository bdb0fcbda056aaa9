/*
 * Wraps any enumerable in a CollectionViewSource and returns the view that WPF builds over it.
 */
using System.Collections;
using System.ComponentModel;
using System.Windows.Data;

namespace Solvelin.WPFTools.Collections
{
    public static class CollectionViewFactory
    {
        public static ICollectionView CreateCollectionView(IEnumerable cData)
        {
            var cvs = new CollectionViewSource { Source = cData };
            return cvs.View;
        }
    }
}

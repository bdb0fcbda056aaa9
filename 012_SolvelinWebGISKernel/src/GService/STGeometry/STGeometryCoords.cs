/*
 * Holds the coordinate groups parsed from an STGeometry string, one PointCollection per
 * parenthesized list, in text order.
 */
using ESRI.ArcGIS.Client.Geometry;
using System.Collections.ObjectModel;

namespace Solvelin.WebGIS.Kernel.GService.STGeometry
{
    public class STGeometryCoords
    {
        public ObservableCollection<PointCollection> PointGroups
        {
            get
            {
                return _PointGroups;
            }
        }

        /// <summary>
        /// Appends a new empty group and returns it so the caller fills it in place.
        /// </summary>
        public PointCollection AddPointGroup()
        {
            PointCollection PC = new PointCollection();
            _PointGroups.Add(PC);
            return PC;
        }

        /// <summary>
        /// 座標群
        /// </summary>
        private ObservableCollection<PointCollection> _PointGroups = new ObservableCollection<PointCollection>();
    }
}

/*
 * Normalizes a client Polygon: each ring is converted to NTS on its own and the rings are combined
 * by symmetric difference, so rings inside others become holes and overlapping areas cancel, then
 * the result is converted back.
 */
using System;
using System.Collections.ObjectModel;
using ESRI.ArcGIS.Client.Geometry;
using IGeometry = NetTopologySuite.Geometries.Geometry;

namespace Solvelin.WebGIS.Kernel.GService.NTS
{
    /// <summary>
    /// 常數運算
    /// </summary>
    public static class NTSGeometryHelper
    {
        #region 例外排除呈現上剔除 多種套疊顯示問題

        public static ESRI.ArcGIS.Client.Geometry.Polygon BuildPolygon(ESRI.ArcGIS.Client.Geometry.Polygon Input)
        {
            // Any exception returns the input unchanged, including an empty Rings collection
            // failing at Rings[0] or a ring NTS rejects.
            try
            {
                Polygon tempSrc = new Polygon();
                tempSrc.Rings = new ObservableCollection<PointCollection>() { Input.Rings[0] };

                IGeometry ReturnValue = tempSrc.ToNTSGeometry();
                
                for (int i = 1; i < Input.Rings.Count;i++)
                {
                    tempSrc = new Polygon();
                    tempSrc.Rings = new ObservableCollection<PointCollection>() { Input.Rings[i] };
                    ReturnValue=ReturnValue.SymmetricDifference(tempSrc.ToNTSGeometry());
                }

                return ReturnValue.ToAGSGeometry() as Polygon;
            }
            catch (Exception )
            {
                return Input;
            }
        }
        #endregion
    }
}

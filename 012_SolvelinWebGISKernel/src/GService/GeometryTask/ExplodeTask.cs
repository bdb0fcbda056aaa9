/*
 * Splits each multi-part graphic into single-part graphics: each point of a MultiPoint, path of a
 * Polyline and ring of a Polygon becomes its own graphic. Every input graphic gets its own result
 * unit, in input order. TaskCompleted is never raised here; TaskFailed is raised only on an
 * exception.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using Solvelin.WebGIS.Kernel.GService.GeometrySupport;
using Solvelin.WebGIS.Kernel.GService.Result;
namespace Solvelin.WebGIS.Kernel.GService.GeometryTask
{
    public class ExplodeTask : BasicTask
    {
        #region "Metody"

        public TaskResult Explode(List<Graphic> Graphics)
        {
            TaskResult tmpResult = new TaskResult();
            try
            {
                TaskResultUnit tmpResultUnit;                
                foreach (Graphic Graph in Graphics)
                {
                    tmpResultUnit = new TaskResultUnit();
                    tmpResult.Add(tmpResultUnit);                    

                    // A plain MapPoint is not recorded as input and produces no output, so its
                    // unit stays empty. Other unhandled types keep their input but get no output.
                    if (!(Graph.Geometry is MapPoint)) { tmpResultUnit.Input.Add(Graph); }
                    
                    if (Graph.Geometry is MultiPoint)
                    {
                        foreach (MapPoint MPoint in ((MultiPoint)Graph.Geometry).Points)
                        {
                            tmpResultUnit.Output.Add(new Graphic() { Geometry = MPoint });
                        }
                        continue;
                    }

                    if (Graph.Geometry is Polyline)
                    {                        
                        foreach (PointCollection PC in ((Polyline)Graph.Geometry).Paths)
                        {
                            Polyline tmpPolyline = new Polyline();
                            tmpPolyline.Paths.Add(PC);
                            tmpResultUnit.Output.Add(new Graphic() { Geometry = tmpPolyline });
                        }
                        continue;
                    }

                    // Every ring, holes included, becomes a separate polygon, so an outer ring
                    // with one hole gives two polygons.
                    if (Graph.Geometry is Polygon)
                    {
                        foreach (PointCollection PC in ((Polygon)Graph.Geometry).Rings)
                        {
                            Polygon tmpPolygon = new Polygon();
                            // Hole rings are converted with ToPointCollection before being added
                            // as a ring.
                            if(PC is PolygonHole) 
                            { 
                                tmpPolygon.Rings.Add(((PolygonHole)PC).ToPointCollection()); 
                            }
                            else { tmpPolygon.Rings.Add(PC); }
                            tmpResultUnit.Output.Add(new Graphic() { Geometry = tmpPolygon});
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // The result is still returned after a failure, holding the units built so far.
                NotifyTaskFailed(new BasicTaskFailedEventArgs(ex.Message));
            }
            return tmpResult;
        }

        #endregion
    }
}

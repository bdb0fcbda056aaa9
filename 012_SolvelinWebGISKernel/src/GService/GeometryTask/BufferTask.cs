/*
 * Buffers graphics locally with NetTopologySuite. Each geometry is converted, buffered once per
 * distance, optionally merged into one shape, converted back, and optionally turned into
 * polylines. All output goes into a single result unit, and TaskCompleted is raised before the
 * result is returned.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Client;
using Solvelin.WebGIS.Kernel.GService.NTS;
using Solvelin.WebGIS.Kernel.GService.Result;
using Solvelin.WebGIS.Kernel.GService.GeometrySupport;
using IGeometry = NetTopologySuite.Geometries.Geometry;
using NetTopologySuite.Geometries;
namespace Solvelin.WebGIS.Kernel.GService.GeometryTask
{
    public class BufferTask : BasicTask
    {
        #region "Vlastnosti"
        public bool UnionResults { get; set; }
        public bool ResultsAsPolyline { get; set; }

        #endregion
        #region "Metody"

        public TaskResult CreateBuffer(List<Graphic> Graphics, List<double> Distances)
        {
            TaskResult tmpTR = new TaskResult();
            List<Graphic> pRes = new List<Graphic>();
            List<IGeometry> tmpRes = new List<IGeometry>();
            try
            {
                Geometry tmpG;                
                double iDist;
                foreach (Graphic tmpGraphic in Graphics)
                {
                    tmpG = GeometryConverter.ToNTSGeometry(tmpGraphic.Geometry);                    
                    foreach (double Dist in Distances)
                    {
                        iDist = (double)Dist;                        
                        // The second argument is the number of segments per quarter circle used to
                        // approximate round corners. Two graphics and three distances give six
                        // buffers.
                        tmpRes.Add(tmpG.Buffer(iDist, 9));
                    }
                }

                // Folds the buffers into one by unioning them left to right; with one buffer or
                // none, the list is kept as it is.
                if (UnionResults && tmpRes.Count > 1)
                {
                    IGeometry tmpUnion = tmpRes[0];
                    for (int Index = 1; Index < tmpRes.Count; Index++) { tmpUnion = tmpUnion.Union(tmpRes[Index]); }
                    tmpRes.Clear();
                    tmpRes.Add(tmpUnion);
                }

                List<Graphic> tmpL = new List<Graphic>();
                foreach (IGeometry tmpPG in tmpRes) { tmpL.Add(new Graphic() { Geometry = GeometryConverter.ToAGSGeometry(tmpPG) }); }

                if (ResultsAsPolyline) { pRes.AddRange(GeometryHelper.PolylinesFromPolygons(tmpL)); }
                else { pRes.AddRange(tmpL); }
                
                tmpTR.Add(new TaskResultUnit() { Output = pRes });
                NotifyTaskCompleted(new BasicTaskEventArgs(tmpTR));                
            }
            catch (Exception ex)
            {
                // A failure in conversion, buffering or a TaskCompleted handler raises TaskFailed
                // with only the message, and the returned result may then hold no unit.
                NotifyTaskFailed(new BasicTaskFailedEventArgs(ex.Message));
            }
            return tmpTR;
        }        
        #endregion
    }
}

using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using Solvelin.WebGIS.Kernel.GService.GeometrySupport;
using Solvelin.WebGIS.Kernel.GService.Result;
namespace Solvelin.WebGIS.Kernel.GService.GeometryTask
{
    public class CutAtPointTask : BasicTask
    {
        #region "Metody"
        public TaskResult Cut(List<Graphic> Graphics, Envelope DefArea)
        {
            List<XPolyline> tmpXPolylines = new List<XPolyline>();
            TaskResult tmpResult = new TaskResult();
            TaskResultUnit tmpResultUnit;
            foreach (Graphic Graph in Graphics)
            {
                if (Graph.Geometry is Polyline)
                {
                    tmpResultUnit = new TaskResultUnit();
                    tmpResultUnit.Input.Add(Graph);
                    tmpResult.Add(tmpResultUnit);
                    tmpXPolylines.Add(new XPolyline((Polyline)Graph.Geometry));
                }
            }                        
            try
            {
                //I SPLIT EACH POLYLINE TO ITS PARTS AND THEIR ELEMENTS
                //I CHECK INTERSECTIONS AT MY DEF AREA POLYGON
                //FIRST I CREATE THE PARTS (EACH SUBPATH IS HIS OWN PART)
                //THEN I CREATE ELEMENTS FOR EACH PART.
                //I USED XPOLYLINE, XPOLYLINEPART AND XPOLYLINEPARTELEMENT
                //FOR THIS MATTER.                                
                foreach (XPolyline XPoly in tmpXPolylines) { XPoly.SplitAtPoint(DefArea); }                
                {
                    for (int PolylineIndex = 0; PolylineIndex < tmpXPolylines.Count; PolylineIndex++)
                    {
                        PolylineFactory tmpPF = new PolylineFactory(tmpXPolylines[PolylineIndex]);
                        tmpPF.CreatePolylines();
                        tmpResultUnit = tmpResult[PolylineIndex];
                        foreach (Polyline tmpPolyline in tmpPF.Output) { tmpResultUnit.Output.Add(new Graphic() { Geometry = tmpPolyline }); }
                    }
                }
            }
            catch (Exception ex)
            {
                NotifyTaskFailed(new BasicTaskFailedEventArgs(ex.Message));
            }
            return tmpResult;

        }
        #endregion
    }
}

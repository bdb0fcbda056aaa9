/*
 * Cuts polylines with cutter polylines. Crossings within each cutter, and between that cutter and
 * every input, are recorded on the segment elements; a PolylineFactory then builds the output
 * pieces from each marked polyline. Result units are parallel to the polyline list, so a unit's
 * index always matches its XPolyline.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;
using Solvelin.WebGIS.Kernel.GService.GeometrySupport;
using Solvelin.WebGIS.Kernel.GService.Result;

namespace Solvelin.WebGIS.Kernel.GService.GeometryTask
{
    public class CutPolylineTask : BasicTask
    {
        #region "Properties"
        public bool IncludeCutter { get; set; }
        #endregion
        #region "Methods"
        public TaskResult Cut(List<Graphic> Graphics, List<Graphic> Cutters)
        {
            TaskResult tmpResult = new TaskResult();
            TaskResultUnit tmpResultUnit;

            List<XPolyline> tmpXPolylines = new List<XPolyline>();

            foreach (Graphic Graph in Graphics)
            {

                // Non-polyline graphics get neither a unit nor an XPolyline, which keeps the two
                // lists aligned.
                if (Graph.Geometry is Polyline)
                {
                    tmpResultUnit = new TaskResultUnit();
                    tmpResultUnit.Input.Add(Graph);
                    tmpResult.Add(tmpResultUnit);

                    tmpXPolylines.Add(new XPolyline((Polyline)Graph.Geometry));
                }
            }
            //I SPLIT EACH POLYLINE TO ITS PARTS AND THEIR ELEMENTS
            //FIRST I CHECK SELFINTERSECTIONS OF EACH CUTTER POLYLINE
            //I CREATE THE PARTS (EACH SUBPATH IS HIS OWN PART)
            //THEN I CREATE ELEMENTS FOR EACH PART.
            //I USED XPOLYLINE, XPOLYLINEPART AND XPOLYLINEPARTELEMENT
            //FOR THIS MATTER.
            XPolyline tmpP;            
            try
            {
                foreach (Graphic CutterGraph in Cutters)
                {
                    // A cutter that is not a Polyline makes this cast throw, which ends the whole
                    // run in TaskFailed.
                    tmpP = new XPolyline((Polyline)CutterGraph.Geometry);
                    tmpP.SelfIntersection();
                    // Runs as a deep check, so crossings are recorded on both the input and the
                    // cutter elements, and the return value goes unused. Because included cutters
                    // join tmpXPolylines, later cutters are also tested against earlier ones.
                    foreach (XPolyline XPoly in tmpXPolylines) { XPoly.Intersects(tmpP, true); }

                    if (IncludeCutter)
                    {
                        tmpResultUnit = new TaskResultUnit();
                        tmpResultUnit.Input.Add(CutterGraph);
                        tmpResult.Add(tmpResultUnit);
                        tmpXPolylines.Add(tmpP);
                    }
                }
                {
                    // Runs only after every cutter has been applied, so each polyline is handed
                    // over with points from all cutters.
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

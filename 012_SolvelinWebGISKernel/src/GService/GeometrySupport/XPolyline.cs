/*
 * Wraps an ESRI polyline in a three-level hierarchy used to find and record crossing points. The
 * polyline splits into parts, one per path, and each part splits into two-point segment elements;
 * both levels are built lazily and only once. Intersects compares this polyline with another,
 * narrowing from whole extents to part extents to element extents before an exact segment test.
 * SelfIntersection tests every element against every other, and SplitAtPoint marks element end
 * points lying in an envelope. Found points are stored on the elements, so HasIntersections
 * reports only what earlier calls recorded.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Client.Geometry;
namespace Solvelin.WebGIS.Kernel.GService.GeometrySupport
{
    public class XPolyline
    {        
        #region "Properties"        
        public Polyline Geometry { get; set; }        
        /// <summary>
        /// Reads Parts as they stand, so before CreateParts, or any method that calls it, this is
        /// false.
        /// </summary>
        public bool HasIntersections { get {return CheckIntersections(); } }        
        public List<XPolylinePart> Parts 
        {
            get { return _Parts; }
            set { _Parts = value; }
        }
        private List<XPolylinePart> _Parts = new List<XPolylinePart>();                       
        #endregion
        #region "Constructors"        
        public XPolyline(Polyline Geometry) { this.Geometry = Geometry; }        
        #endregion
        #region "Methods"        
        /// <summary>
        /// Fills Parts only while it is empty, so repeated calls reuse the same parts and the
        /// points already recorded on their elements. Each path becomes its own one-path Polyline,
        /// so a polyline with two paths gives two parts.
        /// </summary>
        public void CreateParts()
        {
            if (Parts.Count == 0)
            {
                Polyline tmpPolyline;
                foreach (PointCollection PC in Geometry.Paths)
                {
                    tmpPolyline = new Polyline();                    
                    tmpPolyline.Paths.Add(PC);
                    Parts.Add(new XPolylinePart(tmpPolyline));
                }
            }
        }
        private bool CheckIntersections() 
        {
            foreach (XPolylinePart PPart in Parts)
            {
                if (PPart.HasIntersections) return true;
            }
            return false;
        }
        /// <summary>
        /// Shallow form: stops at the first crossing found and records nothing on the elements.
        /// </summary>
        public bool Intersects(XPolyline XPolyline) { return Intersects(XPolyline, false); }
        /// <summary>
        /// Narrows candidates in four envelope steps before any exact segment math. First this
        /// polyline's whole extent is tested against each part of the other, then each own part
        /// against that part, then each of its elements against the own part, then each own element
        /// against that element. Parts and elements on both sides are created only when an envelope
        /// test reaches them. With DeepCheck every crossing pair is recorded on both polylines;
        /// without it the first crossing ends further testing.
        /// </summary>
        public bool Intersects(XPolyline XPolyline, bool DeepCheck) 
        {
            LinesIntersectionOutput tmpLinesIntersectionOutput = null;
            // Once false, every guarded block below is skipped, so the loops still iterate but
            // test nothing.
            bool DeepCheckContinue = true;
            bool IntersectionFound = false;
            LinesIntersectionHelper LIH = new LinesIntersectionHelper();                        
            Envelope ExtentAPart = Geometry.Extent;              
            Envelope ExtentBPart = XPolyline.Geometry.Extent;                        
            // Disjoint whole extents mean no segment can cross, so nothing is split and the method
            // returns false.
            if(ExtentAPart.Intersects(ExtentBPart))
            {
                XPolyline.CreateParts();
                Envelope ExtentBPartPart;
                foreach (XPolylinePart BPolPart in XPolyline.Parts)
                {                    
                    ExtentBPartPart = BPolPart.Geometry.Extent;                    
                    if (ExtentAPart.Intersects(ExtentBPartPart))
                    {
                        if (DeepCheckContinue)
                        {
                            CreateParts();
                            Envelope ExtentAPartPart;
                            foreach (XPolylinePart APolPart in Parts)
                            {                                
                                ExtentAPartPart = APolPart.Geometry.Extent;
                                if (ExtentAPartPart.Intersects(ExtentBPartPart))
                                {
                                    if (DeepCheckContinue)
                                    {
                                        BPolPart.CreateElements();                                        
                                        Envelope ExtentBPartPartElement;
                                        foreach(XPolylinePartElement BPolPartElement in BPolPart.Elements)
                                        {
                                            ExtentBPartPartElement = BPolPartElement.Extent;
                                            if (ExtentAPartPart.Intersects(ExtentBPartPartElement))
                                            {
                                                if(DeepCheckContinue)
                                                {
                                                    APolPart.CreateElements();
                                                    Envelope ExtentAPartPartElement;
                                                    foreach(XPolylinePartElement APolPartElement in APolPart.Elements)
                                                    {
                                                        ExtentAPartPartElement = APolPartElement.Extent;
                                                        if (ExtentAPartPartElement.Intersects(ExtentBPartPartElement))
                                                        {
                                                            if (DeepCheckContinue)
                                                            {
                                                                tmpLinesIntersectionOutput = LIH.ElementIntersection(APolPartElement.StartPoint, APolPartElement.EndPoint, BPolPartElement.StartPoint, BPolPartElement.EndPoint);
                                                                // In deep mode a crossing is written to both
                                                                // elements, so the polyline passed in is changed as
                                                                // well.
                                                                if (DeepCheck && tmpLinesIntersectionOutput.IntersectionExists)
                                                                {
                                                                    //i assign the intersection points to the polyline part object                                                                                                                                                 
                                                                    AssingIntersections(tmpLinesIntersectionOutput, APolPartElement, BPolPartElement);
                                                                    IntersectionFound = true;
                                                                }
                                                                else
                                                                {
                                                                    // Only a shallow check that found a crossing sets
                                                                    // this to false; a miss, or any result in deep mode,
                                                                    // leaves it true. Example: in a shallow check, pair
                                                                    // one misses and pair two crosses, so testing stops
                                                                    // and pair two's output stays stored.
                                                                    DeepCheckContinue = !DeepCheck && tmpLinesIntersectionOutput.IntersectionExists ? false : true;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }                                                
                                            }
                                        }                                        
                                    }
                                }
                            }                            
                        }                        
                    }
                }                
            }
            // In shallow mode the answer comes from the last stored output, which after a stop is
            // the crossing one; in deep mode IntersectionFound carries it. A null output means no
            // segment pair was ever tested.
            return IntersectionFound || (tmpLinesIntersectionOutput != null && tmpLinesIntersectionOutput.IntersectionExists);
        }
        /// <summary>
        /// Records every element start or end point whose extent meets DefArea as an intersection
        /// point, giving breaks at vertices inside that area. Nothing between vertices is computed,
        /// and a vertex shared by two consecutive elements is recorded on both.
        /// </summary>
        public void SplitAtPoint(Envelope DefArea)
        {
            Envelope APolylineExt = Geometry.Extent;

            if (APolylineExt.Intersects(DefArea))
            {
                CreateParts();
               
                foreach (XPolylinePart PPart in Parts)
                {                    
                    Envelope PPartExt = PPart.Geometry.Extent;

                    if (APolylineExt.Intersects(DefArea))
                    {
                        PPart.CreateElements();

                        foreach (XPolylinePartElement Elm in PPart.Elements)
                        {
                            if (Elm.StartPoint.Extent.Intersects(DefArea)) { Elm.AddIntersectionPoint(Elm.StartPoint); }
                            if (Elm.EndPoint.Extent.Intersects(DefArea)) { Elm.AddIntersectionPoint(Elm.EndPoint); }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Collects every element of every part into one list in part order and tests each pair
        /// once. For n elements that is n(n-1)/2 tests; three elements give pairs 0-1, 0-2 and 1-2.
        /// </summary>
        public void SelfIntersection()
        {
            List<XPolylinePartElement> tmpAllElements = new List<XPolylinePartElement>();
            // Parallel to tmpAllElements: the part index of each element, used to tell neighbours
            // within a part from neighbours across parts.
            List<int> tmpElementParts = new List<int>();
            CreateParts();

            foreach (XPolylinePart PPart in Parts)
            {
                PPart.CreateElements();                
                foreach (XPolylinePartElement PPartElm in PPart.Elements) { tmpAllElements.Add(PPartElm); tmpElementParts.Add(Parts.IndexOf(PPart)); }                 
            }

            LinesIntersectionHelper tmpLIH = new LinesIntersectionHelper();
            LinesIntersectionOutput tmpLinesIntersectionOutput = null;

            if(tmpAllElements.Count > 1)
            {
                for(int PartIndex = 0; PartIndex < (tmpAllElements.Count -1); PartIndex++)
                {                    
                    XPolylinePartElement LastElement = tmpAllElements[PartIndex];
                    XPolylinePartElement CurrentElement = tmpAllElements[PartIndex + 1];                        
                    tmpLinesIntersectionOutput = tmpLIH.ElementIntersection(LastElement.StartPoint, LastElement.EndPoint, CurrentElement.StartPoint, CurrentElement.EndPoint);
                    // Consecutive elements of one part share a vertex, since element k ends where
                    // element k+1 starts, so a plain crossing between them is only that vertex and
                    // is not recorded. It is recorded when they overlap (Coincident) or lie in
                    // different parts.
                    if ((tmpLinesIntersectionOutput.IntersectionType == LinesIntersectionHelper.IntersectionType.Coincident || tmpElementParts[PartIndex] != tmpElementParts[PartIndex + 1]) && tmpLinesIntersectionOutput.IntersectionExists)
                    {
                        AssingIntersections(tmpLinesIntersectionOutput, LastElement, CurrentElement);                                                        
                    }
                    // Elements two or more places apart are recorded on any intersection.
                    for (int PartIndex3 = (PartIndex + 2); PartIndex3 < tmpAllElements.Count; PartIndex3++ )
                    {                            
                        CurrentElement = tmpAllElements[PartIndex3];                            
                        tmpLinesIntersectionOutput = tmpLIH.ElementIntersection(LastElement.StartPoint, LastElement.EndPoint, CurrentElement.StartPoint, CurrentElement.EndPoint);
                        if (tmpLinesIntersectionOutput.IntersectionExists)
                        {
                            AssingIntersections(tmpLinesIntersectionOutput, LastElement, CurrentElement);
                        }                            
                    }                        
                }
            }
        }
        /// <summary>
        /// A single crossing becomes one new MapPoint added to both elements; an overlap adds each
        /// line's own list of points to its element; None and Pararell add nothing. Repeated points
        /// are dropped by AddIntersectionPoint.
        /// </summary>
        private void AssingIntersections(LinesIntersectionOutput Output, XPolylinePartElement E1, XPolylinePartElement E2)
        {
            MapPoint tmpPoint;
            switch (Output.IntersectionType)
            {                
                case LinesIntersectionHelper.IntersectionType.None:
                    break;
                case LinesIntersectionHelper.IntersectionType.Intersection:
                    tmpPoint = new MapPoint(Output.IntersectionPoint.X, Output.IntersectionPoint.Y);
                    E1.AddIntersectionPoint(tmpPoint);
                    E2.AddIntersectionPoint(tmpPoint);
                    break;
                case LinesIntersectionHelper.IntersectionType.Coincident:
                    foreach(MapPoint CPoint in Output.FirstLineIntersections){ E1.AddIntersectionPoint(CPoint); }
                    foreach(MapPoint CPoint in Output.SecondLineIntersections){ E2.AddIntersectionPoint(CPoint); }
                    break;
                case LinesIntersectionHelper.IntersectionType.Pararell:
                    break;
                default:
                    break;
            }
        }        
        #endregion
    }
}

using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.Kernel.GService.GeometrySupport
{
  public class LinesIntersectionHelper
  {
    private struct LineEquation
    {
      public double K;
      public double Q;

      public LineEquation(MapPoint StartPoint, MapPoint EndPoint)
      {
        double x1 = StartPoint.X;
        double y1 = StartPoint.Y;
        double x2 = EndPoint.X;
        double y2 = EndPoint.Y;

        double dx = x2 - x1;
        double dy = y2 - y1;

        K = dx == 0 ? double.PositiveInfinity : dy / dx;

        Q = K == double.PositiveInfinity ? x1 : y1 - (K * x1);
      }
    }

    #region Public methods: ElementIntersection
    /// <summary>
    /// Determines whether the specified lines intersect and, if they do, providesthe intersection's co-ordinates.
    /// </summary>
    /// <param name="StartPoint1">First line starts at this point</param>
    /// <param name="EndPoint1">First line ends at this point</param>
    /// <param name="StartPoint2">Second line starts at this point</param>
    /// <param name="EndPoint2">Second line ends at this point</param>
    /// <returns>LinesIntersectionOutput</returns>
    public LinesIntersectionOutput ElementIntersection(MapPoint StartPoint1, MapPoint EndPoint1, MapPoint StartPoint2, MapPoint EndPoint2)
    {
      LinesIntersectionOutput outputLine = new LinesIntersectionOutput();//Output.
      outputLine.IntersectionType = LinesIntersectionHelper.IntersectionType.None;//We begin by assuming there is no intersection.


      LineEquation eq1 = new LineEquation(StartPoint1, EndPoint1);
      LineEquation eq2 = new LineEquation(StartPoint2, EndPoint2);

      if (eq1.K == eq2.K)
      {
        if (eq1.Q == eq2.Q)
        {
          //same lines
          outputLine.IntersectionType = LinesIntersectionHelper.IntersectionType.Coincident;

          bool intersection, isBegin, isEnd;
          PointPosition(StartPoint2.X, StartPoint2.Y, StartPoint1.X, StartPoint1.Y, EndPoint1.X, EndPoint1.Y, out intersection, out isBegin, out isEnd);
          outputLine.PointsOnFirstLine = intersection;
          outputLine.FirstLineBegin = isBegin;
          outputLine.FirstLineEnd = isEnd;
          if (intersection)
          {
            outputLine.FirstLineIntersections.Add(StartPoint2);
          }

          PointPosition(EndPoint2.X, EndPoint2.Y, StartPoint1.X, StartPoint1.Y, EndPoint1.X, EndPoint1.Y, out intersection, out isBegin, out isEnd);
          outputLine.PointsOnFirstLine = outputLine.PointsOnFirstLine || intersection;
          outputLine.FirstLineBegin = outputLine.FirstLineBegin || isBegin;
          outputLine.FirstLineEnd = outputLine.FirstLineEnd || isEnd;
          if (intersection)
          {
            outputLine.FirstLineIntersections.Add(EndPoint2);
          }

          PointPosition(StartPoint1.X, StartPoint1.Y, StartPoint2.X, StartPoint2.Y, EndPoint2.X, EndPoint2.Y, out intersection, out isBegin, out isEnd);
          outputLine.PointsOnSecondLine = intersection;
          outputLine.SecondLineBegin = isBegin;
          outputLine.SecondLineEnd = isEnd;
          if (intersection)
          {
            outputLine.SecondLineIntersections.Add(StartPoint1);
          }

          PointPosition(EndPoint1.X, EndPoint1.Y, StartPoint2.X, StartPoint2.Y, EndPoint2.X, EndPoint2.Y, out intersection, out isBegin, out isEnd);
          outputLine.PointsOnSecondLine = outputLine.PointsOnSecondLine || intersection;
          outputLine.SecondLineBegin = outputLine.SecondLineBegin || isBegin;
          outputLine.SecondLineEnd = outputLine.SecondLineEnd || isEnd;
          if (intersection)
          {
            outputLine.SecondLineIntersections.Add(EndPoint1);
          }

          if (!outputLine.PointsOnFirstLine && !outputLine.PointsOnSecondLine)
          {
            outputLine.IntersectionType = LinesIntersectionHelper.IntersectionType.None;
          }
        }
        else
        {
          //lines are pararell and have no intersection
          outputLine.IntersectionType = LinesIntersectionHelper.IntersectionType.Pararell;
        }
      }
      else
      {
        //intersection point:
        double ixPosition;
        double iyPosition;
        if (eq1.K == double.PositiveInfinity)
        {//special cases: line identical to Y axis
          ixPosition = StartPoint1.X;
          iyPosition = (eq2.K * ixPosition) + eq2.Q;
        }
        else if (eq2.K == double.PositiveInfinity)
        {//special cases: line identical to Y axis
          ixPosition = StartPoint2.X;
          iyPosition = (eq1.K * ixPosition) + eq1.Q;
        }
        else
        {
          ixPosition = (eq1.Q - eq2.Q) / (eq2.K - eq1.K);
          iyPosition = (eq1.K * ixPosition) + eq1.Q;
        }

        outputLine.IntersectionPoint = new MapPoint(ixPosition, iyPosition);

        bool intersection, isBegin, isEnd;
        PointPosition(ixPosition, iyPosition, StartPoint1.X, StartPoint1.Y, EndPoint1.X, EndPoint1.Y, out intersection, out isBegin, out isEnd);
        outputLine.PointsOnFirstLine = intersection;
        outputLine.FirstLineBegin = isBegin;
        outputLine.FirstLineEnd = isEnd;
        if (intersection)
        {
          outputLine.FirstLineIntersections.Add(outputLine.IntersectionPoint);
        }

        PointPosition(ixPosition, iyPosition, StartPoint2.X, StartPoint2.Y, EndPoint2.X, EndPoint2.Y, out intersection, out isBegin, out isEnd);
        outputLine.PointsOnSecondLine = intersection;
        outputLine.SecondLineBegin = isBegin;
        outputLine.SecondLineEnd = isEnd;
        if (intersection)
        {
          outputLine.SecondLineIntersections.Add(outputLine.IntersectionPoint);
        }

        if (outputLine.PointsOnFirstLine && outputLine.PointsOnSecondLine)
        {
          outputLine.IntersectionType = LinesIntersectionHelper.IntersectionType.Intersection;
        }
      }

      return outputLine;
    }
    #endregion

    /// <summary>
    /// Position of the point in comparison with other two points defining the line
    /// </summary>
    /// <param name="X">X</param>
    /// <param name="Y">Y</param>
    /// <param name="StartPointX">StartPointX</param>
    /// <param name="StartPointY">StartPointY</param>
    /// <param name="EndPointX">EndPointX</param>
    /// <param name="EndPointY">EndPointY</param>
    /// <param name="Intersection">Intersection</param>
    /// <param name="IsBegin">IsBegin</param>
    /// <param name="IsEnd">IsEnd</param>
    private void PointPosition(double X, double Y, double StartPointX, double StartPointY, double EndPointX, double EndPointY, out bool Intersection, out bool IsBegin, out bool IsEnd)
    {
      int decimals = 9;
      double roundedX = Math.Round(X, decimals);
      double roundedY = Math.Round(Y, decimals);
      double roundedStartX = Math.Round(StartPointX, decimals);
      double roundedStartY = Math.Round(StartPointY, decimals);
      double roundedEndX = Math.Round(EndPointX, decimals);
      double roundedEndY = Math.Round(EndPointY, decimals);

      double v1 = Math.Abs(roundedX - roundedStartX);
      double v2 = Math.Abs(roundedEndX - roundedX);
      double v3 = Math.Abs(roundedEndX - roundedStartX);
      double v4 = Math.Abs(roundedY - roundedStartY);
      double v5 = Math.Abs(roundedEndY - roundedY);
      double v6 = Math.Abs(roundedEndY - roundedStartY);

      double tolerance = Math.Pow(10, -decimals);
      Intersection = ((Math.Abs(v1 + v2 - v3) <= tolerance) && (Math.Abs(v4 + v5 - v6) <= tolerance));
      IsBegin = (StartPointX == X && StartPointY == Y);
      IsEnd = (EndPointX == X && EndPointY == Y);
    }


    public enum IntersectionType
    {
      None,
      Intersection,
      Pararell,
      Coincident
    }
  }

  public class LinesIntersectionOutput
  {
    #region Public properties
    /// <summary>
    /// Gets or sets the type of the intersection.
    /// </summary>
    /// <value>The type of the intersection.</value>
    public LinesIntersectionHelper.IntersectionType IntersectionType { get; set; }
    /// <summary>
    /// Gets or sets the intersection point.
    /// </summary>
    /// <value>The intersection point.</value>
    public MapPoint IntersectionPoint { get; set; }
    /// <summary>
    /// More than if lines are coincident
    /// </summary>
    public List<MapPoint> FirstLineIntersections { get; set; }
    /// <summary>
    /// More than if lines are coincident
    /// </summary>
    public List<MapPoint> SecondLineIntersections { get; set; }
    /// <summary>
    /// FirstLineBegin
    /// </summary>
    public bool FirstLineBegin { get; set; }
    /// <summary>
    /// FirstLineEnd
    /// </summary>
    public bool FirstLineEnd { get; set; }
    /// <summary>
    /// PointsOnFirstLine
    /// </summary>
    public bool PointsOnFirstLine { get; set; }
    /// <summary>
    /// SecondLineBegin
    /// </summary>
    public bool SecondLineBegin { get; set; }
    /// <summary>
    /// SecondLineEnd
    /// </summary>
    public bool SecondLineEnd { get; set; }
    /// <summary>
    /// PointsOnSecondLine
    /// </summary>
    public bool PointsOnSecondLine { get; set; }
    #endregion

    #region Public methods: IntersectionExists - allows to check whether lines cross
    /// <summary>
    /// Gets a value indicating whether the lines intersect and have an intersection point.
    /// </summary>
    /// <value><c>true</c> if intersection exists; otherwise, <c>false</c>.</value>
    public bool IntersectionExists { get { return CheckIntersectionExists(); } }
    /// <summary>
    /// Checks the intersection exists.
    /// </summary>
    /// <returns></returns>
    private bool CheckIntersectionExists()
    {
      if (this.IntersectionType == LinesIntersectionHelper.IntersectionType.Intersection
        || this.IntersectionType == LinesIntersectionHelper.IntersectionType.Coincident)
        return true;
      return false;
    }
    #endregion

    public LinesIntersectionOutput()
    {
      FirstLineIntersections = new List<MapPoint>();
      SecondLineIntersections = new List<MapPoint>();
    }
  }
}

/*
 * Computes an affine mapping from three source points to three target points and applies it to
 * lists of points. ConvertPoints first runs CalculateCoefs, which stores the shared determinant in
 * Divider and then fills An to Fn from the six From and To points. DeriveMappingCoords then maps
 * each point as x' = (An·x + Bn·y + Cn)/Divider and y' = (Dn·x + En·y + Fn)/Divider. All six From
 * and To points must be set before ConvertPoints is called.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Client.Geometry;
using ESRI.ArcGIS.Client.Symbols;
using Solvelin.WebGIS.Kernel.MapManagement;
using Solvelin.WebGIS.Kernel.Map;
using Solvelin.WPFTools;
using ESRI.ArcGIS.Client;
using System.Windows;
using System.Windows.Controls;
using Solvelin.WPFTools.Commands;
using Solvelin.WPFTools.FileDialogs;
using System.Windows.Media;
using Ionic.Zip;
using Solvelin.WPFTools.Files;
using Solvelin.WebGIS.ServiceLayer;
using Solvelin.WebGIS.Kernel.Support;

namespace Solvelin.WebGIS.Kernel.GeoRef
{
    public class GeoRefDef
    {
        public MapPoint FromPoint0 { get; set; }
        public MapPoint FromPoint1 { get; set; }
        public MapPoint FromPoint2 { get; set; }
        public MapPoint ToPoint0 { get; set; }
        public MapPoint ToPoint1 { get; set; }
        public MapPoint ToPoint2 { get; set; }
        public double Divider { get; private set; }
        public double An { get; private set; }
        public double Bn { get; private set; }
        public double Cn { get; private set; }
        public double Dn { get; private set; }
        public double En { get; private set; }
        public double Fn { get; private set; }
        /// <summary>
        /// Recomputes the coefficients on every call, so changed control points take effect at
        /// once; an exception from CalculateCoefs propagates and no list is returned.
        /// </summary>
        public IList<ESRI.ArcGIS.Client.Geometry.MapPoint> ConvertPoints(IList<ESRI.ArcGIS.Client.Geometry.MapPoint> cInput)
        {
            CalculateCoefs();
            List<ESRI.ArcGIS.Client.Geometry.MapPoint> lR = new List<ESRI.ArcGIS.Client.Geometry.MapPoint>();
            ESRI.ArcGIS.Client.Geometry.MapPoint lResult;
            foreach (ESRI.ArcGIS.Client.Geometry.MapPoint lPoint in cInput)
            {
                lResult = DeriveMappingCoords(lPoint);
                if (lResult != null)
                    lR.Add(lResult);
            }
            return lR;
        }
        private ESRI.ArcGIS.Client.Geometry.MapPoint DeriveMappingCoords(ESRI.ArcGIS.Client.Geometry.MapPoint point)
        {
            if (Divider != 0)
            {
                double pointX = ((An * point.X) + (Bn * point.Y) + Cn) / Divider;
                double pointY = ((Dn * point.X) + (En * point.Y) + Fn) / Divider;
                return new ESRI.ArcGIS.Client.Geometry.MapPoint(pointX, pointY);
            }
            return null;
        }
        private void CalculateCoefs()
        {
            // Determinant of the source triangle: zero when the three From points are collinear or
            // two coincide, and then no unique mapping exists. Example: From (0,0),(1,0),(0,1)
            // gives (0−0)(0−1) − (1−0)(0−1) = 1.
            double DIVIDER = (FromPoint0.X - FromPoint2.X) * (FromPoint1.Y - FromPoint2.Y) - (FromPoint1.X - FromPoint2.X) * (FromPoint0.Y - FromPoint2.Y);
            if (DIVIDER == 0)
            {
                throw new Exception("Divider is ZERO - check your coords");
            }
            // Divider is assigned only after the zero check, so a failed call leaves all previous
            // coefficient values in place.
            Divider = DIVIDER;
            calculateAn();
            calculateBn();
            calculateCn();
            calculateDn();
            calculateEn();
            calculateFn();
        }

        /// <summary>
        /// With From (0,0),(1,0),(0,1) and To (10,20),(12,20),(10,23), the X coefficients come out
        /// as An = 2, Bn = 0 and Cn = 10. That gives x' = 2x + 10, so (1,0) maps to 12 as required.
        /// </summary>
        public void calculateAn()
        {
            An = (ToPoint0.X - ToPoint2.X) * (FromPoint1.Y - FromPoint2.Y) - (ToPoint1.X - ToPoint2.X) * (FromPoint0.Y - FromPoint2.Y);
        }

        public void calculateBn()
        {
            Bn = (FromPoint0.X - FromPoint2.X) * (ToPoint1.X - ToPoint2.X) - (ToPoint0.X - ToPoint2.X) * (FromPoint1.X - FromPoint2.X);
        }

        public void calculateCn()
        {
            Cn = ((FromPoint2.X * ToPoint1.X) - (FromPoint1.X * ToPoint2.X)) * FromPoint0.Y
                + ((FromPoint0.X * ToPoint2.X) - (FromPoint2.X * ToPoint0.X)) * FromPoint1.Y
                + ((FromPoint1.X * ToPoint0.X) - (FromPoint0.X * ToPoint1.X)) * FromPoint2.Y;
        }

        /// <summary>
        /// Same example: Dn = 0, En = 3, Fn = 20, so y' = 3y + 20 and (0,1) maps to 23.
        /// </summary>
        public void calculateDn()
        {
            Dn = (ToPoint0.Y - ToPoint2.Y) * (FromPoint1.Y - FromPoint2.Y) - (ToPoint1.Y - ToPoint2.Y) * (FromPoint0.Y - FromPoint2.Y);
        }

        public void calculateEn()
        {
            En = (FromPoint0.X - FromPoint2.X) * (ToPoint1.Y - ToPoint2.Y) - (ToPoint0.Y - ToPoint2.Y) * (FromPoint1.X - FromPoint2.X);
        }

        public void calculateFn()
        {
            Fn = (FromPoint2.X * ToPoint1.Y - FromPoint1.X * ToPoint2.Y) * FromPoint0.Y
                + (FromPoint0.X * ToPoint2.Y - FromPoint2.X * ToPoint0.Y) * FromPoint1.Y
                + (FromPoint1.X * ToPoint0.Y - FromPoint0.X * ToPoint1.Y) * FromPoint2.Y;
        }
    }
}

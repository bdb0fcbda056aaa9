using System.Linq;
using ProjNet.CoordinateSystems.Transformations;
using ProjNet.CoordinateSystems;


using ESRI.ArcGIS.Client.Geometry;




namespace Solvelin.WebGIS.Kernel.CoordTransformations
{
    /// <summary>
    /// Coordinate transformer between SJTSK and WGS 84. The implementation is based on ProjNet library.
    /// </summary>
    public class SjtskWgs84CoordTransformer : ICoordTransformer
    {

        private CoordinateSystem _Sjtsk;

        private CoordinateSystem _Wgs84 = GeographicCoordinateSystem.WGS84;

        private ICoordinateTransformation _SjtskToWgs84;

        private ICoordinateTransformation _Wgs84ToSjtsk;


        public SjtskWgs84CoordTransformer()
        {
            CoordinateSystemFactory sjtskFactory = new CoordinateSystemFactory();
            _Sjtsk = sjtskFactory.CreateFromWkt(@"PROJCS[""S-JTSK_Krovak_East_North"",GEOGCS[""GCS_S_JTSK"",DATUM[""D_S_JTSK"",SPHEROID[""Bessel_1841"",6377397.155,299.1528128],TOWGS84[570.8,85.7,462.8,4.998,1.587,5.261,3.56]],PRIMEM[""Greenwich"",0],UNIT[""Degree"",0.017453292519943295]],PROJECTION[""Krovak""],PARAMETER[""False_Easting"",0],PARAMETER[""False_Northing"",0],PARAMETER[""Pseudo_Standard_Parallel_1"",78.5],PARAMETER[""Scale_Factor"",0.9999],PARAMETER[""Azimuth"",30.28813975277778],PARAMETER[""Longitude_Of_Center"",24.83333333333333],PARAMETER[""Latitude_Of_Center"",49.5],PARAMETER[""X_Scale"",-1],PARAMETER[""Y_Scale"",1],PARAMETER[""XY_Plane_Rotation"",90],UNIT[""Meter"",1],AUTHORITY[""EPSG"",""102067""]]");


            CoordinateTransformationFactory trans = new CoordinateTransformationFactory();

            _SjtskToWgs84 = trans.CreateFromCoordinateSystems(_Sjtsk, _Wgs84);

            _Wgs84ToSjtsk = trans.CreateFromCoordinateSystems(_Wgs84, _Sjtsk); 
        }

        
        /// <summary>
        /// Transform from WGS 84 to S-JTSK using normalized transformation. The returning X coordinate is positive to east and Y coordinate is positive  to north
        /// </summary>
        /// <param name="Point">Geographic coordinates in WGS 84</param>
        /// <returns>Projected coordinates in S-JTSK. X is positive to east and Y is positive to north.</returns>
        public MapPoint TransformNormalized(MapPoint Point)
        {

            return this.TransformNormalized(Point.X, Point.Y);
        }

        /// <summary>
        /// Transform from WGS 84 to S-JTSK using normalized transformation. The returning X coordinate is positive to east and Y coordinate is positive  to north
        /// </summary>
        /// <param name="Lambda">Geographic longitude in WGS 84</param>
        /// <param name="Phi">Geographic latitude in WGS 84</param>
        /// <returns>Projected coordinates in S-JTSK. X is positive to east and Y is positive to north.</returns>
        public MapPoint TransformNormalized(double Lambda, double Phi)
        {
            double X, Y;
            TransformNormalized(Lambda, Phi, out X, out Y);

            return new MapPoint(X, Y);
        }

        /// <summary>
        /// Transform from WGS 84 to S-JTSK using normalized transformation. The returning X coordinate is positive to east and Y coordinate is positive  to north
        /// </summary>
        /// <param name="Lambda">Geographic longitude in WGS 84</param>
        /// <param name="Phi">Geographic latitude in WGS 84</param>
        /// <param name="X">Projected coordinates in S-JTSK. X is positive to east.</param>
        /// <param name="Y">Projected coordinates in S-JTSK. Y is positive to north.</param>
        public void TransformNormalized(double Lambda, double Phi, out double X, out double Y)
        {
            (X, Y) = _Wgs84ToSjtsk.MathTransform.Transform(Lambda, Phi);
        }


        /// <summary>
        /// Transform from S-JTSK to WGS 84 using normalized transformation.
        /// </summary>
        /// <param name="Point">Projected coordinates in S-JSTK that uses normalized coordinate system. The X coordinate is positive the east and Y coordinate is positive to north. </param>
        /// <returns>Geographic coordinates in WGS 84</returns>
        public MapPoint InverseTransformNormalized(MapPoint Point)
        {
            return this.InverseTransformNormalized(Point.X, Point.Y);
        }


        /// <summary>
        /// Transform from S-JTSK to WGS 84 using normalized transformation.
        /// </summary>
        /// <param name="X">Projected coordinates in S-JSTK that uses normalized coordinate system. The X coordinate is positive the east and Y coordinate is positive to north.</param>
        /// <param name="Y">Projected coordinates in S-JSTK that uses normalized coordinate system. The X coordinate is positive the east and Y coordinate is positive to north.</param>
        /// <returns>Geographic coordinates in WGS 84</returns>
        public MapPoint InverseTransformNormalized(double X, double Y)
        {
            double lambda, phi;

            InverseTransformNormalized(X, Y, out lambda, out phi);

            return new MapPoint(lambda, phi);
        }

        /// <summary>
        /// Transform from S-JTSK to WGS 84 using normalized transformation.
        /// </summary>
        /// <param name="X">Projected coordinates in S-JSTK that uses normalized coordinate system. The X coordinate is positive the east and Y coordinate is positive to north.</param>
        /// <param name="Y">Projected coordinates in S-JSTK that uses normalized coordinate system. The X coordinate is positive the east and Y coordinate is positive to north.</param>
        /// <param name="Lambda">Geographic longitude in WGS 84</param>
        /// <param name="Phi">Geographic latitude in WGS 84</param>
        public void InverseTransformNormalized(double X, double Y, out double Lambda, out double Phi)
        {
            (Lambda, Phi) = _SjtskToWgs84.MathTransform.Transform(X, Y);
        }
    }
}

/*
 * Adds optional GPS fix-quality values to a GPX track point, kept in a private holder that is
 * created only when first needed. While the holder is absent, each public property reads 0, or
 * null for FixType. The first set of any property creates the holder, so values never set read the
 * same before and after another one is assigned. A point with none of these values carries only a
 * null reference.
 */
using System;
using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.Kernel.GBuilder.Gps
{
    /// <summary> An XML wrapper for a GPX 1.1 trkpt element. </summary>
    public class GpxTrackPoint : GpxPoint
    {
        /// <summary> Vnitrni trida pro uchovavani dalsich parametru </summary>
        private class GpxGpsParameters 
        {
            /// <summary>
            /// When the holder is created its fields take the language defaults, 0 and null.
            /// Nothing here records which values were actually supplied.
            /// </summary>
            public double MagneticVar { get; set; }
            /// <summary>
            /// Because of that, the public GeoidHeight property can't tell an unset value from an
            /// explicit 0.
            /// </summary>
            public double GeoidHeight { get; set; }
            /// <summary> Typ fixu. Can be one "none", "2d", "3d", "dgps", "pps" </summary>
            public string FixType { get; set; }
            /// <summary> Pocet satelitu use far to obtain 2d or 3d fix </summary>
            public int Satelites { get; set; }
            /// <summary> Horizonal dilution of precision. </summary>
            public double Hdop { get; set; }
            /// <summary> Vertical dilution of precision. </summary>
            public double Vdop { get; set; }
            /// <summary>
            /// Pdop, Hdop and Vdop are stored independently; none is derived from the other two
            /// here.
            /// </summary>
            public double Pdop { get; set; }
            /// <summary> Age in seconds of the GPS data u2d 2d or 3d fix </summary>
            public double AgeOfData { get; set; }
            /// <summary>
            /// Any int is stored as given; neither this field nor the public DgpsId setter checks a
            /// range.
            /// </summary>
            public int DgpsId { get; set; }
        }
        

        /// <summary> Inicializuje novy objekt typu GpxPoint </summary>
        public GpxTrackPoint() { }

        #region Fields
        /// <summary>
        /// Null until a GPS property is set. Every getter tests it and every setter creates it
        /// first, so no access throws. Example: setting Hdop to 1.5 creates the holder, after which
        /// Vdop still reads 0 from it and FixType reads null.
        /// </summary>
        private GpxGpsParameters GpsParameters_; // - Nemusejí existovat vůbec, pokud se objeví aspoň jeden, tak se cyhbějící budou mít 0 a null
        #endregion

        #region Properties

        /// <summary> Magnetic variation. </summary>
        public double MagneticVar { get { if (GpsParameters_ == null) return 0; else return GpsParameters_.MagneticVar; } set { if (GpsParameters_ == null) GpsParameters_ = new GpxGpsParameters() { }; GpsParameters_.MagneticVar = value; } }
        /// <summary> Geoid height. </summary>
        public double GeoidHeight { get { if (GpsParameters_ == null) return 0; else return GpsParameters_.GeoidHeight; } set { if (GpsParameters_ == null) GpsParameters_ = new GpxGpsParameters() { }; GpsParameters_.GeoidHeight = value; } }
        /// <summary> Typ fixu. Can be one "none", "2d", "3d", "dgps", "pps" </summary>
        public string FixType { get { if (GpsParameters_ == null) return null; else return GpsParameters_.FixType; } set { if (GpsParameters_ == null) GpsParameters_ = new GpxGpsParameters() { }; GpsParameters_.FixType = value; } }

        /// <summary> Pocet satelitu use far to obtain 2d or 3d fix</summary>
        public Int32 Satelites { get { if (GpsParameters_ == null) return 0; else return GpsParameters_.Satelites; } set { if (GpsParameters_ == null) GpsParameters_ = new GpxGpsParameters() { }; GpsParameters_.Satelites = value; } }
        /// <summary> Horizonal dilution of precision. </summary>
        public double Hdop { get { if (GpsParameters_ == null) return 0; else return GpsParameters_.Hdop; } set { if (GpsParameters_ == null) GpsParameters_ = new GpxGpsParameters() { }; GpsParameters_.Hdop = value; } }
        /// <summary> Vertical dilution of precision. </summary>
        public double Vdop { get { if (GpsParameters_ == null) return 0; else return GpsParameters_.Vdop; } set { if (GpsParameters_ == null) GpsParameters_ = new GpxGpsParameters() { }; GpsParameters_.Vdop = value; } }
        /// <summary> Position dilution of precision. </summary> 
        public double Pdop { get { if (GpsParameters_ == null) return 0; else return GpsParameters_.Pdop; } set { if (GpsParameters_ == null) GpsParameters_ = new GpxGpsParameters() { }; GpsParameters_.Pdop = value; } }
        /// <summary> Age in seconds of the GPS data u2d 2d or 3d fix  </summary>
        public double AgeOfData { get { if (GpsParameters_ == null) return 0; else return GpsParameters_.AgeOfData; } set { if (GpsParameters_ == null) GpsParameters_ = new GpxGpsParameters() { }; GpsParameters_.AgeOfData = value; } }
        /// <summary> Id of DGPS Station used in DGPS calculation. Value must be between 0 - 1023.  </summary>
        public int DgpsId { get { if (GpsParameters_ == null) return 0; else return GpsParameters_.DgpsId; } set { if (GpsParameters_ == null) GpsParameters_ = new GpxGpsParameters() { }; GpsParameters_.DgpsId = value; } }
        #endregion
    }
}

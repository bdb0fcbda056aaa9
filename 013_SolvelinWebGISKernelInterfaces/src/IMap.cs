using System.Collections.Generic;

namespace Solvelin.WebGIS.Kernel.Interfaces
{
    /// <summary>
    /// Definiuje właściwości i definicję obiektu mapy.
    /// </summary>
    public interface IMap
    {
        /// <summary>
        /// Zoomuje mapę do obiektów o geometrii jako text
        /// </summary>
        /// <param name="cGeometries">
        /// Geometria ST.
        /// </param>
        /// <param name="cRatio">
        /// Współczynnik skali.
        /// </param>
        /// <param name="cCustomScale">
        /// Wartość niestandardowa skali.
        /// </param>
        void ZoomToSTGeometry(IList<string> cGeometries, double cRatio, int? cCustomScale);

        /// <summary>
        /// Zoomuje mapę do obiektów o geometrii jako text
        /// </summary>
        /// <param name="cGeometry">
        /// Geometria ST.
        /// </param>
        /// <param name="cRatio">
        /// Współczynnik skali.
        /// </param>
        /// <param name="cCustomScale">
        /// Wartość niestandardowa skali.
        /// </param>
        void ZoomToSTGeometry(string cGeometry, double cRatio, int? cCustomScale);

        /// <summary>
        /// Zoomuje mapę do obiektów geometrii WKT.
        /// </summary>
        /// <param name="cGeometries">
        /// Geometria WKT.
        /// </param>
        /// <param name="cRatio">
        /// Współczynnik skali.
        /// </param>
        /// <param name="cCustomScale">
        /// Wartość niestandardowa skali.
        /// </param>
        void ZoomToWKTGeometry(IList<string> cGeometries, double cRatio, int? cCustomScale);

        /// <summary>
        /// Zoomuje mapę do obiektów geometrii WKT.
        /// </summary>
        /// <param name="cGeometry">
        /// Geometria WKT.
        /// </param>
        /// <param name="cRatio">
        /// Współczynnik skali.
        /// </param>
        /// <param name="cCustomScale">
        /// Wartość niestandardowa skali.
        /// </param>
        void ZoomToWKTGeometry(string cGeometry, double cRatio, int? cCustomScale);

        /// <summary>
        /// Zoomuje mapę do obiektów geometrii WKB.
        /// </summary>
        /// <param name="cGeometries">
        /// Tablice bajtów reprezentujące wartości geometrii.
        /// </param>
        /// <param name="cRatio">
        /// Współczynnik skali.
        /// </param>
        /// <param name="cCustomScale">
        /// Wartość niestandardowa skali.
        /// </param>
        void ZoomToWKBGeometry(IList<byte[]> cGeometries, double cRatio, int? cCustomScale);

        /// <summary>
        /// Zoomuje mapę do obiektów geometrii WKB.
        /// </summary>
        /// <param name="cGeometry">
        /// Tablica bajtów reprezentująca wartość geometrii.
        /// </param>
        /// <param name="cRatio">
        /// Współczynnik skali.
        /// </param>
        /// <param name="cCustomScale">
        /// Wartość niestandardowa skali.
        /// </param>
        void ZoomToWKBGeometry(byte[] cGeometry, double cRatio, int? cCustomScale);

        /// <summary>
        /// Pokazuje geometrię na mapie.
        /// </summary>
        /// <param name="cGeometry">
        /// Geometria jako ST text.
        /// </param>
        /// <param name="cGraphicName">
        /// Nazwa obiektu graficznego reprezentującego geometrię na mapie.
        /// </param>
        /// <param name="cGraphicDisplayParams">
        /// Parametry wyświetlania obiektu graficznego.
        /// </param>
        void ShowSTGeometry(string cGeometry, string cGraphicName, IGraphicDisplayParams cGraphicDisplayParams);

        /// <summary>
        /// Pokazuje geometrię na mapie.
        /// </summary>
        /// <param name="cGeometry">
        /// Geometria jako WKT text.
        /// </param>
        /// <param name="cGraphicName">
        /// Nazwa obiektu graficznego reprezentującego geometrię na mapie.
        /// </param>
        /// <param name="cGraphicDisplayParams">
        /// Parametry wyświetlania obiektu graficznego.
        /// </param>
        void ShowWKTGeometry(string cGeometry, string cGraphicName, IGraphicDisplayParams cGraphicDisplayParams);

        /// <summary>
        /// Pokazuje geometrię na mapie.
        /// </summary>
        /// <param name="cGeometry">
        /// Geometria jako WKB.
        /// </param>
        /// <param name="cGraphicName">
        /// Nazwa obiektu graficznego reprezentującego geometrię na mapie.
        /// </param>
        /// <param name="cGraphicDisplayParams">
        /// Parametry wyświetlania obiektu graficznego.
        /// </param>
        void ShowWKBGeometry(byte[] cGeometry, string cGraphicName, IGraphicDisplayParams cGraphicDisplayParams);

        /// <summary>
        /// Ukrywa geometrię przedstawioną na mapie.
        /// </summary>
        /// <param name="cGraphicName">
        /// Nazwa grafiki.
        /// </param>
        void HideGeometry(string cGraphicName);
    }
}

using System.Windows;

namespace Solvelin.WebGIS.Kernel.Interfaces
{
    /// <summary>
    /// Definiuje architekturę Managera zarządzającego papierem do rysowania.
    /// </summary>
    public interface IMapDrawManager
    {

        /// <summary>
        /// This is the only member of this interface, and draw modes are chosen through
        /// IMapManager.SetDrawMode. In MapDrawMode, Default to DrawCircle take the values 0 to 8
        /// and Unknown is fixed at 99. Appending a mode before Unknown keeps 99 unchanged, but
        /// inserting one mid-list shifts every later value.
        /// </summary>
        void ActivateGeometryWatcher();
    }

    /// <summary>
    /// Definiuje predefiniowane preset'y dla trybu rysowania na mapie.
    /// </summary>
    public enum MapDrawMode
    {
        /// <summary>
        /// Standardowy tryb. Wyświetla mapę jako nawigację lub tryb wyboru.
        /// </summary>
        Default,

        /// <summary>
        /// Tryb rysowania punktu.
        /// </summary>
        DrawPoint,

        /// <summary>
        /// Tryb rysowania linii.
        /// </summary>
        DrawLine,

        /// <summary>
        /// Tryb rysowania polilinii.
        /// </summary>
        DrawPolyline,

        /// <summary>
        /// Tryb rysowania odręcznego.
        /// </summary>
        DrawFreehand,

        /// <summary>
        /// Tryb rysowania poligonu.
        /// </summary>
        DrawPolygon,

        /// <summary>
        /// Tryb rysoawania prostokąta.
        /// </summary>
        DrawRectangle,

        /// <summary>
        /// Tryb rysowania elipsy.
        /// </summary>
        DrawEllipse,

        /// <summary>
        /// Tryb rysowania koła.
        /// </summary>
        DrawCircle,

        /// <summary>
        /// Tryb nie określony.
        /// </summary>
        Unknown = 99,

        /// <summary>
        /// Nazwy, pod którymi jądro używa trybów; None jest też wartością nowej tablicy trybów.
        /// </summary>
        None = Default,
        Point = DrawPoint,
        Line = DrawLine,
        Polyline = DrawPolyline,
        Freehand = DrawFreehand,
        Polygon = DrawPolygon,
        Box = DrawRectangle,
        Ellipse = DrawEllipse,
        Circle = DrawCircle,
        MultiPoint = 10,
        OriPolyline = 11,
        All = 12
    }

}

using System.Windows.Media;

namespace Solvelin.WebGIS.Kernel.Interfaces
{
    /// <summary>
    /// Definiuje szablony wyświetlania parametrów graficznych dla danego elementu geograficznego.
    /// </summary>
    public interface IGraphicDisplayParams
    {
        /// <summary>
        /// Określa rozmiar punktu, jeśli element jest punktem.
        /// </summary>
        int PointSize { get; set; }

        /// <summary>
        /// Określa szerokość linii, jeśli element jest linią.
        /// </summary>
        int LineWidth { get; set; }

        /// <summary>
        /// Określa możliwy sposób definiowania szablonu graficznego punktu.
        /// </summary>
        SimpleMarkerStyle MarkerStyle { get; set; }

        /// <summary>
        /// Określa domyślny szablon graficzny linii, jeśli element jest linią.
        /// </summary>
        SimpleLineStyle LineStyle { get; set; }

        /// <summary>
        /// Określa kolor obramowania elementu.
        /// </summary>
        Color BoundaryColor { get; set; }

        /// <summary>
        /// Określa kolor wypełnienia elementu.
        /// </summary>
        Color FillColor { get; set; }

        /// <summary>
        /// Określa kąt obrotu znacznika.
        /// </summary>
        double MarkerAngle { get; set; }
    }

    /// <summary>
    /// Definiuje styl punktu.
    /// </summary>
    public enum SimpleMarkerStyle
    {
        /// <summary>
        /// Values run from zero in declaration order, so reordering or inserting members changes
        /// any integer that was stored or cast from this enum.
        /// </summary>
        Circle,
        Square,
        Cross,
        Diamond,
        Triangle
    }

    /// <summary>
    /// The members are not numbered explicitly either, so the same ordering rule applies: Dash is 0
    /// and Solid is 5.
    /// </summary>
    public enum SimpleLineStyle
    {
        Dash,
        DashDot,
        DashDotDot,
        Dot,
        /// <summary>
        /// Null is an ordinary enum member name, not a null reference. It is one of the six values
        /// a style can hold.
        /// </summary>
        Null,
        Solid
    }
}

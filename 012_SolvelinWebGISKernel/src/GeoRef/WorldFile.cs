using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Solvelin.WebGIS.Kernel.GeoRef
{
    /// <summary>
    /// World file of a raster: six lines A (cell width), D (vertical skew), B (horizontal skew),
    /// E (minus the cell height), C and F (the centre of the upper-left pixel).
    /// </summary>
    public class WorldFile
    {
        private static readonly CultureInfo Culture = CultureInfo.InvariantCulture;

        /// <summary>
        /// Raster formats (extensions without the dot) that can have a world file.
        /// </summary>
        public static readonly string[] SupportedFormats = { "jpg", "jpeg", "png", "gif", "bmp", "tif", "tiff" };

        public double CellWidth { get; private set; }
        public double CellHeight { get; private set; }
        public double HorizontalSkew { get; private set; }
        public double VerticalSkew { get; private set; }
        public double TopLeftX { get; private set; }
        public double TopLeftY { get; private set; }

        /// <summary>
        /// The world file extension, with its dot, for a raster extension: the first and last letter
        /// of the raster extension and "w" (jpg → .jgw, tiff → .tfw).
        /// </summary>
        public static string GetExtension(string cImageExtension)
        {
            string ext = cImageExtension.TrimStart('.');
            return ext.Length < 2 ? string.Format(".{0}w", ext) : string.Format(".{0}{1}w", ext[0], ext[ext.Length - 1]);
        }

        /// <summary>
        /// Reads the six lines of a world file.
        /// </summary>
        public WorldFile(byte[] cContent)
        {
            double[] v = Encoding.UTF8.GetString(cContent)
                .Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Trim()).Where(x => x.Length > 0)
                .Select(x => double.Parse(x, NumberStyles.Float, Culture)).ToArray();
            if (v.Length < 6)
                throw new FormatException("A world file has six lines.");
            CellWidth = v[0];
            VerticalSkew = v[1];
            HorizontalSkew = v[2];
            CellHeight = -v[3];
            TopLeftX = v[4];
            TopLeftY = v[5];
        }

        /// <summary>
        /// A world file for a raster of the given cell size, turned by the angle (degrees, clockwise
        /// as on the screen), whose upper-left corner lies at X, Y.
        /// </summary>
        public WorldFile(double cCellWidth, double cCellHeight, double cAngle, double cX, double cY)
        {
            double rad = cAngle * Math.PI / 180;
            CellWidth = cCellWidth * Math.Cos(rad);
            // 0 - x: a zero skew is written as 0, not -0
            HorizontalSkew = 0 - cCellWidth * Math.Sin(rad);
            VerticalSkew = 0 - cCellHeight * Math.Sin(rad);
            CellHeight = cCellHeight * Math.Cos(rad);
            // the file holds the centre of the upper-left pixel, half a pixel in from the corner
            TopLeftX = cX + (CellWidth + HorizontalSkew) / 2;
            TopLeftY = cY + (VerticalSkew - CellHeight) / 2;
        }

        public override string ToString()
        {
            return string.Join("\r\n", new[] { CellWidth, VerticalSkew, HorizontalSkew, -CellHeight, TopLeftX, TopLeftY }.Select(x => x.ToString("R", Culture))) + "\r\n";
        }
    }
}

using System;

namespace Solvelin.WebGIS.Presentation.Support
{
    /// <summary>
    /// The screen resolution (dots per inch) that converts layout sizes between millimetres and
    /// screen pixels.
    /// </summary>
    public static class ScreenInfo
    {
        public static int ScreenResolution { get; set; } = 96;

        public static int MilimetersToPixels(double Milimeters)
        {
            return (int)Math.Round(Milimeters / 25.4 * ScreenResolution);
        }

        public static double PixelsToMilimeters(int Pixels)
        {
            return Pixels * 25.4 / ScreenResolution;
        }
    }
}

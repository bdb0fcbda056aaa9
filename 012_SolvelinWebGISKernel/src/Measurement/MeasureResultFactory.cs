/*
 * Turns a MeasureResultDef, held in metres and square metres, into display text. The length and
 * area units are static, so every caller and every MeasureSettingsManager share one setting.
 * Values go through ConvertLength or ConvertArea and UnitAbbreviation and are written with two
 * decimals in Czech number format. GetOutput puts the description first, followed by the lines
 * that suit the result type.
 */
using System.Globalization;
using System.Text;

namespace Solvelin.WebGIS.Kernel.Measurement
{
    /// <summary>
    /// Vypisuje výsledky měření v jednotkách, které nastavil MeasureSettingsManager.
    /// </summary>
    public static class MeasureResultFactory
    {
        /// <summary>
        /// Shared by the whole process; MeasureSettingsManager writes these units, and Length and
        /// Area read them on every GetOutput call.
        /// </summary>
        public static MeasureUnits LengthUnits { get; set; } = MeasureUnits.Meter;
        public static MeasureUnits AreaUnits { get; set; } = MeasureUnits.SqMeter;

        /// <summary>
        /// In cs-CZ the N2 format uses a decimal comma and a space as the group separator, so
        /// 1234.5 prints as "1 234,50".
        /// </summary>
        private static readonly CultureInfo Culture = new CultureInfo("cs-CZ");

        /// <summary>
        /// Metry v dané délkové jednotce.
        /// </summary>
        public static double ConvertLength(double Meters, MeasureUnits Units)
        {
            // Any unit not listed here, the area units included, returns the metres unchanged.
            // Example: 5000 m in Mile gives 5000 / 1609.344 ≈ 3.11.
            switch (Units)
            {
                case MeasureUnits.Kilometer: return Meters / 1000;
                case MeasureUnits.Mile: return Meters / 1609.344;
                case MeasureUnits.Feet: return Meters / 0.3048;
                default: return Meters;
            }
        }

        /// <summary>
        /// Čtvereční metry v dané plošné jednotce.
        /// </summary>
        public static double ConvertArea(double SqMeters, MeasureUnits Units)
        {
            // Divides by the size of one unit in square metres; 25000 m² in Hectar gives 2.5. Any
            // unit not listed, including the length units, returns the input unchanged.
            switch (Units)
            {
                case MeasureUnits.SqKilometer: return SqMeters / 1e6;
                case MeasureUnits.Hectar: return SqMeters / 1e4;
                case MeasureUnits.SqMile: return SqMeters / (1609.344 * 1609.344);
                case MeasureUnits.Acre: return SqMeters / 4046.8564224;
                case MeasureUnits.SqFeet: return SqMeters / (0.3048 * 0.3048);
                default: return SqMeters;
            }
        }

        /// <summary>
        /// Meter and any unit not listed fall through to "m".
        /// </summary>
        public static string UnitAbbreviation(MeasureUnits Units)
        {
            switch (Units)
            {
                case MeasureUnits.Mile: return "mi";
                case MeasureUnits.Feet: return "ft";
                case MeasureUnits.Kilometer: return "km";
                case MeasureUnits.SqMile: return "mi²";
                case MeasureUnits.Acre: return "ac";
                case MeasureUnits.SqFeet: return "ft²";
                case MeasureUnits.Hectar: return "ha";
                case MeasureUnits.SqKilometer: return "km²";
                case MeasureUnits.SqMeter: return "m²";
                default: return "m";
            }
        }

        private static string Length(double Meters)
        {
            return string.Format(Culture, "{0:N2} {1}", ConvertLength(Meters, LengthUnits), UnitAbbreviation(LengthUnits));
        }

        private static string Area(double SqMeters)
        {
            return string.Format(Culture, "{0:N2} {1}", ConvertArea(SqMeters, AreaUnits), UnitAbbreviation(AreaUnits));
        }

        /// <summary>
        /// Výsledek jako text: popis a podle typu souřadnice, délky, plocha, rozměry, poloměr.
        /// </summary>
        public static string GetOutput(MeasureResultDef Item)
        {
            var sb = new StringBuilder();
            // The description is the first line of the text; when it is null or empty, the text
            // starts with the measured values.
            if (!string.IsNullOrEmpty(Item.Description))
                sb.AppendLine(Item.Description);
            switch (Item.ResultType)
            {
                case MeasureResultType.Point:
                    // Coordinates are printed when ShowDetails is set or there is exactly one
                    // point; null points are skipped.
                    if (Item.Points != null && (Item.ShowDetails || Item.Points.Length == 1))
                        foreach (var p in Item.Points)
                            if (p != null)
                                sb.AppendLine(string.Format(Culture, "X: {0:N2}  Y: {1:N2}", p.X, p.Y));
                    break;
                case MeasureResultType.Line:
                    // The segment line appears only when SegmentLength is above zero; Measure
                    // leaves it at zero for polygons, so their output skips it.
                    if (Item.SegmentLength > 0)
                        sb.AppendLine("Úsek: " + Length(Item.SegmentLength));
                    sb.AppendLine("Délka: " + Length(Item.TotalLength));
                    break;
                case MeasureResultType.Polygon:
                    if (Item.SegmentLength > 0)
                        sb.AppendLine("Úsek: " + Length(Item.SegmentLength));
                    sb.AppendLine("Obvod: " + Length(Item.TotalLength));
                    sb.AppendLine("Plocha: " + Area(Item.TotalArea));
                    break;
                // Example: a 3 × 4 rectangle in metres prints Šířka 3,00 m, Výška 4,00 m, Obvod
                // 14,00 m and Plocha 12,00 m².
                case MeasureResultType.Rectangle:
                    sb.AppendLine("Šířka: " + Length(Item.Width));
                    sb.AppendLine("Výška: " + Length(Item.Height));
                    sb.AppendLine("Obvod: " + Length(Item.TotalLength));
                    sb.AppendLine("Plocha: " + Area(Item.TotalArea));
                    break;
                case MeasureResultType.Circle:
                    sb.AppendLine("Poloměr: " + Length(Item.Radius));
                    sb.AppendLine("Obvod: " + Length(Item.TotalLength));
                    sb.AppendLine("Plocha: " + Area(Item.TotalArea));
                    break;
            }
            // TrimEnd drops the newline left by the last AppendLine; a result type with no case
            // here yields only the description.
            return sb.ToString().TrimEnd();
        }
    }
}

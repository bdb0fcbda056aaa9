/*
 * Converts coordinate values between double and text in one chosen format.
 */
namespace Solvelin.WebGIS.Kernel.GBuilder.CoordFormaters
{
    public interface ICoordFormater
    {
        string Format { get; set; }
        string Description { get; set; }

        string ValueToString(double Value);
        double ValueToDouble(string Value);
    }
}

/*
 * Rounds a number down toward negative infinity, so -2.5 becomes -3.
 */
using System;

namespace Solvelin.WebGIS.Kernel.GBuilder.Gps
{
    internal static class MathSupport
    {
        public static double Truncate(double cValue)
        {
            return Math.Floor(cValue);
        }
    }
}

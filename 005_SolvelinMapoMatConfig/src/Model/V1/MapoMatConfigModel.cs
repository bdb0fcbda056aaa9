/*
 * Shape of the old flat settings file, read only during conversion.
 */
using System;

namespace Solvelin.MapoMat.Config.Model.V1
{
    public class MapoMatConfigModel
    {
        public Boolean ExtendedMode { get; set; }
    }
}

using System;

namespace Solvelin.WebGIS.Kernel.MapDrawManagement
{
    /// <summary>
    /// What the draw manager is doing; the views show their parts by these flags.
    /// </summary>
    [Flags]
    public enum MapDrawManagerGeneralModeEnum
    {
        Default = 0,
        Draw = 1,
        Select = 2,
        Edit = 4,
        Any = Draw | Select | Edit
    }
}

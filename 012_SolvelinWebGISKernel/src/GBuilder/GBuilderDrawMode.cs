namespace Solvelin.WebGIS.Kernel.GBuilder
{
    /// <summary>
    /// Nástroj souřadnicového builderu: žádný, nebo vložení bodu kliknutím do mapy.
    /// </summary>
    public enum GBuilderDrawMode
    {
        Default,
        DrawPoint
    }
}

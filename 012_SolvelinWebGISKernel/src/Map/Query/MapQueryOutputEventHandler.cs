/*
 * Handler signature for feedback raised by a map query output object.
 */
namespace Solvelin.WebGIS.Kernel.Map.Query
{
    public delegate void MapQueryOutputEventHandler(MapQueryOutput sender, QueryOutputFeedbackArgs e);
}

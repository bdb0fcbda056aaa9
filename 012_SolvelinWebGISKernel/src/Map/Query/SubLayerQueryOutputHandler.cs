/*
 * Handler signature for feedback raised by the query output of one sub-layer.
 */
namespace Solvelin.WebGIS.Kernel.Map.Query
{
    public delegate void SubLayerQueryOutputHandler(SubLayerQueryOutput sender, QueryOutputFeedbackArgs e);
}

using Solvelin.WebGIS.Kernel.Editor;

namespace Solvelin.WebGIS.Kernel.OmniShapeManagement
{
    /// <summary>
    /// Editor zákresů vrstev OmniShape: editor jádra (EditorBase) nad správcem map a kreslení.
    /// </summary>
    public class OmniShapeEditorM : EditorBase
    {
    }
}

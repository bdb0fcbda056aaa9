namespace Solvelin.WebGIS.Kernel.Editor
{
    /// <summary>
    /// Stav editoru: nic, editace povolena (vybrána editovatelná vrstva), právě se edituje.
    /// </summary>
    public enum EditorState
    {
        None,
        EditingEnabled,
        Editing
    }
}

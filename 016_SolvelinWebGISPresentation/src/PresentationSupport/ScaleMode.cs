namespace Solvelin.WebGIS.Presentation.PresentationSupport
{
    /// <summary>
    /// How the layout's map scale is chosen: fitted to the map extent, kept from the map, or typed.
    /// </summary>
    public enum ScaleMode
    {
        Automatic,
        PreserveMapScale,
        UserSpecified
    }
}

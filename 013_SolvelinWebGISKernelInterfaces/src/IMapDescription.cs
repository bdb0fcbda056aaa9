namespace Solvelin.WebGIS.Kernel.Interfaces
{
    /// <summary>
    /// Definiuje deskryptor mapy w ramach projektu.
    /// </summary>
    public interface IMapDescription
    {
        /// <summary>
        /// Identyfikator mapy.
        /// </summary>
        string ID { get; }

        /// <summary>
        /// Nazwa mapy.
        /// </summary>
        string Name { get; }
    }
}

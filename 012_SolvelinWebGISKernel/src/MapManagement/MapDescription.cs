/*
 * Immutable pairing of a map's ID and display name exposed through IMapDescription, with both
 * values fixed by the constructor behind private setters.
 */
using Solvelin.WebGIS.Kernel.Interfaces;

namespace Solvelin.WebGIS.Kernel.MapManagement
{
    public class MapDescription : IMapDescription
    {
        #region Public Properties
        public string ID { get; private set; }
        public string Name { get; private set; }

        #endregion

        #region Life Cycle
        public MapDescription(string ID, string Name)
        {
            this.ID = ID;
            this.Name = Name;
        }
        #endregion
    }
}

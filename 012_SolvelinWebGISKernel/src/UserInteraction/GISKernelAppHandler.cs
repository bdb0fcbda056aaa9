using System;
using System.Collections.Generic;
using Solvelin.WebGIS.Kernel.General;

namespace Solvelin.WebGIS.Kernel.UserInteraction
{
    /// <summary>
    /// Hlásí aplikaci, co jádro udělalo za ni: cesty shapefilů, do kterých se uložily výsledky dotazu.
    /// </summary>
    public class GISKernelAppHandler
    {
        public event EventHandler<IList<string>> QueryOutputToShapefileCompleted;

        /// <summary>
        /// Stává se obsluhou, kterou jádro používá.
        /// </summary>
        public void Initialize()
        {
            StaticMembers.GISKernelAppHandler = this;
        }

        internal void NotifyQueryOutputToShapefileCompleted(IList<string> cFiles)
        {
            QueryOutputToShapefileCompleted?.Invoke(this, cFiles);
        }
    }
}

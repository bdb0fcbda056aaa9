/*
 * Event data that carries a list of map resources, set from the constructor argument.
 */
using System;
using System.Collections.Generic;
using Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel;

namespace Solvelin.WebGIS.Kernel.MapResources
{
    public class MapResourcePickerEventArgs : EventArgs
    {

        public List<BasicMapResource> MapResources { get; set; }

        public MapResourcePickerEventArgs(List<BasicMapResource> Resources)
        {
            MapResources = Resources;
        }
    }
}

/*
 * Restores the georeferenced image layers in one map's initial layer list and reports once when
 * all of them have finished. Execute wraps each ImageLayerProxy in a ProjectItem that keeps its
 * index, then starts them all. Each item reports back through ItemInitializedCallback, which
 * writes the layer into its slot, or nulls the slot and drops the item. Once no uninitialized item
 * is left, the null slots are filtered out and the completion callback receives the handler.
 * Non-image layers stay in place untouched.
 */
using System.Collections.Generic;
using System.Linq;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;

namespace Solvelin.WebGIS.Kernel.GeoRef.Project
{
    /// <summary>
    /// ProMap project item handler. 
    /// </summary>
    /// <remarks>
    /// ProjectHandler envelopes each project item layer (ProjectItem) as well as each each project item layer has its own initialization.
    /// Each project ItemItem finishes its init separately but ProjectItem will be handled as completed only after all
    /// ProjectItems have been completed.
    /// ProjectHandler for georeferenced images init (.pmi project file items) is a specific case 
    /// the WebGISExplorer's ProjectHandler.
    /// </remarks>
    internal class ProjectHandler
    {
        /// <summary>
        /// ProjectHandler initialization completed
        /// </summary>
        private System.Action<ProjectHandler> _ComletedCallback;
        /// <summary>
        /// MapInitLayers initialized in <see cref="Execute"/> 
        /// Contains initialized or non-initialized (GeoRef only)
        /// map layers.
        /// </summary>
        /// <notes>
        /// When tGeoRefItem initialization start, MapInitLayers are succesively filled.
        /// This attribute can't by filled at once because some elements can't be initilaized
        /// successfully (GeoRef only).
        /// Because _MapInitLayers can contain null elements, use Linq methods only 
        /// after the initialization completition.
        /// </notes>
        public List<MapLayerProxy> MapInitLayers { get; private set; }

        /// <summary>
        /// Holds only the items that still count toward completion; failed items are removed in
        /// ItemInitializedCallback.
        /// </summary>
        private List<ProjectItem> _Items = new List<ProjectItem>();

        /// Create a new Project Handler
        public ProjectHandler(List<MapLayerProxy> cMapInitLayers, System.Action<ProjectHandler> cComletedCallback)
        {
            _ComletedCallback = cComletedCallback;
            // The caller's list is changed in place, slot by slot, until completion replaces the
            // property with a filtered copy.
            this.MapInitLayers = cMapInitLayers;
        }

        /// <summary>
        /// Start an initialization of all ProMap project items.
        /// </summary>
        public void Execute()
        {
            //Create all _Items 
            for (int i = 0; i < this.MapInitLayers.Count(); i++)
            {
                if (this.MapInitLayers[i] is ImageLayerProxy)
                {
                    //ProjectHandler for georeferenced images (.pmi project file items) are the specific case
                    ImageLayerProxy tLayerProxy = (ImageLayerProxy)this.MapInitLayers[i];
                    // The index i becomes the item's Id, so its result is written back to the same
                    // slot in MapInitLayers.
                    ProjectItem eImageProjectItem = new ProjectItem(i, tLayerProxy, ItemInitializedCallback);
                    _Items.Add(eImageProjectItem);
                }
            }
            //Start _Items init
            if (this._Items.Count > 0)
            {
                //Create a new iteration because _Items will be (successively) changed (changing the selection of this item)
                foreach (ProjectItem item in _Items.ToArray()) { item.Execute(); }
            }
            else
            {
                //Project item has nothing to init
                if (this._ComletedCallback != null) { this._ComletedCallback(this); }
            }
        }

        /// <summary>
        /// Example: for layers [A, img1, img2], img1 fails, so slot 1 becomes null and its item is
        /// removed; img2 succeeds and slot 2 keeps its layer. With no uninitialized item left, the
        /// list becomes [A, img2].
        /// </summary>
        private void ItemInitializedCallback(ProjectItem cProjectItem)
        {
            //Item is initialized (as valid) or not - eg. GeoRef transformation wasn't made yet
            if (cProjectItem.Initialized)
            {
                //Replace GeoRef item with the initialized item 
                MapInitLayers[cProjectItem.Id] = cProjectItem.LayerProxy;
            }
            else
            {
                //Removes initialized item with an item unusable for intialization
                MapInitLayers[cProjectItem.Id] = null;
                // Removing the failed item keeps it from blocking the completion check below.
                _Items.Remove(cProjectItem);
            }
            //Check whether all _Items are completed
            bool tProjectItemCompleted = _Items.Where(x => (!x.Initialized)).Count() == 0;
            if ((tProjectItemCompleted) && (this._ComletedCallback != null))
            {
                // Null slots left by failed items are dropped here, so the completion callback
                // sees only restored layers and untouched non-image layers.
                MapInitLayers = MapInitLayers.Where(x => (x != null)).ToList();
                this._ComletedCallback(this);
            }
        }
    }
}

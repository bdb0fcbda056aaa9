using System.Collections.Generic;
using System.Collections.ObjectModel;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using ESRI.ArcGIS.Client;

namespace Solvelin.WebGIS.Kernel.Map.Query
{
    /// <summary>
    /// Map query result.
    public class MapQueryOutput
    {
        /// <summary>
        /// Event delegate for feedback query.
        private MapQueryOutputEventHandler OnFeedbackEvent;

        /// <summary>
        /// Feedback query event.
        public event MapQueryOutputEventHandler OnFeedback
        {
            add { OnFeedbackEvent += value; }
            remove { OnFeedbackEvent -= value; }
        }

        /// <summary>
        /// Error message at queryman
        public string ErrMessage { get; set; }
        /// <summary>
        /// The output.
        public ObservableCollection<LayerQueryOutput> LayersOutput { get; private set; }
        /// <summary>
        /// Query parameters
        public QueryParams QueryParameters { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="Output">The output.</param>
        public MapQueryOutput(Dictionary<IQueryableLayerProxy, LayerQueryOutput> Output, QueryParams QueryParameters)
        {
            this.QueryParameters = QueryParameters;

            
            if (Output != null)
            {
                // gather all the result
                LayersOutput = new ObservableCollection<LayerQueryOutput>();

                LayerQueryOutput cOutput = null;
                foreach (KeyValuePair<IQueryableLayerProxy, LayerQueryOutput> item in Output)
                {
                    cOutput = item.Value;
                    if (cOutput != null)
                    {
                        // register the FeedBack event
                        cOutput.OnFeedback += new LayerQueryOutputEventHandler(Output_OnFeedback);
                        // add to the collection
                        LayersOutput.Add(cOutput);
                    }
                }
            }
        }

        void Output_OnFeedback(LayerQueryOutput sender, QueryOutputFeedbackArgs e)
        {
            // Feedback to MapQueryOutput -> main tool 
            Feedback(e);
        }

        public void Feedback(QueryOutputFeedbackArgs Args)
        { 
            if (OnFeedbackEvent != null)
                OnFeedbackEvent(this, Args);
        }

        /// <summary>
        /// Updates the geometry.
        /// </summary>
        /// This function is only called when Output of subsequent query section (ie, !=0)
        public void UpdateGeometry(MapQueryOutput NewOutput)
        {
            // replace
            LayerQueryOutput cLayerOutput;
            foreach (LayerQueryOutput item in NewOutput.LayersOutput)
            {
                // find the same layer in present output
                cLayerOutput = FindLayerOutput(item.Layer);
                
                // update geometry
                if (cLayerOutput != null)
                {
                    cLayerOutput.UpdateGeometry(item.SubLayersOutput);
                }
            }
        }

        /// <summary>
        /// Find the layer output.
        /// </summary>
        /// <param name="Layer">The layer.</param>
        /// <returns></returns>
        private LayerQueryOutput FindLayerOutput(IQueryableLayerProxy Layer)
        {
            LayerQueryOutput indLayerOutput = null;
            foreach (LayerQueryOutput item in LayersOutput)
            {
                if (item.Layer == Layer)
                {
                    indLayerOutput = item;
                    break;
                }
            }
            return indLayerOutput;
        }

    }
}

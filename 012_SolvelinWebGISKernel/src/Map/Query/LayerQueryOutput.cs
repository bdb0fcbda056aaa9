/*
 * Groups one layer's query results into per-sublayer SubLayerQueryOutput objects and forwards
 * their feedback upward. The constructor builds one child per sublayer entry and subscribes to its
 * OnFeedback. Each child event passes through FeedBack, which stamps this layer on the args and
 * raises OnFeedback. UpdateGeometry pushes new features into the existing children, matched by
 * sublayer.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Solvelin.WPFTools;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;

namespace Solvelin.WebGIS.Kernel.Map.Query
{
    public delegate void LayerQueryOutputEventHandler(LayerQueryOutput sender, QueryOutputFeedbackArgs e);

    public class LayerQueryOutput
    {
        public event LayerQueryOutputEventHandler OnFeedback;

        public IQueryableLayerProxy Layer { get; private set; }

        public ObservableCollection<SubLayerQueryOutput> SubLayersOutput
        {
            get { return _SubLayersOutput; }
            set { _SubLayersOutput = value; }
        }

        private ObservableCollection<SubLayerQueryOutput> _SubLayersOutput = new ObservableCollection<SubLayerQueryOutput>();

        /// <summary>
        /// Children follow the dictionary's enumeration order; each QueryUnitBase's Features and
        /// ErrMessage go to its child.
        /// </summary>
        internal LayerQueryOutput(IQueryableLayerProxy Layer,
            Dictionary<SubLayer, QueryUnitBase> Output)
        {
            this.Layer = Layer;

            foreach (var cSub in Output)
            {
                var cSubLayerOutput = new SubLayerQueryOutput(cSub.Key, cSub.Value.Features, cSub.Value.ErrMessage);
                cSubLayerOutput.OnFeedback += new SubLayerQueryOutputHandler(Output_OnFeedback);

                SubLayersOutput.Add(cSubLayerOutput);
            }
        }

        private void Output_OnFeedback(SubLayerQueryOutput sender, QueryOutputFeedbackArgs e)
        {
            FeedBack((QueryOutputFeedbackArgs)e);
        }

        /// <summary>
        /// Changes the caller's Args by setting Layer; with no subscribers, that is all the call
        /// does.
        /// </summary>
        public void FeedBack(QueryOutputFeedbackArgs Args)
        {
            Args.Layer = this.Layer;

            if (OnFeedback != null)
            {
                OnFeedback(this, Args);
            }
        }

        //Used to handle updated variable group and transfer updated geometry from tools into sublayer
        public void UpdateGeometry(ICollection<SubLayerQueryOutput> NewSublayersOutput)
        {
            // Entries whose sublayer has no child here are ignored, and no children are added or
            // removed.
            foreach (var cNew in NewSublayersOutput)
            {
                var cSublayer = FindSubLayerOutput(cNew.SubLayer);

                if (cSublayer != null)
                {
                    cSublayer.UpdateGeometry(cNew.Features);
                }
            }
        }

        /// <summary>
        /// Compares with == and returns the first match, or null if there is none.
        /// </summary>
        private SubLayerQueryOutput FindSubLayerOutput(SubLayer SubLayer)
        {
            SubLayerQueryOutput cReturn = null;

            foreach (var cSublayerOutput in SubLayersOutput)
            {
                if (cSublayerOutput.SubLayer == SubLayer)
                {
                    cReturn = cSublayerOutput;
                    break;
                }
            }

            return cReturn;
        }
    }
}

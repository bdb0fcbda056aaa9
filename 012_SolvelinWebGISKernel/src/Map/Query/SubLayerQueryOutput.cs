using System.Collections.Generic;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using Solvelin.WebGIS.Kernel.Map.Query.Feedback;
using Solvelin.WebGIS.Kernel.Query.QueryPresenter;
using Solvelin.WPFTools;
using ESRI.ArcGIS.Client;

namespace Solvelin.WebGIS.Kernel.Map.Query
{
    /// <summary>
    /// The output of the <see cref="SubLayer"/>.
    /// </summary>
    public class SubLayerQueryOutput : ViewModelBase
    {
        /// <summary>delegate for feedback query.
        private SubLayerQueryOutputHandler OnFeedbackEvent;

        /// <summary>
        /// feedback query event.
        public event SubLayerQueryOutputHandler OnFeedback
        {
            add { OnFeedbackEvent += value; }
            remove { OnFeedbackEvent -= value; }
        }

        /// <summary>event queryman when feedback query completed.
        private System.EventHandler OnMultipleFeedbackCompletedEvent;

        /// <summary>
        /// Occurs when the multiple feedback is completed.
        public event System.EventHandler OnMultipleFeedbackCompleted
        {
            add { OnMultipleFeedbackCompletedEvent += value; }
            remove { OnMultipleFeedbackCompletedEvent -= value; }
        }

        /// <summary>
        /// The <see cref="SubLayer"/>.
        /// </summary>
        public SubLayer SubLayer { get; private set; }

        /// <summary>
        /// The features.
        public IList<Graphic> Features { get; private set; }

        /// <summary>
        /// The presented features.
        public IList<OutputFeature> PresentedFeatures { get; internal set; }

        /// <summary>
        /// The error message.
        /// </summary>
        public string ErrMessage { get; private set; }
        /// <summary>
        /// Custom query fields -> if not null return these fields in Query
        public List<SubLayerField> CustomQueryOutputFields { get; set; }

        /// <summary>
        /// Returns list of field if not null
        /// </summary>
        public List<string> CustomQueryOutputFieldNames{ get { return GetCustomQueryOutputFieldNames(); }}

        /// <summary>
        /// True -> Use Alias/Domain
        /// </summary>
        public bool UseAliasesAndDomain { get; set; }

        private MultipleFeedbackManager _MultipleFeedbackManager;
        /// <summary>
        /// Handles multiple features feedback.
        /// </summary>
        public MultipleFeedbackManager MultipleFeedbackManager
        {
            get { return _MultipleFeedbackManager; }
            set
            {
                if (!Equals(value, _MultipleFeedbackManager))
                {
                    _MultipleFeedbackManager = value;
                    NotifyPropertyChanged(() => MultipleFeedbackManager);
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SubLayerQueryOutput" /> class.
        internal SubLayerQueryOutput(SubLayer SubLayer, IList<Graphic> Features, string ErrMessage)
        {
            this.SubLayer = SubLayer;
            this.Features = Features;
            this.ErrMessage = ErrMessage;
            this.UseAliasesAndDomain = true;     // Default is true
        }

        /// <summary>
        /// Feedbacks the specified args.
        public void FeedBack(QueryOutputFeedbackArgs Args)
        {
            Args.SubLayer = this.SubLayer;
            Args.FieldName = this.SubLayer.OIDField.DBName;

            if (OnFeedbackEvent != null)
                OnFeedbackEvent(this, Args);
        }

        public void FeedBackMultiple()
        {
            MultipleFeedbackManager = new MultipleFeedbackManager(SubLayer, Features,
                e =>
                {
                    if (OnFeedbackEvent != null)
                        OnFeedbackEvent(this, e);
                },
                () =>
                {
                    MultipleFeedbackManager = null;
                    if (OnMultipleFeedbackCompletedEvent != null)
                        OnMultipleFeedbackCompletedEvent(this, new System.EventArgs());
                });
            
            MultipleFeedbackManager.Start();
        }

        /// <summary>
        /// Updates the geometry.
        /// </summary>
        public void UpdateGeometry(IList<Graphic> NewFeatures)
        {
            Graphic cItem;
            int cOID;
            string OIDFieldName = SubLayer.OIDField.Name;
            
            foreach (Graphic item in NewFeatures)
            {
                if (item.Attributes.ContainsKey(OIDFieldName))
                {
                    cOID = System.Convert.ToInt32(item.Attributes[OIDFieldName]);
                    cItem = FindFeature(OIDFieldName, cOID);
                        
                    // update geometry
                    if (cItem != null)
                    {
                        cItem.Geometry = item.Geometry;
                    }
                }
            }
        }

        /// <summary>
        /// Find the graphic with the given object ID.
        /// </summary>
        /// <param name="OIDFieldName">Name of the OID field.</param>
        /// <param name="FeatureID">The feature ID: SHP or FID.</param>
        /// <returns></returns>
        private Graphic FindFeature(string OIDFieldName, int FeatureID)
        {
            Graphic indItem = null;
            int cOID;
            foreach (Graphic item in Features)
            {
                if (item.Attributes.ContainsKey(OIDFieldName))
                {
                    cOID = System.Convert.ToInt32(item.Attributes[OIDFieldName]);
                    if (cOID == FeatureID)
                    {
                        indItem = item;
                        break;
                    }
                }
            }
            return indItem;
        }

        /// <summary>
        /// Returns list of field if not null
        private List<string> GetCustomQueryOutputFieldNames()
        { 
            List<string> OutList = new List<string>();
            if (CustomQueryOutputFields != null)
            {
                foreach (SubLayerField item in CustomQueryOutputFields)
                {
                    OutList.Add(item.Name);
                }
            }
            return OutList;
        }
    }
}

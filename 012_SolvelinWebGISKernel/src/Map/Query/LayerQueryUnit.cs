using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Tasks;
using System;
using System.Collections.Generic;

namespace Solvelin.WebGIS.Kernel.Map.Query
{
    /// <summary>
    /// Holds a StructuredQueryableLayerProxy together with the sublayers to be queried.
    internal class LayerQueryUnitProxy
    {
        /// <summary>
        /// The StructuredQueryableLayerProxy.
        /// </summary>
        /// <value>
        /// The layer.
        /// </value>
        public StructuredQueryableLayerProxy Layer { get; set; }
        /// <summary>
        /// List of sublayers.
        /// </summary>
        /// <value>
        /// The sublayers.
        /// </value>
        public int[] SubLayers { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="LayerQueryUnitProxy" /> class.
        /// </summary>
        /// <param name="Layer">The layer.</param>
        /// <param name="SubLayers">The sublayers.</param>
        public LayerQueryUnitProxy(StructuredQueryableLayerProxy Layer, int[] SubLayers)
        {
            this.Layer = Layer;
            this.SubLayers = SubLayers;
        }
    }

    /// <summary>
    /// Encapsulates the queries that set up on one <see cref="IQueryableLayerProxy"/>
    public abstract class LayerQueryUnit
    {
        /// <summary>
        /// The <see cref="IQueryableLayerProxy"/>.
        private IQueryableLayerProxy _Layer;

        /// <summary>
        /// The feedback indicates that all tasks completed.
        private Action<LayerQueryOutput> QueryCompleted;

        internal Dictionary<SubLayer, QueryUnitBase> _SubLayerTaskOutputList = new Dictionary<SubLayer, QueryUnitBase>();

        /// <summary>
        /// The number of completed task.
        private int CompletedTaskCount;

        /// <summary>
        /// The number of total tasks.
        protected abstract int TaskListCount {get;}
	

        /// <summary>
        /// Initializes a new instance of the <see cref="LayerQueryUnit" /> class.
        /// </summary>
        /// <param name="Layer">The layer.</param>
        /// <param name="QueryCompleted">Action occures when query completed.</param>
        public LayerQueryUnit(IQueryableLayerProxy Layer, Action<LayerQueryOutput> QueryCompleted)
        {
            this._Layer = Layer;
            this.QueryCompleted = QueryCompleted;
        }

        /// <summary>
        /// Handles the OnCompleted event of the SubLayerQueryUnit control.
        /// </summary>
        /// <param name="cUnit">The sub layer query unit.</param>
        internal void SubLayerQueryUnit_OnCompleted(QueryUnitBase cUnit)
        {
            if (cUnit.SubLayer != null)
            {
                _SubLayerTaskOutputList[cUnit.SubLayer] = cUnit;
            }
            CompletedTaskCount++;
            CheckCompletion();
        }

        /// <summary>
        /// Guard if all task completed. In this case send the gathered output.
        private void CheckCompletion()
        {
            if (CompletedTaskCount == TaskListCount)
            {
                // Gather all output and return OUTPUT
                QueryCompleted(new LayerQueryOutput(this._Layer, _SubLayerTaskOutputList));
            }
        }
    }

    /// <summary>
    /// AGSLayerQueryUnit for <see cref="StructuredQueryableLayerProxy"/>.
    public class AGSLayerQueryUnit : LayerQueryUnit
    {
        /// <summary>
        /// The token of the AGS layer, passed on with the queries.
        private string _Token;

        // for each sublayer, multiple query might be defined. So latter do not flood the service 
        // all the querys that must be sent to the sublayer must arrive as e.g. union.
        private Dictionary<SubLayer, AGSQueryUnit> _SubLayerTaskList = new Dictionary<SubLayer, AGSQueryUnit>();
	 
        /// <summary>
        /// The number of total tasks.
        protected override int TaskListCount
        {
            get { return _SubLayerTaskList.Keys.Count; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AGSLayerQueryUnit" /> class.
        /// </summary>
        /// <param name="Layer">The layer.</param>
        /// <param name="QueryCompleted">Called when the query has completed.</param>
        public AGSLayerQueryUnit(StructuredQueryableLayerProxy Layer, Action<LayerQueryOutput> QueryCompleted)
            : base(Layer, QueryCompleted)
        {
            this._Token = ((ESRI.ArcGIS.Client.ArcGISDynamicMapServiceLayer)Layer.Layer).Token;
        }

        /// <summary>
        /// Adds the query.
        /// </summary>
        /// <param name="SubLayer">A sublayer.</param>
        /// <param name="Query">The query.</param>
        public void AddQuery(string URL, SubLayer SubLayer, ESRI.ArcGIS.Client.Tasks.Query Query)
        {
            // if there are not fields collection like if we defined a subLayer which does not
            // exist in the DB or which is deemed by the serivce as not queryable.
            if (SubLayer.FieldCollection == null)
                return;

            // ish send all the available fields also
            foreach (SubLayerField field in SubLayer.FieldCollection.Fields)
            {
                Query.OutFields.Add(field.Name);
            }
  
            AGSQueryUnit cAGSUnit;
            if (!_SubLayerTaskList.ContainsKey(SubLayer))
            {
                cAGSUnit = new AGSQueryUnit( SubLayer, URL, SubLayerQueryUnit_OnCompleted);
                _SubLayerTaskList.Add(SubLayer, cAGSUnit);
                _SubLayerTaskOutputList.Add(SubLayer, null);
            }
            _SubLayerTaskList[SubLayer].AddQuery(Query);
        }

        /// <summary>
        /// Executes this instance.
        internal void Execute()
        {
            foreach (AGSQueryUnit item in _SubLayerTaskList.Values)
            {
                item.Execute(_Token);
            }
        }
    }

    /// <summary>
    /// IMSLayerQueryUnit - for <see cref="IMSMapServiceLayerProxy"/>.
    public class IMSLayerQueryUnit : LayerQueryUnit
    {
        // for each sublayer, multiple query might be defined.
        private Dictionary<SubLayer, IMSQueryUnit> _SubLayerTaskList = new Dictionary<SubLayer, IMSQueryUnit>();
        /// <summary>
        /// The number of total tasks.
        protected override int TaskListCount
        {
            get { return _SubLayerTaskList.Keys.Count; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IMSLayerQueryUnit" /> class.
        /// </summary>
        /// <param name="Layer">The layer.</param>
        /// <param name="QueryCompleted">Called when the query has completed.</param>
        public IMSLayerQueryUnit(StructuredQueryableLayerProxy Layer, Action<LayerQueryOutput> QueryCompleted)
            : base(Layer, QueryCompleted)
        {
        }

        /// <summary>
        /// Adds the query.
        /// </summary>
        /// <param name="URL">The URL.</param>
        /// <param name="SubLayer">A sublayer.</param>
        /// <param name="Query">The query.</param>
        public void AddQuery(string URL, SubLayer SubLayer, string Query)
        {
            // if there are not fields collection like if we defined a subLayer which does not
            // exist in the DB or which is deemed by the serivce as not queryable.
            if (SubLayer.FieldCollection == null)
                return;

            if (!_SubLayerTaskList.ContainsKey(SubLayer))
            {
                IMSQueryUnit cIMSUnit = new IMSQueryUnit(SubLayer, URL, SubLayerQueryUnit_OnCompleted);
                _SubLayerTaskList.Add(SubLayer, cIMSUnit);
                _SubLayerTaskOutputList.Add(SubLayer, null);
            }
            _SubLayerTaskList[SubLayer].AddQuery(Query);
        }

        /// <summary>
        /// Executes this instance.
        internal void Execute()
        {
            foreach (IMSQueryUnit item in _SubLayerTaskList.Values)
            {
                item.Execute();
            }
        }
    }

    /// <summary>
    /// SimpleQueryLayerQueryUnit - for <see cref="SimpleQueryableLayerProxy"/>.
    public class SimpleQueryLayerQueryUnit : LayerQueryUnit
    {
        // for each sublayer, multiple query might be defined. So latter do not flood the service 
        // all the querys that must be sent to the sublayer must arrive as e.g. union.
        private Dictionary<SubLayer, AGSQueryUnit> _SubLayerTaskList = new Dictionary<SubLayer, AGSQueryUnit>();
        private SimpleQueryableLayerProxy _Layer;
	 
        /// <summary>
        /// The number of total tasks.
        protected override int TaskListCount
        {
            get { return _SubLayerTaskList.Keys.Count; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleQueryLayerQueryUnit" /> class.
        /// </summary>
        /// <param name="Layer">The layer.</param>
        /// <param name="QueryCompleted">Called when the query has completed.</param>
        public SimpleQueryLayerQueryUnit(SimpleQueryableLayerProxy Layer, Action<LayerQueryOutput> QueryCompleted)
            : base(Layer, QueryCompleted)
        {
            this._Layer = Layer;
        }

        /// <summary>
        /// Adds the query.
        /// </summary>
        /// <param name="URL">The URL.</param>
        /// <param name="SubLayer">A sublayer.</param>
        /// <param name="Query">The query.</param>
        public void AddQuery(string URL, SubLayer SubLayer, ESRI.ArcGIS.Client.Tasks.Query Query)
        {
            // if there are not fields collection like if we defined a subLayer which does not
            // exist in the DB or which is deemed by the serivce as not queryable.
            if (SubLayer.FieldCollection == null)
                return;

            // ish send all the available fields also
            foreach (SubLayerField field in SubLayer.FieldCollection.Fields)
            {
                Query.OutFields.Add(field.Name);
            }
  
            AGSQueryUnit cAGSUnit;
            if (!_SubLayerTaskList.ContainsKey(SubLayer))
            {
                cAGSUnit = new AGSQueryUnit(SubLayer, _Layer.Url, SubLayerQueryUnit_OnCompleted);
                _SubLayerTaskList.Add(SubLayer, cAGSUnit);
                _SubLayerTaskOutputList.Add(SubLayer, null);
            }
            _SubLayerTaskList[SubLayer].AddQuery(Query);
        }

        /// <summary>
        /// Executes this instance.
        internal void Execute()
        {
            foreach (AGSQueryUnit item in _SubLayerTaskList.Values)
            {
                item.Execute(_Layer.Token);
            }
        }
    }
}

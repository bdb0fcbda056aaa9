using System;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using System.Collections.Generic;

namespace Solvelin.WebGIS.Kernel.Map.Query
{
    /// <summary>
    /// Slouží pro vyhledávání v datech jedné mapy. Datové zdrojem může být jak ArcIMS či ArcGIS internet
    /// služba, tak i Shapefile. 
    /// </summary>
    internal class MapQueryUnit
    {

        public bool Completed { get; private set; }

        private int CompletedTaskCount;

        private Dictionary<IQueryableLayerProxy, LayerQueryOutput> _LayerList = new Dictionary<IQueryableLayerProxy, LayerQueryOutput>();
        
        private QueryParams _QueryParams;

        private Dictionary<StructuredQueryableLayerProxy, LayerQueryOutput> _StructuredLayers = new Dictionary<StructuredQueryableLayerProxy, LayerQueryOutput>();

        private Dictionary<SimpleQueryableLayerProxy, LayerQueryOutput> _SimpleQueryableLayers = new Dictionary<SimpleQueryableLayerProxy, LayerQueryOutput>();

        private Dictionary<ShapefileLayerProxy, LayerQueryOutput> _ShapefileLayers = new Dictionary<ShapefileLayerProxy, LayerQueryOutput>();

        private Dictionary<StructuredQueryableLayerProxy, int[]> _SubLayerDefList = new Dictionary<StructuredQueryableLayerProxy, int[]>();

        private Action<MapQueryOutput> _MapQueryCompleted;

        private Action<MapQueryOutput> _MapQueryCompletedCustom; 

        public MapQueryUnit(QueryParams QueryParams, Action<MapQueryOutput> OnCompleted, Action<MapQueryOutput> OnCompletedCustom)
        {
            _MapQueryCompleted = OnCompleted;
            _MapQueryCompletedCustom = OnCompletedCustom;
            _QueryParams = QueryParams;
            _QueryParams.QueryCompleted += QueryCompleted;
            
        }

        /// <summary>
        /// Z důvodu požití generických Dictionary v metodě. Volá call-back metodu AddLayer, která je
        /// specializovaná na daný typ layeru.
        /// </summary>
        /// <param name="cLayer"></param>
        public void AddLayer(IQueryableLayerProxy cLayer)
        {
            if (cLayer is StructuredQueryableLayerProxy)
            {
                AddLayer((StructuredQueryableLayerProxy)cLayer, null);
            }
            else if (cLayer is SimpleQueryableLayerProxy)
            {
                AddLayer((SimpleQueryableLayerProxy)cLayer);
            }
            else if (cLayer is ShapefileLayerProxy)
            {
                AddLayer((ShapefileLayerProxy)cLayer);
            }
        }

        /// <summary>
        /// AddLayer specializovaná pro StructuredQueryableLayerProxy objekt a pole identifikátorů Sub-Layerů, na kterých bude 
        /// vyhledáváno.
        /// </summary>
        /// <param name="Layer"></param>
        /// <param name="SubLayers"></param>
        public void AddLayer(StructuredQueryableLayerProxy Layer, int[] SubLayers)
        {
            _LayerList.Add(Layer, null);
            _StructuredLayers.Add(Layer, null);
            _SubLayerDefList.Add(Layer, SubLayers);
        }

        /// <summary>
        /// AddLayer specializovaná pro SimpleQueryableLayerProxy objekt.
        /// </summary>
        /// <param name="Layer"></param>
        public void AddLayer(SimpleQueryableLayerProxy Layer)
        {
            _LayerList.Add(Layer, null);
            _SimpleQueryableLayers.Add(Layer, null);
        }

        /// <summary>
        /// AddLayer specializovaná pro ShapefileLayerProxy objekt.
        /// </summary>
        /// <param name="Layer"></param>
        public void AddLayer(ShapefileLayerProxy Layer)
        {
            _LayerList.Add(Layer, null);
            _ShapefileLayers.Add(Layer, null);
        }

        /// <summary>
        /// Rozdělí na Query na základě rozdělení vrstev.
        /// </summary>
        public void Execute()
        {
            if (_LayerList.Count == 0)
            {
                CheckCompletion();
                return;  
            }

            foreach (var lLayerDef in _StructuredLayers)
            {
                //Spousti structured query, protoze pro jednu strukturovanou vrstvu lze definovat i vice subLayeru.
                lLayerDef.Key.Query(_QueryParams, _SubLayerDefList[lLayerDef.Key]);
            }

            foreach (var lLayerDef in _SimpleQueryableLayers)
            {
                lLayerDef.Key.Query(_QueryParams);
            }

            foreach (var lLayerDef in _ShapefileLayers)
            {
                lLayerDef.Key.Query(_QueryParams);
            }
        }

        /// <summary>
        /// Volana po dokonceni vyhledavani na dalsi urovni (Layer)
        /// </summary>
        /// <param name="cOutput"></param>
        private void QueryCompleted(LayerQueryOutput cOutput)
        {
            if (cOutput != null)
            {
                _LayerList[cOutput.Layer] = cOutput;
            }
            CompletedTaskCount++;
            CheckCompletion();
        }

        /// <summary>
        /// Kontroluje zda doslo k dokonceni vsech Query a spousti call-back funkci
        /// </summary>
        private void CheckCompletion()
        {
            if (CompletedTaskCount == _LayerList.Count)
            {
                Completed = true;
                MapQueryOutput lOutput = new MapQueryOutput(_LayerList, _QueryParams);
                _MapQueryCompleted(lOutput);
                if (_MapQueryCompletedCustom != null)
                {
                    _MapQueryCompletedCustom(lOutput);
                }
            }
        }
    }
}

/*
 * Shared base for units that run one or more queries for a sub-layer, collecting Graphic results
 * in Features and failure text in ErrMessage.
 */
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using ESRI.ArcGIS.Client;
using System;
using System.Collections.Generic;

namespace Solvelin.WebGIS.Kernel.Map.Query
{
    internal abstract class QueryUnitBase
    {
        internal SubLayer SubLayer { get; private set; }
        public string ErrMessage { get; protected set; }
        private Action<QueryUnitBase> _CompletedCallback;
        public List<Graphic> Features { get; protected set; }
        internal string URL { get; set; }

        abstract internal void Execute();

        private int CompletedQueryCount;

        protected abstract int QueryListCount { get; }

        public QueryUnitBase(SubLayer cSubLayer, string cURL, Action<QueryUnitBase> cCompletedCallback)
        {
            this.URL = cURL;
            this.SubLayer = cSubLayer;
            Features = new List<Graphic>();
            _CompletedCallback = cCompletedCallback;
        }

        /// <summary>
        /// Subclasses call this once per finished query; the callback fires only when the count
        /// equals QueryListCount, so with zero queries it never fires.
        /// </summary>
        protected void CheckCompletion()
        {
            CompletedQueryCount++;
            if (CompletedQueryCount == QueryListCount)
            {
                if (_CompletedCallback != null)
                {
                    _CompletedCallback.Invoke(this);
                }
            }
        }
    }
}

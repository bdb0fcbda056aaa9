/*
 * Keeps catalog results per URL for the AGS picker. Keys are lowercased on both write and read,
 * and the first result stored for a URL is kept.
 */
using System;
using System.Collections.Generic;



namespace Solvelin.WebGIS.Kernel.MapResources
{
    internal class MapResourcePickerAGSCache
    {
        private Dictionary<string, IList<MapResourcePickerResDef>> QueryResults { get; set; }

        public MapResourcePickerAGSCache()
        {
            QueryResults = new Dictionary<string, IList<MapResourcePickerResDef>>();
        }

        public void AddData(string cUrl, IList<MapResourcePickerResDef> cData)
        {
            string aUrl = cUrl.ToLower();
            // A second result for a URL already present is dropped, so the first stored list stays
            // in use.
            if (!QueryResults.ContainsKey(aUrl)) QueryResults.Add(aUrl, cData);
            
        }
        public IList<MapResourcePickerResDef> GetData(string cUrl)
        {
            string aUrl = cUrl.ToLower();
            // Returns null on a miss, which TryLoadFromCache reads as "query needed".
            return QueryResults.ContainsKey(aUrl) ? QueryResults[aUrl]: null;
        }

    }
}

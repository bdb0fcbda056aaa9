/*
 * Small JSON helpers that read a named property from Newtonsoft tokens and fall back to empty
 * values instead of null.
 */
namespace Solvelin.ArcGISRestExplorer.Support {
    using Newtonsoft.Json.Linq;
    using System;

    internal static class StaticMembers {
        internal const string FJson = "?f=json";

        internal static string GetJsonValue(JObject Json, string ParameterName) {
            return GetJsonValue(Json as JToken, ParameterName);
        }

        /// <summary>
        /// A missing property gives an empty string; non-string tokens are converted with ToString
        /// rather than cast.
        /// </summary>
        internal static string GetJsonValue(JToken Json, string ParameterName) {
            JToken val = Json[ParameterName];
            if (val == null) {
                return string.Empty;
            } else if (val.Type != JTokenType.String) {
                return val.ToString();
            } else {
                return (string)val;
            }
        }

        /// <summary>
        /// Returns a new empty array when the property is missing or is not an array, so callers
        /// can iterate without checks.
        /// </summary>
        internal static JArray GetJsonArray(JObject Json, string ParameterName) {
            JToken token1 = Json[ParameterName];
            if (token1 == null) {
                return new JArray();
            }
            if (token1.Type == JTokenType.Array) {
                return (JArray)token1;
            }
            return new JArray();
        }
    }
}

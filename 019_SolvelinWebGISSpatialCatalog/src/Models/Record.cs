/*
 * Wraps one record from the catalog service, keeping its shape text and its value list, and turns
 * the values into one display string. That string comes from OutputFormat when it is set and
 * usable, and from a built-in pattern otherwise. SpatialCatalogM assigns OutputFormat per layer
 * after a query completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solvelin.WebGIS.SpatialCatalog.WebIO.Definitions;

namespace Solvelin.WebGIS.SpatialCatalog.Models
{
    public class Record
    {

        public string STShape { get; set; }
        public List<string> Values { get; set; }

        public string Output
        {
            get
            {
                return GetOutput();
            }
        }

        public string OutputFormat { get; set; }

        /// <summary>
        /// Takes the same list instance as the input record rather than a copy, so later changes to
        /// either list are seen by both.
        /// </summary>
        public Record(WebIO.Definitions.Record cInput)
        {
            this.STShape = cInput.STShape;
            this.Values = cInput.Values;
        }

        private string GetOutput()
        {
            if (Values.Count() == 0)
            {
                return string.Empty;
            }
            else if (Values.Count() == 1)
            {
                return Values[0];
            }
            else
            {
                if (string.IsNullOrWhiteSpace(this.OutputFormat))
                {
                    return SetDefaultFormat();
                }
                else
                {
                    try
                    {
                        return string.Format(this.OutputFormat, Values.Select(x => (object)x).ToArray());
                    }
                    catch (Exception)
                    {
                        return SetDefaultFormat();
                    }
                }
            }
        }

        private string SetDefaultFormat()
        {
            // Example: values A, B, C give "A [B; C]". This is also the result when a custom
            // format throws, such as one referring to {3} when there are only three values.
            return string.Format("{0} [{1}]", Values.First(), string.Join("; ", Values.Skip(1)));
        }
    }
}

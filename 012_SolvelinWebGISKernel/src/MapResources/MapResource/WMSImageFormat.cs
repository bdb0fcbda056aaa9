using System;

namespace Solvelin.WebGIS.Kernel.MapResources.MapResource
{
    public class WMSImageFormat
    {
        /// <summary>
        /// Name of WMS image format.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Value of WMS image format.
        /// </summary>
        public string Value { get; private set; }

        public WMSImageFormat(string Format)
        {
            this.Value = Format;
            if (string.IsNullOrWhiteSpace(this.Value))
                this.Name = "?";
            else
                this.Name = this.Value.Replace("image/", "");
        }//eof constructor

        /// <summary>
        /// Clones the instance.
        /// </summary>
        /// <returns></returns>
        public WMSImageFormat Clone()
        {
            return new WMSImageFormat(this.Value);
        }//eof method
    }//eoc
}//eons

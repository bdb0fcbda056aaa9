using System;

namespace Solvelin.WebGIS.Kernel.GBuilder.Gps
{
    public class GpxLink
    {
        /// <summary>
        /// GpxWayPoint.HttpLink and EmailLink read Href.Scheme, so any link in a waypoint's list
        /// needs Href set.
        /// </summary>
        public Uri Href { get; set; }
        public string Text { get; set; }
        public string MimeType { get; set; }
    }

    public class GpxEmail
    {
        public string Id { get; set; }
        public string Domain { get; set; }
    }

    public class GpxPhone
    {
        public string Number { get; set; }
        public string Category { get; set; }
    }

    public class GpxCopyright
    {
        public string Author { get; set; }
        public Int32 Year { get; set; }
        public Uri Licence { get; set; }
    }

}

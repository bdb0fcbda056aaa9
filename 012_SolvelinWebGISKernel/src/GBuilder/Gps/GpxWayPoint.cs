/*
 * Holds a GPX waypoint's text fields, address, links and phone numbers. The link and phone lists
 * are created with the object and have no setters, so callers fill them in place.
 * HasWayPointExtensions reports whether an address or any phones are present. HttpLink and
 * EmailLink each pick the first link with a given URI scheme.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Solvelin.WebGIS.Kernel.GBuilder.Gps
{
    /// <summary> An XML wrapper for a GPX 1.1 wpt element. </summary>
    public class GpxWayPoint : GpxPoint
    {
        #region Constructors
        /// <summary> Inicializuje novy objekt typu GpxWayPoint </summary>
        public GpxWayPoint() { }
        #endregion

        #region Properties

        #region Granular waypoint properties
        /// <summary> Name of waypoint. </summary>
        public string Name { get; set; }

        /// <summary> Comment that is inserted into the GPS device when the GPX is uploaded. </summary>
        public string Comment { get; set; }

        /// <summary> Text description of waypoint. </summary>
        public string Description { get; set; }

        /// <summary> Source of data. </summary>
        public string Source { get; set; }

        /// <summary> Links to external information about the waypoint. </summary>
        private List<GpxLink> Links_ = new List<GpxLink>(0);
        /// <summary>
        /// The private list is assigned only at construction, so Links is never null and is always
        /// the same instance.
        /// </summary>
        public IList<GpxLink> Links { get { return Links_; } }

        /// <summary> Text of GPS symbol name. </summary>
        public string Symbol { get; set; }

        /// <summary> Type (classification) of the waypoint. </summary>
        public string Type { get; set; }

        /// <summary> Street address of waypoint. </summary>
        public GpxAddress Address { get; set; }
        
        /// <summary> Phone numbers. </summary>
        private List<GpxPhone> Phones_ = new List<GpxPhone>(0);
        /// <summary>
        /// Follows the same pattern as Links. Adding a phone makes HasWayPointExtensions true even
        /// when there is no Address.
        /// </summary>
        public IList<GpxPhone> Phones { get { return Phones_; } }
        #endregion
        #region Synthetic waypoint properties

        /// <summary> Returns true if waypoint extensions are necessary. </summary>
        public bool HasWayPointExtensions { get { return this.Address != null || this.Phones.Count != 0; } }

        /// <summary> Returns the first link of type "http". </summary>
        public GpxLink HttpLink
        {
            get
            {
                if (this.Links == null) { return null; }
                // Uri keeps schemes in lower case, so HTTP and http links both match, but https
                // links do not. The first match in list order wins, and the result is null if
                // there is none. A link with a null Href throws here.
                return this.Links.Where(l => l.Href.Scheme == Uri.UriSchemeHttp).FirstOrDefault();
            }
        }

        /// <summary> Returns the first link of type "mailto". </summary>
        public GpxLink EmailLink
        {
            get
            {
                if (this.Links == null) { return null; }
                // Same rule, applied to the mailto scheme.
                return this.Links.Where(l => l.Href.Scheme == Uri.UriSchemeMailto).FirstOrDefault();
            }
        }
        #endregion
        #endregion
    }
}

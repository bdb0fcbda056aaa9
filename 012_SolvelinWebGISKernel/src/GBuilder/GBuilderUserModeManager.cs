/*
 * Offers a fixed list of user modes, each a named set of GBuilderUserMode values, and filters
 * geometry pickers by the selected set. The first entry is selected on creation. The filter
 * handler has the signature of a CollectionViewSource Filter event.
 */
using Solvelin.WPFTools;
using System;
using System.Linq;
using System.Windows.Data;

namespace Solvelin.WebGIS.Kernel.GBuilder
{
    /// <summary>
    /// Definuje konkrétní uživatelský mód s konkrétní sadou ovládacích prvků
    /// </summary>
    public class GBuilderUserModeDef
    {
        public string Description { get; set; }
        public GBuilderUserMode[] UserModes { get; set; }

        public GBuilderUserModeDef(string Description, GBuilderUserMode[] UserModes)
        {
            this.Description = Description;
            this.UserModes = UserModes;
        }
    }

    public class GBuilderUserModeManager : ViewModelBase
    {
        private GBuilderUserModeDef[] _UserModeDefs;
        public GBuilderUserModeDef[] UserModeDefs
        {
            get { return _UserModeDefs; }
            set { _UserModeDefs = value; NotifyPropertyChanged("UserModeDefs"); }
        }

        private GBuilderUserModeDef _CurrentUserModeDef;
        public GBuilderUserModeDef CurrentUserModeDef
        {
            get { return _CurrentUserModeDef; }
            set { _CurrentUserModeDef = value; NotifyPropertyChanged("CurrentUserModeDef"); }
        }

        public GBuilderUserModeManager()
        {
            UserModeDefs = new GBuilderUserModeDef[] {
                new GBuilderUserModeDef("výchozí", new GBuilderUserMode[] { GBuilderUserMode.Form, GBuilderUserMode.Gpx }),
                new GBuilderUserModeDef("rozšířený", new GBuilderUserMode[] { GBuilderUserMode.Form, GBuilderUserMode.Extended }),
                new GBuilderUserModeDef("GPS", new GBuilderUserMode[] {  GBuilderUserMode.Gpx }),
                new GBuilderUserModeDef("ST_Geometry", new GBuilderUserMode[] {  GBuilderUserMode.ST_Geometry }),
            };

            CurrentUserModeDef = UserModeDefs[0];
        }

        internal void GeometryPicersView_Filter(object sender, FilterEventArgs e)
        {
            // A picker passes when any of its modes is in the current set: a picker with only Gpx
            // shows under the first entry (Form, Gpx) but not under ST_Geometry. Items must
            // implement IGeometryPicker, or the cast throws.
            e.Accepted = ((IGeometryPicker)e.Item).UserModes
                                                   .Any(x => CurrentUserModeDef.UserModes.Contains(x));
        }
    }
}

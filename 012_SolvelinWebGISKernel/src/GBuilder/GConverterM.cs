/*
 * Turns geometries into text with the selected picker and exposes the result, its label and its
 * wrap setting to the view. The constructor wires one command to the Convert, Clear and Save
 * actions and builds a filtered view over the pickers. The Convert action runs an injected
 * delegate instead of calling Convert itself. RefreshView re-applies the filter and keeps a valid
 * selection. The wrap flag is stored here so that every new output object takes it over.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Client.Geometry;
using System.Windows.Data;
using System.Windows.Input;
using Solvelin.WPFTools.Commands;
using System.Linq;
using Solvelin.WPFTools;
using System.Xml.Serialization;

namespace Solvelin.WebGIS.Kernel.GBuilder
{
    /// <summary>
    /// Třída, ktera zajistuje spravu prevodu geometrie.
    /// </summary>
    public class GConverterM : ViewModelBase
    {
        /// <summary>
        /// Holds the wrap setting between conversions, because each conversion replaces
        /// ConversionOutput with a new object.
        /// </summary>
        private bool _WrapText;
        
        #region Vlastnosti

        //Vystupni geometrie
        private GConversionOutput _ConversionOutput;
        /// <summary>
        /// Vystupni data z prevodniku
        /// </summary>
        public GConversionOutput ConversionOutput { 
            get
            {
                return _ConversionOutput;
            }
            set
            {
                _ConversionOutput = value;
                NotifyPropertyChanged("ConversionOutput");
            }
        }

        //Metoda pro spusteni prevodu
        private Action ConvertStarter { get; set; }

        //Seznam geometry pickeru.
        public IGeometryPicker[] GeometryPickers { get; set; }

        //Pripadny aktualni geometry picker
        private IGeometryPicker _CurrentGeometryPicker;

        public IGeometryPicker CurrentGeometryPicker
        {
            get
            {
                return _CurrentGeometryPicker;
            }
            set
            {
                _CurrentGeometryPicker = value;
                NotifyPropertyChanged("CurrentGeometryPicker");
            }
        }

        //Seznam geometry pickeru.
        private CollectionViewSource _GeometryPickersView;

        public CollectionViewSource GeometryPickersView
        {
            get
            {
                return _GeometryPickersView;
            }
            set
            {
                _GeometryPickersView = value;
                RaisePropertyChanged("GeometryPickersView");
            }
        }
        /// <summary>
        /// General Button command.      
        /// </summary>

        public ICommand ButtonCommand { get; set; }

        #endregion

        #region Metody

        /// <summary>
        /// Metoda pro obecne tlacitko
        /// </summary>
        /// <param name="Param"></param>
        private void Button(object Param)
        {
            // The command parameter picks the action by its string value, and any other value is
            // ignored.
            switch (Param.ToString())
            {
                case "Convert":
                    {
                        // If no delegate was supplied, the Convert action does nothing.
                        if (ConvertStarter != null)
                            ConvertStarter();
                            
                        break;
        }
                case "Clear":
                    Reset();
                    break;
                case "Save":
                    SaveContentToFile();
                    break;
            }

        }
        
        /// <summary>
        /// Metoda pro urceni, zda je mozno tlacitko provest.
        /// </summary>
        /// <param name="Param"></param>
        /// <returns></returns>
        private bool ButtonCanExecute(object Param)
        {
            // Every action can always run, so the buttons are never disabled by this command.
            return true;
        }

        /// <summary>
        /// Kontruktor
        /// </summary>
        /// <param name="GPickers">Pole pickeru</param>
        /// <param name="ConvertStarter">Metoda, ktera spousti proces prevodu geometrie</param>
        public GConverterM(IGeometryPicker[] GPickers, Action ConvertStarter, GBuilderUserModeManager UserModeManager)
        {
            ButtonCommand = new GeneralCommand(Button, ButtonCanExecute);
            GeometryPickers = GPickers;
            // The first picker is selected before any filtering, so it may be one the filter hides
            // until RefreshView runs.
            CurrentGeometryPicker = GeometryPickers[0];
            GeometryPickersView = new CollectionViewSource();
            // The filter is attached before Source is set, so the first view the control sees is
            // already filtered.
            GeometryPickersView.Filter += UserModeManager.GeometryPicersView_Filter;
            GeometryPickersView.Source = GeometryPickers;
            this.ConvertStarter = ConvertStarter;
        }

        /// <summary>
        /// Metoda, ktera provede prevod geometrie aktualnim pickerem.
        /// </summary>
        /// <param name="Geometries"></param>
        internal void Convert(IEnumerable<Geometry> Geometries)
        {
            // The text depends only on the currently selected picker and its current format.
            string OutputStr = CurrentGeometryPicker.GetText(Geometries);
            // Empty or whitespace-only text clears the result to null instead of showing an empty
            // output.
            if (string.IsNullOrWhiteSpace(OutputStr))
                Reset();
            else
            {
                // The label is the picker name followed by the format description in brackets, so
                // name "A" with format "B" gives "A [B]".
                ConversionOutput = new GConversionOutput(OutputStr, string.Format("{0} [{1}]", CurrentGeometryPicker.Name, CurrentGeometryPicker.CurrentFormat.Description));
                // A new output object does not know the earlier wrap choice, so the stored flag is
                // copied onto it.
                ConversionOutput.WrapText = _WrapText;
            }
        }

        /// <summary>
        /// Metoda pro resetovani odpovedi.
        /// </summary>
        internal void Reset()
        {
            // Null means there is no result, and Save then does nothing.
            ConversionOutput = null;
        }

        /// <summary>
        /// Metoda, ktera vyvola refresh prohledu.
        /// </summary>
        internal void RefreshView()
        {
            // The selection is cleared before the refresh so that it never points at an item the
            // refreshed view may no longer contain.
            IGeometryPicker SelectedItem = CurrentGeometryPicker;
            CurrentGeometryPicker = null;
            GeometryPickersView.View.Refresh();
            // If the old picker still passes the filter, it is restored. Otherwise the first
            // picker left in the view is selected.
            if (GeometryPickersView.View.Contains(SelectedItem))
                CurrentGeometryPicker = SelectedItem;
            else
            {
                System.Collections.IEnumerator e = GeometryPickersView.View.GetEnumerator();
                e.MoveNext();
                CurrentGeometryPicker = e.Current as IGeometryPicker;
            }
                
        }

        internal void SetWrapText(bool WrapText)
        {
            // The flag is stored even when there is no output, so the next conversion uses it.
            _WrapText = WrapText;
            if (ConversionOutput != null)
                ConversionOutput.WrapText = _WrapText;
        }

        private void SaveContentToFile()
        {
            // The file extension comes from the picker selected at save time, not necessarily the
            // one that produced the output.
            if (ConversionOutput != null)
                FileIOManager.SaveContentToFile(ConversionOutput.Output, CurrentGeometryPicker.FileExtension);
        }


        #endregion
    }
}

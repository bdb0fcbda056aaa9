/*
 * Relays table-of-contents toolbox commands to the MapProxy passed to the constructor: a single
 * ICommand takes a string parameter and calls the matching layer operation on that proxy.
 */
using System.Windows;
using System.Windows.Input;
using Solvelin.WPFTools;
using Solvelin.WPFTools.Commands;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Geometry;

namespace Solvelin.WebGIS.Kernel.Map
{
    public class MapProxyTocManager : ViewModelBase
    {
        private MapProxy _Map;

        #region Commands

        public ICommand ToolBoxCMDCommand { get; set; }
 
        /// <summary>
        /// Param must not be null; unlisted strings do nothing, so a misspelt parameter is silently
        /// ignored.
        /// </summary>
        private void ToolBoxCMD(object Param)
        {
            switch (Param.ToString())
            {
                case "RemoveSelectedLayers":
                    _Map.RemoveSelectedLayers();
                    break;

                case "RollAllSublayers":
                    _Map.RollAllLayers();
                    break;

                case "SelectAllLayers":
                    _Map.SelectAllLayers();
                    break;

                case "SelectAllSubLayers":
                    _Map.SelectAllSubLayers();
                    break;

                case "CopySelectedLayers":
                    _Map.CopySelectedLayers();
                    break;

            }
        }

        /// <summary>
        /// Always true, so the command is never disabled.
        /// </summary>
        private bool ToolBoxCMDCanExecute(object Param)
        {
            return true;
        }

        #endregion

        /// <summary>
        /// The proxy is held for the manager's lifetime and must not be null, because every command
        /// case uses it.
        /// </summary>
        internal MapProxyTocManager(MapProxy Map)
            : base()
        {
            _Map = Map;
            
            ToolBoxCMDCommand = new GeneralCommand(x => ToolBoxCMD(x), x => ToolBoxCMDCanExecute(x));
        }
    }
}

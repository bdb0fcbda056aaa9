/*
 * Exports the map of the current layout as a JPEG or PNG image together with a world file, or the
 * world file alone. Button commands arrive as string parameters in ButtonClick, which dispatches
 * to layout handling inherited from ManagerVMBase or to the save methods. Saving runs SaveContent
 * with a byte producer and a dialog filter from the chosen ImageFormatBase; after an image save,
 * SaveWorldFile writes the georeference beside it under a derived extension. Both producers read
 * CurrentLayout.MapTemplate.MyMap, so they run only while a layout is current.
 */
using Solvelin.AppModules.Interfaces;
using Solvelin.WebGIS.Kernel.GeoRef;
using Solvelin.WebGIS.Kernel.MapManagement;
using Solvelin.WebGIS.Presentation.Layouts;
using Solvelin.WebGIS.Presentation.PresentationSupport;
using Solvelin.WPFTools;
using Solvelin.WPFTools.Commands;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows.Input;

namespace Solvelin.WebGIS.Presentation.GeorefImage
{
    /// <summary>
    /// Manages a georeferenced image export
    /// </summary>
    public class GeorefImageManagerVM : ManagerVMBase
    {
        #region Query Display properties

        private IList<ImageFormatBase> _ImageFormats;

        public IList<ImageFormatBase> ImageFormats
        {
            get { return _ImageFormats; }
            set
            {
                _ImageFormats = value;
                NotifyPropertyChanged("ImageFormats");
            }
        }

        /// <summary>
        /// Chooses both the encoder used to render the map and the file filters offered by the save
        /// dialogs.
        /// </summary>
        private ImageFormatBase _CurrentImageFormat;

        public ImageFormatBase CurrentImageFormat
        {
            get { return _CurrentImageFormat; }
            set
            {
                _CurrentImageFormat = value;
                NotifyPropertyChanged("CurrentImageFormat");
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Command when sender button clicked
        /// </summary>
        public ICommand ButtonClickCommand { get; set; }

        private void ButtonClick(object Param)
        {
            // The command parameter's text selects the action; unknown text does nothing, and a
            // null parameter throws on ToString.
            switch (Param.ToString())
            {
                case "CreateLayout":
                    AddNewLayout();
                    break;
                case "RefreshLayout":
                    RefreshLayout();
                    break;
                case "RefreshLayoutFormat":
                    RefreshLayoutFormat();
                    break;
                case "ClearMessage":
                    ClearMessage();
                    break;
                case "ShowSettings":
                    ShowSettings = true;
                    break;
                case "HideSettings":
                    ShowSettings = false;
                    break;
                case "Save":
                    SaveImage();
                    break;
                case "SaveGeoref":
                    SaveGeoref();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Every button is always enabled; each action checks for a current layout itself.
        /// </summary>
        private bool ButtonClickCanExecute(object Param)
        {
            return true;
        }
        #endregion

        #region Constructors

        public GeorefImageManagerVM()
        {
            ButtonClickCommand = new GeneralCommand(ButtonClick, ButtonClickCanExecute);
            ImageFormats = new List<ImageFormatBase>()
            {
                new ImageFormatJpeg(),
                new ImageFormatPng()
            };
            // JPEG is first in the list, so it is the starting format.
            CurrentImageFormat = ImageFormats.First();
        }
        #endregion

        /// <summary>
        /// Sets the current layout, propagates information to Display and Query controls
        /// </summary>
        protected override void SetCurrentLayout(Layout Layout)
        {
            //Layout can remain
            if (CurrentLayout == Layout)
                return;
            // Assigned before the picker setters below, because each of them reads CurrentLayout
            // and does nothing while it is null.
            _CurrentLayout = Layout;

            //Set controls for this layout
            SetScalePicker();
            SetLayoutTemplatePicker();
            SetPageInfoPicker();

            //Set the preview
            PreviewManager.SetPreviewSize(Layout);

            //Display the template
            if (Layout != null)
                LayoutTemplateContainer.Child = Layout.LayoutTemplateContainer;
        }

        #region Layout& Pdf

        /// <summary>
        /// Every layout gets the ID "0".
        /// </summary>
        private string GetLayoutID()
        {
            return "0";
        }

        public ILayout AddLayout()
        {
            return AddNewLayout();
        }

        public ILayout AddLayout(int TemplateID)
        {
            // An unknown template ID keeps the picker's current template.
            var pTemplate = LayoutTemplatePicker.Templates.FirstOrDefault(x => x.ID == TemplateID);
            if (pTemplate != null)
                LayoutTemplatePicker.CurrentTemplate = pTemplate;
            return AddNewLayout();
        }

        private ILayout AddNewLayout()
        {
            // CreateLayout returns null when the map manager has no active map; only a layout that
            // was created becomes current.
            Layout pLayout = CreateLayout(GetLayoutID());
            if (pLayout != null)
                CurrentLayout = pLayout;
            return pLayout;
        }

        #endregion

        #region Inherited methods

        /// <summary>
        /// Only the layout bound to the removed map is reset; other maps leave it alone.
        /// </summary>
        protected override void MapManager_OnRemoveMap(object sender, MapManagerRemoveMapEventArgs e)
        {
            if (CurrentLayout != null && CurrentLayout.Map == e.TargetMap)
                CurrentLayout.ResetMap();
        }

        #endregion

        private void SaveImage()
        {
            if (CurrentLayout != null)
            {
                // SaveContent returns the chosen path, or null if the dialog was cancelled, and
                // SaveWorldFile skips a null or blank path.
                string res = SaveContent(GetContentImage, CurrentImageFormat.FilterDef);
                SaveWorldFile(res);
            }
        }

        private void SaveWorldFile(string cFileName)
        {
            if (!string.IsNullOrWhiteSpace(cFileName))
            {
                var pContent = GetContentGeoRef();
                string pExt = Path.GetExtension(cFileName);
                string pPath = cFileName.Substring(0, cFileName.Length - pExt.Length);
                // The world extension joins the first and last letters of the image extension with
                // "w": "photo.png" gives "photo.pgw", and ".jpg" gives "jgw".
                string pWorldExt = string.Format("{0}{1}w", pExt[1], pExt[pExt.Length - 1]);
                string pWorldFile = string.Format("{0}.{1}", pPath, pWorldExt);
                File.WriteAllBytes(pWorldFile, pContent);
            }
        }

        private void SaveGeoref()
        {
            if (CurrentLayout != null)
            {
                // Writes only the world file, using the georeference filter of the current format.
                SaveContent(GetContentGeoRef, CurrentImageFormat.FilterDefG);
            }
        }

        /// <summary>
        /// Shows a save dialog with the given filter and writes the bytes from cContentFunction to
        /// the chosen file; exceptions from producing or writing pass on to the caller.
        /// </summary>
        private string SaveContent(Func<byte[]> cContentFunction, string cFilterDef)
        {
            //Create the objects 
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = cFilterDef;

            if (saveFileDialog.ShowDialog() == true)
            {
                try
                {
                    using (Stream fileStream = saveFileDialog.OpenFile())
                    {
                        //convert data to byte[]
                        var result = cContentFunction();
                        fileStream.Write(result, 0, result.Length);
                        fileStream.Close();
                    }
                }
                catch (Exception)
                {
                    throw;
                }

                // Reached only when the dialog was confirmed and the write finished.
                return saveFileDialog.FileName;
            }
            return null;

        }

        private byte[] GetContentImage()
        {
            // Only the map control is rendered, not the rest of the layout template.
            return CurrentImageFormat.RenderObject(CurrentLayout.MapTemplate.MyMap);
        }

        private byte[] GetContentGeoRef()
        {
            var e = CurrentLayout.MapTemplate.MyMap.Extent;
            var r = CurrentLayout.MapTemplate.MyMap.Resolution;
            // Passes the map resolution twice, a zero, and the extent's top-left corner (XMin,
            // YMax); the world file text is then stored as UTF-8.
            WorldFile pWorldFile = new WorldFile(
                r, r, 0, 
                e.XMin, e.YMax);
            return System.Text.Encoding.UTF8.GetBytes(pWorldFile.ToString());
        }
    }
}

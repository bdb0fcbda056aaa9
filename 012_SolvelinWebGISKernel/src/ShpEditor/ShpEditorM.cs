/*
 * Keeps the shapefiles the editor works on and links each one to a map layer. Shapefiles are
 * loaded from disk, from zip archives, or built from map graphics and geometries. Each is stored
 * under a generated ID that also becomes its layer ID, so a layer can be traced back to its data.
 * A rectangle drawn in Selection mode or a draw-manager selection selects features in the chosen
 * shapefile layers. The class also exports shapefiles to a zip, runs one editing session per map
 * and follows map-manager events to keep the shapefiles and layers in step. SetMapManager and
 * SetMapDrawManager must be called before it reacts to map changes or to drawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Solvelin.WebGIS.Kernel.Map;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using ESRI.ArcGIS.Client;
using Solvelin.WebGIS.Kernel.ShpEditor.Import;
using Solvelin.WebGIS.Kernel.ShpEditor.Export.Data;
using Solvelin.WPFTools.Files;
using Solvelin.WPFTools.Commands;
using System.Windows.Input;
using Solvelin.WebGIS.Kernel.Editor;
using ESRI.ArcGIS.Client.Geometry;
using System.IO;
using Solvelin.WebGIS.Kernel.ShpEditor.Export;
using Solvelin.WebGIS.Kernel.ShpEditor.Support;
using Solvelin.WebGIS.Kernel.Support;
using Solvelin.WebGIS.Kernel.GService;
using Solvelin.WebGIS.Kernel.GService.GeometrySupport;
using Solvelin.WPFTools;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;
using Solvelin.WPFTools.Colors;
using Solvelin.WebGIS.Kernel.ShpEditor.Events;
using Solvelin.WebGIS.Kernel.Interfaces;
using Solvelin.WebGIS.Kernel.MapDrawManagement;
using Solvelin.WebGIS.Kernel.MapManagement;
using Ionic.Zip;
using Geometry = ESRI.ArcGIS.Client.Geometry.Geometry;


namespace Solvelin.WebGIS.Kernel.ShpEditor
{
	/// <summary>
	/// Shapefile editor built on EditorBase; editing sessions are ShpEditorUnit instances created
	/// through CreateUnit.
	/// </summary>
	public class ShpEditorM:EditorBase,IShpEditor
	{
		
		/// <summary>
		/// Shapefiles keyed by the IDs from CreateSHPId; the same ID is given to the layer built
		/// for the shapefile, and StartEditing and RemoveSHP depend on that.
		/// </summary>
		private Dictionary<string, XShapeFile> _SHPCollection = new Dictionary<string, XShapeFile>();
		/// <summary>
		/// Counter for CreateSHPId; it starts at 1 and is never reset, so IDs do not repeat for the
		/// life of this instance.
		/// </summary>
		private int _ShpID = 1;
		/// <summary>
		/// File name handed to WebShpManager.WriteSHPMultiple when several shapefiles are exported.
		/// </summary>
		private string _ZipName = "default.zip";
		/// <summary>
		/// Base name for shapefiles built from map graphics; geometry-type suffixes are added when
		/// more than one type is present.
		/// </summary>
		private string _DefaultShpName = "vrstva";
		/// <summary>
		/// When true, CreateSHP(MapProxy) deletes the source graphics from the map and reuses the
		/// same Graphic objects; when false it clones only their geometry into new graphics.
		/// </summary>
		private bool _RemoveOriginalGraphics = true;
		/// <summary>
		/// Callbacks attached to every shapefile layer added to a map, so layer context actions
		/// reach this editor.
		/// </summary>
		private ShapefileLayerProxyHandlerDef _ShpLayerHandlerDef;
		/// <summary>
		/// Target of SetColorSingle; set by ChangeRenderingCallback and cleared when its shapefile
		/// is removed.
		/// </summary>
		private XShapeFile _CurrentShapefile = null;
		private IColorPicker _ColorPicker;
		private bool _FixGeometryIsEnabled = true;
		/// <summary>
		/// Mode and previous mode are compared by ToolBoxEvent to decide whether the toolbox action
		/// should switch the editor back to Default.
		/// </summary>
		private ShpEditorMode _Mode;
		private ShpEditorMode _PreviousMode;
		/// <summary>
		/// Draw proxy of the active map; Selection mode puts it into rectangle drawing with
		/// MapDraw_DrawComplete as the handler.
		/// </summary>
		private MapDrawProxy _CurrentMapDrawProxy;

		public event EventHandler<ShpEventArgs> OnShpAdded;
        public event EventHandler OnShpLoaded;
        /// <summary>
        /// Zip bytes from the last SaveSHPMultiple. It is cleared when a new export starts and when
        /// writing to disk fails.
        /// </summary>
        public byte[] CurrentZipFile;

		public event EventHandler<ShpEditorSHPCollectionEventArgs> OnShowAttributes;
		public event EventHandler<ShpEditorSHPCollectionEventArgs> OnRemoveSHPs;

		public IColorPicker ColorPicker
		{
			set
			{
				_ColorPicker = value;
				NotifyPropertyChanged("ColorPicker");
			}
			get
			{
				return _ColorPicker;
			}
		}

		/// <summary>
		/// Returns a new array on each call, so changing the array does not change the stored
		/// shapefiles.
		/// </summary>
		public XShapeFile[] SHPCollection
		{
			get
			{
				return _SHPCollection.Values.ToArray();
			}
		}

		/// <summary>
		/// Cast of the base CurrentUnit; a null unit gives null, and a unit of another type throws
		/// InvalidCastException.
		/// </summary>
		private ShpEditorUnit CurrentUnitS {
		    get {
		        return (ShpEditorUnit)CurrentUnit;
		    }
		}

		public bool CurrentMapStatus {
		    get {
		        return TargetMapManager.ActiveMap != null;
		    }
		}

		/// <summary>
		/// Unlike CurrentMapStatus, this also returns null when no map manager is set.
		/// </summary>
		private MapProxy CurrentMap {
		    get {
		        return (TargetMapManager != null) ? TargetMapManager.ActiveMap : null;
			}
		}

		public String ZipName
		{
			get
			{
				return _ZipName;
			}
			set
			{
				_ZipName = value;
				NotifyPropertyChanged("ZipName");
			}
		}

		public String DefaultShpName
		{
			get
			{
				return _DefaultShpName;
			}
			set
			{
				// Only the bare name is kept; for example "C:\data\roads.shp" is stored as
				// "roads".
				_DefaultShpName = Path.GetFileNameWithoutExtension(value);
				NotifyPropertyChanged("DefaultShpName");
			}
		}

		public bool RemoveOriginalGraphics
		{
			get
			{
				return _RemoveOriginalGraphics;
			}
			set
			{
				_RemoveOriginalGraphics = value;
				NotifyPropertyChanged("RemoveOriginalGraphics");
			}
		}

		public bool FixGeometryIsEnabled
		{
			get
			{
				return _FixGeometryIsEnabled;
			}
			set
			{
				_FixGeometryIsEnabled = value;
				NotifyPropertyChanged("FixGeometryIsEnabled");
			}
		}

		/// <summary>
		/// The setter is private; SetMode is the entry point, because it also switches map drawing
		/// to match the mode.
		/// </summary>
		internal ShpEditorMode Mode {
		    get {
		        return _Mode;
		    }
		    private set {
		        _Mode = value;
		        NotifyPropertyChanged("Mode");
		    }
		}

		public ICommand GeneralCommand { get; set; }

		/// <summary>
		/// Dispatches on the parameter's string form; values that match no case are ignored.
		/// </summary>
		private void General(Object Param)
		{
			switch (Param.ToString()) {
				case "LoadSHP":
					LoadShapeFile();
					break;
				case "ShapesFromGLEdit":
					CreateSHP(this.TargetMapManager.ActiveMap);
					break;
				case "ShapesToGLEdit":
					ShapesToGLEdit();
					break;
				case "ShowAttributes":
					ShowSelectedSHPsAttributes();
					break;
			}
		}

		private Boolean GeneralCanExecute(Object Param)
		{
			return true;
		}

		public RelayCommand ToolBoxEventCommand { get; set; }

		/// <summary>
		/// If the mode is unchanged since the last toolbox event, it is reset to Default and map
		/// drawing is turned off. Either way, the mode at this point is remembered for the next
		/// event.
		/// </summary>
		private void ToolBoxEvent()
		{
			if (_PreviousMode == Mode) {
				ResetCurrentMode();
			}
			_PreviousMode = Mode;
		}

		/// <summary>
		/// The handler definition binds layer context actions (attributes, copy to drawing, save,
		/// start and stop editing, clear selection) to methods of this editor.
		/// </summary>
		public ShpEditorM()
		{
			this.GeneralCommand = new GeneralCommand(General, GeneralCanExecute);
			this.ToolBoxEventCommand = new RelayCommand(ToolBoxEvent);

			this._ShpLayerHandlerDef = new ShapefileLayerProxyHandlerDef
			{
				OnShowShpAttributes = ShowSHPAttributes,
				OnShapesToGLEdit = ShapesToGLEdit,
				OnSaveSHP = SaveSHPSingle,
				OnStartEditing = StartEditing,
				OnStopEditing = StopEditing,
				OnClearSelection = ClearSelection
			};
		}

		internal void SetMode(ShpEditorMode Mode)
		{
			this.Mode = Mode;
			RefreshCurrentMode();
		}

		/// <summary>
		/// Default turns drawing off. Selection starts rectangle drawing routed to
		/// MapDraw_DrawComplete. Any other mode is only recorded. The mode is then stored as both
		/// current and previous.
		/// </summary>
		private void RefreshCurrentMode()
		{
			switch (Mode) {
				case ShpEditorMode.Default:
					ResetCurrentMode();
					break;
				case ShpEditorMode.Selection:
					UpdateMapDrawMode(true, ESRI.ArcGIS.Client.DrawMode.Rectangle);
					break;
			}
			UpdateCurrentMode(Mode);
		}

		private void ResetCurrentMode()
		{
			UpdateCurrentMode(ShpEditorMode.Default);
			UpdateMapDrawMode(false, DrawMode.None);
		}

		private void UpdateCurrentMode(ShpEditorMode Mode)
		{
			_PreviousMode = this.Mode;
			this.Mode = Mode;
		}

		/// <summary>
		/// The old proxy is reset only if its DrawComplete handler is this editor's own, so a draw
		/// mode set by another tool is left alone. The current mode is then applied to the new
		/// proxy, so Selection mode carries over to the newly active map.
		/// </summary>
		private void SetMapDrawProxy(MapDrawProxy cMapDrawProxy)
		{
			if (_CurrentMapDrawProxy != null) {
				if (_CurrentMapDrawProxy.DrawComplete == MapDraw_DrawComplete) {
					_CurrentMapDrawProxy.ResetMode();
				}
			}
			_CurrentMapDrawProxy = cMapDrawProxy;
			RefreshCurrentMode();
		}

		/// <summary>
		/// Without a draw proxy, for example when no map is active, the call does nothing.
		/// </summary>
		private void UpdateMapDrawMode(bool EnableDraw, DrawMode DrawMode)
		{
			if (_CurrentMapDrawProxy != null) {
			    if (EnableDraw) {
			        this._CurrentMapDrawProxy.SetMode(DrawMode, MapDraw_DrawComplete);
                } else {
			        this._CurrentMapDrawProxy.ResetMode();
				}
			}
		}

	    /// <summary>
	    /// A finished rectangle is used only in Selection mode. It selects features in the selected
	    /// shapefile layers, including the one being edited; with none selected, a message is shown
	    /// instead.
	    /// </summary>
	    private void MapDraw_DrawComplete(DrawEventArgs e)
	    {
	        if (this.CurrentMap != null) {
                switch (this.Mode) {
                    case ShpEditorMode.Selection:
                        List<XShapeFile> SHPs = this.GetSelectedSHPs(true);
                        if (SHPs.Count > 0) {
                            this.SelectFeatures(SHPs, e.Geometry);
                        } else {
                            MessageBox.Show("Nejsou vybrány SHP vrstvy ...");
                        }
                        break;
                }
            }
	    }

	    /// <summary>
	    /// A drawn rectangle arrives as an Envelope and is turned into a geometry with
	    /// ToValidGeometry before use; any other geometry is passed through unchanged.
	    /// </summary>
	    private void SelectFeatures(List<XShapeFile> cSHPCollection, Geometry cGeometry)
	    {
	        if (cGeometry is Envelope) {
                Envelope Envelope = cGeometry as Envelope;
                cGeometry = Envelope.ToValidGeometry();
	        }

	        this.SelectByGeometry(cSHPCollection, cGeometry);
	    }

	    public void LoadShapeFile(IEnumerable<FileInfo> FileInfos)
		{
			LoadShapeFile(FileInfos, true);
		}

		internal void LoadShapeFile(IEnumerable<FileInfo> FileInfos, bool cShowSHP)
		{
			// Grouping by lowercased base name puts "Roads.shp" and "roads.DBF" next to each
			// other. Each file is still loaded on its own: a .dbf returns null from
			// LoadShapeFileSingle, so each pair is loaded once, through its .shp.
			IEnumerable<IGrouping<String, FileInfo>> FileInfo_Groups = FileInfos.GroupBy(x => Path.GetFileNameWithoutExtension(x.Name.ToLower()));
			foreach (IGrouping<String, FileInfo> FIGroup in FileInfo_Groups) {
				foreach (FileInfo File in FIGroup) {
					LoadShapeFile(File, cShowSHP);
				}
			}
		}

		internal void LoadShapeFile(FileInfo cFileInfo, bool cShowSHP)
		{
			// Zip archives load every .shp/.dbf pair they contain, because the filter is null.
			bool IsZipFile = cFileInfo.Extension.Equals(".zip", StringComparison.InvariantCultureIgnoreCase);
			if (IsZipFile) {
				LoadZipFile(cFileInfo, null, cShowSHP);
			} else {
				LoadShapeFileSingle(cFileInfo, cShowSHP);
			}
		}

		/// <summary>
		/// Only .shp input loads; the .dbf path comes from lowercasing the full path and replacing
		/// ".shp". For example, "D:\Data\Roads.SHP" becomes "d:\data\roads.dbf". Anything else
		/// returns null.
		/// </summary>
		private XShapeFile LoadShapeFileSingle(FileInfo cFileInfo, bool cShowSHP)
		{
			FileInfo dbfFileInfo = null;
			bool IsShapeFile = cFileInfo.Extension.Equals(".shp", StringComparison.InvariantCultureIgnoreCase);
			if (IsShapeFile) {
				dbfFileInfo = new FileInfo(cFileInfo.FullName.ToLower().Replace(".shp", ".dbf"));
				if ((cFileInfo != null) && (dbfFileInfo != null)) {
					return LoadShapeFile(cFileInfo, dbfFileInfo, cShowSHP);
				}
			}

			return null;
		}

		/// <summary>
		/// Accepts a path to a real file or a path that runs into a zip archive. In the zip case,
		/// if ZipFileHelper.GetZipFileName yields "C:\a\data.zip" for
		/// "C:\a\data.zip\layers\roads.shp", the entry prefix becomes "layers/roads". Paths that
		/// cannot be resolved return null.
		/// </summary>
		public XShapeFile LoadShapeFile(string cFileName, bool cShowSHP)
		{
			if (string.IsNullOrWhiteSpace(cFileName) == false) {
				if (File.Exists(cFileName)) {
					return LoadShapeFileSingle(new System.IO.FileInfo(cFileName), cShowSHP);
				} else if (ZipFileHelper.IsZipFileName(cFileName)) {
					String ZipFileName = ZipFileHelper.GetZipFileName(cFileName);
					FileInfo ZipFileInfo = new FileInfo(ZipFileName);
					String InternalFileName = cFileName.Substring(ZipFileName.Length + 1);
					InternalFileName = InternalFileName.Substring(0, InternalFileName.LastIndexOf('.')).Replace('\\','/');
					List<String> EntryNames = new List<string> { InternalFileName };
					List<FileInfoProxy> ZipContent = ZipReader.ReadZipContent(ZipFileName, EntryNames);
	                // At least two matching entries are required. The .shp and .dbf are then
	                // picked with SingleOrDefault, which throws if either extension appears more
	                // than once.
	                if (ZipContent.Count > 1) {
	                    FileInfoProxy ShpProxy = ZipContent.SingleOrDefault(x => x.Extension.Equals(".shp", StringComparison.InvariantCultureIgnoreCase));
	                    FileInfoProxy DbfProxy = ZipContent.SingleOrDefault(x => x.Extension.Equals(".dbf", StringComparison.InvariantCultureIgnoreCase));
	                    return LoadShapeFile(ShpProxy.Content, DbfProxy.Content, Path.GetDirectoryName(cFileName), Path.GetFileName(cFileName),cShowSHP);
					}
				}
			}
			// Cant load file ...
            return null;
		}

		#region Zip File Loading

		private void LoadZipFile(FileInfo File, IEnumerable<String> cFilter, bool cShowSHP)
		{
            // Entries are read inside the using blocks, because the grouped query is lazy and
            // needs the open archive.
            using (FileStream Fstream = File.OpenRead()) {
                using (ZipFile Zip = ZipFile.Read(Fstream, new ReadOptions { Encoding = Encoding.UTF8 })) {
                    // Keeps only .shp and .dbf entries, grouped by lowercased path without
                    // extension. For example, "Data/Roads.shp" and "data/roads.DBF" both fall
                    // under "data/roads".
                    var ShpEntries = from x in Zip.Entries
                                     where Path.GetExtension(x.FileName).Equals(".dbf", StringComparison.InvariantCultureIgnoreCase) ||
                                         Path.GetExtension(x.FileName).Equals(".shp", StringComparison.InvariantCultureIgnoreCase)
                                     group x by x.FileName.Substring(0, x.FileName.LastIndexOf('.')).ToLower();

                    // The filter compares group keys without regard to case; a null or empty
                    // filter keeps every group.
                    if (cFilter != null && cFilter.Count() > 0) {
                        ShpEntries = ShpEntries.Where(x => cFilter.FirstOrDefault(y => y.Equals(x.Key, StringComparison.InvariantCultureIgnoreCase)) != null);
                    }
                    LoadZipContent(ShpEntries, File.FullName, cShowSHP);
                }
            }
		}

		private void LoadZipContent(IEnumerable<IGrouping<String, ZipEntry>> cShpEntries, String cZipName, bool cShowSHP)
		{
			foreach (IGrouping<String, ZipEntry> Entry in cShpEntries) {
				LoadShpZipEntry(Entry, cZipName,cShowSHP);
			}
		}

		/// <summary>
		/// A group missing either the .dbf or the .shp entry is skipped without a message.
		/// </summary>
		private void LoadShpZipEntry(IGrouping<String, ZipEntry> cShpEntry, String cZipName, bool cShowSHP)
		{
			ZipEntry DbfEntry = cShpEntry.FirstOrDefault(x => Path.GetExtension(x.FileName).Equals(".dbf", StringComparison.InvariantCultureIgnoreCase));
			ZipEntry ShpEntry = cShpEntry.FirstOrDefault(x => Path.GetExtension(x.FileName).Equals(".shp", StringComparison.InvariantCultureIgnoreCase));
			if (DbfEntry != null && ShpEntry != null) {
				Byte[] DbfData = ZipReader.ReadZipEntry(DbfEntry);
				Byte[] ShpData = ZipReader.ReadZipEntry(ShpEntry);
				// The entry's folder path inside the zip is dropped here, so the shapefile's
				// folder becomes the zip path itself.
				String ShapeFileName = Path.GetFileName(ShpEntry.FileName);
				LoadShapeFile(ShpData, DbfData, cZipName, ShapeFileName,cShowSHP);
			}
		}

		#endregion

		/// <summary>
		/// A parse failure shows the file name and the error, then returns null, so the loop in
		/// LoadZipContent goes on to the next entry.
		/// </summary>
		private XShapeFile LoadShapeFile(Byte[] cShpData, Byte[] cDbfData, String cFolderName, String cShpFileName, bool cShowSHP)
		{
			if (cShpData != null && cDbfData != null) {
				try {
					ShapeFile SF = new ShapeFile();
					String ShapeFileName = Path.GetFileName(cShpFileName);
					// For example, the folder "C:\a" and the name "layers\roads.shp" give
					// "C:\a\layers". A bare name such as "roads.shp" leaves the folder unchanged.
					String FolderName = Path.Combine(cFolderName, Path.GetDirectoryName(cShpFileName));
					SF.ReadZip(ShapeFileName, FolderName, cShpData, cDbfData);
					return CreateSHP(SF, cShowSHP);
				} catch (Exception ex) {
					MessageBox.Show(String.Format("{0}\n{1}", cShpFileName, ex.Message));
					return null;
				}
			} else {
				return null;
			}
		}

		/// <summary>
		/// Interactive load: it requires an active map. If ShpFileManager returns false with an
		/// empty message, the dialog was left without files and nothing is reported.
		/// </summary>
		public void LoadShapeFile()
		{
			if (CurrentMapStatus == false) {
				MessageBox.Show("Nejprve klikněte do mapy, do které chcete přidat vrstvu.");
				return;
			}

			IEnumerable<FileInfo> FileInfos;
			String EMsg;
			ShpFileManager Fmngr = new ShpFileManager();
			if (Fmngr.LoadShp(out FileInfos, out EMsg) == false) {
				if (String.IsNullOrWhiteSpace(EMsg) == false) {
					MessageBox.Show(EMsg);
				}
				return;
			}

			LoadShapeFile(FileInfos, true);

		
		}
        

		public void LoadShapeFile(FileInfo shapeFile, FileInfo dbfFile)
		{
            LoadShapeFile(shapeFile, dbfFile, true);
		}

		/// <summary>
		/// Both files must be given. A read error is shown with the .shp name, and null is returned
		/// before anything is registered.
		/// </summary>
		internal XShapeFile LoadShapeFile(FileInfo shapeFile, FileInfo dbfFile, bool cShowShp)
		{
			ShapeFile SF = new ShapeFile();
			if (shapeFile != null && dbfFile != null) {
				try {
					SF.Read(shapeFile, dbfFile);
				} catch (Exception ex) {
					MessageBox.Show(String.Format("{0}\n{1}", shapeFile.Name, ex.Message));
					return null;
				}
			} else {
				MessageBox.Show("Je zapotřebí zvolit současně SHP i DBF soubor.");
				return null;
			}

            return CreateSHP(SF, cShowShp);
		}

		/// <summary>
		/// Post-increment, so successive calls give "SHPx1", "SHPx2", and so on.
		/// </summary>
		private string CreateSHPId()
		{
            return String.Format("SHPx{0}", _ShpID++);
		}

		/// <summary>
		/// Selected graphics are used when there are any; otherwise all graphics on the map are
		/// used. They are split by geometry type into one new shapefile per type. Each one is
		/// registered, shown and marked HasEdits. A null map returns null.
		/// </summary>
		public IList<XShapeFile> CreateSHP(MapProxy Map)
		{
            if (Map == null) {
                return null;
            }

            Dictionary<GeometryType, IList<ESRI.ArcGIS.Client.Graphic>> GraphicsSet = null;
            // The graphics are categorized before any deletion, so the set to convert is fixed
            // before the map changes.
            if (Map.GraphicsManager.SelectedGraphics.Count > 0) {
                GraphicsSet = Map.GraphicsManager.SelectedGraphics.CatgorizeGraphics();
                if (this.RemoveOriginalGraphics) {
                    Map.GraphicsManager.DeleteGraphicMultiple();
                }
            } else {
                GraphicsSet = Map.GraphicsManager.AllGraphics.CatgorizeGraphics();
                if (this.RemoveOriginalGraphics) {
                    Map.GraphicsManager.DeleteGraphicAll();
                }
			}


			List<XShapeFile> Result = new List<XShapeFile>();
			foreach (KeyValuePair<GeometryType, IList<ESRI.ArcGIS.Client.Graphic>> Graphics in GraphicsSet) {
                IList<ESRI.ArcGIS.Client.Graphic> NewGraphic = null;
                if (!RemoveOriginalGraphics)
                {
                    // Only the geometry is cloned; the new graphics carry no attributes or symbols
                    // from the originals.
                    NewGraphic = new List<ESRI.ArcGIS.Client.Graphic>();
                    foreach (var XGraph in Graphics.Value)
                    {
                        NewGraphic.Add(new ESRI.ArcGIS.Client.Graphic
                        {
                            Geometry = ESRI.ArcGIS.Client.Geometry.Geometry.Clone(XGraph.Geometry)
                        });
                    }
                }
                else
                {
                    NewGraphic  = Graphics.Value;
                }

				String CreatedSHPId = this.CreateSHPId();
				// With one geometry type the plain name is used. With several, a suffix is added,
				// for example "vrstva_B" for points and "vrstva_L" for lines.
				String SHPName = ((GraphicsSet.Keys.Count == 1) ? DefaultShpName : String.Format("{0}_{1}", DefaultShpName, this.ParseGeometryType(Graphics.Key)));
				XShapeFile CreatedSHP = new XShapeFile(SHPName, Graphics.Key, NewGraphic, CreatedSHPId);

				AddSHP(CreatedSHP);


				ShapefileLayerProxy ShapeLayer = ShowSHP(CreatedSHPId);
				if (ShapeLayer != null) {
					ShapeLayer.HasEdits = true;
				}
				Result.Add(CreatedSHP);
			}
			return Result;
		}

		/// <summary>
		/// Same split-by-type flow for bare geometries; CopyItems chooses between cloning and
		/// reusing them. Only the first shapefile created is returned, but all of them are
		/// registered and shown. An empty input returns null.
		/// </summary>
		public XShapeFile CreateSHP(MapProxy Map, IList<ESRI.ArcGIS.Client.Geometry.Geometry> Geometries, bool CopyItems, string ShpName)
		{
			if (Map == null) {
				return null;
			}

			Dictionary<GeometryType, IList<Geometry>> GeometrySet = null;
			GeometrySet = Geometries.CatgorizeGeometries();
			XShapeFile Result = null;

			foreach (KeyValuePair<GeometryType, IList<Geometry>> Geometries_Item in GeometrySet) {

				IList<ESRI.ArcGIS.Client.Graphic> NewGraphics = new List<ESRI.ArcGIS.Client.Graphic>();
				foreach (var XGraph in Geometries_Item.Value)
				{
					NewGraphics.Add(new ESRI.ArcGIS.Client.Graphic
					{
						Geometry = CopyItems ? ESRI.ArcGIS.Client.Geometry.Geometry.Clone(XGraph) : XGraph
					});
				}
				String CreatedSHPId = this.CreateSHPId();
				String SHPName = ((GeometrySet.Keys.Count == 1) ? ShpName : String.Format("{0}_{1}", ShpName, this.ParseGeometryType(Geometries_Item.Key)));
				XShapeFile CreatedSHP = new XShapeFile(SHPName, Geometries_Item.Key, NewGraphics, CreatedSHPId);

				this.AddSHP(CreatedSHP);


				ShapefileLayerProxy ShapeLayer = this.ShowSHP(CreatedSHPId);
				if (ShapeLayer != null) {
					ShapeLayer.HasEdits = true;
				}

				if (Result == null) {
					Result = CreatedSHP;
				}
			}
			return Result;
		}

		/// <summary>
		/// Without an active map nothing is registered and null is returned. Otherwise OnShpLoaded
		/// is raised for each call, whether or not the layer is shown.
		/// </summary>
		public XShapeFile CreateSHP(ShapeFile SHP, bool cShow)
		{
            if (this.TargetMapManager.ActiveMap != null) {
		        String CreatedSHPId = this.CreateSHPId();
		        XShapeFile CreatedSHP = new XShapeFile(SHP, CreatedSHPId);
		        this.AddSHP(CreatedSHP);

                if (cShow) {
					this.ShowSHP(CreatedSHPId);
				}

		        if (OnShpLoaded != null) {
                    OnShpLoaded(this, new System.EventArgs());
                }
                return CreatedSHP;
		    }

			return null;
		}

		/// <summary>
		/// Dictionary.Add throws on a duplicate ID; IDs from CreateSHPId are unique. Starting an
		/// edit on the shapefile triggers no action, and stopping one saves it through
		/// PreSaveSHPSingle.
		/// </summary>
		private void AddSHP(XShapeFile SHP)
		{
			_SHPCollection.Add(SHP.ID, SHP);
			SHP.ZoomToExtentCallback = ZoomToExtentCallback;
            SHP.GraphicsSelectionChangedCallback = GraphicsSelectionChangedCallback;

			SHP.StartEditingCallback = x => { };
			SHP.StopEditingCallback = PreSaveSHPSingle;

		    if (this.OnShpAdded != null) {
                this.OnShpAdded(this, new ShpEventArgs(SHP));
            }
        }
         
		/// <summary>
		/// Any change in a shapefile's selected graphics is passed on to the active map's graphics
		/// manager.
		/// </summary>
		private void GraphicsSelectionChangedCallback(XGraphicCollectionXGraphicEventArgs e)
		{
            TargetMapManager.ActiveMap.GraphicsManager.NotifyGraphicsSelectionChanged();
		}

		/// <summary>
		/// Remembers the layer's shapefile and opens the colour picker with SetColorSingle, so the
		/// chosen colour applies only to that shapefile.
		/// </summary>
		private void ChangeRenderingCallback(ShapefileLayerProxy cLayerProxy)
		{
			_CurrentShapefile = FindXShapeFile(cLayerProxy);
			ActivateColorPicker(true, SetColorSingle);
		}

		private void ZoomToExtentCallback(ShapefileLayerProxy cLayerProxy)
		{
			XShapeFile SHP = FindXShapeFile(cLayerProxy);
			ZoomToExtent(SHP.SelectionExtent);
		}

		private void ZoomToExtentCallback(XShapeFileZoomToExtentEventArgs e)
		{
			ZoomToExtent(e.Extent);
		}

		/// <summary>
		/// A zero-size extent, such as a single point, is panned to. Any other extent is zoomed to
		/// after being enlarged by a factor of 1.1.
		/// </summary>
		private void ZoomToExtent(Envelope Extent)
		{
			if (TargetMapManager.ActiveMap != null) {
				if (Extent.Width == 0 && Extent.Height == 0) {
					TargetMapManager.ActiveMap.PanToExtent(Extent);
				} else {
					TargetMapManager.ActiveMap.ZoomToExtent(Extent.Expand(1.1));
				}
			}
		}

		/// <summary>
		/// Short suffixes for names of split shapefiles; types without a case use the enum name.
		/// </summary>
		private String ParseGeometryType(GeometryType GT)
		{
			switch (GT) {
				case GeometryType.Point:
					return "B";
				case GeometryType.MultiPoint:
					return "BB";
				case GeometryType.Polyline:
					return "L";
				case GeometryType.Polygon:
					return "P";
				default:
					return GT.ToString();
			}
		}

		/// <summary>
		/// Each call builds a new layer proxy, adds it to the active map and gives it a random
		/// colour. Returns null if no map is active; returns the null proxy if the ID is unknown.
		/// </summary>
		private ShapefileLayerProxy ShowSHP(String ID)
		{
			if (this.TargetMapManager.ActiveMap != null) {
				var ShapeLayer = this.FindAndCreateSHPLayer(ID);
				if (ShapeLayer != null) {
					TargetMapManager.ActiveMap.AddLayers(new List<MapLayerProxy> { ShapeLayer });
					SetColorMultiple(SymbolProvider.CreateRandomColor(),
						new List<XShapeFile> { ((SolvelinShapefileLayer)ShapeLayer.Layer).ShpContent });
				}
				return ShapeLayer;
			}
			return null;
		}

		private ShapefileLayerProxy FindAndCreateSHPLayer(String ID)
		{
			if (_SHPCollection.ContainsKey(ID)) {
				XShapeFile FoundShp = _SHPCollection[ID];
				ShapefileLayerProxy LayerProxy = CreateLayerProxy(FoundShp, ID);
				return LayerProxy;
			}
			return null;
		}

		/// <summary>
		/// The layer ID is set to the shapefile ID, and the layer shares the shapefile's map
		/// graphics, so edits to the layer reach the shapefile's data.
		/// </summary>
		private ShapefileLayerProxy CreateLayerProxy(XShapeFile cSHP, String ID)
		{
			SolvelinShapefileLayer ShapefileLayer = new SolvelinShapefileLayer(cSHP);
			ShapefileLayer.ID = ID;
			ShapefileLayer.Graphics = cSHP.XGraphics.MapGraphics;
			ShapefileLayerProxy NewProxy = (ShapefileLayerProxy)MapLayerProxyFactory.CreateLayerProxy(ShapefileLayer, cSHP.FileName);
			NewProxy.ShapePreview = cSHP.ShapePreview;

			NewProxy.ChangeRenderingCallback = ChangeRenderingCallback;
			NewProxy.ZoomCallback = ZoomToExtentCallback;

			return NewProxy;
		}

		public void ShowSelectedSHPsAttributes()
		{
			List<XShapeFile> SHPCollection = GetSelectedSHPs(true);
			if (SHPCollection.Count > 0) {
				ShowSHPAttributes(SHPCollection);
			} else {
				MessageBox.Show("Nejsou vybrány SHP vrstvy...");
			}
		}

		private void ShowSHPAttributes(ShapefileLayerProxy cLayer)
		{
			XShapeFile SHPData = FindXShapeFile(cLayer);
			if (SHPData != null) {
				ShowSHPAttributes(new List<XShapeFile> { SHPData });
			}
		}

		/// <summary>
		/// Only raises OnShowAttributes; subscribers show the attributes.
		/// </summary>
		internal void ShowSHPAttributes(IList<XShapeFile> SHPCollection)
		{
			if (OnShowAttributes != null) {
				OnShowAttributes(this, new ShpEditorSHPCollectionEventArgs(SHPCollection));
			}
		}

        internal void SelectByGeometry(List<XShapeFile> SHPCollection, Geometry Geometry)
        {
            foreach (XShapeFile SHP in SHPCollection) {
                SHP.SelectByGeometry(Geometry);
            }
        }

        internal void ClearSelection(ShapefileLayerProxy cLayer)
        {
            XShapeFile SHPData = FindXShapeFile(cLayer);
            if (SHPData != null) {
                ClearSelection(new List<XShapeFile> { SHPData });
            }
        }

        /// <summary>
        /// Uses GetSelectedSHPs(false), so the layer being edited keeps its selection.
        /// </summary>
        internal void ClearSelection()
        {
            this.ClearSelection(this.GetSelectedSHPs());
        }

        internal void ClearSelection(IList<XShapeFile> cSHPCollection)
        {
            foreach (XShapeFile SHP in cSHPCollection) {
                SHP.ClearSelection();
            }
        }

		public void ChangeShapefileColor()
		{
			ActivateColorPicker(true, SetColor);
		}

		private void ActivateColorPicker(bool cActivate, Action<Color> cCallback)
		{
			if (ColorPicker != null) {
				if (cActivate) {
					ColorPicker.ColorSelectionCallback = cCallback;
					ColorPicker.Activate();
				} else {
					ColorPicker.ColorSelectionCallback = null;
					ColorPicker.Deactivate();
				}
			}
		}

		/// <summary>
		/// Applies to selected layers, including the one being edited.
		/// </summary>
		public void SetColor(Color Color)
		{
			List<XShapeFile> SHPs = GetSelectedSHPs(true);
			if (SHPs.Count > 0) {
				SetColorMultiple(Color, SHPs);
			} else {
				MessageBox.Show("Nejsou vybrány SHP vrstvy...");
			}
		}

		public void SetColorSingle(Color Color)
		{
			if (this._CurrentShapefile != null) {
				SetColorMultiple(Color, new List<XShapeFile> { _CurrentShapefile });
			}
		}

		public void SetColorMultiple(Color Color, List<XShapeFile> SHPCollection)
		{
			foreach (XShapeFile SHP in SHPCollection) {
				SHP.ChangeRendering(Color);
			}
		}

		public void SaveShapefile()
		{
			ExportSelectedSHPs();
		}

		/// <summary>
		/// Does nothing without export bytes. If saving fails, the bytes are dropped, and any
		/// message from ShpFileManager is shown.
		/// </summary>
		private void SaveShapefileToDisk()
		{
			Byte[] Y = CurrentZipFile;
			if (Y == null) {
				return;
			}

			String EMsg;
			ShpFileManager Fmngr = new ShpFileManager();
			if (!Fmngr.SaveZip(Y, out EMsg)) {
				CurrentZipFile = null;
				if (String.IsNullOrWhiteSpace(EMsg) == false) {
					MessageBox.Show(EMsg);
				}
			}
		}

		public void ExportSelectedSHPs()
		{
			List<XShapeFile> SHPs = GetSelectedSHPs(true);
			if (SHPs.Count > 0) {
				SaveSHPMultiple(SHPs);
			} else {
				MessageBox.Show("Nejsou vybrány SHP vrstvy...");
			}
		}

		/// <summary>
		/// The stop-editing callback saves only shapefiles that have a Folder to write back to.
		/// </summary>
		private void PreSaveSHPSingle(XShapeFile cXF)
		{
            if (! String.IsNullOrWhiteSpace(cXF.Folder)) {
                SaveSHPSingle(cXF);
            }
        }

		/// <summary>
		/// HasEdits is set to the opposite of the save result, so a failed save leaves the layer
		/// flagged as having edits.
		/// </summary>
		private void SaveSHPSingle(ShapefileLayerProxy cLayer)
		{
			XShapeFile xShapefile = FindXShapeFile(cLayer);
			cLayer.HasEdits = !SaveSHPSingle(xShapefile).Succes;
			cLayer.NotifyNamesChange();
		}


		private ShpSaveOutput SaveSHPSingle(XShapeFile cXF)
		{
		    var Orchestra = new ShpSaveManager();
		    return Orchestra.SaveSHPSingle(cXF);
		 
		}


		/// <summary>
		/// Each shapefile is converted to a WebShapeFile and all of them are written into one zip
		/// named ZipName. The working status is shown during the write. On error a message is shown
		/// and CurrentZipFile stays null; on success the bytes are passed to SaveShapefileToDisk.
		/// </summary>
		internal void SaveSHPMultiple(List<XShapeFile> SHPCollection)
		{
			SetWorkingStatus(true);

			this.CurrentZipFile = null;
			List<WebShapeFile> Y = new List<WebShapeFile>();
			foreach (XShapeFile SHP in SHPCollection) {
				Y.Add(new WebShapefileFactory().CreateWebSHP(SHP));
			}

			WebShpManager ShpHandler = new WebShpManager();
			WebShpEditorOutputArgs Args = ShpHandler.WriteSHPMultiple(ZipName, Y);

			SetWorkingStatus(false);
            if (!String.IsNullOrWhiteSpace(Args.ErrMessage)) {
				MessageBox.Show(String.Format("Zip soubor pro uložení se nepodařilo vytvořit:\n {0}", Args.ErrMessage));
				return;
			}

            this.CurrentZipFile = Args.ZipFile;
            this.SaveShapefileToDisk();
        }

		/// <summary>
		/// Null, empty or unknown IDs do nothing. A removed shapefile stops being the colour
		/// target, and subscribers are told through OnRemoveSHPs.
		/// </summary>
		private void RemoveSHP(String ShpID)
		{
            if (string.IsNullOrEmpty(ShpID)) {
                return;
            }

            if (_SHPCollection.ContainsKey(ShpID)) {
				XShapeFile XSHP = _SHPCollection[ShpID];
				_SHPCollection.Remove(ShpID);

				if (this._CurrentShapefile == XSHP) {
					this._CurrentShapefile = null;
				}

                if (this.OnRemoveSHPs != null) {
                    this.OnRemoveSHPs(this, new ShpEditorSHPCollectionEventArgs(new List<XShapeFile>{XSHP}));
                }
			}
		}

		private bool PreStartEditing()
		{
			if (IsEnabled == false) {
				MessageBox.Show("Editor není povolen.");
				return false;
			}
			if (CanStartEditing() == false) {
				MessageBox.Show("Nelze zahájit úpravy vrstvy pokud je upravována jiná vrstva.");
				return false;
			}
			return true;
		}

		public void StartEditing()
		{
			StartEditing(null);
		}

		/// <summary>
		/// A map can have only one editing unit. With a null argument, the selected layers that are
		/// not being edited are candidates, and exactly one is required. The shapefile is found
		/// through the layer ID, made writable and bound to a new unit. It then becomes the map's
		/// edit layer before listeners are notified.
		/// </summary>
		public void StartEditing(ShapefileLayerProxy cLayer)
		{

			if (PreStartEditing() == false) {
				return;
			}
			MapProxy Map = TargetMapManager.ActiveMap;
			if (FindEditorUnit(Map) != null) {
				return;
			}

			List<ShapefileLayerProxy> SelectedSHPs = null;


			if (cLayer == null) {
				SelectedSHPs = GetSelectedSHPProxies();
			} else {
				SelectedSHPs = new List<ShapefileLayerProxy> { cLayer };
			}

			if (SelectedSHPs.Count == 1) {
				ShapefileLayerProxy MapLayer = SelectedSHPs[0];
				XShapeFile SHP = this._SHPCollection[MapLayer.Layer.ID];
				SHP.IsReadOnly = false;
				MapLayer.IsEdited = true;
				this.CurrentUnit = AddEditorUnit(Map, MapLayer, MapLayer.LayerName);
				CurrentUnitS.GeometryType = SHP.ShapeType;
				CurrentUnitS.SHP = SHP;
				Map.SetEditLayer((GraphicsLayer)MapLayer.Layer);
				NotifyUnitChanged(CurrentUnit);
				NotifyStartEditing(CurrentUnit);
			} else {
				MessageBox.Show("Není vybrána právě jedna vrstva...");
			}
		}

		/// <summary>
		/// Only a layer that is being edited is stopped; it is then marked as having edits.
		/// </summary>
		public void StopEditing(ShapefileLayerProxy cLayer)
		{
			if (cLayer.IsEdited) {
				StopEditing();
				cLayer.HasEdits = true;
			}
		}

		/// <summary>
		/// The unit is read before RemoveEditorUnit discards it. Edit layer and edit state are
		/// restored first. Then the shapefile goes back to read-only and its record of deleted
		/// graphics is cleared. NotifyStopEditing still runs when there was no unit.
		/// </summary>
		public void StopEditing()
		{
			ShpEditorUnit SHPUnit = ((ShpEditorUnit)CurrentUnit);
			MapProxy Map = TargetMapManager.ActiveMap;

			Map.RestoreEditLayer();
			RemoveEditorUnit(Map);
			SetMapEditState(Map);
			Map.GraphicsManager.ClearGraphicSelection();

			if (SHPUnit != null) {
				SHPUnit.MapLayer.IsEdited = false;
				SHPUnit.SHP.IsReadOnly = true;
				SHPUnit.SHP.XGraphics.ClearDeletedGraphics();
			}
			NotifyStopEditing(SHPUnit);
		}

		private List<ShapefileLayerProxy> GetSelectedSHPProxies()
		{
			return GetSelectedSHPProxies(false);
		}

		/// <summary>
		/// With IncludeEdited false, the result holds selected shapefile layers that are not being
		/// edited. With true, it holds every selected shapefile layer plus any edited one, even if
		/// it is not selected. Without an active map, the result is empty after a message.
		/// </summary>
		private List<ShapefileLayerProxy> GetSelectedSHPProxies(bool IncludeEdited)
		{
			List<ShapefileLayerProxy> SelectedProxies = new List<ShapefileLayerProxy>();
			if (TargetMapManager.ActiveMap != null) {
				foreach (MapLayerProxy Layer in TargetMapManager.ActiveMap.Layers) {
				    if (!(Layer is ShapefileLayerProxy)) {
                        continue;
                    }

				    if (Layer.IsSelected) {
				        if (IncludeEdited || !Layer.IsEdited) {
				            SelectedProxies.Add((ShapefileLayerProxy) Layer);
				        }
				    } else if (IncludeEdited && Layer.IsEdited) {
				        SelectedProxies.Add((ShapefileLayerProxy) Layer);
				    }
				}
			} else {
				MessageBox.Show("Nejprve klikněte do mapy, ze které chcete vzít vrstvy.");
			}
			return SelectedProxies;
		}

		private List<XShapeFile> GetSelectedSHPs()
		{
			return GetSelectedSHPs(false);
		}

		private List<XShapeFile> GetSelectedSHPs(bool IncludeEdited)
		{
			List<XShapeFile> SHPs = new List<XShapeFile>();
			foreach (ShapefileLayerProxy LayerProxy in GetSelectedSHPProxies(IncludeEdited)) {
				XShapeFile CSHP = FindXShapeFile(LayerProxy);
				if (CSHP != null) {
					SHPs.Add(CSHP);
				}
			}
			return SHPs;
		}

		/// <summary>
		/// The shapefile is taken from the layer object itself, not looked up in the dictionary.
		/// </summary>
		private XShapeFile FindXShapeFile(ShapefileLayerProxy cLayer)
		{
            if (cLayer != null) {
                return ((SolvelinShapefileLayer)cLayer.Layer).ShpContent;
            }

		    return null;
		}

		private void ShapesToGLEdit()
		{
			List<XShapeFile> SHPs = GetSelectedSHPs(false);
			if (SHPs.Count > 0) {
				ShapesToGLEdit(SHPs);
			} else {
				MessageBox.Show("Nejsou vybrány SHP vrstvy bez režimu editace ...");
			}
		}

		private void ShapesToGLEdit(ShapefileLayerProxy cLayer)
		{
			XShapeFile SHP = FindXShapeFile(cLayer);
			if (SHP != null) {
				ShapesToGLEdit(new List<XShapeFile> { SHP });
			}
		}

		/// <summary>
		/// Only row-selected graphics are copied to the drawing manager, with a cloned geometry.
		/// Attributes are stored by column ID and are renamed to column names here; values whose ID
		/// matches no column are dropped.
		/// </summary>
		private void ShapesToGLEdit(List<XShapeFile> cShapefiles)
		{
			foreach (XShapeFile CS in cShapefiles) {
				foreach (XGraphic Graph in CS.XGraphics.Graphics) {
					if (Graph.RowSelectMode != XGraphicSelectionMode.Selected) {
						continue;
					}

				    Graphic GraphicX = new Graphic();
				    GraphicX.Geometry = ESRI.ArcGIS.Client.Geometry.Geometry.Clone(Graph.Geometry);
				    foreach (var pAttribute in Graph.Attributes) {
				        var Column = CS.ColumnCollection.Columns.FirstOrDefault(x => x.ID == pAttribute.Key);
				        if (Column != null) {
				            GraphicX.Attributes.Add(Column.Name, pAttribute.Value.Value);
				        }
				    }

				    this.TargetMapDrawManager.DrawFeature(GraphicX);
				}
			}
		}
		#region Callbacks

		/// <summary>
		/// Subscribes so the shapefile layers defined in a project are loaded when their map first
		/// becomes active.
		/// </summary>
		public override void SetMapManager(MapManager cMapManager)
		{
			base.SetMapManager(cMapManager);
			cMapManager.OnActiveMapChanged += CMapManager_OnActiveMapChanged;
		}

		public override void SetMapDrawManager(MapDrawManager MapDrawManager)
		{
			base.SetMapDrawManager(MapDrawManager);
            this.TargetMapDrawManager.FeatureSelecting += MapDrawManager_FeatureSelecting;
		}

	    /// <summary>
	    /// Unsubscribes the handler added in SetMapDrawManager when the draw manager is cleared.
	    /// </summary>
	    protected override void CleanMapDrawManager()
	    {
            base.CleanMapDrawManager();
            if (this.TargetMapDrawManager != null) {
                this.TargetMapDrawManager.FeatureSelecting -= this.MapDrawManager_FeatureSelecting;
            }
	    }

	    /// <summary>
	    /// Selections made through the draw manager go through the same path as Selection mode, but
	    /// with no message when no layer is selected.
	    /// </summary>
	    private void MapDrawManager_FeatureSelecting(object sender, MapDrawManagerFeatureSelectingEventArgs e)
	    {
            List<XShapeFile> SHPs = GetSelectedSHPs(true);
            if (SHPs.Count > 0) {
                SelectFeatures(SHPs, e.Geometry);
            }
        }

	    /// <summary>
	    /// Runs only on a map's first activation. Each shapefile placeholder in InitialMapLayers is
	    /// replaced in place, by index, with a real layer loaded from its project file name and
	    /// given its colour, name, opacity and visibility. Placeholders that fail to load become
	    /// null. The map is then told that initialization is done.
	    /// </summary>
	    private void CMapManager_OnActiveMapChanged(object sender, MapManagerMapChangedEventArgs e)
		{
			if (e.ActiveMap != null && !e.ActiveMap.InitShapeFilesInitialized) {
				for (int i = 0; i < e.ActiveMap.InitialMapLayers.Count(); i++) {
					if (e.ActiveMap.InitialMapLayers[i] is ShapefileLayerProxy) {
						ShapefileLayerProxy SHLyr = (ShapefileLayerProxy)e.ActiveMap.InitialMapLayers[i];
						// Loaded without showing, because the new layer is put into the initial
						// layer list instead of being added directly.
						XShapeFile XSHP = LoadShapeFile(SHLyr.ProjectDefinedValues.FileName, false);
						if (XSHP != null) {
							XSHP.ChangeRendering(SHLyr.ProjectDefinedValues.ColorHex.ColorFromHex());
							var CreatedHostedLayer = FindAndCreateSHPLayer(XSHP.ID);
							CreatedHostedLayer.LayerName = SHLyr.ProjectDefinedValues.LayerName;
							CreatedHostedLayer.Opacity = SHLyr.ProjectDefinedValues.Opacity;
							CreatedHostedLayer.DefaultVisibility = SHLyr.ProjectDefinedValues.Visibility;
							e.ActiveMap.InitialMapLayers[i] = CreatedHostedLayer;
						} else {
							e.ActiveMap.InitialMapLayers[i] = null;
						}
					}
				}
				e.ActiveMap.InitShapeFilesInitializationCallback();
			}
		}

		/// <summary>
		/// Only removals from the active map are handled. Callbacks are detached, editing is
		/// stopped if this layer was being edited, and the shapefile is dropped from the dictionary
		/// before the base handler runs.
		/// </summary>
		protected override void MapManager_OnLayerRemoved(object sender, MapManagerMapLayerEventArgs e)
		{

			if (TargetMapManager.ActiveMap == e.TargetMap) {
				if (e.TargetMapLayerProxy is ShapefileLayerProxy) {
					ShapefileLayerProxy SHProxy = (ShapefileLayerProxy)e.TargetMapLayerProxy;
					SHProxy.ChangeRenderingCallback = null;
					SHProxy.ZoomCallback = null;
					if (this.CurrentUnitS != null && this.CurrentUnitS.MapLayer == SHProxy) {
						this.StopEditing();
					}
					String LayerId = SHProxy.Layer.ID;
					this.RemoveSHP(LayerId); // odstraneni shpctecky
				}
			}
			base.MapManager_OnLayerRemoved(sender, e);
		}

		/// <summary>
		/// Every shapefile layer added to a map gets this editor's context handlers.
		/// </summary>
		protected override void MapManager_OnLayerAdded(object sender, MapManagerMapLayerEventArgs e)
		{
			if (e.TargetMapLayerProxy is ShapefileLayerProxy) {
				e.TargetMapLayerProxy.MapLayerHandlerDef.CustomHandler = this._ShpLayerHandlerDef;
			}
		}

		/// <summary>
		/// While a unit is active, new geometry drawn on the map is added to the edited shapefile
		/// using its columns; graphics without geometry are ignored.
		/// </summary>
		protected override void MapDrawManager_OnGeometryAdded(object sender, MapDrawManagerGraphicEventArgs e)
		{
			if (this.CurrentUnit != null) {
				XShapeFile TargetSHP = CurrentUnitS.SHP;
                if (e.Graphic.Geometry != null) {
                    TargetSHP.XGraphics.AddGraphic(e.Graphic, TargetSHP.ColumnCollection);
                }
            }
		}

		/// <summary>
		/// While editing, graphics removed from the map are removed from the edited shapefile as
		/// well.
		/// </summary>
		protected override void MapManager_OnRemoveGraphic(object sender, MapManagerGraphicEventArgs e)
		{

			if (this.CurrentUnit != null) {
				XShapeFile TargetSHP = CurrentUnitS.SHP;
                if (e.Graphic.Geometry != null) {
                    TargetSHP.XGraphics.RemoveGraphic(e.Graphic);
                }
            }
		}

		/// <summary>
		/// The draw proxy follows the active map, so the current mode is applied again to the new
		/// map, or drawing is dropped when no map is active.
		/// </summary>
		protected override void MapManager_OnActiveMapChanged(object sender, MapManagerMapChangedEventArgs e)
		{
			base.MapManager_OnActiveMapChanged(sender, e);
			SetMapDrawProxy(e.ActiveMap != null ? e.ActiveMap.MapDrawProxy : null);
		}

        #endregion
        /// <summary>
        /// Makes AddEditorUnit produce ShpEditorUnit instances, which CurrentUnitS depends on.
        /// </summary>
        protected override EditorUnitBase CreateUnit(MapProxy Map, MapLayerProxy Layer, string EditedLayerName)
        {
            return new ShpEditorUnit(Map, Layer, EditedLayerName);
        }

		private ShpEditorUnit AddEditorUnit(MapProxy Map, MapLayerProxy Layer)
		{
			ShpEditorUnit Result = (ShpEditorUnit)AddEditorUnit(Map, Layer, Layer.LayerName);
			return Result;
		}
	}
}

/*
 * Connects the GIS kernel to the application's panel manager. The constructor gives the kernel a
 * ContentActivator. Initialize then creates the shared FloatingPanelAdapter and subscribes to
 * kernel events. It registers every control panel last. Most handlers either show a fixed-ID panel
 * through StaticMembers.PanelManager or forward the event arguments to the adapter.
 * StaticMembers.PanelManager must already be set when Initialize runs, because both the adapter
 * and CreatePanels read it. Close handlers on three panels deselect the active tool so that
 * closing a panel does not leave its tool selected on the map.
 */
using Solvelin.FloatPanel;
using Solvelin.WebGIS.App;
using Solvelin.WebGIS.Kernel;
using Solvelin.WebGIS.Kernel.GBuilder.UC;
using Solvelin.WebGIS.Kernel.Map;
using Solvelin.WebGIS.Kernel.MapDrawManagement;
using Solvelin.WebGIS.Kernel.MapManagement;
using Solvelin.WebGIS.Kernel.Measurement;
using Solvelin.WebGIS.Kernel.Query;
using Solvelin.WebGIS.Kernel.Query.UC;
using Solvelin.WebGIS.Kernel.ShpEditor;
using Solvelin.WebGIS.Kernel.UserInteraction;

using System;
using System.Windows;

namespace Solvelin.AppModules.GISModule
{
	/// <summary>
  /// Třída poskytuje inicializační metody pro GIS jádro.
  /// </summary>
  public class Initializer
  {
    #region Private properties

    /// <summary>
    /// Set once in the constructor and read by every handler below; the constructor dereferences
    /// it, so a null kernel throws there.
    /// </summary>
    private GISKernel GISKernel { get; set; }

    #endregion Private properties

    #region Constructor

    /// <summary>
    /// Konstruktor zajišťuje navázání konkrétní implementace <see cref="ContentActivator"/>
    /// </summary>
    /// <param name="GISKernel"></param>
    public Initializer(GISKernel GISKernel)
    {
      this.GISKernel = GISKernel;
      // ContentActivator opens its panels through StaticMembers.PanelManager, so the kernel's
      // panel requests reach the same manager the handlers use.
      this.GISKernel.ContentActivator = new ContentActivator();
    }

    #endregion Constructor

    #region Internal logic

    /// <summary>
    /// Metoda respektuje závislosti objektů v jádře a postavní objekty nad sebou. 
    /// </summary>
    internal void Initialize()
    {
      /// tato metoda nastavuje referenční systém a přednastavuje souřadný systém pro práci s WKT souřadnicemi... 
      /// Dřív to bylo v geoApi3, ale tam to byl jen preview. Nyní se používá v dalších libkách.
      GeoApiInitializer.Initialize();


      // The adapter must exist before any subscribed handler runs, because they reach it through
      // StaticMembers.PanelAdapter. Its constructor also hooks the panel manager's active-panel
      // and panel-action events when the manager is not null.
      StaticMembers.PanelAdapter = new FloatingPanelAdapter(StaticMembers.PanelManager, GISKernel);
      StaticMembers.PanelAdapter.PanelClosed += PanelAdapter_PanelClosed;

      this.GISKernel.QueryManager.OnQueryStart += new QueryManagerEventHandler(QueryManager_OnQueryStart);

      // pokud se spouští pod událostí selekce mapové služby ze stromové struktury v MapLayerManageru
      this.GISKernel.MapManager.OnSubLayerQueryPrepare += new EventHandler<MapManagerSubLayerEventArgs>(MapManager_OnSubLayerQueryPrepare);
      this.GISKernel.MapManager.OnRemoveMap += new EventHandler<MapManagerRemoveMapEventArgs>(MapManager_OnRemoveMap);
      // The adapter opens and focuses the new active map's panel, or creates it on first use; a
      // null active map is ignored there.
      this.GISKernel.MapManager.OnActiveMapChanged += (s, e) => StaticMembers.PanelAdapter.SetActiveMap(e);

      // reactions on ToolbarShpEditor. Nepotřebuji centralizvat univerzální obsluhův GIS jádru, protože editor je v tomto konkrétním programu. 
      // Pokud budu chtít swx striktně odtrhnout jádro od vlastních edtorů, bude se obsluha dělat jí vlastními UCčky.
      this.GISKernel.ShpEditorHandler.ShpEditor.OnShowAttributes += new EventHandler<ShpEditorSHPCollectionEventArgs>(ShpEditor_OnShowAttributes);
      this.GISKernel.ShpEditorHandler.ShpEditor.OnRemoveSHPs += new EventHandler<ShpEditorSHPCollectionEventArgs>(ShpEditor_OnRemoveSHPs);
      // The shape editor gets the kernel's own ColorPicker, so its colour choices raise the same
      // Activated event that shows the DFPxColorPicker panel.
      this.GISKernel.ShpEditorHandler.ShpEditor.ColorPicker = this.GISKernel.ColorPicker;

      // reactions on ToolbarSpatialCatalog
      this.GISKernel.SpatialCatalogManager.OnSTQueryStart += SpatialCatalogManager_OnSTQueryStart;
      // Together with PanelAdapter_PanelClosed this keeps the watcher and its panel in step:
      // activation shows the panel, and closing the panel deactivates the watcher.
      this.GISKernel.MapDrawManager.GeometryWatcher.ActivityChanged += GeometryWatcher_ActivityChanged;

      // pokud mě GIS kernel požádá o tisk hlášky, tak se o to postará sám
      this.GISKernel.UserInteractionManager.CustomMessageManager.MessageToShow += CustomMessageManager_MessageToShow;

      /// reakce na úkony v jádře. ideálně by to mleo být navázáno na dtaa template a jinačí modelování UČěk z jádra modelů...
      /// delegáty jsem byl schopäen bindovat na Commandy viditelých buttonů, ale ten postup není šilený a f ixní. 
      /// e jsem troufl používat v podobě přímého řízení aplikací. 
      this.GISKernel.ColorPicker.Activated += ColorPicker_Activated;
      this.GISKernel.ColorPicker.Deactivated += ColorPicker_Deactivated;

      this.GISKernel.GeoRefManager.GeoRefEditor.Activated += GeoRefEditor_Activated;

      // Runs after all subscriptions, and registers the panel IDs that the ShowPanel calls in the
      // handlers look up.
      this.CreatePanels();

    }

    private void ColorPicker_Activated(object sender, EventArgs e)
    {
      StaticMembers.PanelManager.ShowPanel("DFPxColorPicker");
    }

    private void ColorPicker_Deactivated(object sender, EventArgs e)
    {
    }

    private void GeoRefEditor_Activated(object sender, EventArgs e)
    {
      StaticMembers.PanelManager.ShowPanel("DFPxGeoRefEditor");
    }

    /// <summary>
    /// Closing the DFPxGeometryWatcher panel turns the watcher off, so a hidden panel does not
    /// leave measuring active. Equals compares the ID ordinally and case-sensitively.
    /// </summary>
    private void PanelAdapter_PanelClosed(object sender, FloatingPanelAdapterPanelClosedEventArgs e)
    {
      if (e.Panel.PanelID.Equals("DFPxGeometryWatcher"))
	    {
        GISKernel.MapDrawManager.GeometryWatcher.IsActive = false;
      }
    }

    private void CustomMessageManager_MessageToShow(object sender, CustomMessageEventArgs e)
    {
      string _id = "DFPxUserInfo";
      // The adapter's PanelManager is the same instance as StaticMembers.PanelManager, since the
      // adapter was built from it.
      FloatingPanel _panel = StaticMembers.PanelAdapter.PanelManager.FindPanel(_id);

      // One DFPxUserInfo panel is reused: the first message adds it, and each later message
      // replaces its content and reopens it if closed.
      if (_panel == null)
      {
        StaticMembers.PanelAdapter.PanelManager.AddPanel(e.Content, _id, "Info...", false, true);
      }
      else
      {
        _panel.PanelContent = e.Content;
        _panel.PanelIsClosed = false;
      }
      
    }

    private void MapManager_OnRemoveMap(object sender, MapManagerRemoveMapEventArgs e)
    {
      StaticMembers.PanelAdapter.RemoveMap(e);
    }

    private void MapManager_OnSubLayerQueryPrepare(object sender, MapManagerEventArgs e)
    {
      StaticMembers.PanelManager.ShowPanel("DFPxAttributeQueryBuilder");
    }

    private void QueryManager_OnQueryStart(QueryManager sender, QueryManagerEventArgs e)
    {
      // The output panel appears on query start only while the kernel's ShowQueryOutputViewOnStart
      // flag is set.
      if (this.GISKernel.QueryManager.ShowQueryOutputViewOnStart)
      {
        StaticMembers.PanelManager.ShowPanel("DFPxQueryOutput");
      }

    }

    private void ShpEditor_OnShowAttributes(object sender, ShpEditorSHPCollectionEventArgs e)
    {
      StaticMembers.PanelAdapter.Shp_ShowAttributes(e);
    }

    private void ShpEditor_OnRemoveSHPs(object sender, ShpEditorSHPCollectionEventArgs e)
    {
      StaticMembers.PanelAdapter.Shp_RemoveSHPs(e);
    }

    private void SpatialCatalogManager_OnSTQueryStart(object sender, EventArgs e)
    {
      StaticMembers.PanelManager.ShowPanel("DFPxSpatialCatalog");
    }

    private void GeometryWatcher_ActivityChanged(object sender, GeometryWatcherActivityChangedEventArgs e)
    {
      string _panelID = "DFPxGeometryWatcher";
      if (e.IsActive)
      {
        StaticMembers.PanelManager.ShowPanel(_panelID);
      }
      else
      {
        // The panel is only marked closed, not unregistered, so a later ShowPanel with the same ID
        // can reopen it; a missing panel is skipped.
        FloatingPanel _pan = StaticMembers.PanelManager.FindPanel(_panelID);
        if (_pan != null)
        {
          _pan.PanelIsClosed = true;
        }
      }
    }

    private void ProjectReader_OnProjectLoaded(object sender, EventArgs e)
    {
    }

    #endregion Internal logic

    #region Help fns

    /// <summary>
    /// Acts only on a MapDefinition and passes its Map to the kernel; any other object, including
    /// null, is ignored.
    /// </summary>
    public void SetActiveMap(object Map)
    {
      if (Map is MapDefinition)
      {
        this.GISKernel.MapManager.SetActiveMap((Map as MapDefinition).Map);
      }
    }

    #endregion Help fns

    #region Window injectionization

    /// <summary>
    /// Metoda provádí nastavení panelů všech ovládacích prvků v PanelManageru
    /// </summary>
    private void CreatePanels()
    {

      // With no panel manager nothing is registered, and the ShowPanel calls in the handlers have
      // no panels to find.
      if (StaticMembers.PanelManager != null)
      {
        #region GIS kernel
        StaticMembers.PanelManager.AddPanel(this.GISKernel.MapManagerUC, "DFPxMaps", "Tematické úlohy", true, true);
        StaticMembers.PanelManager.AddPanel(this.GISKernel.MapResourceManagerUC, "DFPxResources", "Zdroje", true, true);
        StaticMembers.PanelManager.AddPanel(this.GISKernel.MapResourcePickerUC, "DFPxResourcesPicker", "Přidání mapových služeb", true, true);
        StaticMembers.PanelManager.AddPanel(this.GISKernel.MapLegendManagerUC, "DFPxMapLegend", "Legenda k mapě", true, true);
        StaticMembers.PanelManager.AddPanel(this.GISKernel.AttributeQueryBuilderUC, "DFPxAttributeQueryBuilder", "Tvorba dotazů", true, true);
        StaticMembers.PanelManager.AddPanel(this.GISKernel.ShpEditorUC, "DFPxShpEditor", "Editor SHP", true, true);
        StaticMembers.PanelManager.AddPanel(this.GISKernel.SpatialCatalogUC, "DFPxSpatialCatalog", "Vyhledávání", true, true);
        StaticMembers.PanelManager.AddPanel(this.GISKernel.GeometryWatcherUC, "DFPxGeometryWatcher","Měření zákresů",true,true);
        StaticMembers.PanelManager.AddPanel(this.GISKernel.MeasureSettingsUC, "DFPxMeasureSettings", "Jednotky měření", true, true);
        StaticMembers.PanelManager.AddPanel(this.GISKernel.EditToolbarSettingsUC, "DFPxEditToolbarSettings", "Nastavení úloh s geometrií", true, true);

        StaticMembers.PanelManager.AddPanel(this.GISKernel.ColorPickerUC, "DFPxColorPicker", "Barvy", true, true);
        StaticMembers.PanelManager.AddPanel(this.GISKernel.GeoRefEditorUC, "DFPxGeoRefEditor", "Georeferencování", true, true);

        // AddPanel returns the new panel, so its height can be fixed right away, here to 200.
        FloatingPanel _panel = StaticMembers.PanelManager.AddPanel(this.GISKernel.MapLayerManagerUC, "DFPxMapLayerManager", "Vyhledávání v mapových úlohách", true, true);
        _panel.Height = 200;

        #endregion GIS kernel

        #region GIS app
        // The three application panels below each get a close handler that deselects the tool
        // belonging to that panel.
        FloatingPanel _queryOutPan = StaticMembers.PanelManager.AddPanel(this.GISKernel.QueryPresenterUC, "DFPxQueryOutput", "Výstupy dotazů", true, true);
        _queryOutPan.OnPanelClose += QueryPresenterPanel_OnPanelClose;

        FloatingPanel _msrPan = StaticMembers.PanelManager.AddPanel(this.GISKernel.MeasureManagerUC, "DFPxMeasurement", "Měření", true, true);
        _msrPan.OnPanelClose += new FloatingPanelEventHandler(MeasurePanel_OnPanelClose);

        FloatingPanel _gbuilderPan = StaticMembers.PanelManager.AddPanel(this.GISKernel.GBuilderManagerUC, "DFPxGBuilder", "Souřadnice", true, true);
        _gbuilderPan.OnPanelClose += GBuilderPanel_OnPanelClose;
        #endregion GIS app
      } 
    }

    /// <summary>
    /// Deselects only when the global current tool is the query toolbar's current tool. If both are
    /// null, the equality holds, and the inner check prevents dereferencing null.
    /// </summary>
    private void QueryPresenterPanel_OnPanelClose(FloatingPanel sender, EventArgs e)
    {
      if (this.GISKernel.ToolbarManager.CurrentTool == this.GISKernel.MapQueryToolbar.Toolbar.CurrentTool)
      {
        if (this.GISKernel.MapQueryToolbar.Toolbar.CurrentTool != null)
        {
          this.GISKernel.MapQueryToolbar.Toolbar.CurrentTool.IsSelected = false;
        }
      }
    }

    /// <summary>
    /// Expects the panel content to be a MeasureUC, since another type makes the cast throw. The
    /// global current tool is deselected if any of the panel's toolbars has it as its current tool.
    /// </summary>
    private void MeasurePanel_OnPanelClose(FloatingPanel sender, EventArgs e)
    {
      if (this.GISKernel.ToolbarManager.CurrentTool != null)
      {
        var measureUC = (MeasureUC)sender.PanelContent;
        foreach (Solvelin.Toolbar.Toolbar toolbar in measureUC.ToolbarManager.ToolbarCollection)
        {
          if (toolbar.CurrentTool == this.GISKernel.ToolbarManager.CurrentTool)
          {
            this.GISKernel.ToolbarManager.CurrentTool.IsSelected = false;
          }
        }
      }
    }

    private void GBuilderPanel_OnPanelClose(FloatingPanel sender, EventArgs e)
    {
      if (this.GISKernel.ToolbarManager.CurrentTool != null)
      {
        // Same rule as for the measure panel, but the content must be a GBuilderUC and its
        // toolbars are searched.
        var gBuilderUC = (GBuilderUC)sender.PanelContent;
        foreach (Solvelin.Toolbar.Toolbar toolbar in gBuilderUC.ToolbarManager.ToolbarCollection)
        {
          if (toolbar.CurrentTool == this.GISKernel.ToolbarManager.CurrentTool)
          {
            this.GISKernel.ToolbarManager.CurrentTool.IsSelected = false;
          }
        }
      }
    }

    #endregion Window injectionization
  }
}

using Solvelin.AppModules.Interfaces;
using Solvelin.FloatPanel;
using Solvelin.WebGIS.App;
using Solvelin.WebGIS.Kernel.Map;
using Solvelin.WebGIS.Kernel.MapManagement;
using Solvelin.WebGIS.Kernel.ShpEditor;
using Solvelin.WebGIS.Kernel;
using Solvelin.WebGIS.Kernel.Interfaces;

using System;

namespace Solvelin.AppModules.GISModule
{
  /// <summary>
  /// Adapter mezi jádrem gis a aplikací, která ho používá. 
  /// Hlídá vyvolávání některých událostí v jádře a jejich přenos do aplikaců na úrovni panelů.
  /// </summary>
  public class FloatingPanelAdapter: IMapFloatingPanelAdapter
  {
    public event EventHandler<FloatingPanelAdapterPanelClosedEventArgs> PanelClosed;
  #region Public properties

    /// <summary>
    /// Metoda dostane odkaz na PanelManager aplikace.
    /// </summary>
    public IAppFloatingPanelManager PanelManager { get; private set; }
    
    /// <summary>
    /// Metoda dostane odkaz na instanci GIS jádra.
    /// </summary>
    public GISKernel Kernel { get; private set; }

    #endregion Public properties

    #region Constructor

    /// <summary>
    /// Metoda dostane odkaz na PanelManager aplikace a na instanci GIS jádra.
    /// </summary>
    /// <param name="PanelManager"></param>
    /// <param name="Kernel"></param>
    public FloatingPanelAdapter(IAppFloatingPanelManager PanelManager, GISKernel Kernel)
    {
      this.Kernel = Kernel;
      this.PanelManager = PanelManager;

      if (this.PanelManager != null)
      {
        this.SetPanelManager();
      }
    }

    #endregion Constructor

    #region Private members

    /// <summary>
    /// Nastavuji metody reagující na události u referencí panel manageru. 
    /// </summary>
    private void SetPanelManager()
    {
      this.PanelManager.PanelManagerBase.OnActivePanelChanged -= new EventHandler<FPMActivePanelChageEventArgs>(PanelManager_OnActivePanelChanged);
      this.PanelManager.PanelManagerBase.OnPanelAction -= new EventHandler<FPMPanelActionEventArgs>(PanelManager_OnPanelAction);

      this.PanelManager.PanelManagerBase.OnActivePanelChanged += new EventHandler<FPMActivePanelChageEventArgs>(PanelManager_OnActivePanelChanged);
      this.PanelManager.PanelManagerBase.OnPanelAction += new EventHandler<FPMPanelActionEventArgs>(PanelManager_OnPanelAction);

    }

    /// <summary>
    /// Metoda otevře panel mapy podle jejího ID, pokud tato mapa není aktivní v GIS jádře. Panel se otevře bez fokusu.
    /// </summary>
    /// <param name="MapID"></param>
    internal void TryOpenMap(string MapID)
    {
      MapDefinition _mapDef = this.Kernel.MapManager.FindMapDefinition(MapID);

      if (_mapDef != null && this.Kernel.MapManager.ActiveMap != _mapDef.Map)
      {
        this.OpenMap(_mapDef.MapID, _mapDef.Map, _mapDef.MapComponent, false);
      }
    }

    /// <summary>
    /// Metoda otevře panel mapy podle jejího ID a nastaví na něj fokus.
    /// </summary>
    /// <param name="MapID"></param>
    public void OpenMap(string MapID)
    {
      MapDefinition _mapDef = this.Kernel.MapManager.FindMapDefinition(MapID);

      if (_mapDef != null)
      {
        this.OpenMap(_mapDef.MapID, _mapDef.Map, _mapDef.MapComponent, true);
      }
    }

    /// <summary>
    /// Metoda otevře panel mapy v PanelManageru aplikace. Poslední argument metody udává zda bude způsobem, že bude tato mapa zároveň aktivní v GIS jádře.
    /// </summary>
    /// <param name="MapID"></param>
    /// <param name="Map"></param>
    /// <param name="MapComponent"></param>
    /// <param name="Focus"></param>
    private void OpenMap(string MapID, MapProxy Map, Solvelin.WebGIS.Kernel.Map.UC.MapComponent MapComponent, bool Focus)
    {
      FloatingPanel _panel = this.PanelManager.FindPanel(MapID);

      if (_panel == null)
      {

        _panel = this.PanelManager.TryOpenPanel(MapComponent, MapID, null, false, false, Focus);
        _panel.PanelTitle.SetBinding(System.Windows.Controls.TextBlock.TextProperty, new System.Windows.Data.Binding("MapName") { Source = Map });
      }
      else
      {
        _panel.PanelIsClosed = false;
        if (Focus)
        {
          _panel.PanelFocus();
        }
      }
    }

    /// <summary>
    /// Metoda reaguje na událost, kdy se odebírá mapa 
    /// </summary>
    /// <param name="pE"></param>
    internal void RemoveMap(MapManagerRemoveMapEventArgs pE)
    {
      string _mapID = pE.MapID;
      FloatingPanel _panel = this.PanelManager.FindPanel(_mapID);

      if (_panel != null)
      {
        this.PanelManager.UnRegisterPanel(_panel, true);
      }


    }

    /// <summary>
    /// Metoda reaguje na událost, kdy se nastavuje aktivní mapa v jádře.
    /// </summary>
    /// <param name="pE"></param>
    internal void SetActiveMap(MapManagerMapChangedEventArgs pE)
    {
      if (pE.ActiveMap != null)
      {
        this.OpenMap(pE.ActiveMapID, pE.ActiveMap, (Solvelin.WebGIS.Kernel.Map.UC.MapComponent)pE.ActiveMapComponent, true);
      }

    }

    /// <summary>
    /// Metoda reaguje na požadavek na registraci ShapeFile. 
    /// </summary>
    /// <param name="e"></param>
    internal void Shp_ShowAttributes(ShpEditorSHPCollectionEventArgs e)
    {
      string _ID;
      FloatingPanel _panel = null, _sender = null;
      foreach (var _shp in e.SHPCollection)
      {
        _ID = _shp.ID;
        _sender = this.PanelManager.FindPanel(_ID);

        if (_sender == null)
        {
          _sender = this.PanelManager.TryOpenPanel(_shp.AttributePresenter, _ID, string.Format("{0} - tabulka", string.IsNullOrWhiteSpace(_shp.Name) ? _shp.FileName : _shp.Name), false, false, false);
        }
        else
        {
          _sender.PanelIsClosed = false;
        }

        _panel = _sender;

      }

      if (_panel != null)
      {
        _panel.PanelFocus();
      }

    }

    /// <summary>
    ///  Metoda reaguje na požadavek na odregistraci ShapeFile. 
    /// </summary>
    /// <param name="e"></param>
    internal void Shp_RemoveSHPs(ShpEditorSHPCollectionEventArgs e)
    {
      string _ID;
      FloatingPanel _sender;
      foreach (var _shp in e.SHPCollection)
      {
        _ID = _shp.ID;
        _sender = this.PanelManager.FindPanel(_ID);

        if (_sender != null)
        {
          this.PanelManager.UnRegisterPanel(_sender, true);
        }
      }

    }

    /// <summary>
    /// Metoda reaguje na událost z PanelManageru, když se mění aktivní panel. 
    /// </summary>
    internal void PanelManager_OnActivePanelChanged(object sender, FPMActivePanelChageEventArgs e)
    {
      FloatingPanel _panel = e.ActivePanel;
      if (this.PanelManager.CheckPanelPresence(_panel))
      {
        if (_panel != null)
        {
          if (_panel.PanelContent != null)
          {
            object _mapObj = _panel.PanelContent.DataContext;

            if (_mapObj != null && _mapObj is MapProxy)
            {

              if (this.Kernel.MapManager.ActiveMap != (_mapObj as MapProxy))
              {
                this.Kernel.SetActiveMap(_mapObj as MapProxy);
              }


            }
          }
        }
      }
    }

    /// <summary>
    /// Metoda reaguje na Akci v nějakém panelu panelManageru
    /// </summary>
    internal void PanelManager_OnPanelAction(object sender, FPMPanelActionEventArgs e)
    {

      FloatingPanel _panel = e.FloatingPanel;
      FloatingPanelEventEnum _ev = e.Action;


      if (_ev == FloatingPanelEventEnum.Close)
      {
        if (this.PanelManager.CheckPanelPresence(_panel))
        {
          if ((_panel.PanelContent.DataContext as Solvelin.WebGIS.Kernel.Map.MapProxy) != null)
          {
            this.Kernel.SetActiveMap(null);
          }
        }
      } 
      
      if (e.Action == FloatingPanelEventEnum.Close)
      {
        this.PanelClosed?.Invoke(this, new FloatingPanelAdapterPanelClosedEventArgs(e.FloatingPanel));
      }
      
      if (e.Action == FloatingPanelEventEnum.Remove)
      {
        this.PanelManager.RemovePanel(e.FloatingPanel);
      } 


    }

    #endregion Private members
  }

  public class FloatingPanelAdapterPanelClosedEventArgs: EventArgs
  {
    public FloatingPanel Panel { get; set; }
    public FloatingPanelAdapterPanelClosedEventArgs(FloatingPanel Panel)
    {
      this.Panel = Panel;
    }
  }

}

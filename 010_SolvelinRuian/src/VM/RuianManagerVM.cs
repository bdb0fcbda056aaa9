/*
 * Coordinates the cadastral-area and parcel searches: it owns the data source, creates both child
 * view models and gets the search results back through callbacks. Each search sets IsBusy and
 * hands that child's native parameters to the data source. Each callback clears IsBusy, stores the
 * data in the child, refreshes its paging properties and notifies listeners. A new area result
 * also resets the parcel search to that result's first area.
 */
using System.Linq;
using Solvelin.Ruian.Model;
using Solvelin.Ruian.Support;
using Solvelin.WPFTools;
using Solvelin.WPFTools.Commands;

using Solvelin.Ruian.Query;

namespace Solvelin.Ruian.VM
{
  public class RuianManagerVM : ViewModelBase
  {
    #region Properties

    private bool _IsBusy = false; //TRUE, pokud se nahrávají data
    public bool IsBusy
    {
      get
      {
        return this._IsBusy;
      }
      set
      {
        this._IsBusy = value;
        this.NotifyPropertyChanged("IsBusy");
      }
    }
    
    private RuianKatastrManagerVM _KatastrManager;
    public RuianKatastrManagerVM KatastrManager
    {
      get
      {
        return this._KatastrManager;
      }
      set
      {
        this._KatastrManager = value;
        this.NotifyPropertyChanged("KatastrManager");
      }
    }

    private RuianParcelaManagerVM _ParcelaManager;
    public RuianParcelaManagerVM ParcelaManager
    {
      get
      {
        return this._ParcelaManager;
      }
      set
      {
        this._ParcelaManager = value;
        this.NotifyPropertyChanged("ParcelaManager");
      }
    }

    #endregion

    /// <summary>
    /// The data source is built first because both children issue searches through this object, and
    /// the children are then published through StaticMembers.
    /// </summary>
    public RuianManagerVM()
    {
      this._RuianManager = new RuianDataManager(this.FindKatastrCallback, this.FindParcelaCallback);
      this.KatastrManager = new RuianKatastrManagerVM(this);
      StaticMembers.KatastrManager = this.KatastrManager;
      this.ParcelaManager = new RuianParcelaManagerVM(this);
      StaticMembers.ParcelaManager = this.ParcelaManager;
    }

    #region LX Querying features

    private RuianDataManager _RuianManager = null;

    /// <summary>
    /// Vyhledá katastry
    /// </summary>
    public void FindKatastr()
    {
      // IsBusy stays true until the matching callback clears it.
      this.IsBusy = true;
      _RuianManager.FindKatastr(this.KatastrManager.LxKatastrQueryParams);
    }

    /// <summary>
    /// Callback pro návratová data s katastry (FindKatastr)
    /// </summary>
    private void FindKatastrCallback(KatastrData cData)
    {
      // Data is stored before the parcel area is chosen and the paging properties are refreshed,
      // because both read LxKatastr, and listeners are told last so they see the final state.
      this.IsBusy = false;
      this.KatastrManager.LxKatastr = cData;
      // A null result skips choosing an area, and the paging properties then report no results.
      if (this.KatastrManager.LxKatastr != null)
        this.RefreshCxKatastr(this.KatastrManager.LxKatastr.Katastry.FirstOrDefault());

      this.KatastrManager.RefreshUIProps();
      this.KatastrManager.NotifyQueryCompleted();
    }

    /// <summary>
    /// Vyhledá parcely
    /// </summary>
    public void FindParcela()
    {
      this.IsBusy = true;
      _RuianManager.FindParcela(this.ParcelaManager.LxParcelaQueryParams);
    }

    /// <summary>
    /// Callback pro návratová data s parcelami (FindParcela)
    /// </summary>
    private void FindParcelaCallback(ParcelaData cData)
    {
      // Same order as the area callback, but it chooses no area.
      this.IsBusy = false;
      this.ParcelaManager.LxParcela = cData;
      this.ParcelaManager.RefreshUIProps();
      this.ParcelaManager.NotifyQueryCompleted();
    }
    #endregion

    #region Specific Methods

    internal void RefreshCxKatastr(Katastr cKatastr)
    {
      // Old parcel results are cleared so they do not stay on screen for the area that replaces
      // them.
      this.ParcelaManager.LxParcela = null;
      // With no area given, the first area of the current results is used, for example after an
      // empty selection. Without results, the area becomes null.
      if (cKatastr == null && this.KatastrManager.LxKatastr != null)
        this.ParcelaManager.ParcelaQueryParams.CxKatastr = this.KatastrManager.LxKatastr.Katastry.FirstOrDefault();
      else
        this.ParcelaManager.ParcelaQueryParams.CxKatastr = cKatastr;
    }
    #endregion

  }
}

/*
 * The parcel twin of RuianKatastrManagerVM: keeps the parcel search criteria for the chosen
 * cadastral area, runs the search through the owning manager and presents the parcels one page at
 * a time.
 */
using System;
using System.Collections;
using System.Windows.Input;
using Solvelin.Ruian.Model;
using Solvelin.Ruian.Query;
using Solvelin.Sl.ComponentModel;
using Solvelin.WPFTools;
using Solvelin.WPFTools.Commands;

namespace Solvelin.Ruian.VM
{
  /// <summary>
  /// Enumerates the current page of parcels and reads all paging state from LxParcela.PageInfo.
  /// While no result is held, the counts fall back to 0 and the index to -1.
  /// </summary>
  public class RuianParcelaManagerVM : ViewModelBase, IEnumerable, IPagedCollectionView
  {
    private RuianManagerVM _Context;
    private bool _IsPageChanging = false;

    public RuianParcelaManagerVM(RuianManagerVM cContext)
    {
      // The owning manager runs every search, both a new one and a page move, through FindParcela.
      this._Context = cContext;
      this.FindParcelaCommand = new GeneralCommand(new Action<object>(this.FindParcela), new Func<object, bool>(this.FindParcelaCanExecute));
      this.ParcelaKeyEventCommand = new RelayCommand<KeyEventArgs>(new Action<KeyEventArgs>(this.ParcelaKeyEvent), new Func<KeyEventArgs, bool>(this.ParcelaKeyEventCanExecute));
    }

    public event EventHandler<EventArgs> PageChanged;
    public event EventHandler<PageChangingEventArgs> PageChanging;
    public event EventHandler<ParcelaQueryEventArgs> QueryCompleted;
    public event EventHandler<ParcelaEventArgs> ZoomTo;

    #region IPagedCollectionView

    public bool CanChangePage
    {
      // Paging is offered only when a result has more than one page; LastPage 1 gives false.
      get { return this.LxParcela != null && this.LxParcela.PageInfo.LastPage > 1; }
    }

    public bool IsPageChanging
    {
      get { return this._IsPageChanging; }
      set
      {
        this._IsPageChanging = value;
        this.NotifyPropertyChanged("IsPageChanging");
      }
    }

    public int ItemCount
    {
      // Both counts return TotalItems, not the number of parcels on the current page.
      get { return this.LxParcela != null ? this.LxParcela.PageInfo.TotalItems : 0; }
    }

    public int TotalItemCount
    {
      get { return this.LxParcela != null ? this.LxParcela.PageInfo.TotalItems : 0; }
    }

    public int PageIndex
    {
      // PageInfo counts pages from 1 and the interface from 0: CurrPage 3 gives index 2.
      get { return this.LxParcela != null ? this.LxParcela.PageInfo.CurrPage - 1 : -1; }
    }

    public int PageSize
    {
      get { return this.LxParcela != null ? this.LxParcela.PageInfo.ItemsPerPage : 0; }
      // The value is ignored; the page size comes from each result.
      set { return; }
    }

    #endregion

    private ParcelaQueryParamsVM _ParcelaQueryParams = new ParcelaQueryParamsVM();
    public ParcelaQueryParamsVM ParcelaQueryParams
    {
      get { return this._ParcelaQueryParams; }
      set
      {
        this._ParcelaQueryParams = value;
        this.NotifyPropertyChanged("ParcelaQueryParams");
      }
    }

    /// <summary>
    /// Holds the criteria taken when the search started. Page moves change only its Stranka, so
    /// edits to ParcelaQueryParams don't reach paging until the next search.
    /// </summary>
    public ParcelaQueryParams LxParcelaQueryParams
    {
      get;
      private set;
    }

    private ParcelaData _LxParcela;
    public ParcelaData LxParcela
    {
      get { return this._LxParcela; }
      set
      {
        this._LxParcela = value;
        this.NotifyPropertyChanged("LxParcela");
      }
    }

    #region Commands

    public ICommand FindParcelaCommand { get; set; }
    private void FindParcela(object Param)
    {
      this.Query();
    }
    private bool FindParcelaCanExecute(object Param)
    {
      return true;
    }

    public RelayCommand<KeyEventArgs> ParcelaKeyEventCommand { get; set; }
    private void ParcelaKeyEvent(KeyEventArgs Param)
    {
      if (Param.Key == Key.Return)
        this.Query();
    }
    private bool ParcelaKeyEventCanExecute(object Param)
    {
      return true;
    }

    #endregion

    /// <summary>
    /// A parcel is searched within a cadastral area: with none chosen nothing is asked.
    /// </summary>
    private void Query()
    {
      if (this.ParcelaQueryParams.CxKatastr == null)
        return;
      // Cleared first so enumeration and the paging moves see no result until a new one is set.
      this.LxParcela = null;
      this.LxParcelaQueryParams = this.ParcelaQueryParams.ToNativeParams();
      this._Context.FindParcela();
    }

    internal void NotifyQueryCompleted()
    {
      // Raised with whatever LxParcela holds, null included.
      if (this.QueryCompleted != null)
        this.QueryCompleted(this, new ParcelaQueryEventArgs() { Data = this.LxParcela });
    }

    internal void NotifyZoomTo(Object cParam)
    {
      if (this.ZoomTo != null)
        this.ZoomTo(this, new ParcelaEventArgs() { Parcela = (Parcela)cParam });
    }

    #region IPagedCollectionView Members

    private bool MoveTo(int cStranka)
    {
      // Stranka is the 1-based page number. The move reports success once the search has been
      // asked for.
      this.LxParcelaQueryParams.Stranka = cStranka;
      this._Context.FindParcela();
      return true;
    }

    public bool MoveToFirstPage()
    {
      return this.LxParcela != null && MoveTo(1);
    }

    public bool MoveToLastPage()
    {
      // This also asks again when the current page is already the last.
      return this.LxParcela != null && MoveTo(this.LxParcela.PageInfo.LastPage);
    }

    public bool MoveToNextPage()
    {
      return this.LxParcela != null && this.LxParcela.PageInfo.LastPage > this.LxParcela.PageInfo.CurrPage && MoveTo(this.LxParcela.PageInfo.CurrPage + 1);
    }

    public bool MoveToPage(int pageIndex)
    {
      // pageIndex is 0-based: with LastPage 4, index 3 asks for Stranka 4 and index 4 is refused.
      return this.LxParcela != null && this.LxParcela.PageInfo.LastPage > pageIndex && MoveTo(pageIndex + 1);
    }

    public bool MoveToPreviousPage()
    {
      // On page 1 the move is refused and nothing is asked.
      return this.LxParcela != null && this.LxParcela.PageInfo.CurrPage > 1 && MoveTo(this.LxParcela.PageInfo.CurrPage - 1);
    }

    #endregion

    IEnumerator IEnumerable.GetEnumerator()
    {
      // With no result, a bound list gets an empty sequence.
      if (this.LxParcela == null)
        return System.Linq.Enumerable.Empty<Parcela>().GetEnumerator();
      return this.LxParcela.Parcely.GetEnumerator();
    }

    public void RefreshUIProps()
    {
      // The paging properties are computed from LxParcela and raise no notices of their own, so
      // this must run after a new result for bindings to update.
      this.NotifyPropertyChanged("TotalItemCount");
      this.NotifyPropertyChanged("ItemCount");
      this.NotifyPropertyChanged("PageSize");
      this.NotifyPropertyChanged("PageIndex");
      this.NotifyPropertyChanged("CanChangePage");
    }
  }
}

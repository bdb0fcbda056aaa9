/*
 * Keeps the search criteria for cadastral areas, runs the search through the owning manager and
 * presents the results one page at a time to a paged grid. Query turns the editable criteria into
 * a native parameter object and asks the context to search. When the context's callback stores the
 * result in LxKatastr, the paging properties read its PageInfo and RefreshUIProps tells the view
 * to read them again. The Move methods change only the page number on that parameter object and
 * search again. Picking an area sends it to the context, which prepares the parcel search for it.
 */
using System;
using System.Collections;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using Solvelin.Ruian.Model;
using Solvelin.Ruian.Query;
using Solvelin.Sl.ComponentModel;
using Solvelin.WPFTools;
using Solvelin.WPFTools.Commands;
using Solvelin.WPFTools.Controls;

namespace Solvelin.Ruian.VM
{
  /// <summary>
  /// Works as the item source of a paged grid: enumerating yields the areas of the current page,
  /// and the paging members read the PageInfo of the last result.
  /// </summary>
  public class RuianKatastrManagerVM : ViewModelBase, IEnumerable, IPagedCollectionView
  {
    /// <summary>
    /// Every search goes through the context, so it must be the manager that owns the data source
    /// and whose callback fills LxKatastr.
    /// </summary>
    public RuianKatastrManagerVM(RuianManagerVM cContext)
    {
      this._Context = cContext;
      this.FindKatastrCommand = new GeneralCommand(new Action<object>(this.FindKatastr), new Func<object, bool>(this.FindKatastrCanExecute));
      this.KatastrSelectionChangedCommand = new RelayCommand<SelectionChangedExtendedEventArgs>(new Action<SelectionChangedExtendedEventArgs>(this.KatastrSelectionChanged), new Func<SelectionChangedExtendedEventArgs, bool>(this.KatastrSelectionChangedCanExecute));
      this.KatastrKeyEventCommand = new RelayCommand<KeyEventArgs>(new Action<KeyEventArgs>(this.KatastrKeyEvent), new Func<KeyEventArgs, bool>(this.KatastrKeyEventCanExecute));
    }

    private EventHandler<EventArgs> PageChangedEvent;
    public event EventHandler<EventArgs> PageChanged
    {
      add
      {
        // Adds the handler without a lock: the combined delegate is written only if the field
        // still holds the value read, otherwise the loop retries with the newer value, so
        // concurrent adds and removes are not lost.
        EventHandler<EventArgs> preValue;
        EventHandler<EventArgs> currValue = this.PageChangedEvent;
        do
        {
          preValue = currValue;
          EventHandler<EventArgs> afterValue = (EventHandler<EventArgs>)Delegate.Combine(preValue, value);
          currValue = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.PageChangedEvent, afterValue, preValue);
        }
        while (currValue != preValue);
      }
      remove
      {
        // Removal uses the same retry loop, and removing a handler that was never added leaves the
        // list unchanged.
        EventHandler<EventArgs> preValue;
        EventHandler<EventArgs> currValue = this.PageChangedEvent;
        do
        {
          preValue = currValue;
          EventHandler<EventArgs> afterValue = (EventHandler<EventArgs>)Delegate.Remove(preValue, value);
          currValue = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this.PageChangedEvent, afterValue, preValue);
        }
        while (currValue != preValue);
      }
    }

    /// <summary>
    /// Same compare-and-swap accessors as PageChanged.
    /// </summary>
    private EventHandler<PageChangingEventArgs> PageChangingEvent;
    public event EventHandler<PageChangingEventArgs> PageChanging
    {
      add
      {
        EventHandler<PageChangingEventArgs> preValue;
        EventHandler<PageChangingEventArgs> currValue = this.PageChangingEvent;
        do
        {
          preValue = currValue;
          EventHandler<PageChangingEventArgs> afterValue = (EventHandler<PageChangingEventArgs>)Delegate.Combine(preValue, value);
          currValue = Interlocked.CompareExchange<EventHandler<PageChangingEventArgs>>(ref this.PageChangingEvent, afterValue, preValue);
        }
        while (currValue != preValue);
      }
      remove
      {
        EventHandler<PageChangingEventArgs> preValue;
        EventHandler<PageChangingEventArgs> currValue = this.PageChangingEvent;
        do
        {
          preValue = currValue;
          EventHandler<PageChangingEventArgs> afterValue = (EventHandler<PageChangingEventArgs>)Delegate.Remove(preValue, value);
          currValue = Interlocked.CompareExchange<EventHandler<PageChangingEventArgs>>(ref this.PageChangingEvent, afterValue, preValue);
        }
        while (currValue != preValue);
      }
    }
  
    /// <summary>
    /// Listeners get the new result in the event data after the context has stored it and refreshed
    /// the paging properties.
    /// </summary>
    private EventHandler<KatastrQueryEventArgs> QueryCompletedEvent;
    public event EventHandler<KatastrQueryEventArgs> QueryCompleted
    {
      add
      {
        EventHandler<KatastrQueryEventArgs> preValue;
        EventHandler<KatastrQueryEventArgs> currValue = this.QueryCompletedEvent;
        do
        {
          preValue = currValue;
          EventHandler<KatastrQueryEventArgs> afterValue = (EventHandler<KatastrQueryEventArgs>)Delegate.Combine(preValue, value);
          currValue = Interlocked.CompareExchange<EventHandler<KatastrQueryEventArgs>>(ref this.QueryCompletedEvent, afterValue, preValue);
        }
        while (currValue != preValue);
      }
      remove
      {
        EventHandler<KatastrQueryEventArgs> preValue;
        EventHandler<KatastrQueryEventArgs> currValue = this.QueryCompletedEvent;
        do
        {
          preValue = currValue;
          EventHandler<KatastrQueryEventArgs> afterValue = (EventHandler<KatastrQueryEventArgs>)Delegate.Remove(preValue, value);
          currValue = Interlocked.CompareExchange<EventHandler<KatastrQueryEventArgs>>(ref this.QueryCompletedEvent, afterValue, preValue);
        }
        while (currValue != preValue);
      }
    }

    /// <summary>
    /// Same compare-and-swap accessors as PageChanged.
    /// </summary>
    private EventHandler<KatastrEventArgs> ZoomToEvent;
    public event EventHandler<KatastrEventArgs> ZoomTo
    {
      add
      {
        EventHandler<KatastrEventArgs> preValue;
        EventHandler<KatastrEventArgs> currValue = this.ZoomToEvent;
        do
        {
          preValue = currValue;
          EventHandler<KatastrEventArgs> afterValue = (EventHandler<KatastrEventArgs>)Delegate.Combine(preValue, value);
          currValue = Interlocked.CompareExchange<EventHandler<KatastrEventArgs>>(ref this.ZoomToEvent, afterValue, preValue);
        }
        while (currValue != preValue);
      }
      remove
      {
        EventHandler<KatastrEventArgs> preValue;
        EventHandler<KatastrEventArgs> currValue = this.ZoomToEvent;
        do
        {
          preValue = currValue;
          EventHandler<KatastrEventArgs> afterValue = (EventHandler<KatastrEventArgs>)Delegate.Remove(preValue, value);
          currValue = Interlocked.CompareExchange<EventHandler<KatastrEventArgs>>(ref this.ZoomToEvent, afterValue, preValue);
        }
        while (currValue != preValue);
      }
    }

    private RuianManagerVM _Context;
    private bool _IsPageChanging = false;

    #region IPagedCollectionView

    /// <summary>
    /// True only when results exist and span more than one page, for example false for LastPage 1
    /// and true for LastPage 3.
    /// </summary>
    public bool CanChangePage
    {
      get
      {
        if (this.LxKatastr != null && this.LxKatastr.PageInfo.LastPage > 1)
          return true;
        return false;
      }
    }

    public bool IsPageChanging
    {
      get
      {
        return this._IsPageChanging;
      }
      set
      {
        this._IsPageChanging = value;
        this.NotifyPropertyChanged("IsPageChanging");
      }
    }

    /// <summary>
    /// Both counts give the total across all pages, not the number of items on the current page.
    /// </summary>
    public int ItemCount
    {
      get
      {
        if (this.LxKatastr != null)
          return this.LxKatastr.PageInfo.TotalItems;
        else
          return 0;
      }
    }

    public int TotalItemCount
    {
      get
      {
        if (this.LxKatastr != null)
          return this.LxKatastr.PageInfo.TotalItems;
        else
          return 0;
      }
    }

    /// <summary>
    /// Turns the 1-based CurrPage into the 0-based index the pager expects, so CurrPage 3 gives 2,
    /// and gives -1 when nothing is loaded.
    /// </summary>
    public int PageIndex
    {
      get
      {
        if (this.LxKatastr != null)
        {
          return this.LxKatastr.PageInfo.CurrPage - 1;
        }
        else
          return -1;
      }
    }

    public int PageSize
    {
      get
      {
        if (this.LxKatastr != null)
          return this.LxKatastr.PageInfo.ItemsPerPage;
        else
          return 0;
      }
      // Assignments are ignored, because the page size comes from the PageInfo of the loaded
      // result.
      set
      {
        return;
      }
    }
    #endregion

    /// <summary>
    /// Criteria the user edits; they are read only when a new query starts.
    /// </summary>
    private KatastrQueryParamsVM _KatastrQueryParams = new KatastrQueryParamsVM();
    public KatastrQueryParamsVM KatastrQueryParams
    {
      get
      {
        return this._KatastrQueryParams;
      }
      set
      {
        this._KatastrQueryParams = value;
        this.NotifyPropertyChanged("KatastrQueryParams");
      }
    }

    /// <summary>
    /// Copy of the criteria taken at query time, which the paging methods reuse while changing only
    /// Stranka, so later edits in the form do not affect paging.
    /// </summary>
    public KatastrQueryParams LxKatastrQueryParams
    {
      get;
      private set;
    }

    private KatastrData _LxKatastr;
    public KatastrData LxKatastr
    {
      get
      {
        return this._LxKatastr;
      }
      set
      {
        this._LxKatastr = value;
        this.NotifyPropertyChanged("LxKatastr");
      }
    }

    #region Commands

    public ICommand FindKatastrCommand
    {
      get;
      set;
    }
    private void FindKatastr(object Param)
    {
      this.Query();
    }
    private bool FindKatastrCanExecute(object Param)
    {
      return true;
    }

    public RelayCommand<KeyEventArgs> KatastrKeyEventCommand
    {
      get;
      set;
    }
    private void KatastrKeyEvent(KeyEventArgs Param)
    {
      // Enter in the criteria runs the same query as the find command, and other keys do nothing.
      if (Param.Key == Key.Return)
        this.Query();
    }
    private bool KatastrKeyEventCanExecute(object Param)
    {
      return true;
    }

    public RelayCommand<SelectionChangedExtendedEventArgs> KatastrSelectionChangedCommand
    {
      get;
      set;
    }
    private void KatastrSelectionChanged(SelectionChangedExtendedEventArgs Param)
    {
      // Sends the first selected area, or null for an empty selection, in which case the context
      // falls back to the first area of the results.
      this._Context.RefreshCxKatastr(Param.SelectedItems.Cast<Katastr>().ToList().FirstOrDefault());
    }
    private bool KatastrSelectionChangedCanExecute(object Param)
    {
      return true;
    }
    #endregion

    /// <summary>
    /// LxKatastr is cleared first, so paging methods refuse and CanChangePage is false until the
    /// callback stores the new result.
    /// </summary>
    private void Query()
    {
      this.LxKatastr = null;
      this.LxKatastrQueryParams = this.KatastrQueryParams.ToNativeParams();
      this._Context.FindKatastr();
    }

    /// <summary>
    /// Passes the current LxKatastr as the event data and raises nothing when no one is subscribed.
    /// </summary>
    internal void NotifyQueryCompleted()
    {
      if (this.QueryCompletedEvent != null)
        this.QueryCompletedEvent(this, new KatastrQueryEventArgs() { Data = this.LxKatastr });
    }

    /// <summary>
    /// The parameter must be a Katastr or null, otherwise the cast throws InvalidCastException.
    /// </summary>
    internal void NotifyZoomTo(Object cParam)
    {
      if (this.ZoomToEvent != null)
        this.ZoomToEvent(this, new KatastrEventArgs() { Katastr = (Katastr)cParam });
    }

    #region IPagedCollectionView Members

    /// <summary>
    /// True means a new search was started, not that the page has loaded; the result arrives later
    /// through the context's callback, and the method refuses while no result is loaded.
    /// </summary>
    public bool MoveToFirstPage()
    {
      if (this.LxKatastr != null)
      {
        this.LxKatastrQueryParams.Stranka = 1;
        this._Context.FindKatastr();
        return true;
      }
      else
        return false;
    }
    
    public bool MoveToLastPage()
    {
      if (this.LxKatastr != null)
      {
        // Stranka is 1-based, so LastPage can be used as it is.
        this.LxKatastrQueryParams.Stranka = this.LxKatastr.PageInfo.LastPage;
        this._Context.FindKatastr();
        return true;
      }
      else
        return false;
    }

    public bool MoveToNextPage()
    {
      if (this.LxKatastr != null)
      {
        // Moves only when pages remain, for example CurrPage 2 and LastPage 5 request page 3,
        // while CurrPage 5 returns false.
        if (this.LxKatastr.PageInfo.LastPage - this.LxKatastr.PageInfo.CurrPage > 0)
        {
          this.LxKatastrQueryParams.Stranka = this.LxKatastr.PageInfo.CurrPage + 1;
          this._Context.FindKatastr();
          return true;
        }
        else
          return false;
      }
      else
        return false;
    }

    public bool MoveToPage(int pageIndex)
    {
      if (this.LxKatastr != null)
      {
        // pageIndex is 0-based, so with LastPage 4 indices 0 to 3 pass and are sent as pages 1 to
        // 4.
        if (this.LxKatastr.PageInfo.LastPage > pageIndex)
        {
          this.LxKatastrQueryParams.Stranka = pageIndex + 1;
          this._Context.FindKatastr();
          return true;
        }
        else
          return false;
      }
      else
        return false;

    }

    public bool MoveToPreviousPage()
    {
      if (this.LxKatastr != null)
      {
        // Page 1 has no previous page, so CurrPage 3 requests page 2 and CurrPage 1 returns false.
        if (this.LxKatastr.PageInfo.CurrPage > 1)
        {
          this.LxKatastrQueryParams.Stranka = this.LxKatastr.PageInfo.CurrPage - 1;
          this._Context.FindKatastr();
          return true;
        }
        else
          return false;
      }
      else
        return false;
    }
    #endregion


    #region IEnumerable Members

    /// <summary>
    /// Yields only the current page's areas, or nothing while no result is loaded in LxKatastr.
    /// </summary>
    System.Collections.IEnumerator IEnumerable.GetEnumerator()
    {
      if (this.LxKatastr == null)
        return Enumerable.Empty<Katastr>().GetEnumerator();
      return this.LxKatastr.Katastry.GetEnumerator();
    }

    #endregion


    /// <summary>
    /// The paging properties are computed from LxKatastr and have no setters that notify, so the
    /// view learns of a new result only from these notifications.
    /// </summary>
    public void RefreshUIProps()
    {
      this.NotifyPropertyChanged("TotalItemCount");
      this.NotifyPropertyChanged("ItemCount");
      this.NotifyPropertyChanged("PageSize");
      this.NotifyPropertyChanged("PageIndex");
      this.NotifyPropertyChanged("CanChangePage");
    }
  }
}

/*
 * Keeps one current tool for a group of toolbars and nested managers, pushes its enabled flag down
 * to all of them, and re-raises their events as its own. AddToolbar and AddToolbarManager
 * subscribe private handlers to a child's events, and the Remove methods unsubscribe them. Events
 * climb the tree: a toolbar's event becomes this manager's event with freshly built args, while a
 * child manager's event is re-raised with the same args object and this manager as sender. When a
 * tool is selected below, ClearCurrentTool stores the old tool, SetCurrentTool adopts the sender's
 * tool, and ResetPreviousTool deselects the stored one, so that call order matters.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Collections.Generic;

namespace Solvelin.Toolbar
{
    public class ToolbarManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts enabled. The setter writes this field before SetEnableStatus runs, so the
        /// propagation reads the new value.
        /// </summary>
        private bool _IsEnabled = true;

        /// <summary>
        /// The setter is public. A toolbar added straight to this list gets no event subscriptions;
        /// AddToolbar is the path that wires them.
        /// </summary>
        public List<Toolbar> ToolbarCollection { get; set; }
        /// <summary>
        /// Child managers form a tree under this one. Like ToolbarCollection, only
        /// AddToolbarManager hooks up their events.
        /// </summary>
        public List<ToolbarManager> ToolbarManagerCollection { get; set; }

        /// <summary>
        /// Null means no tool is current. It is assigned only in SetCurrentTool,
        /// RemoveToolbarManager and the two selection handlers.
        /// </summary>
        public ToolbarItemTool CurrentTool { get; private set; }
        /// <summary>
        /// Holds the tool captured by ClearCurrentTool until ResetPreviousTool deselects it.
        /// </summary>
        private ToolbarItemTool PreviousTool { get; set; }

        public bool IsEnabled
        {
            get
            {
                return _IsEnabled;
            }
            set
            {
                // Setting a child to a different value runs that child's own setter, so the change
                // recurses down the whole tree of managers and also raises PropertyChanged at each
                // level.
                _IsEnabled = value;
                SetEnableStatus();
                NotifyPropertyChanged("IsEnabled");
            }
        }

        public event ToolbarManagerEventHandler OnCleared;
        public event ToolbarManagerEventHandler OnToolbarDisabled;
        public event ToolbarManagerEventHandler OnToolbarCleared;
        public event ToolbarManagerEventHandler<ToolbarManagerToolbarItemSelectionEventArgs> OnToolbarItemSelectionChanged;
        public event ToolbarManagerEventHandler<ToolbarManagerToolbarItemStatusEventArgs> OnToolbarItemStatusChanged;
        public event ToolbarManagerEventHandler<ToolbarManagerToolbarItemEventArgs> OnToolbarItemClick;

        public ToolbarManager()
        {
            ToolbarCollection = new List<Toolbar>();
            ToolbarManagerCollection = new List<ToolbarManager>();
        }

        /// <summary>
        /// Only children whose flag differs are touched. Because the setter stores the value before
        /// recursing, a manager that shows up again deeper in the tree already matches, which ends
        /// the recursion.
        /// </summary>
        private void SetEnableStatus()
        {
            foreach (Toolbar t in ToolbarCollection)
            {
                if (t.IsEnabled != IsEnabled)
                {
                    t.IsEnabled = this.IsEnabled;
                }
            }

            foreach (ToolbarManager tm in ToolbarManagerCollection)
            {
                if (tm.IsEnabled != IsEnabled)
                {
                    tm.IsEnabled = IsEnabled;
                }
            }
        }

        /// <summary>
        /// Adding a toolbar twice is ignored, so its handlers are never attached twice.
        /// </summary>
        public void AddToolbar(Toolbar Toolbar)
        {
            if (!ToolbarCollection.Contains(Toolbar))
            {
                ToolbarCollection.Add(Toolbar);
                Toolbar.OnDisabled += new ToolbarEventHandler(Toolbar_OnToolbarDisabled);
                Toolbar.OnCleared += new ToolbarEventHandler(Toolbar_OnToolbarCleared);
                Toolbar.OnToolbarItemSelectionChanged += new ToolbarEventHandler<ToolbarTbItemSelectionEventArgs>(Toolbar_OnToolbarItemSelectionChanged);
                Toolbar.OnToolbarItemStatusChanged += new ToolbarEventHandler<ToolbarTbItemStatusEventArgs>(Toolbar_OnToolbarItemStatusChanged);
                Toolbar.OnToolbarItemClick += new ToolbarEventHandler<ToolbarTbItemEventArgs>(Toolbar_OnToolbarItemClick);
                // The added toolbar's ClearCurrentTool is called only when this manager already
                // holds a current tool.
                if (CurrentTool != null)
                {
                    Toolbar.ClearCurrentTool();
                }
            }
        }

        /// <summary>
        /// Unknown toolbars are ignored.
        /// </summary>
        public void RemoveToolbar(Toolbar Toolbar)
        {
            if (ToolbarCollection.Contains(Toolbar))
            {
                ToolbarCollection.Remove(Toolbar);
                // Removing with a new delegate works because C# delegates compare equal when they
                // share the same target and method.
                Toolbar.OnDisabled -= new ToolbarEventHandler(Toolbar_OnToolbarDisabled);
                Toolbar.OnCleared -= new ToolbarEventHandler(Toolbar_OnToolbarCleared);
                Toolbar.OnToolbarItemSelectionChanged -= new ToolbarEventHandler<ToolbarTbItemSelectionEventArgs>(Toolbar_OnToolbarItemSelectionChanged);
                Toolbar.OnToolbarItemStatusChanged -= new ToolbarEventHandler<ToolbarTbItemStatusEventArgs>(Toolbar_OnToolbarItemStatusChanged);
                Toolbar.OnToolbarItemClick -= new ToolbarEventHandler<ToolbarTbItemEventArgs>(Toolbar_OnToolbarItemClick);
            }
        }

        /// <summary>
        /// Null and the tool that is already current are ignored, so this method never clears
        /// CurrentTool. Clearing happens by direct assignment elsewhere.
        /// </summary>
        private void SetCurrentTool(ToolbarItemTool Tool)
        {
            if (CurrentTool != Tool && Tool != null)
            {
                CurrentTool = Tool;
            }
        }

        /// <summary>
        /// Despite the name, CurrentTool is not changed here; it is only copied into PreviousTool
        /// so ResetPreviousTool can deselect it later.
        /// </summary>
        internal void ClearCurrentTool()
        {
            PreviousTool = CurrentTool;
        }

        /// <summary>
        /// Sets IsSelected to false on whichever tool ClearCurrentTool last captured. It does
        /// nothing if none was captured.
        /// </summary>
        internal void ResetPreviousTool()
        {
            if (PreviousTool != null)
            {
                PreviousTool.IsSelected = false;
            }
        }

        public void AddToolbarManager(ToolbarManager ToolbarManager)
        {
            AddToolbarManager(ToolbarManager, false);
        }
        /// <summary>
        /// With KeepCurrentTool false, the child's current tool is captured and deselected before
        /// hooking up. With true, this manager drops its own tool and adopts the child's.
        /// </summary>
        public void AddToolbarManager(ToolbarManager TBManager, bool KeepCurrentTool)
        {
            if (!ToolbarManagerCollection.Contains(TBManager))
            {
                if(!KeepCurrentTool)
                {
                    TBManager.ClearCurrentTool();
                    TBManager.ResetPreviousTool();
                }
                // Handlers are attached before the child goes into the collection. A duplicate
                // child is skipped entirely, so handlers are never doubled.
                TBManager.OnCleared += new ToolbarManagerEventHandler(ToolbarManager_OnCleared);
                TBManager.OnToolbarDisabled += new ToolbarManagerEventHandler(ToolbarManager_OnToolbarDisabled);
                TBManager.OnToolbarCleared += new ToolbarManagerEventHandler(ToolbarManager_OnToolbarCleared);
                TBManager.OnToolbarItemSelectionChanged += new ToolbarManagerEventHandler<ToolbarManagerToolbarItemSelectionEventArgs>(ToolbarManager_OnToolbarItemSelectionChanged);
                TBManager.OnToolbarItemStatusChanged += new ToolbarManagerEventHandler<ToolbarManagerToolbarItemStatusEventArgs>(ToolbarManager_OnToolbarItemStatusChanged);
                TBManager.OnToolbarItemClick += new ToolbarManagerEventHandler<ToolbarManagerToolbarItemEventArgs>(ToolbarManager_OnToolbarItemClick);
                ToolbarManagerCollection.Add(TBManager);
                // Example: this manager has tool A and the child has tool B with KeepCurrentTool
                // true. A is stored and deselected, then B becomes CurrentTool.
                if (TBManager.CurrentTool != null)
                {
                    if(KeepCurrentTool)
                    {
                        ClearCurrentTool();
                        ResetPreviousTool();
                        SetCurrentTool(TBManager.CurrentTool);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors AddToolbarManager. Unless KeepCurrentTool is true, the child's current tool is
        /// deselected before its handlers are detached.
        /// </summary>
        public void RemoveToolbarManager(ToolbarManager TBManager, bool KeepCurrentTool)
        {
            if (ToolbarManagerCollection.Contains(TBManager))
            {
                if (!KeepCurrentTool)
                {
                    TBManager.ClearCurrentTool();
                    TBManager.ResetPreviousTool();
                }
                TBManager.OnCleared -= new ToolbarManagerEventHandler(ToolbarManager_OnCleared);
                TBManager.OnToolbarDisabled -= new ToolbarManagerEventHandler(ToolbarManager_OnToolbarDisabled);
                TBManager.OnToolbarCleared -= new ToolbarManagerEventHandler(ToolbarManager_OnToolbarCleared);
                TBManager.OnToolbarItemSelectionChanged -= new ToolbarManagerEventHandler<ToolbarManagerToolbarItemSelectionEventArgs>(ToolbarManager_OnToolbarItemSelectionChanged);
                TBManager.OnToolbarItemStatusChanged -= new ToolbarManagerEventHandler<ToolbarManagerToolbarItemStatusEventArgs>(ToolbarManager_OnToolbarItemStatusChanged);
                TBManager.OnToolbarItemClick -= new ToolbarManagerEventHandler<ToolbarManagerToolbarItemEventArgs>(ToolbarManager_OnToolbarItemClick);
                ToolbarManagerCollection.Remove(TBManager);
                // If the departing child held the same tool as this manager, this manager no
                // longer has a current tool. When both are null the check still passes and leaves
                // null.
                if (TBManager.CurrentTool == CurrentTool)
                {
                    CurrentTool = null;
                }
            }
        }

        public void RemoveToolbarManager(ToolbarManager ToolbarManager)
        {
            RemoveToolbarManager(ToolbarManager, false);
        }

        /// <summary>
        /// The toolbar that raised the event is wrapped in ToolbarManagerToolbarEventArgs, so
        /// listeners higher up can tell which toolbar was disabled.
        /// </summary>
        private void Toolbar_OnToolbarDisabled(Toolbar sender, ToolbarEventArgs e)
        {
            if (OnToolbarDisabled != null)
            {
                OnToolbarDisabled(this, new ToolbarManagerToolbarEventArgs(sender));
            }
        }

        /// <summary>
        /// OnCleared fires only when this manager has no current tool left. OnToolbarCleared fires
        /// every time and carries the toolbar.
        /// </summary>
        private void Toolbar_OnToolbarCleared(Toolbar sender, ToolbarEventArgs e)
        {
            if (CurrentTool == null)
            {
                if (OnCleared != null)
                {
                    OnCleared(this, new ToolbarManagerEventArgs());
                }
            }

            if (OnToolbarCleared != null)
            {
                OnToolbarCleared(this, new ToolbarManagerToolbarEventArgs(sender));
            }
        }

        private void Toolbar_OnToolbarItemClick(Toolbar sender, ToolbarEventArgs e)
        {
            // A direct cast: args of any other type make this throw InvalidCastException.
            ToolbarTbItemEventArgs e2 = (ToolbarTbItemEventArgs)e;
            if (OnToolbarItemClick != null)
            {
                OnToolbarItemClick(this, new ToolbarManagerToolbarItemEventArgs(sender, e2.ToolbarItem));
            }
        }

        /// <summary>
        /// Only tool items change CurrentTool. For any item, the selection event is forwarded with
        /// the same IsSelected value.
        /// </summary>
        private void Toolbar_OnToolbarItemSelectionChanged(Toolbar sender, ToolbarEventArgs e)
        {
            ToolbarTbItemSelectionEventArgs e2 = (ToolbarTbItemSelectionEventArgs)e;
            if (e2.ToolbarItem is ToolbarItemTool)
            {
                if (e2.IsSelected)
                {
                    // The order is required. The old tool must be stored before SetCurrentTool
                    // overwrites CurrentTool, and it is deselected only after the new tool is in
                    // place.
                    ClearCurrentTool();
                    SetCurrentTool(sender.CurrentTool);
                    ResetPreviousTool();
                }
                else
                {
                    // Deselecting an item that is not the current tool leaves CurrentTool alone.
                    if (CurrentTool == e2.ToolbarItem)
                    {
                        CurrentTool = null;
                    }
                }                    
            }
            // Both branches raise the same event with new args that carry the sender toolbar and
            // item. They differ only in the selection flag.
            if(e2.IsSelected)

            {
                if (OnToolbarItemSelectionChanged != null)
                {
                    OnToolbarItemSelectionChanged(this, new ToolbarManagerToolbarItemSelectionEventArgs(sender, e2.ToolbarItem, true));
                }
            }
            else
            {
                if (OnToolbarItemSelectionChanged != null)
                {
                    OnToolbarItemSelectionChanged(this, new ToolbarManagerToolbarItemSelectionEventArgs(sender, e2.ToolbarItem, false));
                }
            }
        }

        private void Toolbar_OnToolbarItemStatusChanged(Toolbar sender, ToolbarEventArgs e)
        {
            // The toolbar's Status value ends up in the ToolbarItemStatus property of the
            // forwarded args.
            ToolbarTbItemStatusEventArgs e2 = (ToolbarTbItemStatusEventArgs)e;
            if (OnToolbarItemStatusChanged != null)
            {
                OnToolbarItemStatusChanged(this, new ToolbarManagerToolbarItemStatusEventArgs(sender, e2.ToolbarItem, e2.Status));
            }
        }


        /// <summary>
        /// A child reporting it was cleared propagates upward only if this manager also has no
        /// current tool.
        /// </summary>
        private void ToolbarManager_OnCleared(ToolbarManager sender, ToolbarManagerEventArgs e)
        {
            if (CurrentTool == null)
            {
                if (OnCleared != null)
                {
                    OnCleared(this, new ToolbarManagerEventArgs());
                }
            }
        }

        /// <summary>
        /// The child's args are passed on unchanged, so the Toolbar they carry is still the toolbar
        /// where the event started.
        /// </summary>
        private void ToolbarManager_OnToolbarDisabled(ToolbarManager sender, ToolbarManagerEventArgs e)
        {
            if (OnToolbarDisabled != null)
            {
                OnToolbarDisabled(this, e);
            }
        }

        private void ToolbarManager_OnToolbarCleared(ToolbarManager sender, ToolbarManagerEventArgs e)
        {
            if (OnToolbarCleared != null)
            {
                OnToolbarCleared(this, e);
            }
        }

        private void ToolbarManager_OnToolbarItemStatusChanged(ToolbarManager sender, ToolbarManagerToolbarItemStatusEventArgs e)
        {
            if (OnToolbarItemStatusChanged != null)
            {
                OnToolbarItemStatusChanged(this, e);
            }
        }

        private void ToolbarManager_OnToolbarItemClick(ToolbarManager sender, ToolbarManagerToolbarItemEventArgs e)
        {
            if (OnToolbarItemClick != null)
            {
                OnToolbarItemClick(this, e);
            }
        }

        /// <summary>
        /// Applies the same current-tool update as the toolbar handler, using the child manager's
        /// CurrentTool. It then re-raises the original args object rather than building new ones.
        /// </summary>
        private void ToolbarManager_OnToolbarItemSelectionChanged(ToolbarManager sender, ToolbarManagerToolbarItemSelectionEventArgs e)
        {
            ToolbarManagerToolbarItemSelectionEventArgs e2 = e;
            if (e2.ToolbarItem is ToolbarItemTool)
            {
                if (e2.IsSelected)
                {
                    ClearCurrentTool();
                    SetCurrentTool(sender.CurrentTool);
                    ResetPreviousTool();
                }
                else
                {
                    if (CurrentTool == e2.ToolbarItem)
                    {
                        CurrentTool = null;
                    }
                }
            }
            if (OnToolbarItemSelectionChanged != null)
            {
                OnToolbarItemSelectionChanged(this, e);
            }

            
        }


        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised by the IsEnabled setter after the change has already been pushed to all children.
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }

    /// <summary>
    /// Adds the originating toolbar to the manager's event args. The item args below build on it.
    /// </summary>
    public class ToolbarManagerToolbarEventArgs : ToolbarManagerEventArgs
    {
        public Toolbar Toolbar { get; set; }
      

        public ToolbarManagerToolbarEventArgs(Toolbar Toolbar)
        {
             this.Toolbar = Toolbar;
        }
    }

    /// <summary>
    /// Adds the item involved. Its Toolbar comes from the base constructor.
    /// </summary>
    public class ToolbarManagerToolbarItemEventArgs : ToolbarManagerToolbarEventArgs
    {
        public ToolbarItem ToolbarItem { get; set; }

        public ToolbarManagerToolbarItemEventArgs(Toolbar Toolbar, ToolbarItem ToolbarItem) : base (Toolbar)
        {
            this.ToolbarItem = ToolbarItem;
        }
    }

    /// <summary>
    /// Adds the item's status as reported by the toolbar.
    /// </summary>
    public class ToolbarManagerToolbarItemStatusEventArgs : ToolbarManagerToolbarItemEventArgs
    {
        public ToolbarItemStatus ToolbarItemStatus  { get; set; }

        public ToolbarManagerToolbarItemStatusEventArgs(Toolbar Toolbar, ToolbarItem ToolbarItem, ToolbarItemStatus ToolbarItemStatus) : base (Toolbar,ToolbarItem)
        {
            this.ToolbarItemStatus = ToolbarItemStatus;
        }
    }

    /// <summary>
    /// Adds whether the item became selected (true) or deselected (false).
    /// </summary>
    public class ToolbarManagerToolbarItemSelectionEventArgs : ToolbarManagerToolbarItemEventArgs
    {
        public bool IsSelected { get; set; }

        public ToolbarManagerToolbarItemSelectionEventArgs(Toolbar Toolbar, ToolbarItem ToolbarItem, bool IsSelected) : base(Toolbar, ToolbarItem)
        {
            this.IsSelected = IsSelected;
        }
    }





}

/*
 * Hosts toolbar items and turns their events into toolbar-level events. When it first loads, it
 * subscribes to each item's click and status events, and to the selection events of tool items.
 * One tool item at a time is held as CurrentTool: selecting another deselects and reports the
 * previous one, and clearing the current tool raises OnCleared. Switch items are reported but not
 * tracked. PreviousTool is state shared by the selection methods, and it lets the toolbar ignore
 * the echo of its own deselection. Disabling the toolbar clears the current tool, raises
 * OnDisabled and moves the template to the Disabled visual state.
 */
using System.Windows;
using System.Windows.Controls;

namespace Solvelin.Toolbar
{
    [TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Disabled", GroupName = "CommonStates")]
    public abstract class Toolbar : ItemsControl
    {                
        #region Event - OnDisabled
        /// <summary>
        /// Backing delegate that is null while nobody subscribes, so each raise below checks it
        /// first.
        /// </summary>
        private ToolbarEventHandler OnDisabledEvent;

        public event ToolbarEventHandler OnDisabled
        {
            add { OnDisabledEvent += value; }
            remove { OnDisabledEvent -= value; }
        }
        #endregion

        #region Event - OnCleared
        private ToolbarEventHandler OnClearedEvent;

        public event ToolbarEventHandler OnCleared
        {
            add { OnClearedEvent += value; }
            remove { OnClearedEvent -= value; }
        }
        #endregion

        #region Event - OnToolbarItemSelectionChanged
        private ToolbarEventHandler<ToolbarTbItemSelectionEventArgs> OnToolbarItemSelectionChangedEvent;

        public event ToolbarEventHandler<ToolbarTbItemSelectionEventArgs> OnToolbarItemSelectionChanged
        {
            add { OnToolbarItemSelectionChangedEvent += value; }
            remove { OnToolbarItemSelectionChangedEvent -= value; }
        }
        #endregion

        #region Event - OnToolbarItemStatusChanged
        private ToolbarEventHandler<ToolbarTbItemStatusEventArgs> OnToolbarItemStatusChangedEvent;

        public event ToolbarEventHandler<ToolbarTbItemStatusEventArgs> OnToolbarItemStatusChanged
        {
            add { OnToolbarItemStatusChangedEvent += value; }
            remove { OnToolbarItemStatusChangedEvent -= value; }
        }
        #endregion

        #region Event - OnToolbarItemClick
        private ToolbarEventHandler<ToolbarTbItemEventArgs> OnToolbarItemClickEvent;

        public event ToolbarEventHandler<ToolbarTbItemEventArgs> OnToolbarItemClick
        {
            add { OnToolbarItemClickEvent += value; }
            remove { OnToolbarItemClickEvent -= value; }
        }
        #endregion

        #region Public
        /// <summary>
        /// The selected tool item, or null. The public setter only writes the value: it changes no
        /// item selection and raises no event.
        /// </summary>
        public ToolbarItemTool CurrentTool { get; set; } 
        #endregion

        #region Private
        /// <summary>
        /// The tool that was current before the last change. ResetTool deselects and reports it,
        /// and the selection handler uses it to skip the deselection that ResetTool itself causes.
        /// </summary>
        private ToolbarItemTool PreviousTool { get; set; }
        #endregion

        public Toolbar()
        {
            // Subclass constructors assign their own type after this runs, so each subclass looks
            // up its own default style.
            DefaultStyleKey = typeof(Toolbar);

            Loaded += new RoutedEventHandler(Toolbar_Loaded);
            // IsEnabledChanged drives clearing and the toolbar's own visual state. Item wiring
            // waits for Loaded.
            IsEnabledChanged += new DependencyPropertyChangedEventHandler(Toolbar_IsEnabledChanged);
        }

        private void Toolbar_Loaded(object sender, RoutedEventArgs e)
        {
            Toolbar Tbr = (Toolbar)sender;

            // The foreach casts every item to FrameworkElement. Only ToolbarItem instances get
            // handlers, and other elements are left alone.
            foreach (FrameworkElement Item in Tbr.Items)
            {
                if (Item is ToolbarItem)
                {
                    ToolbarItem MyItem = (ToolbarItem)Item;

                    MyItem.OnClick += new ToolBarItemEventHandler(ToolbarItem_OnItemClick);
                    MyItem.OnItemStatusChanged += new ToolBarItemEventHandler<ToolbarItemStatusEventArgs>(ToolbarItem_OnItemStatusChanged);

                    // Only tool items report selection changes back. A switch's selection is read
                    // from the item when it is clicked.
                    if (MyItem is ToolbarItemTool)
                    {
                        ((ToolbarItemTool)MyItem).OnSelectionChanged += new ToolBarItemEventHandler<ToolbarItemSelectionEventArgs>(ToolbarItem_OnSelectionChanged);
                    }
                }
            }

            // Unsubscribing makes the wiring run once, so only items present at the first load are
            // hooked. This new delegate removes the original because delegates compare equal on
            // target and method.
            Loaded -= new RoutedEventHandler(Toolbar_Loaded);
        }

        /// <summary>
        /// Ignores null and re-selection of the current tool. Example: with A current and B passed,
        /// PreviousTool becomes A, CurrentTool becomes B, and ResetTool deselects A and reports it.
        /// </summary>
        private void SetCurrentTool(ToolbarItemTool Tool)
        {
            if ((CurrentTool != Tool) && (Tool != null))
            {
                PreviousTool = CurrentTool;
                CurrentTool = Tool;
                ResetTool(true);
            }
        }

        /// <summary>
        /// Called when the toolbar or the current tool becomes disabled. With no current tool it
        /// does nothing and raises nothing.
        /// </summary>
        internal void ClearCurrentTool()
        {
            if (CurrentTool != null)
            {
                PreviousTool = CurrentTool; 
                CurrentTool = null;
                ResetTool(true);
            }
        }

        /// <summary>
        /// ChangeToolSelection is false when the previous tool has already deselected itself.
        /// Setting IsSelected false on it raises its OnSelectionChanged, which comes back to
        /// ToolbarItem_OnSelectionChanged; there PreviousTool equals the sender, so the echo is
        /// ignored.
        /// </summary>
        private void ResetTool(bool ChangeToolSelection)
        {
            if (PreviousTool != null)
            {
                if (ChangeToolSelection)
                {
                    PreviousTool.IsSelected = false;
                }                
                if (OnToolbarItemSelectionChangedEvent != null) 
                {
                    OnToolbarItemSelectionChangedEvent(this, new ToolbarTbItemSelectionEventArgs(PreviousTool, false));
                }
                // OnCleared is raised only when no tool replaced the previous one, that is, on
                // clearing and not on switching tools.
                if ((CurrentTool == null) && (OnClearedEvent != null))
                {
                    OnClearedEvent(this, new ToolbarEventArgs());
                }
            }
        }

        /// <summary>
        /// Shared path for real clicks and for tools selected from code. For a tool the order is:
        /// the old tool's deselection event (from ResetTool), then the new tool's selection event,
        /// then the click event.
        /// </summary>
        private void ProcessClickEvent(ToolbarItem sender)
        {
            if (sender is ToolbarItemTool)
            {
                // Clicking the current tool again changes nothing, but the click event below is
                // still raised.
                if (CurrentTool != sender)
                {
                    ToolbarItemTool MyItem = (ToolbarItemTool)sender;
                    // ChangeSelection sets the value without raising OnSelectionChanged. Using the
                    // IsSelected setter would re-enter this method through
                    // ToolbarItem_OnSelectionChanged before CurrentTool is updated.
                    MyItem.ChangeSelection(true);
                    SetCurrentTool(MyItem);
                    if (OnToolbarItemSelectionChangedEvent != null)
                    {
                        OnToolbarItemSelectionChangedEvent(this, new ToolbarTbItemSelectionEventArgs(sender, true));
                    }
                }
            }
            else if (sender is ToolbarItemSwitch)
            {
                ToolbarItemSwitch MyItem = (ToolbarItemSwitch)sender;
                if (OnToolbarItemSelectionChangedEvent != null)
                {
                    // The switch toggled its IsSelected before raising its click, so this reports
                    // the new value.
                    OnToolbarItemSelectionChangedEvent(this, new ToolbarTbItemSelectionEventArgs(sender, MyItem.IsSelected));
                }
            }
            // Raised for every item kind, including plain buttons.
            if (OnToolbarItemClickEvent != null)
            {
                OnToolbarItemClickEvent(this, new ToolbarTbItemEventArgs(sender));
            }
        }

        #region Events from ToolbarItem
        private void ToolbarItem_OnItemClick(ToolbarItem sender, ToolbarItemEventArgs e)
        {            
            ProcessClickEvent(sender);
        }

        /// <summary>
        /// Handles IsSelected assigned to a tool through its property. Selecting is handled like a
        /// click. A deselection that did not come from ResetTool drops the tool as current and
        /// reports it.
        /// </summary>
        private void ToolbarItem_OnSelectionChanged(ToolbarItem sender, ToolbarItemEventArgs e)
        {
            if (sender is ToolbarItemTool)
            {
                ToolbarItemTool MyItem = (ToolbarItemTool)sender;

                if (MyItem.IsSelected)
                {
                    ProcessClickEvent(sender);
                }
                else
                {
                    // When PreviousTool equals the sender, ResetTool is deselecting it right now
                    // and reports it itself.
                    if (PreviousTool != sender)
                    {
                        if (CurrentTool == sender)
                        {
                            CurrentTool = null;
                        }
                        PreviousTool = MyItem;
                        // Passes false because the tool is already deselected. OnCleared follows
                        // only if CurrentTool ended up null.
                        ResetTool(false);
                    }
                }
            }
        }

        /// <summary>
        /// Tools raise this only while selected and before deselecting themselves. Example:
        /// disabling the current tool clears it here first, so its deselection event and OnCleared
        /// come before the forwarded status event.
        /// </summary>
        private void ToolbarItem_OnItemStatusChanged(ToolbarItem sender, ToolbarItemEventArgs e)
        {
            // The event's delegate type only accepts status arguments, so this cast holds.
            ToolbarItemStatusEventArgs Ea = (ToolbarItemStatusEventArgs)e;

            if (sender is ToolbarItemTool)
            {
                ToolbarItemStatus Status = Ea.Status; 
                if ((Status == ToolbarItemStatus.Disabled) && (CurrentTool == sender))
                {
                    ClearCurrentTool();
                }
            }

            if (OnToolbarItemStatusChangedEvent != null)
            {
                OnToolbarItemStatusChangedEvent(this, new ToolbarTbItemStatusEventArgs(sender, Ea.Status));
            }
        } 
        #endregion

        #region State management
        /// <summary>
        /// Disabling clears the current tool before raising OnDisabled, so handlers see CurrentTool
        /// as null. Enabling only restores the visual state.
        /// </summary>
        private void Toolbar_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == false)
            {
                ClearCurrentTool();

                if (OnDisabledEvent != null)
                {
                    OnDisabledEvent(this, new ToolbarEventArgs());
                }
            }

            SetState_IsEnabled(); 
        }

        private void SetState_IsEnabled()
        {
            if (IsEnabled)
            {
                VisualStateManager.GoToState(this, "Normal", true);
            }
            else
            {
                VisualStateManager.GoToState(this, "Disabled", true);
            }
        } 
        #endregion

        /// <summary>
        /// Visual states exist only once the template is applied, so the state is set here as well.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            SetState_IsEnabled();                     
        }
    }
}

/*
 * Adapts the panel interface the modules use to one FloatingPanelManager, which owns the panels.
 * Panels are created, found by ID, focused, closed and removed there. TryOpenPanel and ShowPanel
 * look a panel up by ID before acting, so an existing panel is reused. A modal panel is shown as a
 * dialog over the main window instead.
 */
using Solvelin.AppModules.Interfaces;
using Solvelin.FloatPanel;
using System;
using System.Windows;

namespace ApplicationBase
{
    /// <summary>
    /// Panel manager aplikace: panely modulů nad plátnem FloatingPanelManager hlavního pohledu.
    /// </summary>
    public class AppFloatingPanelManager : IAppFloatingPanelManager
    {
        public FloatingPanelManager PanelManagerBase { get; private set; }

        public AppFloatingPanelManager(FloatingPanelManager cPanelManagerBase)
        {
            PanelManagerBase = cPanelManagerBase;
        }

        public FloatingPanel AddPanel(FrameworkElement cContent, string cPanelID, string cTitle, bool cIsClosed, bool cIsToolPanel)
        {
            FloatingPanel panel;
            if (cIsToolPanel)
            {
                // A tool panel keeps its default size.
                panel = PanelManagerBase.AddPanel(PanelType.VerticalTop, cPanelID, cContent, 60, 60);
            }
            else
            {
                // A map or a table takes most of the canvas.
                panel = PanelManagerBase.AddPanel(PanelType.VerticalTop, cPanelID, cContent, 20, 20,
                    Math.Max(400, PanelManagerBase.ActualWidth - 40), Math.Max(300, PanelManagerBase.ActualHeight - 40));
            }
            if (cTitle != null)
            {
                panel.PanelTitle.Text = cTitle;
            }
            panel.PanelIsClosed = cIsClosed;
            return panel;
        }

        public FloatingPanel TryOpenPanel(FrameworkElement cContent, string cPanelID, string cTitle, bool cIsClosed, bool cIsToolPanel, bool cFocus)
        {
            // A panel found by ID keeps its own content and title; the given ones only serve a new
            // panel.
            FloatingPanel panel = FindPanel(cPanelID) ?? AddPanel(cContent, cPanelID, cTitle, cIsClosed, cIsToolPanel);
            // For a new panel this repeats AddPanel's setting, but a found panel needs it to open
            // or close.
            panel.PanelIsClosed = cIsClosed;
            if (cFocus && !cIsClosed)
            {
                panel.PanelFocus();
            }
            return panel;
        }

        public FloatingPanel TryOpenPanelAsModal(FrameworkElement cContent, string cTitle)
        {
            var modal = PanelManagerBase.AddPanelAsModal(cContent, cTitle, true);
            modal.Owner = Application.Current.MainWindow;
            modal.SizeToContent = SizeToContent.WidthAndHeight;
            modal.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // ShowDialog blocks until the dialog closes, so the panel is returned after the user
            // is done.
            modal.ShowDialog();
            return modal.Panel;
        }

        public void ShowPanel(string cPanelID)
        {
            FloatingPanel panel = FindPanel(cPanelID);
            if (panel != null)
            {
                panel.PanelFocus();
            }
        }

        public FloatingPanel FindPanel(string cPanelID)
        {
            return PanelManagerBase.FindPanel(cPanelID);
        }

        public bool CheckPanelPresence(FloatingPanel cPanel)
        {
            // The panel must be among the collection's values; an ID alone is not enough.
            return cPanel != null && PanelManagerBase.PanelCollection.ContainsValue(cPanel);
        }

        public void RemovePanel(FloatingPanel cPanel)
        {
            if (cPanel != null)
            {
                PanelManagerBase.RemovePanel(cPanel.PanelID);
            }
        }

        public void UnRegisterPanel(FloatingPanel cPanel, bool cRemove)
        {
            if (cPanel == null)
            {
                return;
            }
            // The panel is closed even when it is kept for later reuse.
            cPanel.PanelIsClosed = true;
            if (cRemove)
            {
                RemovePanel(cPanel);
            }
        }
    }
}

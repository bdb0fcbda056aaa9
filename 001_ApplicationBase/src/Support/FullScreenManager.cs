using System.Windows;

namespace ApplicationBase.Support
{
    /// <summary>
    /// Přepíná hlavní okno mezi celou obrazovkou (bez okraje, maximalizované) a běžným oknem.
    /// </summary>
    public static class FullScreenManager
    {
        public static void SetFullScreen()
        {
            Window window = Application.Current.MainWindow;
            if (window == null)
            {
                return;
            }
            if (window.WindowStyle == WindowStyle.None)
            {
                window.WindowStyle = WindowStyle.SingleBorderWindow;
                window.WindowState = WindowState.Normal;
            }
            else
            {
                // The state is reset first, so that a maximised window covers the taskbar once borderless.
                window.WindowState = WindowState.Normal;
                window.WindowStyle = WindowStyle.None;
                window.WindowState = WindowState.Maximized;
            }
        }
    }
}

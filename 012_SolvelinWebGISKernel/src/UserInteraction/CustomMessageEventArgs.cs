using System;
using System.Windows;

namespace Solvelin.WebGIS.Kernel.UserInteraction
{
    /// <summary>
    /// Zpráva pro uživatele: obsah, který aplikace zobrazí.
    /// </summary>
    public class CustomMessageEventArgs : EventArgs
    {
        public FrameworkElement Content { get; set; }
    }
}

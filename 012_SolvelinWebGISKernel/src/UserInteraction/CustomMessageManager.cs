/*
 * Turns kernel notices into WPF content and passes it to whoever handles MessageToShow; the
 * manager itself shows nothing. ShowLayerInitDetails builds a panel from a layer's failure texts
 * and sends it through ShowMessage.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;

namespace Solvelin.WebGIS.Kernel.UserInteraction
{
    /// <summary>
    /// Předává aplikaci zprávy pro uživatele (MessageToShow); aplikace je zobrazí v panelu.
    /// </summary>
    public class CustomMessageManager
    {
        public event EventHandler<CustomMessageEventArgs> MessageToShow;

        /// <summary>
        /// Podrobnosti o tom, proč se vrstvu nepodařilo inicializovat.
        /// </summary>
        public void ShowLayerInitDetails(MapLayerProxy cLayer)
        {
            // Width is capped at 480 and each text wraps, so long failure details grow downward:
            // bold layer name, then description, then grey details.
            var panel = new StackPanel() { Margin = new Thickness(6), MaxWidth = 480 };
            panel.Children.Add(new TextBlock() { Text = cLayer.LayerName, FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap });
            panel.Children.Add(new TextBlock() { Text = cLayer.InitializationFailureDescription, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 4, 0, 0) });
            panel.Children.Add(new TextBlock() { Text = cLayer.InitializationFailureDescriptionDetails, TextWrapping = TextWrapping.Wrap, Foreground = System.Windows.Media.Brushes.Gray, Margin = new Thickness(0, 4, 0, 0) });
            ShowMessage(panel);
        }

        public void ShowMessage(FrameworkElement cContent)
        {
            // With no subscriber the content is dropped without error.
            MessageToShow?.Invoke(this, new CustomMessageEventArgs() { Content = cContent });
        }
    }
}

/*
 * Flashes one graphic by animating the opacity of its symbol's brush from 0 to 1, then removes the
 * graphic from its layer once the animation completes. Animate asks GetAnimationTarget for the
 * brush. If the symbol is not a simple fill, line or marker symbol, nothing is stored, animated or
 * removed. The layer and graphic are kept in fields so the Completed handler knows what to remove,
 * which ties one instance to one animation.
 */
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Symbols;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Solvelin.WebGIS.Kernel.Query
{
    public class OIDQueryOutputDataAnimator
    {
        private GraphicsLayer _GLayer;
        private Graphic _Graphic;

        public void Animate(ESRI.ArcGIS.Client.GraphicsLayer cGLayer, Graphic cGraphic)
        {
            Brush lTargetBrush = GetAnimationTarget(cGraphic);
            if (lTargetBrush != null)
            {
                _GLayer = cGLayer;
                _Graphic = cGraphic;
                // The handler is attached before BeginAnimation starts, so Completed cannot fire
                // unobserved.
                DoubleAnimation lDA = CreateAnimation();
                lDA.Completed += Animation_Completed;

                lTargetBrush.BeginAnimation(Brush.OpacityProperty, lDA);
            }
        }

        private DoubleAnimation CreateAnimation()
        {
            // Three repeats of 0.5 s give a 1.5 s flash with no fade back; HoldEnd leaves opacity
            // at 1 until the graphic is removed.
            return new DoubleAnimation()
            {
                From = 0,
                To = 1,
                Duration = new System.Windows.Duration(TimeSpan.FromSeconds(0.5)),
                AutoReverse = false,
                RepeatBehavior = new RepeatBehavior(3),
                FillBehavior = FillBehavior.HoldEnd
            };
        }

        private void Animation_Completed(object sender, EventArgs e)
        {
            // Because the graphic is removed here, any graphic that gets flashed leaves the layer
            // after 1.5 s.
            _GLayer.Graphics.Remove(_Graphic);
        }

        private Brush GetAnimationTarget(ESRI.ArcGIS.Client.Graphic Gr)
        {
            if (Gr.Symbol is SimpleFillSymbol)
            {
                return ((SimpleFillSymbol)Gr.Symbol).Fill;
            }
            else if (Gr.Symbol is SimpleLineSymbol)
            {
                return ((SimpleLineSymbol)Gr.Symbol).Color;
            }
            else if (Gr.Symbol is SimpleMarkerSymbol)
            {
                SimpleMarkerSymbol lSMS = (SimpleMarkerSymbol)Gr.Symbol;
                // This enlarges the marker symbol itself to size 20 before flashing, not a copy of
                // it.
                lSMS.Size = 20;
                return ((SimpleMarkerSymbol)Gr.Symbol).Color;
            }

            return null;
        }
    }
}

/*
 * Wraps a map layer's initialization so the caller gets one of two parameterless callbacks. The
 * constructor subscribes to the layer's success and failure events, and InitializeLayer starts the
 * work. Whichever event arrives first detaches both handlers before invoking its callback.
 */
using System;
using ESRI.ArcGIS.Client;

using ESRI.ArcGIS.Client.Tasks;

using System.Windows;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;

namespace Solvelin.WebGIS.Kernel.Map.LayerProxy
{
    internal class LayerInitializer
    {
        private ESRI.ArcGIS.Client.Layer _Layer;
        private Action    _LayerInitialized;
        private Action    _LayerInitFailed;


        public LayerInitializer(ESRI.ArcGIS.Client.Layer cLayer, Action cLayerInitialized,Action cLayerInitFailed)
        {
            _Layer = cLayer;
            _LayerInitialized = cLayerInitialized;
            _LayerInitFailed = cLayerInitFailed;
            _Layer.Initialized  += new EventHandler<EventArgs>(cLayer_Initialized);
            _Layer.InitializationFailed += new EventHandler<EventArgs>(cLayer_InitializationFailed);

        }

        public void InitializeLayer()
        {
            _Layer.Initialize();
        }
        void cLayer_Initialized(object sender, EventArgs e)
        {
            // Removing a newly built delegate works because delegates compare equal by target and
            // method; detaching both handlers stops either callback from running again for this
            // instance.
            _Layer.Initialized -= new EventHandler<EventArgs>(cLayer_Initialized);
            _Layer.InitializationFailed -= new EventHandler<EventArgs>(cLayer_InitializationFailed);

            _LayerInitialized();
        }


        void cLayer_InitializationFailed(object sender, EventArgs e)
        {

            // Detaches both handlers just as on success, so a later success event won't also call
            // the success callback.
            _Layer.Initialized -= new EventHandler<EventArgs>(cLayer_Initialized);
            _Layer.InitializationFailed -= new EventHandler<EventArgs>(cLayer_InitializationFailed);

            _LayerInitFailed();
        }




       
    }
}

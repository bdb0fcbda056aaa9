/*
 * View model that serves as the settings window's data context. It wraps the shared configuration
 * model, builds a proxy editor over that model's own proxy settings object, and passes the OK
 * command to a callback supplied by the caller.
 */
using Solvelin.WPFTools.Commands;
using System;

namespace Solvelin.MapoMat.Config
{
    public class MapoMatConfigEditor : WPFTools.ViewModelBase
    {
        public Model.MapoMatConfigModel Model { get; private set; }
        public Editor.ProxyServerEditor ProxyServerEditor { get; set; }
        public WPFTools.Commands.GenericCommand MapoMatConfigEditorOKCommand { get; set; }

        private Action _OKCallback;

        public MapoMatConfigEditor(Model.MapoMatConfigModel cModel, Action cOKCallback)
        {
            _OKCallback = cOKCallback;
            MapoMatConfigEditorOKCommand = new GenericCommand(OKCallback);

            //  MODELY 
            this.Model = cModel;
            //  EDITORY A DALSÍ WIEWMODELY
            ProxyServerEditor = new Editor.ProxyServerEditor(this.Model.ProxyServer);
            // Fills the password box and the remember flag from the encrypted credentials file.
            ProxyServerEditor.Initialize();
        }

        private void OKCallback()
        {
            _OKCallback?.Invoke();
        }
    }
}

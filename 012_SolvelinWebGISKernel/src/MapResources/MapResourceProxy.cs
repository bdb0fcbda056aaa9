/*
 * Wraps one BasicMapResource for display and carries the selection and info-visibility flags. Its
 * command handles "AddToMap" by passing itself to UseResourceCallback when one is set, and
 * "ShowInfo" by toggling InfoVisible. The wrapped object is fixed by the constructor, and picker
 * code reads it through TargetObject.
 */
using Solvelin.WebGIS.Kernel.MapResources.MapResource.ResourceViewModel;
using Solvelin.WebGIS.Kernel.MapResources.MapResourceEditor.ResourceEditorViewModel;
using Solvelin.WPFTools;
using Solvelin.WPFTools.Commands;
using System;
using System.Windows.Input;

namespace Solvelin.WebGIS.Kernel.MapResources
{
    public class MapResourceProxy : ViewModelBase 
    {
        #region "Public accessors"

        /// <summary>
        /// Internal hook; if left null, the "AddToMap" command does nothing.
        /// </summary>
        internal Action<MapResourceProxy> UseResourceCallback { get; set; }

        private bool _IsSelected = false;
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                _IsSelected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }

        private bool _InfoVisible = false;
        /// <summary>
        /// Flipped on each "ShowInfo" command; for example, two presses bring it back to false.
        /// </summary>
        public bool InfoVisible
        {
            get
            {
                return _InfoVisible;
            }
            set
            {
                _InfoVisible = value;
                NotifyPropertyChanged("InfoVisible");
            }
        }

        private BasicMapResource _TargetObject;
        /// <summary>
        /// The setter is private and called only by the constructor, so the wrapped resource never
        /// changes after construction.
        /// </summary>
        public BasicMapResource TargetObject 
        {
            get 
            {
                return _TargetObject;
            }
            private set
            {
                _TargetObject = value;
                NotifyPropertyChanged("TargetObject");
            }
        }

        [field: NonSerialized]
        public ICommand MapResourceDefProxyDefaultCommand { get; set; }

        private void MapResourceDefProxyDefault(object Param)
        {
            switch (Param.ToString())
            {
                case "AddToMap":
                    UseResource();
                    break;
                case "ShowInfo":
                    InfoVisible = !InfoVisible;
                    break;
            }
        }

        private bool MapResourceDefProxyDefaultCanExecute(object Param)
        {
            return true;
        }


        #endregion "Public accessors"
        //------------------------------------------------------------
        //------------------------------------------------------------
        #region "Constructors"
        public MapResourceProxy(BasicMapResource cTargetObject)
        {
            MapResourceDefProxyDefaultCommand = new GeneralCommand(MapResourceDefProxyDefault, MapResourceDefProxyDefaultCanExecute);

            TargetObject = cTargetObject;
        }
        #endregion "Constructors"
        //------------------------------------------------------------
        //------------------------------------------------------------
        #region "Public methods"
        #endregion "Public methods"
        //------------------------------------------------------------
        //------------------------------------------------------------
        #region "Protected methods"
        #endregion "Protected methods"

        private void UseResource()
        {
            if (UseResourceCallback != null)
            {
                UseResourceCallback.Invoke(this);
            }
        }


    }
}

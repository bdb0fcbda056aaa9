/*
 * Backs the create and rename editor for a resource group. CreateResourceGroup or
 * EditResourceGroup primes Name and CurrentGroup. DefaultCommand then maps the parameter "S" to
 * Commit and "X" to StopEditing. The owner learns the outcome through CommitCallback and
 * StopEditingCallback, both optional and checked for null.
 */
using Solvelin.WPFTools.Commands;
using System;
using System.Windows.Input;

namespace Solvelin.WebGIS.Kernel.MapResources
{
    public class MapResourceGroupEditM : Solvelin.WPFTools.ViewModelBase
    {
        internal MapResourceGroup CurrentGroup { get; private set; }
        
        internal Action<MapResourceGroup> CommitCallback;
        internal Action StopEditingCallback;

        private string _Name;
        public string Name
        {
            get { return _Name; }
            set 
            { 
                _Name = value;
                this.NotifyPropertyChanged("Name");
            }
        }
        public ICommand DefaultCommand { get; set; }

        public MapResourceGroupEditM()
        {
            DefaultCommand = new GeneralCommand(Default, DefaultCanExecute);
        }

        private void Default(object Param)
        {
            // Param must be non-null. Any value other than "S" or "X" is ignored.
            switch (Param.ToString())
            {
                case "S":
                    Commit();
                    break;

                case "X":
                    StopEditing();
                    break;
            }
        }

        private bool DefaultCanExecute(object Param)
        {
            return true;
        }

        internal void CreateResourceGroup()
        {
            Reset();
        }

        internal void EditResourceGroup(MapResourceGroup CurrentGroup)
        {
            Reset();

            this.CurrentGroup = CurrentGroup;
            Name = CurrentGroup.GroupName;
        }

        internal void Commit()
        {
            MapResourceGroup pResult = this.CurrentGroup;
            // With a non-empty name, a new group is created when none is being edited. StopEditing
            // runs before CommitCallback, so CurrentGroup is already cleared while pResult still
            // holds the group. With an empty name, editing stays open and CommitCallback receives
            // the unchanged CurrentGroup, which may be null.
            if (!string.IsNullOrEmpty(Name))
            {
                if (pResult == null)
                    pResult = new MapResourceGroup();
                
                pResult.GroupName = Name;
                StopEditing();

            }

            if(CommitCallback != null)
                CommitCallback(pResult);
        }

        internal void StopEditing()
        {
            Reset();
            if (StopEditingCallback != null)
                StopEditingCallback();
        }

        private void Reset()
        {
            CurrentGroup = null;
            Name = null;
        }

        internal void ResetGroup(MapResourceGroup Group)
        {
            // Detaches the group from the editor, so a later Commit creates a new group instead of
            // renaming this one.
            if (CurrentGroup == Group)
                CurrentGroup = null;
        }
    }
}

/*
 * Backs a form for creating or editing a map definition. CreateMapDef or EditMapDef must run first
 * to supply the list of existing IDs, because every ID assignment, including the one inside Reset,
 * validates against that list and a null list makes the check throw. The command dispatches "S" to
 * Commit and "X" to StopEditing. Both paths end in Reset and raise OnStopEditing, and Commit
 * raises OnCommit before that, while the edited values are still present.
 */
using Solvelin.WPFTools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Solvelin.WebGIS.Kernel.MapManagement
{
    /// <summary>
    /// "MapEdit model" represents map definition.
    /// It is used for create or edit map definition.
    /// </summary>
    public class MapEditM : ViewModelBase
    {
        #region Life Cycle Events
        internal event EventHandler OnCommit;
        internal event EventHandler OnStopEditing;
        #endregion

        internal MapDefinition CurrentMapDef { get; private set; }

        public string ErrMessage
        {
            get { return _ErrMessage; }
            set
            {
                _ErrMessage = value;
                NotifyPropertyChanged("ErrMessage");
            }
        }

        public bool HasError
        {
            get { return _HasError; }
            set
            {
                _HasError = value;
                NotifyPropertyChanged("HasError");
            }
        }

        public string ID
        {
            get { return _ID; }
            set
            {
                _ID = value;
                NotifyPropertyChanged("ID");

                CheckValues();
            }
        }

        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                NotifyPropertyChanged("Name");               
            }
        }

        public ICommand DefaultCommand { get; set; }

        #region Add Edit
        private void Default(object Param)
        {
            // A null parameter throws here; any string other than "S" or "X" is ignored.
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
        #endregion

        private bool _HasError;
        private string _ID;
        private string _Name;

        private string _ErrMessage;
        private IList<string> _CurrentMapIDs;
        /// <summary>
        /// Accepts one or more ASCII letters or digits only, so "Map1" passes while "Map_1", "Mapa
        /// č" or "" fail.
        /// </summary>
        private System.Text.RegularExpressions.Regex _Regex = new System.Text.RegularExpressions.Regex("^[A-Za-z0-9]+$");
        public MapEditM()
        {
            DefaultCommand = new WPFTools.Commands.GeneralCommand(Default, DefaultCanExecute);
        }

        internal void CreateMapDef(IList<string> CurrentMapIDs)
        {
            _CurrentMapIDs = CurrentMapIDs;
            // Reset assigns ID, which runs CheckValues, so the list must be stored before it.
            Reset();
        }

        internal void EditMapDef(MapDefinition CurrentMapDef, IList<string> CurrentMapIDs)
        {
            _CurrentMapIDs = CurrentMapIDs;
            Reset();
            // Assigned after Reset because Reset clears CurrentMapDef; Name and ID are then loaded
            // from the definition, and the ID assignment validates it against the newly supplied
            // list.
            this.CurrentMapDef = CurrentMapDef;
            Name = CurrentMapDef.MapName;
            ID = CurrentMapDef.MapID;
        }

        internal void Commit()
        {
            // The only guard is a non-empty Name; HasError is not consulted here, and an empty
            // Name leaves editing open with nothing raised.
            if (!string.IsNullOrEmpty(Name))
            {
                if (CurrentMapDef != null)
                {
                    CurrentMapDef.MapName = Name;
                    CurrentMapDef.MapID = ID;
                }

                // Raised before StopEditing so handlers can still read Name, ID and CurrentMapDef;
                // Reset clears them right after.
                if (OnCommit != null)
                {
                    OnCommit.Invoke(this, null);
                }

                StopEditing();
            }
        }

        internal void StopEditing()
        {
            Reset();

            if (OnStopEditing != null)
            {
                OnStopEditing.Invoke(this, null);
            }
        }

        private void Reset()
        {
            // Setting ID to null re-runs CheckValues, which passes for null and sets HasError to
            // false; ErrMessage keeps its previous text.
            CurrentMapDef = null;
            Name = null;
            ID = null;
        }

        internal void ResetMapDef(MapDefinition MapDef)
        {
            // Drops the reference only when it is the same instance, e.g. when that definition is
            // removed elsewhere; Name and ID keep their values.
            if (CurrentMapDef == MapDef) { CurrentMapDef = null; }
        }

        private void CheckValues()
        {
            // Empty or whitespace IDs skip the pattern check, so "" reaches the uniqueness test
            // and passes unless the list holds an empty ID.
            if (!string.IsNullOrWhiteSpace(ID) && !_Regex.IsMatch(ID))
            {
                HasError = true;
                ErrMessage = "ID mapové úlohy mohou tvořit pouze písmena a číslice.";
                return;
            }
            // Comparison ignores case, so "map1" collides with an existing "MAP1"; a null ID
            // matches no entry.
            if (_CurrentMapIDs.FirstOrDefault(x => x.Equals(ID, StringComparison.InvariantCultureIgnoreCase)) != null)
            {
                HasError = true;
                ErrMessage = "ID mapové úlohy není jednoznačné.";
                return;
            }
            HasError = false;
        }
    }
}

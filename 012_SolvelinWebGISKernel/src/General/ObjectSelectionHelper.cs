/*
 * Works out how a click on map objects changes the current selection, reading the Shift and
 * Control keys held at the moment of the call. Analyze returns the objects to drop (XObjects), the
 * objects to add (NewObjects) and whether to clear everything first. It changes no selection
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Solvelin.WebGIS.Kernel.General
{
    /// <summary>
    /// helper functions for object selection toggle behaviour help
    /// </summary>
    public class ObjectSelectionAnalyzeOutput<T>
    {
        public bool ClearAll { get; set; }

        private IList<T> _XObjects = new List<T>();
        private IList<T> _NewObjects = new List<T>();
        public IList<T> XObjects { get { return _XObjects; } set { _XObjects = value; } }
        public IList<T> NewObjects { get { return _NewObjects; } set { _NewObjects = value; } }
    }

    public static class ObjectSelectionHelper<T>
    {
        public static ObjectSelectionAnalyzeOutput<T> Analyze(IEnumerable<T> Objects, IEnumerable<T> CurrentSelection)
        {
            ObjectSelectionAnalyzeOutput<T> output = new ObjectSelectionAnalyzeOutput<T>();

            // With no clicked objects, ClearAll is set and every currently selected object is
            // listed for removal.
            if (Objects == null) { output.ClearAll = true; output.XObjects = CurrentSelection == null ? new List<T>() : CurrentSelection.ToList(); return output; }
            

            // With no current selection, all clicked objects are new and ClearAll stays false.
            if (CurrentSelection == null) 
            { 
                output.NewObjects = Objects.ToList();
                return output; 
            }        

            bool shiftDown = false;
            bool ctrlDown = false;
            if ((Keyboard.Modifiers & ModifierKeys.Shift) > 0) { shiftDown = true; }
            if ((Keyboard.Modifiers & ModifierKeys.Control) > 0) { ctrlDown = true; }
            bool singleObject = Objects.Count() == 1 ? true : false;     

            // Without Shift the click replaces the selection: clear all, then add every clicked
            // object.
            if (!shiftDown) { output.ClearAll = true; }
            foreach (T o in Objects)
            {
                if (shiftDown)
                {
                    // With Shift, an object that is not selected is added. A selected one is
                    // removed only when Control is also held or it was the only object clicked.
                    // For example, Shift-clicking one selected object removes it, but Shift with
                    // three selected objects keeps all three.
                    if (CurrentSelection.Contains(o))
                    {
                        if (ctrlDown || singleObject) { output.XObjects.Add(o); }
                    }
                    else { output.NewObjects.Add(o); }
                }
                else { output.NewObjects.Add(o); }
            }

            return output;           
        }
    }
}

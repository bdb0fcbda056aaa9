/*
 * Keeps a StackPanel's children indexed by string ID, so callers can add, find and remove caption
 * elements by key; every add and remove updates the dictionary and Children together.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Solvelin.FloatPanel
{
    /// <summary>
    /// 标准面板的标题栏部件管理类
    /// </summary>
    public class FloatingPanelCaptionDriver : StackPanel
    {
        /// <summary>
        /// UI索引
        /// </summary>
        private Dictionary<string, UIElement> _Index = new Dictionary<string, UIElement>();

        public List<string> UElementIDList
        {
            // Builds a new list each time, so callers can change it without touching the index.
            get { return new List<string>(_Index.Keys); }
        }

        public void AddUIElement(UIElement UElement, string UElementID)
        {
            // A duplicate ID is silently ignored and the new element is not shown.
            if (!_Index.ContainsKey(UElementID))
            {
                Children.Add(UElement);
                _Index.Add(UElementID, UElement);
            }
        }

        public void RemoveUIElement(string UElementID)
        {
            if (_Index.ContainsKey(UElementID))
            {
                // Reads the stored element before dropping its key, since Children needs that
                // reference.
                Children.Remove(_Index[UElementID]);
                _Index.Remove(UElementID);
            }
        }

        public void RemoveAll()
        {
            _Index.Clear();
            Children.Clear();
        }

        public UIElement GetUIElement(string UElementID)
        {
            if (_Index.ContainsKey(UElementID))
            {
                return _Index[UElementID];
            }
            else
            {
                // An unknown ID gives null instead of throwing.
                return null;
            }
        }
    }
}

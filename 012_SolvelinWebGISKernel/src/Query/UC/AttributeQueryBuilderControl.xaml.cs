/*
 * Lets the user compose a filter's text in the SQLDefinition text box without typing it. A single
 * click on a field makes it the DomainValuesPresenter's data context, so that list shows the
 * field's domain values. Double clicks on fields and domain values, and the operator buttons, all
 * go through SetSQLText, which puts text in place of the current selection and moves the caret.
 * Execute and save both pass the AttributeQueryBuilder from the button's data context a mode
 * through NotifyQueryCompleted.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using ESRI.ArcGIS.Client;
using ESRI.ArcGIS.Client.Tasks;
using ESRI.ArcGIS.Client.Geometry;
using Solvelin.WebGIS.Kernel.Map.LayerProxy;
using FieldType = ESRI.ArcGIS.Client.Field.FieldType;
using Solvelin.WebGIS.Kernel.Query.AttributeQuery;

namespace Solvelin.WebGIS.Kernel.Query.UC
{
    public partial class AttributeQueryBuilderControl : UserControl
    {
        public AttributeQueryBuilderControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Inserts text and leaves the caret just after it.
        /// </summary>
        private void SetSQLText(string NewText)
        {
            SetSQLText( NewText, 0);
        }
        /// <summary>
        /// PositionCorrection moves the caret back by that many characters from the end of the
        /// inserted text. For example, inserting "()" with 1 puts the caret between the brackets.
        /// </summary>
        private void SetSQLText(string NewText, int PositionCorrection)
        {
            // The selection is read before Text is set, because setting Text resets the selection.
            string CurrentText = this.SQLDefinition.Text;
            int SelectedStartIndex = this.SQLDefinition.SelectionStart;
            int SelectionEndIndex = this.SQLDefinition.SelectionStart + this.SQLDefinition.SelectionLength;
            this.SQLDefinition.Text =
                string.Format("{0}{1}{2}",
                                CurrentText.Substring(0, SelectedStartIndex),   //String JOIN
                                NewText,
                                CurrentText.Substring(SelectionEndIndex));
            // If the start was 4 and " = " was inserted with correction 0, the caret goes to 7.
            this.SQLDefinition.SelectionStart = SelectedStartIndex + NewText.Length - PositionCorrection;
            // Gives focus back to the text box after a click elsewhere, so typing can go on at the
            // caret.
            this.SQLDefinition.Focus();
        }
        private void Field_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement _FrameworkElement = (FrameworkElement)sender;
            SubLayerField _SelectedSubLayerField = (SubLayerField)_FrameworkElement.DataContext;
            if (e.ClickCount == 1)  //1 click
            {
                // The domain list binds DomainValues against this field, and
                // Domain_MouseLeftButtonDown reads the field back from here.
                this.DomainValuesPresenter.DataContext = _SelectedSubLayerField;
            }
        }

        private void Field_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only the second press of a double click inserts the field name. The first press
            // falls through, and the button-up handler shows the field's domains.
            if (e.ClickCount == 2)
            {
                FrameworkElement _FrameworkElement = (FrameworkElement)sender;
                SubLayerField _SelectedSubLayerField = (SubLayerField)_FrameworkElement.DataContext;
                this.SetSQLText(_SelectedSubLayerField.DBName);//double click - adds the DBNAme to the SQLDefinition
            }
        }

        private void Domain_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                FrameworkElement _FrameworkElement = (FrameworkElement)sender;
                KeyValuePair<object, string> _SelectedDomainKVPs = (KeyValuePair<object, string>)_FrameworkElement.DataContext;

                SubLayerField _SelectedSubLayerField = (SubLayerField)this.DomainValuesPresenter.DataContext;
                // Values of these numeric types are inserted bare. Every other type is wrapped in
                // single quotes, so key 5 on an Integer field gives 5, while key ABC on a text
                // field gives 'ABC'.
                List<FieldType> _TypesNotRequireDoubleQuatation = new List<FieldType>()
                {
                    FieldType.Single,
                    FieldType.Double,
                    FieldType.SmallInteger,
                    FieldType.Integer
                };
                string TextToBeAdded = (_TypesNotRequireDoubleQuatation.Contains(_SelectedSubLayerField.FieldType)) ? _SelectedDomainKVPs.Key.ToString() : string.Format("'{0}'", Convert.ToString(_SelectedDomainKVPs.Key).Replace("'", "''"));
                this.SetSQLText(TextToBeAdded);//double click - adds the Domain Value to the SQLDefinition
            }
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Button _Button = (Button)sender;
            string ButtonText = _Button.Content.ToString();
            bool isOperator = false;
            // Tag rules: an "s" pads the text with spaces as an operator, and a digit is the caret
            // correction. A failed TryParse resets x to 0, so the digit must come after the "s".
            if (_Button.Tag != null)//apply special tretement for operator
            {
                int x = 0;
                foreach (char c in _Button.Tag.ToString())
                {
                    string _c = c.ToString();
                    if (!int.TryParse(_c, out x) && _c == "s")//s ... Key informing the SQL Operator
                    {

                        ButtonText = string.Format(" {0} ", ButtonText);
                        isOperator = true;
                    }
                }
                // The extra 1 skips the trailing pad space. With Tag "s1", " In () " gets a
                // correction of 2, and the caret lands between the brackets.
                x = x + ((isOperator && x > 0) ? 1 : 0);
                this.SetSQLText(ButtonText, x);
            }
            else
            {
                this.SetSQLText(ButtonText);
            }
        }

        private void Execute_Click(object sender, RoutedEventArgs e)
        {
            Button _Button = (Button)sender;
            // The button inherits the AttributeQueryBuilder as its DataContext, and a different
            // one would make this cast throw.
            AttributeQueryBuilder _AttributeQueryBuilder = (AttributeQueryBuilder)_Button.DataContext;
            _AttributeQueryBuilder.NotifyQueryCompleted(AttributeQueryBuilder.BuilderMode.Execute);
        }

        private void AddToList_Click(object sender, RoutedEventArgs e)
        {
            Button _Button = (Button)sender;
            AttributeQueryBuilder _AttributeQueryBuilder = (AttributeQueryBuilder)_Button.DataContext;
            // Same handoff as Execute_Click, but in Save mode.
            _AttributeQueryBuilder.NotifyQueryCompleted(AttributeQueryBuilder.BuilderMode.Save);
        }
    }
}

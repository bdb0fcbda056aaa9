/*
 * Keeps validation errors per property name and reports each change through the callback given to
 * the constructor. A property with no errors has no dictionary entry, so HasErrors is true only
 * while some property holds at least one error, and GetErrors returns a shared empty array for
 * clean properties. Null property names are stored under the empty string. The expression
 * overloads turn a property lambda into its name through PropertySupport and then take the string
 * path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Solvelin.WPFTools.Validation
{ 
  public class ErrorsContainer<T>
  {
    private readonly Action<string> raiseErrorsChanged;
    private readonly Dictionary<string, List<T>> validationResults;
    /// <summary>
    /// The same empty instance is returned for every property without errors.
    /// </summary>
    private static readonly T[] noErrors = new T[0];
    public ErrorsContainer(Action<string> raiseErrorsChanged)
    {
      if (raiseErrorsChanged == null)
      {
        throw new ArgumentNullException("raiseErrorsChanged");
      }
      this.raiseErrorsChanged = raiseErrorsChanged;
      this.validationResults = new Dictionary<string, List<T>>();
    }

    public bool HasErrors
    {
      get { return validationResults.Count != 0; }
    }

    public IEnumerable<T> GetErrors(string propertyName)
    {
      var cpropertyName = propertyName ?? string.Empty;
      List<T> errors = null;
      if (validationResults.TryGetValue(cpropertyName, out errors))
      {
        // The stored list itself is returned, not a copy.
        return errors;
      }
      return noErrors;
    }

    public void ClearErrors<TProperty>(Expression<Func<TProperty>> propertyExpression)
    {
      var propertyName = PropertySupport.ExtractPropertyName<TProperty>(propertyExpression);
      ClearErrors(propertyName);
    }

    public void ClearErrors(string propertyName)
    {
      // An empty list removes the entry and raises the callback, but only if the property had
      // errors.
      SetErrors(propertyName, new List<T>());
    }

    public void SetErrors<TProperty>(Expression<Func<TProperty>> propertyExpression, IEnumerable<T> propertyErrors)
    {
      var propertyName = PropertySupport.ExtractPropertyName<TProperty>(propertyExpression);
      SetErrors(propertyName, propertyErrors);
    }

    public void SetErrors(string propertyName, IEnumerable<T> newValidationResults)
    {
      // We expect user of this data structure to want collection where AT LEAST ONE item exists
      // emptyness for a property is realized by the absence of container (Dictionary) item for given property name.
      var cpropertyName = propertyName ?? string.Empty;
      var containsProperty = validationResults.ContainsKey(cpropertyName);
      // No entry and no new errors does nothing and raises nothing; new errors replace any entry
      // and notify; an existing entry given null or empty input is removed and notified.
      var newErrorsCollectionHasValues = (newValidationResults != null) && (newValidationResults.Count() > 0);
      if (containsProperty || newErrorsCollectionHasValues)
      {
        if (newErrorsCollectionHasValues)
        {
          // Copying the input keeps later changes to the caller's collection out of the stored
          // errors.
          validationResults[cpropertyName] = new List<T>(newValidationResults);
          raiseErrorsChanged(cpropertyName);
        }
        else
        {
          validationResults.Remove(cpropertyName);
          raiseErrorsChanged(cpropertyName);
        }
      }
    }
  }

}

/*
 * View-model base that exposes errors to WPF binding through INotifyDataErrorInfo. Subclasses
 * validate a property into a ValidationOutput and pass it to RegisterErrors, which updates a list
 * of invalid property names and stores the errors in an ErrorsContainer. The container's callback
 * and RegisterErrors both raise ErrorsChanged, which tells bindings to query GetErrors again.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using System.Collections;
using System.Linq;


namespace Solvelin.WPFTools.Validation
{
  public class ValidationBase : ViewModelBase, INotifyDataErrorInfo
  {
    private ErrorsContainer<ValidationResult> _Errors;
    private List<string> _InvalidProperties = new List<string>();

    public event System.EventHandler<System.ComponentModel.DataErrorsChangedEventArgs> ErrorsChanged;

    public bool HasErrors
    {
      get
      {
        return _Errors.HasErrors;
      }
    }

    public System.Collections.IEnumerable GetErrors(string propertyName)
    {
      return _Errors.GetErrors(propertyName);
    }

    protected void RaiseErrorsChanged(string propertyName)
    {
      // With no subscribers the event is null, so raising is skipped.
      if (ErrorsChanged != null)
      {
        ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
      }
    }

    public string[] InvalidProperties
    {
      get
      {
        // Returns a new array, so callers cannot change the internal list through it.
        return _InvalidProperties.ToArray();
      }
    }

    public IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> GetValidationErrors(string propertyName)
    {
      return _Errors.GetErrors(propertyName);
    }

    protected void RegisterErrors(ValidationOutput ValidationOutput)
    {
      if (ValidationOutput.IsOk)
      {
        _InvalidProperties.Remove(ValidationOutput.PropertyName);
      }
      else
      {
        // The Contains check keeps each name in the list at most once.
        if (!_InvalidProperties.Contains(ValidationOutput.PropertyName))
        {
          _InvalidProperties.Add(ValidationOutput.PropertyName);
        }
      }

      _Errors.SetErrors(ValidationOutput.PropertyName, ValidationOutput.ErrorList);
      RaiseErrorsChanged(ValidationOutput.PropertyName);
    }

    public ValidationBase()
    {
      // The container's change callback is routed into this instance's ErrorsChanged event.
      _Errors = new ErrorsContainer<ValidationResult>(
        pn => RaiseErrorsChanged(pn)
      );
    }
  }
}

/*
 * Collects validation messages for one property; IsOk is true only while the list is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;

namespace Solvelin.WPFTools.Validation
{
  public class ValidationOutput
  {
    public string PropertyName { get; private set; }
    public IList<ValidationResult> ErrorList { get; private set; }
    public bool IsOk 
    { 
      get { return ErrorList.Count == 0; }
    }

    public ValidationOutput(string PropertyName)
    {
      this.PropertyName = PropertyName;
      this.ErrorList = new List<ValidationResult>();
    }

    public void AddError(string error)
    {
      AddError(error, false);
    }
    
    public void AddError(string error, bool isWarning)
    {
      // Duplicate messages are ignored. Errors go to the front and warnings to the end, so adding
      // warning W and then error E gives the order E, W.
      if (ErrorList.FirstOrDefault(x => x.ErrorMessage.Equals(error)) == null)
      {
        if (isWarning) { ErrorList.Add(new ValidationResult(error)); }
        else
        {
          ErrorList.Insert(0, new ValidationResult(error));
        }
      }
    }

  }
}

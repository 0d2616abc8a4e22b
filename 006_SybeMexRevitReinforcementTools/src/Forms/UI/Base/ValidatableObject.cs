/*
 * Reports validation errors to WPF through INotifyDataErrorInfo. It keeps a sequence of messages
 * per property name in a dictionary that subclasses fill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace SybeMex.Revit.ReinforcementTools.Forms.UI.Base {
  public class ValidatableObject : ObservableObject, INotifyDataErrorInfo {
    protected IDictionary<string, IEnumerable<string>> _errors;

    public ValidatableObject() {
      _errors = new Dictionary<string, IEnumerable<string>>();
    }

    #region INotifyDataErrorInfo impl
    /// <summary>
    /// True as soon as any key is present, even if that key's message sequence is empty.
    /// </summary>
    public bool HasErrors => _errors.Count > 0;

    public IEnumerable GetErrors(string propertyName) {
      // An unknown property name yields an empty sequence rather than null.
      if(!_errors.ContainsKey(propertyName)) {
        return Enumerable.Empty<string>();
      }

      return _errors[propertyName];
    }

    /// <summary>
    /// Only raises the event, so callers must update _errors first.
    /// </summary>
    public void OnErrorsChanged(string propertyName) {
      if(ErrorsChanged != null) {
        ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
      }
    }

    public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;
    #endregion
  }
}

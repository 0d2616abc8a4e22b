/*
 * Base for a bindable wrapper around a model object. The constructor rejects a null model, stores
 * it in Model, and only then builds the empty bookkeeping collections. Any error-change
 * notification is re-raised as a change of IsValid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using SybeMex.Revit.ReinforcementTools.Forms.UI.Tracking;
using IRevertibleChangeTracking = SybeMex.Revit.ReinforcementTools.Forms.UI.Tracking.IRevertibleChangeTracking;
using SybeMex.Revit.WPFStyles.Base;

namespace SybeMex.Revit.ReinforcementTools.Forms.UI.Base {
  public abstract class ModelWrapperSimple<ModelT> : BindableBase {
    private Type _modelType;
    private IDictionary<string, object> _oldValues;
    private List<ValidatableObject> _validatables;
    private List<IRevertibleChangeTracking> _changeTrackings;

    public ModelWrapperSimple(ModelT model) {
      // A null model throws before anything is stored, so a constructed wrapper always has a
      // Model.
      if(model == null) {
        throw new ArgumentNullException("model");
      }

      Model = model;
      Initialize();
    }

    public ModelT Model {
      get; private set;
    }

    #region Private member

    /// <summary>
    /// Runs once from the constructor, so the collections exist before any subclass code can use
    /// them.
    /// </summary>
    private void Initialize() {
      _oldValues = new Dictionary<string, object>();
      _modelType = typeof(ModelT);
      _validatables = new List<ValidatableObject>();
      _changeTrackings = new List<IRevertibleChangeTracking>();

      // Lets bindings to IsValid refresh whenever validation errors change.
      ErrorsChanged += (s, e) => OnPropertyChanged("IsValid");
    }

    private event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;
    #endregion
  }
}

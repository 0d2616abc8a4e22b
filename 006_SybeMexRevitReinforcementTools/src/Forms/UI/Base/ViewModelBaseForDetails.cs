/*
 * Base for detail view models. The view closes through the Close event, and subclasses resolve
 * which display model to show.
 */
using System;
using SybeMex.Common.Model;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Interfaces;
using SybeMex.Repository.Repositories.Interfaces;
using System.Collections.Generic;
using System.Linq;
using SybeMex.CollectionExtensions;

namespace SybeMex.Revit.ReinforcementTools.Forms.UI.Base {
  public abstract class ViewModelBaseForDetails : ObservableObject, IClosableViewModel {
    /// <summary>
    /// Does nothing when no handler is attached; otherwise passes result to the handlers unchanged.
    /// </summary>
    public void CloseView(bool result) {
      if(Close != null) {
        Close(result);
      }
    }

    public event Action<bool> Close;

    /// <summary>
    /// Tries the repository by Id first, then a backup item with the same Name, then the first
    /// backup item. For example, an Id that is not found and the name A against backup [B, C]
    /// returns B; an empty backup returns null.
    /// </summary>
    protected DisplayModel LoadDimensionDisplayModels(IGetRepositoryWithMaybe<DisplayModel> repository, IEnumerable<DisplayModel> backupCollection, DisplayModel model) {
      Maybe<DisplayModel> existingDisplayed = ((IGetRepositoryWithId<DisplayModel>)repository).Get(model.Id);
      if(existingDisplayed.HasValue) {
        return existingDisplayed.Value;
      }

      return backupCollection.FirstOrDefault(d => d.Name == model.Name) ?? backupCollection.FirstOrDefault();
    }
  }
}

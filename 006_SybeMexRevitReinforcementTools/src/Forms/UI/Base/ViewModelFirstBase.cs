/*
 * Base for view models created together with their view, which is kept in View. ShowView returns
 * false unless overridden.
 */
using System.Windows;

namespace SybeMex.Revit.ReinforcementTools.Forms.UI.Base {
  public abstract class ViewModelFirstBase<T> : ViewModelBaseForDetails where T : FrameworkElement {
    public ViewModelFirstBase(T view) {
      View = view;
    }

    public T View { get; private set; }

    protected bool ShowResult { get; set; }

    public virtual bool ShowView() {
      return false;
    }
  }
}

// ReSharper disable once CheckNamespace

using System;

namespace SybeMex.Revit.ReinforcementTools.Forms.UI.Interfaces
{
    /// <summary>
    /// Implementers raise Close with a bool result to ask the view to shut.
    /// </summary>
    public interface IClosableViewModel
    {
        event Action<bool> Close;
    }
}

using System.Windows;

namespace SybeMex.Revit.ReinforcementTools.View.Column
{
    /// <summary>
    /// The column window's tab templates, keyed by the tabs' TAGs; loaded by its pack URI.
    /// </summary>
    public partial class ColumnReinforcementTabTemplates : ResourceDictionary
    {
        public ColumnReinforcementTabTemplates()
        {
        }
    }
}

/*
 * Empty code-behind partial class for a XAML resource dictionary of beam reinforcement tab
 * templates.
 */
using System.Windows;

namespace SybeMex.Revit.ReinforcementTools.View.Beam
{
    /// <summary>
    /// Interaction logic for BeamReinforcementTabTemplates.xaml
    /// </summary>
    public partial class BeamReinforcementTabTemplates : ResourceDictionary
    {
        public BeamReinforcementTabTemplates()
        {
        }
    }
}

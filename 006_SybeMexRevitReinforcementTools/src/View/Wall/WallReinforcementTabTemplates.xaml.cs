/*
 * Code-behind for a WPF resource dictionary; it adds no behavior.
 */
using System.Windows;

namespace SybeMex.Revit.ReinforcementTools.View.Wall
{
    public partial class WallReinforcementTabTemplates : ResourceDictionary
    {
        public WallReinforcementTabTemplates()
        {
        }
    }
}

using System;
using System.Windows;
using SybeMex.CommonControls.UI.TreeConfiguration;

namespace SybeMex.Revit.ReinforcementTools.View
{
    /// <summary>
    /// Gives a configuration window the templates of its tabs, keyed by the tabs' TAGs.
    /// </summary>
    public static class TreeConfigWindowHelperRebar
    {
        public static void SetBeamTemplateDictionaries(TreeConfigMainWindow window)
        {
            AddDictionary(window, "View/Beam/BeamReinforcementTabTemplates.xaml");
        }

        public static void SetWallTemplateDictionaries(TreeConfigMainWindow window)
        {
            AddDictionary(window, "View/Wall/WallReinforcementTabTemplates.xaml");
        }

        public static void SetColumnTemplateDictionaries(TreeConfigMainWindow window)
        {
            AddDictionary(window, "View/Column/ColumnReinforcementTabTemplates.xaml");
        }

        /// <summary>
        /// Loading throws when the assembly has no such dictionary.
        /// </summary>
        private static void AddDictionary(TreeConfigMainWindow window, string path)
        {
            window.Resources.MergedDictionaries.Add(new ResourceDictionary
            {
                Source = new Uri("pack://application:,,,/SybeMex.Revit.ReinforcementTools;component/" + path, UriKind.Absolute)
            });
        }
    }
}

/*
 * Loads a fixed set of XAML resource dictionaries from the SybeMex.Revit.FramingExtensions4D
 * assembly and merges them into a TreeConfigMainWindow, so that the window can find the templates
 * for its configuration tabs by key. SetTemplateDictionaries merges the general group.
 * SetTrussNumberingTemplateDictionaries merges only the truss member mark templates, and callers
 * choose which to call. Neither method checks what the window already holds, so calling one twice
 * adds the same dictionaries again.
 */
using System;
using SybeMex.CommonControls.UI.TreeConfiguration;
using System.Windows;

namespace Ac.Revit.Framing4D.UI.Helpers
{
    static public class TreeConfigWindowHelper
    {
        #region Public methods

        /// <summary>
        /// Every dictionary is built before any is added. Setting Source loads the XAML at once, so
        /// a missing or broken resource throws before the window's MergedDictionaries is touched,
        /// and the window is left without any of this group.
        /// </summary>
        static public void SetTemplateDictionaries(TreeConfigMainWindow window)
        {
            var rDictComboBox = new ResourceDictionary()
                                    {Source =
                                        new Uri(
                                            "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Dictionaries\\ComboBox.xaml",
                                            UriKind.RelativeOrAbsolute)};

			var rDictHeaderTemplates = new ResourceDictionary()
            {
                Source =
                    new Uri(
                        "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\Dictionaries\\HeaderTemplates.xaml",
                        UriKind.RelativeOrAbsolute)
            };

            var rDictRTemplates = new ResourceDictionary()
                                 {
                                     Source =
                                         new Uri(
                                             "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\SmartAssemblies\\Templates.xaml",
                                             UriKind.RelativeOrAbsolute)
                                 };

            var rDictRConfigTemplates = new ResourceDictionary()
                                       {
                                           Source =
                                                                              new Uri(
                                                                                  "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\SmartAssemblies\\ConfigTemplates.xaml",
                                                                                  UriKind.RelativeOrAbsolute)
                                       };

            var rDictTemplates = new ResourceDictionary()
            {
                Source =
                    new Uri(
                        "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\View\\TabTemplates.xaml",
                        UriKind.RelativeOrAbsolute)
            };

            var rDictSmartDetails = new ResourceDictionary()
            {
                Source =
                    new Uri(
                        "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\SmartDetails\\View\\TabTemplates.xaml",
                        UriKind.RelativeOrAbsolute)
            };

            var workShopDimensionConfig = new ResourceDictionary()
                                  {
                                      Source =
                                          new Uri(
                                              "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Classes\\WorkShop\\FramingDimensionConfig\\Templates.xaml",
                                              UriKind.RelativeOrAbsolute)
                                  };

            var customFramingJoins = new ResourceDictionary()
                                  {
                                      Source =
                                          new Uri(
                                              "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Classes\\Joins\\CustomFramingJoins\\ViewModel\\CustomJoinVmTabTemplates.xaml",
                                              UriKind.RelativeOrAbsolute)
                                  };

            var rDictHipValleyTemplates = new ResourceDictionary()
                                   {
                                       Source =
                                           new Uri(
                                               "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Classes\\Roof\\HipValley\\HipValleyConfigVmTabTemplates.xaml",
                                               UriKind.RelativeOrAbsolute)
                                   };

			var dimGridTemplates = new ResourceDictionary()
			{
				Source =
					new Uri(
						"pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\FramingDimensioning\\UI\\Resources\\TemplateResources\\TabTemplates.xaml",
						UriKind.RelativeOrAbsolute)
			};

			var cncMarkingConfig = new ResourceDictionary()
			{
				Source =
					new Uri(
						"pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Classes\\CNC\\MarkingConfig\\Templates.xaml",
						UriKind.RelativeOrAbsolute)
			};

			var numberingConfig = new ResourceDictionary()
			{
				Source =
					new Uri(
						"pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Classes\\Mark\\NumberingSetup\\View\\NumberingSetupTabTemplates.xaml",
                        UriKind.RelativeOrAbsolute)
			};


            ResourceDictionary trussNumberingConfig = new ResourceDictionary
            {
                Source =
					new Uri(
						"pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\TrussRT\\TrussMemberMark\\View\\TrussMemberMarkTabTemplates.xaml",
                        UriKind.RelativeOrAbsolute)
			};


            // The order of the adds matters when two dictionaries define the same key. WPF
            // searches merged dictionaries from last to first, so a key in numberingConfig would
            // win over the same key in rDictComboBox.
            window.Resources.MergedDictionaries.Add(rDictComboBox);
            window.Resources.MergedDictionaries.Add(rDictHeaderTemplates);
            window.Resources.MergedDictionaries.Add(rDictRTemplates);
            window.Resources.MergedDictionaries.Add(rDictRConfigTemplates);
            window.Resources.MergedDictionaries.Add(rDictTemplates);
            window.Resources.MergedDictionaries.Add(rDictSmartDetails);
            window.Resources.MergedDictionaries.Add(workShopDimensionConfig);
            window.Resources.MergedDictionaries.Add(customFramingJoins);
            window.Resources.MergedDictionaries.Add(rDictHipValleyTemplates);
            window.Resources.MergedDictionaries.Add(dimGridTemplates);
            window.Resources.MergedDictionaries.Add(cncMarkingConfig);
            window.Resources.MergedDictionaries.Add(numberingConfig);
        }

        /// <summary>
        /// Adds one more dictionary to a window's merged resources. If it runs after
        /// SetTemplateDictionaries, its keys take precedence over any equal keys merged there,
        /// because it is added last.
        /// </summary>
        public static void SetTrussNumberingTemplateDictionaries(TreeConfigMainWindow window)
        {

            ResourceDictionary trussNumberingConfig = new ResourceDictionary
            {
                Source =
                    new Uri(
                        "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\TrussRT\\TrussMemberMark\\View\\TrussMemberMarkTabTemplates.xaml",
                        UriKind.RelativeOrAbsolute)
            };
            window.Resources.MergedDictionaries.Add(trussNumberingConfig);

        }


        #endregion
    }
}

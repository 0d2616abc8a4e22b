/*
 * Opens the column reinforcement configuration window as a modal dialog. ShowForm clears the
 * preview name shared with the view model and creates a fresh shower. It then merges the tab
 * templates, reads the document's rebar, hook, partition, coupler and corbel types, and sizes and
 * labels the form. Next it attaches a configuration manager filtered to the default
 * configuration's section shape and adds one radio button per shape that changes that filter. The
 * shower is held in a static field so the button handlers can reach its configuration manager.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SybeMex.Common.UI;
using SybeMex.CommonControls.UI.TreeConfiguration;
using SybeMex.ElementExtentions;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;
using SybeMex.Revit.ReinforcementTools.Converters;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.DataCollectors;
using SybeMex.Revit.ReinforcementTools.Services;
using SybeMex.Utilities.AppDomainUtils;
using Ac.Gui.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace SybeMex.Revit.ReinforcementTools.View.Column
{
    /// <summary>
    /// The column reinforcement configuration window, on the model of the beam one.
    /// </summary>
    public class ColumnReinforcementView : TMainWindow2Shower<ColumnReinforcementViewVm>
    {
        /// <summary>
        /// One fixed identifier is used by both the parameterless constructor and ShowForm, so both
        /// address the same window.
        /// </summary>
        private const string WindowGuid = "7115ACC9-2DF7-4858-AB5B-5F1B0F3B0CC5";

        public ColumnReinforcementView() : base(WindowGuid)
        {
        }

        private static TMainWindow2Shower<ColumnReinforcementViewVm> _shower;

        /// <summary>
        /// Lists the repository's configurations of one section shape, chosen above the list.
        /// Returns the dialog result, or null when setup or display throws.
        /// </summary>
        public static bool? ShowForm(UIApplication uiApp, string caption, ColumnReinforcementRepository repository)
        {
            // Clearing the stored name makes the next ColumnReinforcementViewVm treat its
            // configuration as newly loaded. As a result, the reset bar-type check runs again each
            // time this window is opened.
            MessageGenerator.PreviewConigurationName = string.Empty;
            _shower = new TMainWindow2Shower<ColumnReinforcementViewVm>(WindowGuid, true);
            Document doc = uiApp.ActiveUIDocument.Document;
            try
            {
                TreeConfigWindowHelperRebar.SetColumnTemplateDictionaries(_shower.Form);

                // These run before the configuration manager is created, so the current document's
                // types are loaded before any configuration is shown.
                RebarBarCollector.GetRebarBarTypes(doc);
                RebarBarCollector.GetRebarStandardHookTypes(doc);
                RebarBarCollector.GetRebarStirrupTieHookTypes(doc);
                RebarBarCollector.GetRebarPartitions(doc);
                RebarBarCollector.GetRebarCouplers(doc);
                ElementTypesCollector.GetCorbelTypes(doc);

                _shower.Form.DocHolder = new DocumentContainer(uiApp);
                _shower.Form.Width = 1200;
                _shower.Form.Height = 1000;
                _shower.Form.HelpUrl = ConfigAppDomain.GetHelpUrl(nameof(ColumnReinforcementView));
                _shower.Form.Title = caption;
                _shower.Form.TreeConfigSaveAsMenuItem.Header = Ac.Mui.Localization.GetString("labelSaveAs", "Save As");
                _shower.Form.buttonOk.Content = Ac.Mui.Localization.GetString("labelSaveAndClose", "Save & Close");

                var config = repository.GetDefaultConfig().Item;
                // The list starts filtered to the default configuration's shape, which matches the
                // radio button that is checked below.
                repository.SetFilter(config.BType);
                _shower.ConfigManager = new ColumnReinforcementConfigurationManager(_shower.Form, doc, repository);
                foreach (var shape in new[] { SectionShape.Rect, SectionShape.Round })
                {
                    var button = new RadioButton
                    {
                        Content = TranslateEnum.GetDescription(shape),
                        GroupName = nameof(SectionShape),
                        IsChecked = config.BType == shape,
                        Margin = new Thickness(5),
                        VerticalAlignment = VerticalAlignment.Center
                    };
                    // foreach gives each pass its own shape variable, so each button's handler
                    // sets its own shape. The handler reads the static _shower at click time.
                    button.Checked += (sender, e) => (_shower.ConfigManager as ColumnReinforcementConfigurationManager).SetFilter(shape);
                    _shower.Form.FirstRowDockPlaceholder.Children.Add(button);
                }

                ConfigurabelWindowSettingsAutomatic.BindWindowSettingsToFile(_shower.Form, "ColumnReinforcementParametersTree.xml");

                return _shower.Form.ShowDialog();
            }
            catch (Exception e)
            {
                // On failure the error is shown, the shower's WasAlreadyOpened flag is cleared,
                // and the method falls through to return null instead of a dialog result.
                ExceptionHandler.Show(e);
                _shower.WasAlreadyOpened = false;
            }

            return null;
        }
    }
}

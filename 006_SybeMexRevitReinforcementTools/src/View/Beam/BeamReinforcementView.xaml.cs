/*
 * Opens the modal window for editing beam reinforcement configurations in the active Revit
 * document. ShowForm builds a fresh window holder, stores it and the document in static fields,
 * reads rebar data from the document, and sizes and labels the form. In modify mode it uses the
 * caller's repository, hides the save-as, rename and delete actions, and preselects a tree node by
 * rebar type. Otherwise it filters the document's repository by the default section shape and adds
 * shape buttons whose handlers re-filter through the static holder.
 */
using System;
using System.Linq;
using System.Windows;
using SybeMex.Common.UI;
using SybeMex.CommonControls.UI;
using SybeMex.CommonControls.UI.TreeConfiguration;
using SybeMex.ElementExtentions;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.BeamReinforcement;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Beam;
using SybeMex.Repository.Repositories.Implementations;
using SybeMex.Utilities.AppDomainUtils;
using Ac.Gui.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace SybeMex.Revit.ReinforcementTools.View.Beam
{
	public class BeamReinforcementView : TMainWindow2Shower<BeamReinforcementViewVm>
	{
		public BeamReinforcementView() : base("BA74629B-F901-476B-B065-6F3F1379CCF9")
		{
		}

		/// <summary>
		/// Static so the Checked handlers, which get no window reference, can reach the
		/// configuration manager; each ShowForm call replaces it.
		/// </summary>
		private static TMainWindow2Shower<BeamReinforcementViewVm> _shower;
		private static Document _doc;

		public static bool? ShowForm(UIApplication uiApp, string caption,
			GenericRepository<BeamReinforcementConfig> reinfConfigRepo = null, bool okToSave = true, bool isModify = false, OwnerProperty rebarType = OwnerProperty.NotSet)
		{
			ReinforcementTools.Services.MessageGenerator.PreviewConigurationName = string.Empty;
			_shower = new TMainWindow2Shower<BeamReinforcementViewVm>("BA74629B-F901-476B-B065-6F3F1379CCF9", okToSave);
			_doc = uiApp.ActiveUIDocument.Document;
			try
			{
				TreeConfigWindowHelperRebar.SetBeamTemplateDictionaries(_shower.Form);

				// Bar types, hook types, partitions and couplers are read from the document before
				// the form is built; the return values are not kept here.
				RebarBarCollector.GetRebarBarTypes(uiApp.ActiveUIDocument.Document);

				RebarBarCollector.GetRebarStandardHookTypes(uiApp.ActiveUIDocument.Document);

				RebarBarCollector.GetRebarStirrupTieHookTypes(uiApp.ActiveUIDocument.Document);

				RebarBarCollector.GetRebarPartitions(uiApp.ActiveUIDocument.Document);

				RebarBarCollector.GetRebarCouplers(uiApp.ActiveUIDocument.Document);

				_shower.Form.DocHolder = new DocumentContainer(uiApp);

				_shower.Form.Width = 1200;
				_shower.Form.Height = 1000;

				_shower.Form.HelpUrl = ConfigAppDomain.GetHelpUrl(nameof(BeamReinforcementView));
				_shower.Form.Title = caption;
				_shower.Form.TreeConfigSaveAsMenuItem.Header = Ac.Mui.Localization.GetString("labelSaveAs", "Save As");
				_shower.Form.buttonOk.Content = Ac.Mui.Localization.GetString("labelSaveAndClose", "Save & Close");

				// Both conditions are needed; isModify with a null repository takes the default
				// branch instead.
				if (isModify && reinfConfigRepo != null)
				{
					_shower.ConfigManager = new BeamReinforcementConfigurationManager(_shower.Form, _doc, reinfConfigRepo);
					_shower.Form.btSaveA.Visibility = Visibility.Hidden;
					_shower.Form.TreeConfigSaveAsMenuItem.Visibility = Visibility.Hidden;
					_shower.Form.TreeConfigRenameMenuItem.Visibility = Visibility.Hidden;
					_shower.Form.TreeConfigDeleteMenuItem.Visibility = Visibility.Hidden;
					// Any failure while binding or selecting is swallowed, so the window still
					// opens without a preselected node.
					try
					{
						_shower.Form.BindCurrentConfig(_shower.Form.Nodes);

						// Nodes are found by display name; a name with no match leaves its
						// variable null.
						var vMainBar = _shower.Form.Nodes.TreeNodes.Where(node => node.Name == "Main rebar").ToList().FirstOrDefault();
						var vStirrup = _shower.Form.Nodes.TreeNodes.Where(node => node.Name == "Stirrups").ToList().FirstOrDefault();
						var vSupport = _shower.Form.Nodes.TreeNodes.Where(node => node.Name == "Support").ToList().FirstOrDefault();
						// OwnerProperty.NotSet or any other value leaves the list selection as
						// binding set it.
						if (rebarType == OwnerProperty.BeamMainBar)
							_shower.Form.listBox.SelectedIndex = _shower.Form.Nodes.TreeNodes.IndexOf(vMainBar);
						else if (rebarType == OwnerProperty.BeamStirrup)
							_shower.Form.listBox.SelectedIndex = _shower.Form.Nodes.TreeNodes.IndexOf(vStirrup);
						else if (rebarType == OwnerProperty.BeamSupport)
							_shower.Form.listBox.SelectedIndex = _shower.Form.Nodes.TreeNodes.IndexOf(vSupport);
					}
					catch (Exception)
					{
						// Ignored
					}
				}
				else
				{
					var repository = BeamReinforcementRepository.GetRepository(_doc);
					// The default config's section shape drives both the initial repository filter
					// and which shape button starts checked.
					var config = repository.GetDefaultConfig().Item;
					repository.SetFilter(config.BType);

					_shower.ConfigManager = new BeamReinforcementConfigurationManager(_shower.Form, _doc, repository);
					var dp = _shower.Form.FirstRowDockPlaceholder;
					var defSection = new BeamSectionConfig()
					{
						DataContext = new BeamSectionTypeVM() { BType = config.BType }
					};
					dp.Children.Add(defSection);


					// IsChecked is set before each handler is attached, so the initial state does
					// not call SetFilter again.
					defSection.rectButton.IsChecked = config.BType == SectionShape.Rect;
					defSection.rectButton.Checked += RectButtonChecked;

					defSection.lRightButton.IsChecked = config.BType == SectionShape.LRight;
					defSection.lRightButton.Checked += LRightButtonChecked;

					defSection.tInvertSymButton.IsChecked = config.BType == SectionShape.TInvertSym;
					defSection.tInvertSymButton.Checked += TInvertSymButtonChecked;
				}

				// Window settings are tied to this file name, so they carry over between openings.
				ConfigurabelWindowSettingsAutomatic.BindWindowSettingsToFile(_shower.Form, "BeamReinforcementParametersTree.xml");

				// Returns the dialog result: true, false or null.
				return _shower.Form.ShowDialog();
			}
			catch (Exception e2)
			{
				// The error is shown and WasAlreadyOpened is cleared before falling through to
				// return null.
				ExceptionHandler.Show(e2);
				_shower.WasAlreadyOpened = false;
			}

			return null;
		}

		/// <summary>
		/// Each shape handler re-filters the configurations by its shape; the cast works because
		/// both branches of ShowForm create this manager type.
		/// </summary>
		private static void RectButtonChecked(object sender, RoutedEventArgs e)
		{
			(_shower.ConfigManager as BeamReinforcementConfigurationManager).SetFilter(SectionShape.Rect);
		}

		private static void LRightButtonChecked(object sender, RoutedEventArgs e)
		{
			(_shower.ConfigManager as BeamReinforcementConfigurationManager).SetFilter(SectionShape.LRight);
		}

		private static void TInvertSymButtonChecked(object sender, RoutedEventArgs e)
		{
			(_shower.ConfigManager as BeamReinforcementConfigurationManager).SetFilter(SectionShape.TInvertSym);
		}
	}
}

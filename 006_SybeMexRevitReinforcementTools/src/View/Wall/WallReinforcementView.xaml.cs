/*
 * Opens the wall reinforcement configuration dialog in Revit and, in modify mode, preselects the
 * tree node and tab for one kind of bar. ShowForm builds a fresh shower in the static _shower
 * field and loads bar, hook, partition, fabric, cover and end-treatment data from the active
 * document. It then attaches a configuration manager over the given repository and adjusts the
 * window's size, captions and menus. In modify mode it binds the current configuration, finds
 * nodes by their TAG strings, and turns the OwnerProperty value into a node index and a tab index.
 * The static _shower and _selectedTabNr are shared by ShowForm and the SelectionChanged handler it
 * subscribes.
 */
using System;
using System.Linq;
using System.Windows;
using SybeMex.Common.UI;
using SybeMex.CommonControls.UI.TreeConfiguration;
using SybeMex.ElementExtentions;
using SybeMex.Repository.Repositories.Implementations;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.DataCollectors;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall;
using SybeMex.Revit.ReinforcementTools.Services;
using SybeMex.Utilities.AppDomainUtils;
using Autodesk.Revit.UI;

namespace SybeMex.Revit.ReinforcementTools.View.Wall
{
	/// <summary>
	/// Adds only a constructor. The dialog is driven through the static ShowForm, which builds and
	/// shows its own shower instance, not this object.
	/// </summary>
	public class WallReinforcementView : TMainWindow2Shower<WallReinforcementTreeWindowVm>
	{
		/// <summary>
		/// Replaced on every ShowForm call. The SelectionChanged lambda reaches the form through
		/// this field when it fires, so it reads whichever shower the field holds at that moment.
		/// </summary>
		private static TMainWindow2Shower<WallReinforcementTreeWindowVm> _shower;
		/// <summary>
		/// Tab index of the bar's tab, applied once the node is chosen and again by the list-box
		/// handler below. The AdditionalBar, StructuralFabricArea and unmatched owners keep the
		/// first tab.
		/// </summary>
		private static int _selectedTabNr;

		/// <summary>
		/// Passes the same identifier string that ShowForm gives to the shower it creates.
		/// </summary>
		public WallReinforcementView() : base("B67B5E61-37EE-4098-B81E-FCB740B89A6B")
		{
		}

		/// <summary>
		/// Form for creating and modifying walls schemes.
		/// </summary>
		public static bool? ShowForm(UIApplication uiApp,
			string caption,
			GenericRepository<WallReinforcementConfiguration> reinfConfigRepo,
			bool okToSave = true,
			bool isModify = false,
			OwnerProperty rebarOwner = OwnerProperty.NotSet)
		{
			// Reset on each call before the window is built, so a value set earlier is not carried
			// into this session.
			MessageGenerator.PreviewConigurationName = string.Empty;
			// okToSave is used only here, where it is handed to the new shower.
			_shower = new TMainWindow2Shower<WallReinforcementTreeWindowVm>("B67B5E61-37EE-4098-B81E-FCB740B89A6B", okToSave);
			// Any exception from setup or from ShowDialog that is not caught by the inner
			// modify-mode catch ends up in the outer catch. That catch reports the exception and
			// makes ShowForm return null.
			try
			{
				// The template dictionaries go onto the form before the configuration manager is
				// created, and that manager receives this same form.
				TreeConfigWindowHelperRebar.SetWallTemplateDictionaries(_shower.Form);
				// Each collector call reads uiApp.ActiveUIDocument.Document. This is the same
				// document later passed to the configuration manager, so all of them must run
				// against an open document.
				RebarBarCollector.GetRebarBarTypes(uiApp.ActiveUIDocument.Document);
				RebarBarCollector.GetRebarStandardHookTypes(uiApp.ActiveUIDocument.Document);
				RebarBarCollector.GetRebarStirrupTieHookTypes(uiApp.ActiveUIDocument.Document);
				RebarBarCollector.GetRebarPartitions(uiApp.ActiveUIDocument.Document);
				RebarBarCollector.GetFabricSheetTypes(uiApp.ActiveUIDocument.Document);
				RebarBarCollector.GetFabricAreaTypes(uiApp.ActiveUIDocument.Document);
				RebarBarCollector.GetRebarCovers(uiApp.ActiveUIDocument.Document);
				RebarBarCollector.GetRebarEndTreatments(uiApp.ActiveUIDocument.Document);

				// Created after all collectors have run and before any menu changes. It ties the
				// form to the active document and to reinfConfigRepo.
				_shower.ConfigManager = new WallReinforcementConfigurationManager(_shower.Form,
					uiApp.ActiveUIDocument.Document, reinfConfigRepo);
				// Unlike the manager above, DocHolder wraps the whole UIApplication, not just the
				// document.
				_shower.Form.DocHolder = new DocumentContainer(uiApp);
				// A fixed starting size of 1200 by 1000. BindWindowSettingsToFile is called later,
				// after these values are set.
				_shower.Form.Width = 1200;
				_shower.Form.Height = 1000;
				_shower.Form.HelpUrl = ConfigAppDomain.GetHelpUrl();
				_shower.Form.Title = caption;
				_shower.Form.TreeConfigSaveAsMenuItem.Header = Ac.Mui.Localization.GetString("labelSaveAs",
					"Save As");
				_shower.Form.buttonOk.Content = Ac.Mui.Localization.GetString("labelSaveAndClose",
					"Save & Close");
				// Create New is made visible by default. It is hidden again only in modify mode,
				// together with Rename and Delete.
				_shower.Form.TreeConfigCreateNewMenuItem.Visibility = Visibility.Visible;
				// Modify mode binds the current configuration. When rebarOwner names a bar, it
				// also preselects the matching node and tab. Every step here sits inside the inner
				// try, so a failure still lets the dialog open.
				if (isModify)
				{
					_shower.Form.TreeConfigRenameMenuItem.Visibility = Visibility.Collapsed;
					_shower.Form.TreeConfigDeleteMenuItem.Visibility = Visibility.Collapsed;
					_shower.Form.TreeConfigCreateNewMenuItem.Visibility = Visibility.Collapsed;
					try
					{
						// Binding comes first because the TAG lookups below search Nodes.TreeNodes
						// after this call.
						_shower.Form.BindCurrentConfig(_shower.Form.Nodes);

						// Each lookup takes the first node whose TAG matches the string exactly,
						// or null when none does. A null node only matters if the switch reaches a
						// case that uses it.
						var externalLayers = _shower.Form.Nodes.TreeNodes.Where(node => node.TAG == "External").ToList().FirstOrDefault();
						var internalLayers = _shower.Form.Nodes.TreeNodes.Where(node => node.TAG == "Internal").ToList().FirstOrDefault();
						var opening = _shower.Form.Nodes.TreeNodes.Where(node => node.TAG == "Opening").ToList().FirstOrDefault();
						var perimeter = _shower.Form.Nodes.TreeNodes.Where(node => node.TAG == "Perimeter").ToList().FirstOrDefault();
						var door = _shower.Form.Nodes.TreeNodes.Where(node => node.TAG == "Door").ToList().FirstOrDefault();
						var window = _shower.Form.Nodes.TreeNodes.Where(node => node.TAG == "Window").ToList().FirstOrDefault();
						var lConnections = _shower.Form.Nodes.TreeNodes.Where(node => node.TAG == "L connection").ToList().FirstOrDefault();
						var additional = _shower.Form.Nodes.TreeNodes.Where(node => node.TAG == "Additional").ToList().FirstOrDefault();
						var fabricSheet = _shower.Form.Nodes.TreeNodes.Where(node => node.TAG == "Fabric sheet").ToList().FirstOrDefault();

						// The SelectionChanged lambda below captures this local. Its value after
						// the switch is the node index the handler compares against.
						var rebarIndex = 0;
						// Reset on each call because the field is static and would otherwise keep
						// the tab from a previous call.
						_selectedTabNr = 0;

						// Every case follows one pattern: find the node's position, select it in
						// listBox, then store the position of the tab whose DisplayName matches
						// exactly. NotSet, and any owner without a case, leave both indexes at 0.
						// In that case the handler reapplies tab 0 whenever the first node is
						// picked.
						switch (rebarOwner)
						{
							// Example: if the opening node is third in TreeNodes and U/O-Stirrups
							// is its second tab, rebarIndex becomes 2 and _selectedTabNr becomes
							// 1. Top and bottom U-stirrups share this result.
							case OwnerProperty.TopOpeningUStirrup:
							case OwnerProperty.BottomOpeningUStirrup:
								rebarIndex = _shower.Form.Nodes.TreeNodes.IndexOf(opening);
								_shower.Form.listBox.SelectedIndex = rebarIndex;
								// Tab lookup depends on the exact DisplayName text. If no tab
								// carries that text, FirstOrDefault yields null.
								var tabItem0 = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.Where(tab => tab.DisplayName == "U/O-Stirrups").FirstOrDefault();
								_selectedTabNr = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.IndexOf(tabItem0);
								break;
							// Left and right opening U-stirrups resolve to the same node and tab
							// as top and bottom.
							case OwnerProperty.LeftOpeningUStirrup:
							case OwnerProperty.RightOpeningUStirrup:
								rebarIndex = _shower.Form.Nodes.TreeNodes.IndexOf(opening);
								_shower.Form.listBox.SelectedIndex = rebarIndex;
								var tabItem1 = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.Where(tab => tab.DisplayName == "U/O-Stirrups").FirstOrDefault();
								_selectedTabNr = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.IndexOf(tabItem1);
								break;
							// Both perimeter stirrup directions go to the perimeter node's
							// U/O-Stirrups tab.
							case OwnerProperty.VerticalPerimeterUStirrup:
							case OwnerProperty.HorizontalPerimeterUStirrup:
								rebarIndex = _shower.Form.Nodes.TreeNodes.IndexOf(perimeter);
								_shower.Form.listBox.SelectedIndex = rebarIndex;
								var tabItem2 = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.Where(tab => tab.DisplayName == "U/O-Stirrups").FirstOrDefault();
								_selectedTabNr = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.IndexOf(tabItem2);
								break;
							// External and internal layers each keep separate Vertical Rebar and
							// Horizontal Rebar tabs, so each direction of each layer has its own
							// case.
							case OwnerProperty.ExternalLayerVerticalBar:
								rebarIndex = _shower.Form.Nodes.TreeNodes.IndexOf(externalLayers);
								_shower.Form.listBox.SelectedIndex = rebarIndex;
								var tabItem3 = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.Where(tab => tab.DisplayName == "Vertical Rebar").FirstOrDefault();
								_selectedTabNr = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.IndexOf(tabItem3);
								break;
							case OwnerProperty.ExternalLayerHorizontalBar:
								rebarIndex = _shower.Form.Nodes.TreeNodes.IndexOf(externalLayers);
								_shower.Form.listBox.SelectedIndex = rebarIndex;
								var tabItem4 = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.Where(tab => tab.DisplayName == "Horizontal Rebar").FirstOrDefault();
								_selectedTabNr = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.IndexOf(tabItem4);
								break;
							case OwnerProperty.InternalLayerVerticalBar:
								rebarIndex = _shower.Form.Nodes.TreeNodes.IndexOf(internalLayers);
								_shower.Form.listBox.SelectedIndex = rebarIndex;
								var tabItem5 = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.Where(tab => tab.DisplayName == "Vertical Rebar").FirstOrDefault();
								_selectedTabNr = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.IndexOf(tabItem5);
								break;
							case OwnerProperty.InternalLayerHorizontalBar:
								rebarIndex = _shower.Form.Nodes.TreeNodes.IndexOf(internalLayers);
								_shower.Form.listBox.SelectedIndex = rebarIndex;
								var tabItem6 = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.Where(tab => tab.DisplayName == "Horizontal Rebar").FirstOrDefault();
								_selectedTabNr = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.IndexOf(tabItem6);
								break;
							// Top and bottom edge bars, left and right edge bars (next case), and
							// OpeningEdge further down all resolve to the opening node's Edge
							// Rebar tab.
							case OwnerProperty.OpeningTopEdgeBar:
							case OwnerProperty.OpeningBottomEdgeBar:
								rebarIndex = _shower.Form.Nodes.TreeNodes.IndexOf(opening);
								_shower.Form.listBox.SelectedIndex = rebarIndex;
								var tabItem7 = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.Where(tab => tab.DisplayName == "Edge Rebar").FirstOrDefault();
								_selectedTabNr = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.IndexOf(tabItem7);
								break;
							case OwnerProperty.OpeningLeftEdgeBar:
							case OwnerProperty.OpeningRightEdgeBar:
								rebarIndex = _shower.Form.Nodes.TreeNodes.IndexOf(opening);
								_shower.Form.listBox.SelectedIndex = rebarIndex;
								var tabItem8 = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.Where(tab => tab.DisplayName == "Edge Rebar").FirstOrDefault();
								_selectedTabNr = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.IndexOf(tabItem8);
								break;
							// OpeningDiagonalEdgeBar and OpeningDiagonal both resolve to the
							// opening node's Diagonal Rebar tab.
							case OwnerProperty.OpeningDiagonalEdgeBar:
								rebarIndex = _shower.Form.Nodes.TreeNodes.IndexOf(opening);
								_shower.Form.listBox.SelectedIndex = rebarIndex;
								var tabItem9 = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.Where(tab => tab.DisplayName == "Diagonal Rebar").FirstOrDefault();
								_selectedTabNr = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.IndexOf(tabItem9);
								break;

							case OwnerProperty.OpeningEdge:
								rebarIndex = _shower.Form.Nodes.TreeNodes.IndexOf(opening);
								_shower.Form.listBox.SelectedIndex = rebarIndex;
								var tabItem10 = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.Where(tab => tab.DisplayName == "Edge Rebar").FirstOrDefault();
								_selectedTabNr = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.IndexOf(tabItem10);
								break;
							case OwnerProperty.OpeningDiagonal:
								rebarIndex = _shower.Form.Nodes.TreeNodes.IndexOf(opening);
								_shower.Form.listBox.SelectedIndex = rebarIndex;
								var tabItem11 = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.Where(tab => tab.DisplayName == "Diagonal Rebar").FirstOrDefault();
								_selectedTabNr = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.IndexOf(tabItem11);
								break;
							// OpeningUStirrup lands on the same opening node and U/O-Stirrups tab
							// as the four directional stirrup owners above.
							case OwnerProperty.OpeningUStirrup:
								rebarIndex = _shower.Form.Nodes.TreeNodes.IndexOf(opening);
								_shower.Form.listBox.SelectedIndex = rebarIndex;
								var tabItem12 = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.Where(tab => tab.DisplayName == "U/O-Stirrups").FirstOrDefault();
								_selectedTabNr = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.IndexOf(tabItem12);
								break;


							// Door and window owners repeat the opening pattern on their own
							// nodes, using the Edge Rebar, Diagonal Rebar and U/O-Stirrups tabs.
							case OwnerProperty.DoorEdge:
								rebarIndex = _shower.Form.Nodes.TreeNodes.IndexOf(door);
								_shower.Form.listBox.SelectedIndex = rebarIndex;
								var tabItem13 = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.Where(tab => tab.DisplayName == "Edge Rebar").FirstOrDefault();
								_selectedTabNr = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.IndexOf(tabItem13);
								break;
							case OwnerProperty.DoorDiagonal:
								rebarIndex = _shower.Form.Nodes.TreeNodes.IndexOf(door);
								_shower.Form.listBox.SelectedIndex = rebarIndex;
								var tabItem14 = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.Where(tab => tab.DisplayName == "Diagonal Rebar").FirstOrDefault();
								_selectedTabNr = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.IndexOf(tabItem14);
								break;
							case OwnerProperty.DoorUStirrup:
								rebarIndex = _shower.Form.Nodes.TreeNodes.IndexOf(door);
								_shower.Form.listBox.SelectedIndex = rebarIndex;
								var tabItem15 = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.Where(tab => tab.DisplayName == "U/O-Stirrups").FirstOrDefault();
								_selectedTabNr = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.IndexOf(tabItem15);
								break;

							case OwnerProperty.WindowEdge:
								rebarIndex = _shower.Form.Nodes.TreeNodes.IndexOf(window);
								_shower.Form.listBox.SelectedIndex = rebarIndex;
								var tabItem16 = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.Where(tab => tab.DisplayName == "Edge Rebar").FirstOrDefault();
								_selectedTabNr = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.IndexOf(tabItem16);
								break;
							case OwnerProperty.WindowDiagonal:
								rebarIndex = _shower.Form.Nodes.TreeNodes.IndexOf(window);
								_shower.Form.listBox.SelectedIndex = rebarIndex;
								var tabItem17 = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.Where(tab => tab.DisplayName == "Diagonal Rebar").FirstOrDefault();
								_selectedTabNr = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.IndexOf(tabItem17);
								break;
							case OwnerProperty.WindowUStirrup:
								rebarIndex = _shower.Form.Nodes.TreeNodes.IndexOf(window);
								_shower.Form.listBox.SelectedIndex = rebarIndex;
								var tabItem18 = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.Where(tab => tab.DisplayName == "U/O-Stirrups").FirstOrDefault();
								_selectedTabNr = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.IndexOf(tabItem18);
								break;

							// Perimeter edge and diagonal owners use the perimeter node, the same
							// node as the perimeter stirrups.
							case OwnerProperty.PerimeterEdge:
								rebarIndex = _shower.Form.Nodes.TreeNodes.IndexOf(perimeter);
								_shower.Form.listBox.SelectedIndex = rebarIndex;
								var tabItem19 = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.Where(tab => tab.DisplayName == "Edge Rebar").FirstOrDefault();
								_selectedTabNr = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.IndexOf(tabItem19);
								break;
							case OwnerProperty.PerimeterDiagonal:
								rebarIndex = _shower.Form.Nodes.TreeNodes.IndexOf(perimeter);
								_shower.Form.listBox.SelectedIndex = rebarIndex;
								var tabItem20 = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.Where(tab => tab.DisplayName == "Diagonal Rebar").FirstOrDefault();
								_selectedTabNr = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.IndexOf(tabItem20);
								break;
							// AdditionalEdge is looked up under the perimeter node, not the
							// additional node, on its Additional Edge Rebar tab.
							case OwnerProperty.AdditionalEdge:
								rebarIndex = _shower.Form.Nodes.TreeNodes.IndexOf(perimeter);
								_shower.Form.listBox.SelectedIndex = rebarIndex;
								var tabItem21 = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.Where(tab => tab.DisplayName == "Additional Edge Rebar").FirstOrDefault();
								_selectedTabNr = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.IndexOf(tabItem21);
								break;

							// All four corner owners select the L connection node and differ only
							// in the corner tab they look up.
							case OwnerProperty.LOuter:
								rebarIndex = _shower.Form.Nodes.TreeNodes.IndexOf(lConnections);
								_shower.Form.listBox.SelectedIndex = rebarIndex;
								var tabItem22 = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.Where(tab => tab.DisplayName == "L - Outer Corner").FirstOrDefault();
								_selectedTabNr = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.IndexOf(tabItem22);
								break;
							case OwnerProperty.BOuter:
								rebarIndex = _shower.Form.Nodes.TreeNodes.IndexOf(lConnections);
								_shower.Form.listBox.SelectedIndex = rebarIndex;
								var tabItem23 = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.Where(tab => tab.DisplayName == "B - Outer Corner").FirstOrDefault();
								_selectedTabNr = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.IndexOf(tabItem23);
								break;
							case OwnerProperty.LInner:
								rebarIndex = _shower.Form.Nodes.TreeNodes.IndexOf(lConnections);
								_shower.Form.listBox.SelectedIndex = rebarIndex;
								var tabItem24 = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.Where(tab => tab.DisplayName == "L - Inner Corner").FirstOrDefault();
								_selectedTabNr = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.IndexOf(tabItem24);
								break;
							case OwnerProperty.BInner:
								rebarIndex = _shower.Form.Nodes.TreeNodes.IndexOf(lConnections);
								_shower.Form.listBox.SelectedIndex = rebarIndex;
								var tabItem25 = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.Where(tab => tab.DisplayName == "B - Inner Corner").FirstOrDefault();
								_selectedTabNr = _shower.Form.Nodes.TreeNodes[rebarIndex].TabsProvider.IndexOf(tabItem25);
								break;

							// Only the node is selected, so _selectedTabNr keeps its reset value
							// of 0.
							case OwnerProperty.AdditionalBar:
								rebarIndex = _shower.Form.Nodes.TreeNodes.IndexOf(additional);
								_shower.Form.listBox.SelectedIndex = rebarIndex;
								break;
							// Same as AdditionalBar: the fabric sheet node is selected and the tab
							// index stays 0.
							case OwnerProperty.StructuralFabricArea:
								rebarIndex = _shower.Form.Nodes.TreeNodes.IndexOf(fabricSheet);
								_shower.Form.listBox.SelectedIndex = rebarIndex;
								break;
						}
						// The node chosen above shows its first tab; the bar's tab is chosen here.
						// The handler is subscribed after the switch has already set SelectedIndex,
						// so from then on the bar's tab is chosen again whenever its node is picked;
						// other nodes are left alone. Exceptions from that assignment are ignored.
						_shower.Form.tc.SelectedIndex = _selectedTabNr;
						// The lambda keeps the local rebarIndex as set after the switch. It reads
						// the static _selectedTabNr anew each time it fires.
						_shower.Form.listBox.SelectionChanged += (sender, args) => { try { if (_shower.Form.listBox.SelectedIndex == rebarIndex) _shower.Form.tc.SelectedIndex = _selectedTabNr; } catch { } };
					}
					catch (Exception)
					{
						
					}
				}

				// Window settings are bound to this file on both the create and the modify path,
				// just before the dialog is shown.
				ConfigurabelWindowSettingsAutomatic.BindWindowSettingsToFile(_shower.Form, "WallReinforcementParametersTree.xml");

				// Blocks until the dialog closes and hands its result straight to the caller.
				return _shower.Form.ShowDialog();
			}
			catch (Exception e)
			{
				// Shows the exception to the user instead of letting it reach the caller.
				Ac.Gui.Forms.ExceptionHandler.Show(e);
				// Cleared after a failure so the shower is not left marked as already opened.
				_shower.WasAlreadyOpened = false;
			}
			// Reached only through the outer catch, so callers receive null instead of a dialog
			// result.
			return null;
		}
	}
}

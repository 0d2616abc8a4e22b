/*
 * Code-behind for a dialog that edits a RebarHostTypesConfig. The constructor binds the config as
 * the DataContext and keeps the Revit document in DocHolder. Choosing a list entry points the
 * host-type and config detail views at that entry's data. OK persists the config and closes with
 * DialogResult true, while Cancel closes with false without persisting. A static flag on
 * HostObjectLayerConfigVM is true from the first content render until the window closes.
 */
using System;
using System.Windows;
using System.Windows.Input;
using SybeMex.Revit.FramingExtensions4D.Forms;
using SybeMex.Revit.FramingExtensions4D.Frame.Layers;
using SybeMex.Revit.ReinforcementTools.RebarHost;
using SybeMex.Revit.ReinforcementTools.RebarHost.ViewModel;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModelHybrid;
using SybeMex.Utilities.AppDomainUtils;
using Autodesk.Revit.DB;

namespace SybeMex.Revit.ReinforcementTools.Forms.BeamReinforcement.BeamLink
{
    /// <summary>
    /// Interaction logic for LinkWindow.xaml
    /// </summary>
    public partial class LinkWindow 
    {
        public RebarHostTypesConfig LinkWindowVM { get; set; }

        /// <summary>
        /// XmlIgnore keeps the document holder out of XML serialization of this object.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public WPF_DOC_HACk DocHolder { get; set; }

        private RebarHostAndConfigInfoVM _selectedType = null;
        /// <summary>
        /// Registers the standard Help command, which WPF binds to F1 by default, so every
        /// construction path gets help support.
        /// </summary>
        public LinkWindow()
        {
            InitializeComponent();

            var binding = new CommandBinding(ApplicationCommands.Help);
            binding.CanExecute += CanHelpExecute;
            binding.Executed += HelpExecuted;
            CommandBindings.Add(binding);
        }

        public void SetTitle(string title)
        {
            Title = title;
        }
        /// <summary>
        /// Chaining to this() runs InitializeComponent and the Help binding before the DataContext
        /// is set.
        /// </summary>
        public LinkWindow( Document doc, RebarHostTypesConfig linkWindow, RebarHostAndConfigInfoVM selectedType=null) : this()
        {
            _selectedType = selectedType;
            LinkWindowVM = linkWindow;

            DataContext = LinkWindowVM;

            DocHolder = new WPF_DOC_HACk();
            DocHolder.ProjectDocument = doc;

            Width = 1300;
        }

        private void OnTreeSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // SelectionChanged is a bubbling routed event, so nested selectors inside the
                // detail views also raise it here; only events from a ListBox rebind the panels.
                if (e.Source is System.Windows.Controls.ListBox)
                {
                    var item = listBox.SelectedItem as RebarHostAndConfigInfoVM;

                    if (item != null)
                    {
                        hostTypeInfo.DataContext = item.RebartHostTypeInfo;

                        configView.DataContext = item.ConfigInfo;
                    }
                }
            }
            catch {}
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Index 0 is selected first so a detail view is filled even when no preselected
                // type is passed.
                listBox.SelectedIndex = 0;
                if (_selectedType != null)
                {
                    this.listBox.SelectedItem = _selectedType;
                }
            }
            catch
            {}
        }

        private void ok_Click(object sender, RoutedEventArgs e)
        {
            // Persisting happens only on OK and only when a view model is present.
            LinkWindowVM?.Persist();

            DialogResult = true;

            Close();
        }

        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;

            Close();
        }

        private void LinkWindow_OnClosed(object sender, EventArgs e)
        {
            HostObjectLayerConfigVM.LinkFrameHostFormIsActive = false;
        }

        private void LinkWindow_OnContentRendered(object sender, EventArgs e)
        {
            HostObjectLayerConfigVM.LinkFrameHostFormIsActive = true;
        }

        private void CanHelpExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void HelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Opens the help address from the application configuration for an empty topic key.
            Ac.Gui.Controls.HttpLinkLauncher.OpenLink(ConfigAppDomain.GetHelpUrl(""));
        }
    }
}

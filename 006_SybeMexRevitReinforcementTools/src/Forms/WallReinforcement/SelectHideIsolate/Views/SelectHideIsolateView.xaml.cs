using System;
using System.Windows;
using Autodesk.Revit.UI;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ExternalEventHandlers;
using SybeMex.Revit.ReinforcementTools.Forms.WallReinforcement.SelectHideIsolate.ViewModel;

namespace SybeMex.Revit.ReinforcementTools.Forms.WallReinforcement.SelectHideIsolate.Views
{
    /// <summary>
    /// The modeless window that chooses which bars to select, hide or isolate; its actions run in
    /// the host through the view model's external event.
    /// </summary>
    public partial class SelectHideIsolateView : Window
    {
        private static SelectHideIsolateView _instance;

        private readonly SelectHideIsolateVM _viewModel;

        private SelectHideIsolateView(SelectHideIsolateVM viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
            DataContext = viewModel;
            selectBy.ItemsSource = Enum.GetValues(typeof(RebarSelectBy));
            allInView.IsChecked = viewModel.Model.SelectRebars == SelectRebars.AllInView;
            bySelectedHosts.IsChecked = viewModel.Model.SelectRebars == SelectRebars.BySelectedHosts;
            selectedRebars.IsChecked = viewModel.Model.SelectRebars == SelectRebars.SelectedRebars;
        }

        /// <summary>
        /// The open window, or a new one for the view model, which already holds the event and its
        /// handler; one window at a time.
        /// </summary>
        public static SelectHideIsolateView GetInstance(ExternalEvent externalEvent, SelectHideIsolateHandler handler, SelectHideIsolateVM viewModel)
        {
            return _instance ?? (_instance = new SelectHideIsolateView(viewModel));
        }

        private void OnSourceChecked(object sender, RoutedEventArgs e)
        {
            _viewModel.Model.SelectRebars = sender == bySelectedHosts ? SelectRebars.BySelectedHosts
                : sender == selectedRebars ? SelectRebars.SelectedRebars : SelectRebars.AllInView;
        }

        private void OnSelect(object sender, RoutedEventArgs e) => _viewModel.Run(RebarAction.Select);

        private void OnHide(object sender, RoutedEventArgs e) => _viewModel.Run(RebarAction.Hide);

        private void OnIsolate(object sender, RoutedEventArgs e) => _viewModel.Run(RebarAction.Isolate);

        private void OnClosed(object sender, EventArgs e) => _instance = null;
    }
}

using System.Windows;
using System.Windows.Input;
using Ac.Mui;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Common;
using SybeMex.Revit.WPFStyles.Base;
using SybeMex.Revit.WPFStyles.ObservableCollections;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Edge
{
    /// <summary>
    /// Thin wrapper that passes owner and config through to the side settings, where the list
    /// editing happens.
    /// </summary>
    public class ExtendEdgeSettingsVM : ModelWrapperSimple<SingleSideSettings<ExtendEdgeItemInConfig>>
    {
        public OneSideExtendEdgeSettingsVM SideSettings { get; set; }

        public ExtendEdgeSettingsVM(SingleSideSettings<ExtendEdgeItemInConfig> model, OwnerProperty owner, WallEdgeReinforcementConfigurationVM config)
            : base(model)
        {
            SideSettings = new OneSideExtendEdgeSettingsVM(model.SideSettings, owner, config);
        }
    }

    /// <summary>
    /// Edits the edge bar list of openings, doors or windows; the copy commands replace the list
    /// with copies of a sibling list of the same configuration.
    /// </summary>
    public class OneSideExtendEdgeSettingsVM : SideItemsSettingsVM<ExtendEdgeItemInConfig, ExtendEdgeItemInConfigVM>
    {
        private readonly WallEdgeReinforcementConfigurationVM _config;
        private ICommand _copyFromOpenOrDoorCommand;
        private ICommand _copyFromDoorOrWindowCommand;

        public OneSideExtendEdgeSettingsVM(SideSettings<ExtendEdgeItemInConfig> model, OwnerProperty owner, WallEdgeReinforcementConfigurationVM config)
            : base(model, owner)
        {
            _config = config;
        }

        // The columns of the list's tab: those of what its items hold are shown...
        public Visibility WallEdgeVisibility { get; } = Visibility.Visible;
        public Visibility ExtensionVisibility { get; } = Visibility.Visible;
        public Visibility SearchDistVisibility { get; } = Visibility.Visible;
        public Visibility AnchorageVisibility { get; } = Visibility.Visible;
        public Visibility BendBarsVisibility { get; } = Visibility.Visible;

        // ...the shape, bar length and start cover they lack are hidden, and the L leg, read for
        // perimeter edges alone.
        public Visibility BarShapeVisibility { get; } = Visibility.Hidden;
        public Visibility BarLengthVisibility { get; } = Visibility.Hidden;
        public Visibility LShapeLegVisibility { get; } = Visibility.Hidden;
        public Visibility StartCoverVisibility { get; } = Visibility.Hidden;

        public ICommand CopyFromOpenOrDoorCommand => _copyFromOpenOrDoorCommand ?? (_copyFromOpenOrDoorCommand = new RelayCommandWithRS(param => CopyOpenOrDoorItems()));

        public ICommand CopyFromDoorOrWindowCommand => _copyFromDoorOrWindowCommand ?? (_copyFromDoorOrWindowCommand = new RelayCommandWithRS(param => CopyDoorOrWindowItems()));

        public string MinSearchName => _owner == OwnerProperty.DoorEdge
            ? Localization.GetString(@"labelMinDoorWidth", "Min door width")
            : _owner == OwnerProperty.WindowEdge
                ? Localization.GetString(@"labelMinWindowWidth", "Min window width")
                : Localization.GetString(@"labelMinOpeningWidth", "Min opening width");

        public string MaxSearchName => _owner == OwnerProperty.DoorEdge
            ? Localization.GetString(@"labelMaxDoorWidth", "Max door width")
            : _owner == OwnerProperty.WindowEdge
                ? Localization.GetString(@"labelMaxWindowWidth", "Max window width")
                : Localization.GetString(@"labelMaxOpeningWidth", "Max opening width");

        /// <summary>
        /// The opening list copies from doors in its first button; every other list from openings.
        /// </summary>
        public string CopyOpenOrDoorName => _owner == OwnerProperty.OpeningEdge
            ? Localization.GetString(@"labelCopyFromDoor", "Copy from Door")
            : Localization.GetString(@"labelCopyFromOpening", "Copy from Opening");

        /// <summary>
        /// The window list copies from doors in its second button; every other list from windows.
        /// </summary>
        public string CopyDoorOrWindowName => _owner == OwnerProperty.WindowEdge
            ? Localization.GetString(@"labelCopyFromDoor", "Copy from Door")
            : Localization.GetString(@"labelCopyFromWindow", "Copy from Window");

        /// <summary>
        /// An opening copies from doors, a door or a window from openings. Any other owner does
        /// nothing.
        /// </summary>
        private void CopyOpenOrDoorItems()
        {
            switch (_owner)
            {
                case OwnerProperty.OpeningEdge:
                    ReplaceItems(_config.DoorSettings.SideSettings.Items);
                    break;
                case OwnerProperty.DoorEdge:
                case OwnerProperty.WindowEdge:
                    ReplaceItems(_config.OpeningsSettings.SideSettings.Items);
                    break;
            }
        }

        /// <summary>
        /// An opening or a door copies from windows, a window from doors. Any other owner does
        /// nothing.
        /// </summary>
        private void CopyDoorOrWindowItems()
        {
            switch (_owner)
            {
                case OwnerProperty.OpeningEdge:
                case OwnerProperty.DoorEdge:
                    ReplaceItems(_config.WindowSettings.SideSettings.Items);
                    break;
                case OwnerProperty.WindowEdge:
                    ReplaceItems(_config.DoorSettings.SideSettings.Items);
                    break;
            }
        }

        /// <summary>
        /// Clears this list and its model list, then appends a field-by-field copy of each source
        /// item, so the copies share no PersistModel with the source.
        /// </summary>
        private void ReplaceItems(ObservableCollectionEx<ExtendEdgeItemInConfigVM> source)
        {
            Items.Clear();
            Model.Items.Clear();
            foreach (var sourceItem in source)
            {
                var item = new ExtendEdgeItemInConfig();
                CopyItem(sourceItem, item);
                AddItem(item);
            }

            OnPropertyChanged(nameof(Items));
        }

        protected override ExtendEdgeItemInConfigVM CreateItemVM(ExtendEdgeItemInConfig item) => new ExtendEdgeItemInConfigVM(item, _owner);

        protected override bool IsSelectedInUi(ExtendEdgeItemInConfigVM item) => item.IsSelectedInUi;

        protected override void CopyItem(ExtendEdgeItemInConfigVM source, ExtendEdgeItemInConfig target)
        {
            target.Count = source.Count;
            target.RebarBarType = new PersistModel { Id = source.RebarBarType.Id, Name = source.RebarBarType.Name };
            target.MinSearchDist = source.MinSearchDist;
            target.MaxSearchDist = source.MaxSearchDist;
            target.AnchorageLength = source.AnchorageLength;
            target.LShapeLegLength = source.LShapeLegLength;
            target.Extension = source.Extension;
            target.WallEdge = source.WallEdge;
            target.BendBarsAtEdge = source.BendBarsAtEdge;
            target.LayerSide = source.LayerSide;
            target.EdgeCover = source.EdgeCover;
            target.ExteriorCover = source.ExteriorCover;
            target.InteriorCover = source.InteriorCover;
            target.EndCover = source.EndCover;
            target.CoverSide = source.CoverSide;
        }
    }
}

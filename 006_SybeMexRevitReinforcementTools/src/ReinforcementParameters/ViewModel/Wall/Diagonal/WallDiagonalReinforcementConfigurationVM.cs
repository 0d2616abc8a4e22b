/*
 * Wraps diagonal-bar configuration models for WPF binding. DiagItemInConfigVM exposes one item's
 * search range, bar length and wall edge, writing straight into the model's fields through
 * SetProperty. DiagonalSettingsVM wraps a single-side settings model and builds a
 * OneSideDiagSettingsVM for its SideSettings, passing along the owner and the wall diagonal
 * configuration view model.
 */
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Common;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Diagonal;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Common;
using System.Collections.Generic;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.Diagonal
{
    public class DiagItemInConfigVM : BarItemInConfigBaseVM
    {
        /// <summary>
        /// Fixed choice list for the WallEdge picker: top, bottom, or both edges.
        /// </summary>
        public List<PositionName> WallEdges { get; } = new List<PositionName>() { PositionName.Top, PositionName.Bottom, PositionName.TopAndBottom };

        public DiagItemInConfigVM(DiagItemInConfig model, OwnerProperty owner) : base(model, owner)
        {
        }

        public double MinSearchDist
        {
            get => (Model as DiagItemInConfig).MinSearchDist;
            // Each accessor casts the base Model to the diagonal item type; passing the member by
            // ref to SetProperty requires it to be a field, not a property.
            set => SetProperty(ref (Model as DiagItemInConfig).MinSearchDist, value);
        }

        public double MaxSearchDist
        {
            get => (Model as DiagItemInConfig).MaxSearchDist;
            set => SetProperty(ref (Model as DiagItemInConfig).MaxSearchDist, value);
        }

        public double BarLength
        {
            get => (Model as DiagItemInConfig).BarLength;
            set => SetProperty(ref (Model as DiagItemInConfig).BarLength, value);
        }

        public PositionName WallEdge
        {
            get => (Model as DiagItemInConfig).WallEdge;
            set => SetProperty(ref (Model as DiagItemInConfig).WallEdge, value);
        }
    }

    public class DiagonalSettingsVM : ModelWrapperSimple<SingleSideSettings<DiagItemInConfig>>
    {
        public OneSideDiagSettingsVM SideSettings { get; set; }

        public DiagonalSettingsVM(SingleSideSettings<DiagItemInConfig> model, OwnerProperty owner, WallDiagReinforcementConfigurationVM config) : base(model)
        {
            SideSettings = new OneSideDiagSettingsVM(model.SideSettings, owner, config);
        }
    }
}

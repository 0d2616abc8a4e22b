/*
 * Root view model for a column reinforcement configuration: it wraps the model and builds child
 * view models for covers, main bars, stirrups and corbel bars. Children that receive this instance
 * read BType from it.
 */
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Column;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Column
{
    public class ColumnReinforcementConfigVM : ModelWrapperSimple<ColumnReinforcementConfig>
    {
        public ColumnCoverVM Covers { get; set; }
        public ColumnMainBarConfigVM MainBarConfig { get; set; }
        public ColumnStirrupBarConfigVM StirrupBarConfig { get; set; }
        public ColumnCorbelBarConfigVM CorbelBarConfig { get; set; }

        public SectionShape BType
        {
            get => Model.BType;
            set => SetProperty(ref Model.BType, value);
        }

        public ColumnReinforcementConfigVM(ColumnReinforcementConfig model) : base(model)
        {
            Covers = new ColumnCoverVM(model.Covers, this);
            MainBarConfig = new ColumnMainBarConfigVM(model.MainBarConfig, this);
            // MainBarConfig must be built first because the stirrup view model receives it; the
            // corbel view model gets no parent reference.
            StirrupBarConfig = new ColumnStirrupBarConfigVM(model.StirrupBarConfig, MainBarConfig, this);
            CorbelBarConfig = new ColumnCorbelBarConfigVM(model.CorbelBarConfig);
        }
    }
}

/*
 * Holds the chosen beam section shape as a bindable property, starting as rectangular, with
 * changes raised through SetProperty.
 */
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.WPFStyles.Base;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Beam
{
    public class BeamSectionTypeVM : BindableBase
    {
        private SectionShape _bType = SectionShape.Rect;

        public BeamSectionTypeVM()
        { }

        public SectionShape BType
        {
            get => _bType;
            set => SetProperty(ref _bType, value);
        }
    }
}

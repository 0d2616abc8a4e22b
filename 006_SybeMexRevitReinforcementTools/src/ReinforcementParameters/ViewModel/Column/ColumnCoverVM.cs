/*
 * Exposes a column's cover distances (top, bottom, left, right) for editing. The explanatory
 * image, the labels and the visibility are chosen from the section shape held by the owning
 * ColumnReinforcementConfigVM. These shape-dependent values are recomputed on every read from the
 * config's BType.
 */
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SybeMex.Revit.ReinforcementTools.Services;
using Ac.Mui;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Column
{
    public class ColumnCoverVM : ModelWrapperSimple<ColumnCover>
    {
        public string LabelBot { get; } = Localization.GetString("labelFront", "Front");
        public ColumnCoverVM(ColumnCover model, ColumnReinforcementConfigVM config) : base(model)
        {
            // The config must not be null, because every shape-dependent getter reads its BType.
            _config = config;
        }

        public System.Windows.Visibility CoverVisibility
        {
            get
            {
                // Only round sections under the column reinforcement tool hide the cover inputs.
                // In WPF, Hidden still reserves layout space, unlike Collapsed.
                if (GlobalToolHelper.ToolType == ToolType.ColumnReinforcement && _config.BType == SectionShape.Round)
                    return System.Windows.Visibility.Hidden;
                return System.Windows.Visibility.Visible;
            }
        }

        private string _image;
        private ColumnReinforcementConfigVM _config;

        public string Image
        {
            get
            {
                if (_config.BType == SectionShape.Rect)
                    _image = LocalizedResourcePathProvider.GetImagePathBase() + LocalizedResourcePathProvider.GetLocalizedFileName("CR_rect_cover.png");
                else if (_config.BType == SectionShape.LRight)
                    _image = LocalizedResourcePathProvider.GetImagePathBase() + LocalizedResourcePathProvider.GetLocalizedFileName("BR_L cover expl_285x325.png");
                else if (_config.BType == SectionShape.TInvertSym)
                    _image = LocalizedResourcePathProvider.GetImagePathBase() + LocalizedResourcePathProvider.GetLocalizedFileName("BR_IT_cover expl_285x325.png");
                else _image = "-1";
                // Any shape other than Rect, LRight and TInvertSym gets "-1" instead of an image
                // path.
                return _image;
            }
        }

        public double Top
        {
            get { return Model.Top; }
            // Writes straight into the model's field by reference, so the model changes as soon as
            // the value is set.
            set { SetProperty(ref Model.Top, value); }
        }
        public double Bottom
        {
            get { return Model.Bottom; }
            set { SetProperty(ref Model.Bottom, value); }
        }
        public double Left
        {
            get { return Model.Left; }
            set { SetProperty(ref Model.Left, value); }
        }
        public double Right
        {
            get { return Model.Right; }
            set { SetProperty(ref Model.Right, value); }
        }

        public string LabelTop
        {
            get
            {
                // Round sections relabel this cover as Side. LabelBot stays Front for every shape.
                if (_config.BType != SectionShape.Round)
                    return Localization.GetString("labelBack", "Back");
                else
                    return Localization.GetString("labelSide", "Side");
            }
        }
    }
}

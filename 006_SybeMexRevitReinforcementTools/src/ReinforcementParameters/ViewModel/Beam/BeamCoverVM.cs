/*
 * Wraps a beam cover model so its four cover distances can be bound and edited, with each setter
 * writing straight into the model's field. It also picks an explanatory image from the section
 * shape held by a shared beam configuration view model. Cover inputs are shown only while the beam
 * reinforcement tool is active.
 */
using Ac.Mui;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using SybeMex.Revit.ReinforcementTools.Services;
using System.Windows;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Beam
{
    public class BeamCoverVM : ModelWrapperSimple<BeamCover>
    {
        private string _image;

        private BeamReinforcementConfigVM _config;

        public string LabelTop { get; } = Localization.GetString("labelTop", "Top");
        public string LabelBot { get; } = Localization.GetString("labelBottom", "Bottom");
        /// <summary>
        /// The config is kept by reference, so Image always reads the config's section shape as it
        /// is at the moment Image is read.
        /// </summary>
        public BeamCoverVM(BeamCover model, BeamReinforcementConfigVM config) : base(model)
        {
            _config = config;
        }

        public Visibility CoverVisibility
        {
            get
            {
                // Hidden, unlike Collapsed, still reserves the layout space, so the surrounding
                // layout does not shift between tools.
                if (GlobalToolHelper.ToolType != ToolType.BeamReinforcement)
                    return Visibility.Hidden;
                else
                    return Visibility.Visible;
            }
        }
        public string Image
        {
            get
            {
                // The path is rebuilt on every read: the image base path plus a localized file
                // name, one for each of the rectangular, right L and symmetric inverted T shapes.
                // Any other shape gives "-1" instead of a path.
                if (_config.BType == SectionShape.Rect)
                {
                    _image = LocalizedResourcePathProvider.GetImagePathBase() + LocalizedResourcePathProvider.GetLocalizedFileName("BR_Rect cover expl_285x325.png");
                }
                else if (_config.BType == SectionShape.LRight)
                {
                    _image = LocalizedResourcePathProvider.GetImagePathBase() + LocalizedResourcePathProvider.GetLocalizedFileName("BR_L cover expl_285x325.png");
                }
                else if (_config.BType == SectionShape.TInvertSym)
                {
                    _image = LocalizedResourcePathProvider.GetImagePathBase() + LocalizedResourcePathProvider.GetLocalizedFileName("BR_IT_cover expl_285x325.png");
                }
                else
                {
                    _image = "-1";
                }
                return _image;
            }
        }

        public double Top
        {
            get => Model.Top;
            // Passing Model.Top by ref means the value lands directly in the model field, and the
            // change notification comes from SetProperty; this requires Top to be a field, because
            // C# cannot pass a property by ref.
            set => SetProperty(ref Model.Top, value);
        }
        public double Bottom
        {
            get => Model.Bottom;
            set => SetProperty(ref Model.Bottom, value);
        }
        public double Left
        {
            get => Model.Left;
            set => SetProperty(ref Model.Left, value);
        }
        public double Right
        {
            get => Model.Right;
            set => SetProperty(ref Model.Right, value);

        }
    }
}

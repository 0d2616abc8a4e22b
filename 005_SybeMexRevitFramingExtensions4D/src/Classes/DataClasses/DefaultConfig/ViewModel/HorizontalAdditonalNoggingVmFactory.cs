/*
 * Builds the block view model for horizontal additional noggings from a frame and its creation
 * settings. It first wraps the settings, type filter, the frame's formula flag and configuration
 * type in a HorAdditionalElementVM tagged with the form show reason. It then passes that model and
 * the settings' block nogging data to NoggingBlockVm.
 */
using SybeMex.CommonControls.Filtering.Implementations.Persistance;
using SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.AdditionalElement;
using SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.Config;
using SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.ViewModel.Noggings;
using SybeMex.Revit.FramingExtensions4D.Classes.Mark;
using Autodesk.Revit.DB;
using Prism.Events;

namespace SybeMex.Revit.FramingExtensions4D.Classes.DataClasses.DefaultConfig.ViewModel {
    public static class HorizontalAdditonalNoggingVmFactory {
        public static NoggingBlockVm CreateStandard(AdditionalElementCreateData settings, TotalFrame frame, TypesFilter typesFilter, bool extendEndsEnabled, Document doc, FormShowReason formShowReason, IEventAggregator eventAggregator) {
            // Kept false for this path, so the block view model is not asked to reuse last values.
            var useLastValues = false;
            var horizontalAdditionalVm = new HorAdditionalElementVM(settings, typesFilter,
                frame.CommonWallFrameInfo.ToolsSettings.EnableFormulasForWoodElements,
                frame.GetConfigurationType(), frame) { showReason = formShowReason };

            // StudType and TypeOfNogging are both fixed to the horizontal additional kind, so each
            // call yields the same nogging category.
            return new NoggingBlockVm(
                null,
                null,
                settings.NoggingSettings.Block,
                extendEndsEnabled,
                StudType.HorizontalAdditionalNogging,
                frame.GetConfigurationType(),
                useLastValues,
                typesFilter,
                doc,
                TypeOfNogging.HorizontalAdditonal,
                eventAggregator,
                null,
                horizontalAdditionalVm,
                null);
        }
    }
}

/*
 * Wraps the opening U-stirrup settings model for the UI. It holds one child view model for each
 * side of the opening (top, bottom, left, right) and passes the model's flags for which stirrups
 * to create straight through. On each UpdateSettingsEvent from the shared RebarEventAggregator, it
 * first aligns each side's O-stirrup hook style with that side's bar style. It then copies the top
 * side onto the bottom, unless NotAsTop is set, and the left side onto the right, unless NotAsLeft
 * is set. Copying runs one way only: bottom and right are only ever targets. Changing NotAsTop or
 * NotAsLeft replays a payload with every flag set, so both pairs are brought back in line at once.
 */
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Events;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Wall.UStirrup
{
    /// <summary>
    /// Represents the view model of <see cref="SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.UStirrup.OpeningUStirrupSettings"/> model.
    /// </summary>
    public class OpeningUStirrupSettingsVM : ModelWrapperSimple<OpeningUStirrupSettings>
    {
        /// <summary>
        /// Gets or sets an <see cref="OneSideUStirrupSettingsVM"/> parameter.
        /// </summary>
        public OneSideUStirrupSettingsVM TopOpeningUStirrupSettings { get; set; }
        /// <summary>
        /// Gets or sets an <see cref="OneSideUStirrupSettingsVM"/> parameter.
        /// </summary>
        public OneSideUStirrupSettingsVM BottomOpeningUStirrupSettings { get; set; }
        /// <summary>
        /// Gets or sets an <see cref="OneSideUStirrupSettingsVM"/> parameter.
        /// </summary>
        public OneSideUStirrupSettingsVM LeftOpeningUStirrupSettings { get; set; }
        /// <summary>
        /// Gets or sets an <see cref="OneSideUStirrupSettingsVM"/> parameter.
        /// </summary>
        public OneSideUStirrupSettingsVM RightOpeningUStirrupSettings { get; set; }

        /// <summary>
        /// Initialize a new instance of the <see cref="OpeningUStirrupSettingsVM"/> class.
        /// </summary>
        /// <param name="model">a UI-model</param>
        public OpeningUStirrupSettingsVM(OpeningUStirrupSettings model) : base(model)
        {
            // Each child gets its own owner value and passes it on to its bar and length view
            // models. Each child also subscribes to UpdateSettingsEvent in its own constructor, so
            // the children react to the same payloads as this class.
            TopOpeningUStirrupSettings = new OneSideUStirrupSettingsVM(model.TopOpeningUStirrupSettings, OwnerProperty.TopOpeningUStirrup);
            BottomOpeningUStirrupSettings = new OneSideUStirrupSettingsVM(model.BottomOpeningUStirrupSettings, OwnerProperty.BottomOpeningUStirrup);
            LeftOpeningUStirrupSettings = new OneSideUStirrupSettingsVM(model.LeftOpeningUStirrupSettings, OwnerProperty.LeftOpeningUStirrup);
            RightOpeningUStirrupSettings = new OneSideUStirrupSettingsVM(model.RightOpeningUStirrupSettings, OwnerProperty.RightOpeningUStirrup);

            // The subscription comes after the four children are assigned, because payloadChanged
            // dereferences all of them.
            RebarEventAggregator.EventAggregator.GetEvent<UpdateSettingsEvent>().Subscribe(payloadChanged);
        }
        /// <summary>
        /// Gets or sets an <see cref="OpeningUStirrupSettings.CreateOpeningsUStirrups"/> parameter.
        /// </summary>
        public bool CreateOpeningsUStirrups
        {
            get
            {
                return Model.CreateOpeningsUStirrups;
            }
            set
            {
                // SetProperty takes the model's field by ref, so the value is written straight
                // into OpeningUStirrupSettings and this view model keeps no separate copy.
                SetProperty(ref Model.CreateOpeningsUStirrups, value, nameof(CreateOpeningsUStirrups));
            }
        }
        /// <summary>
        /// Gets or sets an <see cref="OpeningUStirrupSettings.MinSearchDist"/> parameter.
        /// </summary>
        public double MinSearchDist
        {
            get
            {
                return Model.MinSearchDist;
            }
            set
            {
                // The value is stored as given; this class does not check it against
                // MaxSearchDist.
                SetProperty(ref Model.MinSearchDist, value, nameof(MinSearchDist));
            }
        }
        /// <summary>
        /// Gets or sets an <see cref="OpeningUStirrupSettings.MaxSearchDist"/> parameter.
        /// </summary>
        public double MaxSearchDist
        {
            get
            {
                return Model.MaxSearchDist;
            }
            set
            {
                SetProperty(ref Model.MaxSearchDist, value, nameof(MaxSearchDist));
            }
        }
        /// <summary>
        /// Gets or sets an <see cref="OpeningUStirrupSettings.NotAsTop"/> parameter.
        /// </summary>
        public bool NotAsTop
        {
            get
            {
                return Model.NotAsTop;
            }
            set
            {
                SetProperty(ref Model.NotAsTop, value, nameof(NotAsTop));
                // After the flag is stored, a full payload is run through payloadChanged. Clearing
                // NotAsTop therefore copies the top bar, hook, length and cover settings onto the
                // bottom at once. Setting NotAsTop stops later copying but leaves the bottom
                // values as they are. The left/right pair is brought in line in the same call if
                // NotAsLeft is false.
                UpdateSettings();
            }
        }
        /// <summary>
        /// Gets or sets an <see cref="OpeningUStirrupSettings.NotAsLeft"/> parameter.
        /// </summary>
        public bool NotAsLeft
        {
            get
            {
                return Model.NotAsLeft;
            }
            set
            {
                SetProperty(ref Model.NotAsLeft, value, nameof(NotAsLeft));
                // Works like NotAsTop, but for the left/right pair; the top/bottom pair is brought
                // in line in the same call if NotAsTop is false.
                UpdateSettings();
            }
        }
        /// <summary>
        /// Gets or sets an <see cref="OpeningUStirrupSettings.CreateTopOpeningUStirrups"/> parameter.
        /// </summary>
        public bool CreateTopOpeningUStirrups
        {
            get
            {
                return Model.CreateTopOpeningUStirrups;
            }
            set
            {
                // The per-side create flags are only stored. The mirroring in payloadChanged does
                // not copy them, so bottom and right keep their own values even while NotAsTop or
                // NotAsLeft is false.
                SetProperty(ref Model.CreateTopOpeningUStirrups, value, nameof(CreateTopOpeningUStirrups));
            }
        }
        /// <summary>
        /// Gets or sets an <see cref="OpeningUStirrupSettings.CreateBottomOpeningUStirrups"/> parameter.
        /// </summary>
        public bool CreateBottomOpeningUStirrups
        {
            get
            {
                return Model.CreateBottomOpeningUStirrups;
            }
            set
            {
                SetProperty(ref Model.CreateBottomOpeningUStirrups, value, nameof(CreateBottomOpeningUStirrups));
            }
        }
        /// <summary>
        /// Gets or sets an <see cref="OpeningUStirrupSettings.CreateLeftOpeningUStirrups"/> parameter.
        /// </summary>
        public bool CreateLeftOpeningUStirrups
        {
            get
            {
                return Model.CreateLeftOpeningUStirrups;
            }
            set
            {
                SetProperty(ref Model.CreateLeftOpeningUStirrups, value, nameof(CreateLeftOpeningUStirrups));
            }
        }
        /// <summary>
        /// Gets or sets an <see cref="OpeningUStirrupSettings.CreateRightOpeningUStirrups"/> parameter.
        /// </summary>
        public bool CreateRightOpeningUStirrups
        {
            get
            {
                return Model.CreateRightOpeningUStirrups;
            }
            set
            {
                SetProperty(ref Model.CreateRightOpeningUStirrups, value, nameof(CreateRightOpeningUStirrups));
            }
        }
        /// <summary>
        /// Gets or sets an <see cref="OpeningUStirrupSettings.CreateTopOpeningOStirrups"/> parameter.
        /// </summary>
        public bool CreateTopOpeningOStirrups
        {
            get
            {
                return Model.CreateTopOpeningOStirrups;
            }
            set
            {
                SetProperty(ref Model.CreateTopOpeningOStirrups, value, nameof(CreateTopOpeningOStirrups));
            }
        }
        /// <summary>
        /// Gets or sets an <see cref="OpeningUStirrupSettings.CreateBottomOpeningOStirrups"/> parameter.
        /// </summary>
        public bool CreateBottomOpeningOStirrups
        {
            get
            {
                return Model.CreateBottomOpeningOStirrups;
            }
            set
            {
                SetProperty(ref Model.CreateBottomOpeningOStirrups, value, nameof(CreateBottomOpeningOStirrups));
            }
        }
        /// <summary>
        /// Gets or sets an <see cref="OpeningUStirrupSettings.CreateLeftOpeningOStirrups"/> parameter.
        /// </summary>
        public bool CreateLeftOpeningOStirrups
        {
            get
            {
                return Model.CreateLeftOpeningOStirrups;
            }
            set
            {
                SetProperty(ref Model.CreateLeftOpeningOStirrups, value, nameof(CreateLeftOpeningOStirrups));
            }
        }
        /// <summary>
        /// Gets or sets an <see cref="OpeningUStirrupSettings.CreateRightOpeningOStirrups"/> parameter.
        /// </summary>
        public bool CreateRightOpeningOStirrups
        {
            get
            {
                return Model.CreateRightOpeningOStirrups;
            }
            set
            {
                SetProperty(ref Model.CreateRightOpeningOStirrups, value, nameof(CreateRightOpeningOStirrups));
            }
        }

        /// <summary>
        /// Checks all four sides on their own, before any mirroring, so each side's hook list
        /// matches its own bar style even when NotAsTop or NotAsLeft is set.
        /// </summary>
        private void CheckIsRebarStyleHasBeenChanged()
        {
            if (CompareRebarAndOStirrupHookStyles(TopOpeningUStirrupSettings)) UpdateOStirrupHookType(TopOpeningUStirrupSettings);
            if (CompareRebarAndOStirrupHookStyles(BottomOpeningUStirrupSettings)) UpdateOStirrupHookType(BottomOpeningUStirrupSettings);
            if (CompareRebarAndOStirrupHookStyles(LeftOpeningUStirrupSettings)) UpdateOStirrupHookType(LeftOpeningUStirrupSettings);
            if (CompareRebarAndOStirrupHookStyles(RightOpeningUStirrupSettings)) UpdateOStirrupHookType(RightOpeningUStirrupSettings);
        }
        /// <summary>
        /// Returns true when the two styles differ, meaning the side's hook settings need updating.
        /// </summary>
        private bool CompareRebarAndOStirrupHookStyles(OneSideUStirrupSettingsVM settings)
        {
            return (settings.RebarBar.RebarStyle != settings.OStirrupHook.RebarStyle);
        }
        /// <summary>
        /// Switches the hook's style to the bar's style and reloads the hook type list for that
        /// style; the selected RebarHookType is left unchanged here. Setting IsRebarStyleUpdated
        /// makes payloadChanged also run its hook-mirroring block in the same call.
        /// </summary>
        private void UpdateOStirrupHookType(OneSideUStirrupSettingsVM settings)
        {
            settings.OStirrupHook.RebarStyle = settings.RebarBar.RebarStyle;
            settings.OStirrupHook.RebarHookTypes = settings.OStirrupHook.GetRebarHookTypes();
            Model.IsRebarStyleUpdated = true;
        }
        /// <summary>
        /// The order of the blocks matters: the rebar block can set IsRebarStyleUpdated, and the
        /// hook block reads it. For example, with NotAsTop false, suppose the top bar style goes
        /// from Standard to StirrupTie. The top hook gets style StirrupTie and a reloaded list, and
        /// the flag is set. UpdateRebarSettings copies the style, bar type, hook types and
        /// orientations to the bottom. The hook block then copies the top hook type and orientation
        /// to the bottom.
        /// </summary>
        private void payloadChanged(UpdateSettingsPayload payload)
        {
            if (payload.IsRebarBarSettingsUpdated)
            {
                CheckIsRebarStyleHasBeenChanged();
                // With NotAsTop false, the bottom bar settings follow the top ones; with NotAsLeft
                // false, the right follows the left.
                if (!NotAsTop) UpdateRebarSettings(TopOpeningUStirrupSettings.RebarBar, BottomOpeningUStirrupSettings.RebarBar);
                if (!NotAsLeft) UpdateRebarSettings(LeftOpeningUStirrupSettings.RebarBar, RightOpeningUStirrupSettings.RebarBar);
            }
            // The model flag checked here may have been set by the rebar block above during this
            // same call, so the hooks are copied even when the payload reports no hook change.
            if (payload.IsOStirrupHookSettingsUpdated || Model.IsRebarStyleUpdated)
            {
                if (!NotAsTop) UpdateOStirrupHookSettings(TopOpeningUStirrupSettings.OStirrupHook, BottomOpeningUStirrupSettings.OStirrupHook);
                if (!NotAsLeft) UpdateOStirrupHookSettings(LeftOpeningUStirrupSettings.OStirrupHook, RightOpeningUStirrupSettings.OStirrupHook);
            }
            // The length and cover blocks run only when their own payload flag is set and do not
            // depend on IsRebarStyleUpdated.
            if (payload.IsWallUStirrupLengthSettingsUpdated)
            {
                if (!NotAsTop) UpdateWallUStirrupLengthSettings(TopOpeningUStirrupSettings.UStirrupLength, BottomOpeningUStirrupSettings.UStirrupLength);
                if (!NotAsLeft) UpdateWallUStirrupLengthSettings(LeftOpeningUStirrupSettings.UStirrupLength, RightOpeningUStirrupSettings.UStirrupLength);
            }
            if (payload.IsWallUStirrupCoverSettingsUpdated)
            {
                if (!NotAsTop) UpdateWallUStirrupCoverSettings(TopOpeningUStirrupSettings.UStirrupCover, BottomOpeningUStirrupSettings.UStirrupCover);
                if (!NotAsLeft) UpdateWallUStirrupCoverSettings(LeftOpeningUStirrupSettings.UStirrupCover, RightOpeningUStirrupSettings.UStirrupCover);
            }
        }
        /// <summary>
        /// When the hook types differ, the target's style and hook list are taken from the source
        /// before the hook type is assigned, so the assigned type belongs to the target's list when
        /// it is selected. Orientation is compared and copied on its own, so it is kept in line
        /// even when the hook type already matches.
        /// </summary>
        private void UpdateOStirrupHookSettings(OStirrupHookSettingsVM source, OStirrupHookSettingsVM target)
        {
            if (target.RebarHookType != source.RebarHookType)
            {
                target.RebarStyle = source.RebarStyle;
                target.RebarHookTypes = source.GetRebarHookTypes();
                target.RebarHookTypes = source.GetRebarHookTypes();
                target.RebarHookType = source.RebarHookType;
            }
            if (target.RebarHookOrientation != source.RebarHookOrientation)
            {
                target.RebarHookOrientation = source.RebarHookOrientation;
            }
        }
        /// <summary>
        /// Each of the four length values is assigned only when it differs, so target setters are
        /// not called for values that are already equal.
        /// </summary>
        private void UpdateWallUStirrupLengthSettings(WallUStirrupLengthSettingsVM source, WallUStirrupLengthSettingsVM target)
        {
            if (target.DistOption != source.DistOption)
            {
                target.DistOption = source.DistOption;
            }
            if (target.ASegmentLength != source.ASegmentLength)
            {
                target.ASegmentLength = source.ASegmentLength;
            }
            if (target.Step != source.Step)
            {
                target.Step = source.Step;
            }
            if (target.DistanceFromEdge != source.DistanceFromEdge)
            {
                target.DistanceFromEdge = source.DistanceFromEdge;
            }
        }
        /// <summary>
        /// A differing style also sets IsRebarStyleUpdated, which makes the hook block in
        /// payloadChanged run for this pair. The bar type, hook types and orientations are then
        /// copied one by one, each only when it differs.
        /// </summary>
        private void UpdateRebarSettings(RebarBarSettingsVM source, RebarBarSettingsVM target)
        {
            if (target.RebarStyle != source.RebarStyle)
            {
                target.RebarStyle = source.RebarStyle;
                Model.IsRebarStyleUpdated = true;
            }
            if (target.RebarBarType != source.RebarBarType)
            {
                target.RebarBarType = source.RebarBarType;
            }
            if (target.RebarStartHookType != source.RebarStartHookType)
            {
                target.RebarStartHookType = source.RebarStartHookType;
            }
            if (target.RebarEndHookType != source.RebarEndHookType)
            {
                target.RebarEndHookType = source.RebarEndHookType;
            }
            if (target.RebarStartHookOrientation != source.RebarStartHookOrientation)
            {
                target.RebarStartHookOrientation = source.RebarStartHookOrientation;
            }
            if (target.RebarEndHookOrientation != source.RebarEndHookOrientation)
            {
                target.RebarEndHookOrientation = source.RebarEndHookOrientation;
            }
        }
        /// <summary>
        /// Copies the four cover values, each only when it differs from the target's value.
        /// </summary>
        private void UpdateWallUStirrupCoverSettings(WallUStirrupCoverSettingsVM source, WallUStirrupCoverSettingsVM target)
        {
            if (target.EdgeCover != source.EdgeCover)
            {
                target.EdgeCover = source.EdgeCover;
            }
            if (target.EdgeCover2 != source.EdgeCover2)
            {
                target.EdgeCover2 = source.EdgeCover2;
            }
            if (target.ExternalCover != source.ExternalCover)
            {
                target.ExternalCover = source.ExternalCover;
            }
            if (target.InternalCover != source.InternalCover)
            {
                target.InternalCover = source.InternalCover;
            }
        }

        /// <summary>
        /// Calls payloadChanged directly with all four flags set instead of publishing the event.
        /// Only this instance resyncs; the children's own handlers are not invoked.
        /// </summary>
        private void UpdateSettings()
        {
            payloadChanged(new UpdateSettingsPayload()
            {
                IsOStirrupHookSettingsUpdated = true,
                IsRebarBarSettingsUpdated = true,
                IsWallUStirrupLengthSettingsUpdated = true,
                IsWallUStirrupCoverSettingsUpdated = true,
            });
        }
    }
}

/*
 * Edits one stirrup entry of a beam reinforcement configuration and mirrors every change straight
 * into the wrapped StirrupItemInConfig model. It reads the main-bar rows to build the
 * reference-row choices and the bar-number choices offered for FirstBar and SecondBar. Several
 * getters coerce stale model values to the first valid option and write the result back into the
 * model. Setters raise change notifications for dependent flags and values, and the L1/L2 setters
 * rebalance the three length fractions so they sum to one in the step layouts.
 */
using SybeMex.Common.Model;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Beam;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Beam
{
    public class StirrupItemInConfigVM : ItemInConfigVM
    {
        /// <summary>
        /// Shape choices offered to the view, in display order.
        /// </summary>
        public List<BarShape> BarShapes { get; } = new List<BarShape> { BarShape.OShape, BarShape.UShape, BarShape.UShapeInverted, BarShape.IShape };
        /// <summary>
        /// The main-bar view model is kept so the reference rows and bar counts can be rebuilt from
        /// its current items whenever they are read.
        /// </summary>
        public StirrupItemInConfigVM(StirrupItemInConfig model,
            OwnerProperty owner,
            BeamMainBarConfigVM mainBarConfig) : base(model, owner)
        {
            _mainBarConfig = mainBarConfig;
        }

        private List<DisplayModel> _rebarHookTypes;
        private List<int> _mainBarCount;
        /// <summary>
        /// Parallel to _verDists: index i of both lists describes the same reference row.
        /// </summary>
        private List<RowPosition> _refBars;
        private List<double> _verDists;
        /// <summary>
        /// Source of the main-bar rows and counts that RefBars and MainBarCount are derived from.
        /// </summary>
        private BeamMainBarConfigVM _mainBarConfig;

        public bool IsL3Enabled { get; }
        /// <summary>
        /// The outer step length only applies to the three-step layout; IsStepL3Enabled uses the
        /// same test.
        /// </summary>
        public bool IsStepL1Enabled => (Model as StirrupItemInConfig).LayoutType == BarLayoutType.ThreeSteps;
        public bool IsStepL3Enabled => (Model as StirrupItemInConfig).LayoutType == BarLayoutType.ThreeSteps;
        public bool IsFirstBarEnabled => (Model as StirrupItemInConfig).RowPos != RowPosition.None;
        /// <summary>
        /// False when no reference row is chosen or the shape is IShape, where SecondBar just
        /// mirrors FirstBar.
        /// </summary>
        public bool IsSecondBarEnabled => ((Model as StirrupItemInConfig).RowPos == RowPosition.None
            || (Model as StirrupItemInConfig).BarShape == BarShape.IShape) ? false : true;
        public bool IsUShapeLengthEnabled => (Model as StirrupItemInConfig).BarShape == BarShape.UShapeInverted;
        public bool IsCenteredEnabled => (Model as StirrupItemInConfig).LayoutType == BarLayoutType.OneStep;

        /// <summary>
        /// Builds a new display pair from the model's bar type on each read.
        /// </summary>
        public DisplayModel RebarBarTypeShow => new DisplayModel { Id = Model.RebarBarType.Id, Name = Model.RebarBarType.Name };

        public List<DisplayModel> RebarHookTypes
        {
            // Fetches the hook type list from OptionProvider on each read rather than returning
            // the stored field.
            get { return GetRebarHookTypes(); }
            set { SetProperty(ref _rebarHookTypes, value, nameof(RebarHookTypes)); }
        }

        public DisplayModel StartHookType
        {
            get
            {
                // Resolves the stored hook to an entry of the current option list, falling back to
                // the first option.
                return GetRebarBarType(nameof(StartHookType));
            }
            set
            {
                // value must not be null, since its Id and Name are copied into a new
                // PersistModel; passing the model field by ref lets SetProperty update the model
                // directly.
                SetProperty(ref (Model as StirrupItemInConfig).StartHookType,
                    new PersistModel { Id = value.Id, Name = value.Name }, nameof(StartHookType));
            }
        }
        public DisplayModel EndHookType
        {
            get
            {
                return GetRebarBarType(nameof(EndHookType));
            }
            set
            {
                SetProperty(ref (Model as StirrupItemInConfig).EndHookType,
                    new PersistModel { Id = value.Id, Name = value.Name }, nameof(EndHookType));
            }
        }
        public BarShape BarShape
        {
            get
            {
                return (Model as StirrupItemInConfig).BarShape;
            }
            set
            {
                // Shape changes affect whether the U-shape length and second bar are editable, and
                // IShape makes SecondBar mirror FirstBar, so those are re-announced.
                SetProperty(ref (Model as StirrupItemInConfig).BarShape, value, nameof(BarShape));
                OnPropertyChanged(nameof(IsUShapeLengthEnabled));
                OnPropertyChanged(nameof(IsSecondBarEnabled));
                OnPropertyChanged(nameof(SecondBar));
            }
        }

        public BarLayoutType LayoutType
        {
            get
            {
                return (Model as StirrupItemInConfig).LayoutType;
            }
            set
            {
                SetProperty(ref (Model as StirrupItemInConfig).LayoutType, value, nameof(LayoutType));
                // Each layout resets the fractions to a preset written straight to the model,
                // bypassing the balancing in the L1/L2 setters: ThreeSteps gives 0.25/0.50/0.25,
                // OneStep 0/1/0, and any other layout 1/1/0.
                if (value == BarLayoutType.ThreeSteps)
                {
                    (Model as StirrupItemInConfig).L1 = 0.25;
                    (Model as StirrupItemInConfig).L2 = 0.50;
                    (Model as StirrupItemInConfig).L3 = 0.25;
                }
                else if (value == BarLayoutType.OneStep)
                {
                    (Model as StirrupItemInConfig).L1 = 0;
                    (Model as StirrupItemInConfig).L2 = 1;
                    (Model as StirrupItemInConfig).L3 = 0;
                }
                else
                {
                    (Model as StirrupItemInConfig).L1 = 1;
                    (Model as StirrupItemInConfig).L2 = 1;
                    (Model as StirrupItemInConfig).L3 = 0;
                }

                // The layout decides which step fields and the Centered option are enabled, and
                // the fractions were just replaced, so all of them are re-announced.
                OnPropertyChanged(nameof(IsStepL1Enabled));
                OnPropertyChanged(nameof(IsStepL3Enabled));
                OnPropertyChanged(nameof(L1));
                OnPropertyChanged(nameof(L2));
                OnPropertyChanged(nameof(L3));
                OnPropertyChanged(nameof(IsCenteredEnabled));
                OnPropertyChanged(nameof(Centered));
            }
        }

        public List<RowPosition> RefBars
        {
            get
            {
                // Rebuilt on every read: None with distance 0 always sits at index 0, so an unset
                // row has a valid entry.
                _refBars = new List<RowPosition>() { RowPosition.None };
                _verDists = new List<double>() { 0 };
                if (_mainBarConfig.Items.Count != 0)
                {
                    foreach (var item in _mainBarConfig.Items)
                    {
                        // Only the nine bottom, top and seat-top rows can serve as a stirrup
                        // reference.
                        if (item.RowPos == RowPosition.Bot1 || item.RowPos == RowPosition.Bot2 || item.RowPos == RowPosition.Bot3
                            || item.RowPos == RowPosition.Top1 || item.RowPos == RowPosition.Top2 || item.RowPos == RowPosition.Top3
                            || item.RowPos == RowPosition.SeatTop1 || item.RowPos == RowPosition.SeatTop2 || item.RowPos == RowPosition.SeatTop3)
                        {
                            if (item.VerPos == VerticalPosition.None || item.VerPos == VerticalPosition.SeatTopStirrup
                                || item.VerPos == VerticalPosition.TopStirrup)
                            {
                                // Each row is listed once, and it keeps the VerDist of the first
                                // main-bar item found for that row; for example, two Bot1 items
                                // with distances 30 and 40 give one Bot1 entry with 30.
                                if (!_refBars.Exists(x => x == item.RowPos))
                                {
                                    _refBars.Add(item.RowPos);
                                    _verDists.Add(item.VerDist);
                                }
                            }
                        }
                    }
                }
                return _refBars;
            }
            set
            {
                // The assigned list is what RowPos and IsTopExtensionEnabled use until RefBars is
                // read again and rebuilt.
                SetProperty(ref _refBars, value, nameof(RefBars));
            }
        }
        /// <summary>
        /// Reads RefBars first when it has not been read yet, so _refBars and _verDists are parallel
        /// lists. The bar list always holds None at index 0 with distance 0, so a None selection, or
        /// a row that is no longer in the list, reports the extension as enabled. A negative
        /// distance of the chosen row turns it off.
        /// </summary>
        public bool IsTopExtensionEnabled
        {
            get
            {
                if (_refBars == null || _verDists == null)
                {
                    _refBars = RefBars;
                }
                int index = _refBars.IndexOf(Model.RowPos);
                return index < 0 || _verDists[index] >= 0;
            }
        }
        public RowPosition RowPos
        {
            get
            {
                // Uses the cached row list and builds it only on first use, so it reflects the
                // main bars as of the last RefBars read.
                _refBars = _refBars ?? RefBars;
                // A stored row missing from the list is reset to the first entry, None, and
                // written back into the model.
                Model.RowPos = _refBars.Exists(x => x == Model.RowPos) ? _refBars.FirstOrDefault(x => x == Model.RowPos) : _refBars.FirstOrDefault();
                return Model.RowPos;
            }
            set
            {
                // The row decides which main bars can be picked, so the enable flags, the count
                // list and both bar indices are re-announced after it changes.
                SetProperty(ref Model.RowPos, value, nameof(RowPos));

                OnPropertyChanged(nameof(IsFirstBarEnabled));
                OnPropertyChanged(nameof(IsSecondBarEnabled));
                OnPropertyChanged(nameof(IsTopExtensionEnabled));
                // MainBarCount is announced before FirstBar and SecondBar, so a view that re-reads
                // it in that order refreshes _mainBarCount before the bar indices are coerced
                // against it.
                OnPropertyChanged(nameof(MainBarCount));
                OnPropertyChanged(nameof(FirstBar));
                OnPropertyChanged(nameof(SecondBar));
            }
        }

        public List<int> MainBarCount
        {
            get
            {
                // Recomputed on every read from the current main bars and the current RowPos.
                _mainBarCount = GetMainBarCountByRowPos();
                return _mainBarCount;
            }
            set { SetProperty(ref _mainBarCount, value, nameof(MainBarCount)); }
        }

        /// <summary>
        /// Collects the counts of every main-bar item on the chosen row; reading RowPos here also
        /// coerces the model's row first.
        /// </summary>
        private List<int> GetMainBarCountByRowPos()
        {
            List<int> intList = new List<int>();

            if (_mainBarConfig.Items.Count != 0)
            {
                foreach (var item in _mainBarConfig.Items)
                {
                    if (item.RowPos == RowPos)
                    {
                        intList.Add(item.Count);
                    }
                }
            }
            // Produces 1 to the summed count. For example, Bot1 items with counts 3 and 2 give
            // [1,2,3,4,5]; with no matching bars the sum is 0 and the list stays [0].
            _mainBarCount = new List<int> { 0 };
            for (int i = 1; i <= intList.Sum(); i++)
            {
                _mainBarCount.Add(i);
            }
            // Removing 0 once real bar numbers exist keeps 0 only as the placeholder for a row
            // without bars.
            if (_mainBarCount.Count > 1)
            {
                _mainBarCount.Remove(0);
            }
            return _mainBarCount;
        }
        public int FirstBar
        {
            get
            {
                // Uses the cached count list if present, then snaps an out-of-range bar number to
                // the first entry and stores it in the model.
                _mainBarCount = _mainBarCount ?? MainBarCount;
                return (Model as StirrupItemInConfig).FirstBar = _mainBarCount.Exists(x => x == (Model as StirrupItemInConfig).FirstBar) ? _mainBarCount.FirstOrDefault(x => x == (Model as StirrupItemInConfig).FirstBar) : _mainBarCount.FirstOrDefault();
            }
            set
            {
                SetProperty(ref (Model as StirrupItemInConfig).FirstBar, value, nameof(FirstBar));
                // For IShape, SecondBar copies FirstBar, so it is re-announced.
                OnPropertyChanged(nameof(SecondBar));
            }
        }
        public int SecondBar
        {
            get
            {
                // IShape uses a single bar, so the second bar is forced equal to the model's
                // FirstBar.
                if ((Model as StirrupItemInConfig).BarShape == BarShape.IShape)
                {
                    return (Model as StirrupItemInConfig).SecondBar = (Model as StirrupItemInConfig).FirstBar;
                }
                _mainBarCount = _mainBarCount ?? MainBarCount;
                return (Model as StirrupItemInConfig).SecondBar = _mainBarCount.Exists(x => x == (Model as StirrupItemInConfig).SecondBar) ? _mainBarCount.FirstOrDefault(x => x == (Model as StirrupItemInConfig).SecondBar) : _mainBarCount.FirstOrDefault();
            }
            set { SetProperty(ref (Model as StirrupItemInConfig).SecondBar, value, nameof(SecondBar)); }
        }

        public double TopExtension
        {
            get
            {
                return (Model as StirrupItemInConfig).TopExtension;
            }
            set
            {
                // The value passes through the base class's MakeValuePositive before it is stored;
                // UShapeLength and the step lengths do the same.
                value = MakeValuePositive(value);
                SetProperty(ref (Model as StirrupItemInConfig).TopExtension, value, nameof(TopExtension));
            }
        }
        public double UShapeLength
        {
            get
            {
                return (Model as StirrupItemInConfig).UShapeLength;
            }
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref (Model as StirrupItemInConfig).UShapeLength, value, nameof(UShapeLength));
            }
        }

        public double L1
        {
            get
            {
                return (Model as StirrupItemInConfig).L1;
            }
            set
            {
                // In OneBar layout L1 acts as a switch: any positive input becomes 1 with L3 = 0,
                // otherwise the input is kept and L3 becomes 1.
                if (LayoutType == BarLayoutType.OneBar)
                {
                    if (value > 0)
                    {
                        value = 1;
                        (Model as StirrupItemInConfig).L3 = 0;
                    }
                    else
                    {
                        (Model as StirrupItemInConfig).L3 = 1;
                    }
                }
                else if (LayoutType == BarLayoutType.ThreeSteps)
                {
                    // L1 is clamped and the remainder is split evenly. For example, 0.3 gives L2 =
                    // round(0.7 / 2) = 0.35 and L3 = round(1 − 0.3 − 0.35) = 0.35; L3 reads L2,
                    // which was just updated.
                    value = CheckNumberRange(value);
                    if (value == 1)
                    {
                        (Model as StirrupItemInConfig).L2 = 0;
                        (Model as StirrupItemInConfig).L3 = 0;
                    }
                    else
                    {
                        (Model as StirrupItemInConfig).L2 = Math.Round((1 - value) / 2, 2);
                        (Model as StirrupItemInConfig).L3 = Math.Round(1 - value - L2, 2);
                    }
                }
                else
                {
                    // Other layouts give the whole remainder to L2. For example, 0.4 gives L2 =
                    // 0.6 and L3 = 0.
                    value = CheckNumberRange(value);
                    if (value == 1)
                    {
                        (Model as StirrupItemInConfig).L2 = 0;
                        (Model as StirrupItemInConfig).L3 = 0;
                    }
                    else
                    {
                        (Model as StirrupItemInConfig).L2 = Math.Round(1 - value, 2);
                        (Model as StirrupItemInConfig).L3 = Math.Round(1 - value - L2, 2);
                    }
                }
                // L1 is stored after L2 and L3 are adjusted, and then the companions are
                // announced.
                SetProperty(ref (Model as StirrupItemInConfig).L1, value, nameof(L1));
                OnPropertyChanged(nameof(L2));
                OnPropertyChanged(nameof(L3));
            }
        }
        public double L2
        {
            get
            {
                return (Model as StirrupItemInConfig).L2;
            }
            set
            {
                // In ThreeSteps, L2 is capped at what L1 leaves. For example, with L1 = 0.25,
                // entering 0.9 stores 0.75 and L3 = 0, while 0.5 gives L3 = 0.25.
                if (LayoutType == BarLayoutType.ThreeSteps)
                {
                    value = CheckNumberRange(value);
                    if (L1 + value > 1)
                    {
                        value = 1 - L1;
                        (Model as StirrupItemInConfig).L3 = 0;
                    }
                    else
                    {
                        (Model as StirrupItemInConfig).L3 = Math.Round(1 - value - L1, 2);
                    }
                }
                else if (LayoutType == BarLayoutType.OneStep)
                {
                    // In OneStep, an L2 of 1 zeroes both ends; otherwise L3 takes what L1 and L2
                    // leave, after L2 is capped at 1 − L1.
                    value = CheckNumberRange(value);
                    if (value == 1)
                    {
                        (Model as StirrupItemInConfig).L1 = 0;
                        (Model as StirrupItemInConfig).L3 = 0;
                    }
                    else if (L1 + value > 1)
                    {
                        value = 1 - L1;
                        (Model as StirrupItemInConfig).L3 = Math.Round(1 - value - L1, 2);
                    }
                    else
                    {
                        (Model as StirrupItemInConfig).L3 = Math.Round(1 - value - L1, 2);
                    }
                }
                else
                {
                    // Other layouts keep L2 as a whole number.
                    value = Math.Round(value, 0);
                }
                // L1 is re-announced too, because the OneStep branch can zero it.
                SetProperty(ref (Model as StirrupItemInConfig).L2, value, nameof(L2));
                OnPropertyChanged(nameof(L1));
                OnPropertyChanged(nameof(L3));
            }
        }
        public double L3
        {
            get
            {
                return (Model as StirrupItemInConfig).L3;
            }
            set
            {
                // Stored as given, with no rebalancing of L1 or L2.
                SetProperty(ref (Model as StirrupItemInConfig).L3, value, nameof(L3));
            }
        }
        public double StepL1
        {
            get
            {
                return (Model as StirrupItemInConfig).StepL1;
            }
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref (Model as StirrupItemInConfig).StepL1, value, nameof(StepL1));
            }
        }
        public double StepL2
        {
            get
            {
                return (Model as StirrupItemInConfig).StepL2;
            }
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref (Model as StirrupItemInConfig).StepL2, value, nameof(StepL2));
            }
        }
        public double StepL3
        {
            get
            {
                return (Model as StirrupItemInConfig).StepL3;
            }
            set
            {
                value = MakeValuePositive(value);
                SetProperty(ref (Model as StirrupItemInConfig).StepL3, value, nameof(StepL3));
            }
        }

        public bool Centered
        {
            get
            {
                return (Model as StirrupItemInConfig).Centered;
            }
            set
            {
                // Only meaningful in OneStep layout, where IsCenteredEnabled is true.
                SetProperty(ref (Model as StirrupItemInConfig).Centered, value, nameof(Centered));
            }
        }

        private List<DisplayModel> GetRebarHookTypes() => OptionProvider.GetStirrupTieHookTypes();
        private DisplayModel GetRebarBarType(string property)
        {
            if (property == nameof(StartHookType))
            {
                // Matches by Id or by Name, so a stored hook whose Id no longer matches can still
                // be found by its name; if nothing matches, the first option is used, or null when
                // the list is empty.
                return GetRebarHookTypes().FirstOrDefault(x => x.Id == (Model as StirrupItemInConfig).StartHookType?.Id
                || x.Name == (Model as StirrupItemInConfig).StartHookType?.Name)
                    ?? GetRebarHookTypes().FirstOrDefault();
            }
            // Any property name other than StartHookType resolves against EndHookType.
            return GetRebarHookTypes().FirstOrDefault(x => x.Id == (Model as StirrupItemInConfig).EndHookType?.Id
            || x.Name == (Model as StirrupItemInConfig).EndHookType?.Name)
                ?? GetRebarHookTypes().FirstOrDefault();
        }

        /// <summary>
        /// Clamps a fraction to the range 0 to 1. For example, −0.2 gives 0, 1.3 gives 1 and 0.456
        /// gives 0.46.
        /// </summary>
        private double CheckNumberRange(double value)
        {
            double max = 1, min = 0;
            if (value < min)
            {
                value = min;
            }
            else if (value > max)
            {
                value = max;
            }
            else
            {
                // Only in-range values are rounded; the clamped bounds are already exact.
                value = Math.Round(value, 2);
            }
            return value;
        }
    }
}

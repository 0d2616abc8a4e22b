/*
 * Wraps one column stirrup item from the reinforcement configuration as a bindable view model,
 * clamping numeric input and resolving stored bar and hook types against the current option lists,
 * with a fallback to the first option. The lists of reference rows and bar counts are rebuilt from
 * the main-bar configuration on each read. They are cached in _refBars, _verDists and
 * _mainBarCount, which RowPos, FirstBar, SecondBar and IsTopExtensionEnabled then read. Several
 * getters write corrected values back into the model or change enable flags as a side effect.
 * Setters raise change notifications for the properties that depend on them. The L1, L2 and L3
 * setters keep the three length shares summing to about 1 according to the layout type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SybeMex.Common.Model;
using SybeMex.Revit.ReinforcementTools.Enums;
using SybeMex.Revit.ReinforcementTools.Forms.UI.Base;
using SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Column;
using SybeMex.Revit.ReinforcementTools.Services;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Column
{
    /// <summary>
    /// The main-bar configuration supplies the items that RefBars and the bar-count list are built
    /// from. The reinforcement configuration supplies the section shape that limits BarShapes.
    /// </summary>
    public class ColumnStirrupItemInConfigVM : ModelWrapperSimple<ColumnStirrupItemInConfig>, IRebarBarType
    {
        /// <summary>
        /// Set to true when the stored bar type matched no option and the first option was shown
        /// instead. Cleared by the RebarBarType setter.
        /// </summary>
        private bool _isRebarReset;            
        /// <summary>
        /// Recomputed from the model on every read of RebarNotSelected, so a value stored through
        /// the setter lasts only until the next read.
        /// </summary>
        private bool _rebarNotSelected;
        private bool _isSelectedInUi;
        private bool _isL3Enabled;
        private bool _isStepL1Enabled;
        private bool _isStepL2Enabled;
        private bool _isStepL3Enabled;
        private OwnerProperty _owner;
        private List<DisplayModel> _rebarHookTypes;        
        /// <summary>
        /// Cached results of MainBarCount, RefBars and the distance list built alongside RefBars.
        /// Other getters reuse them when they are already filled.
        /// </summary>
        private List<int> _mainBarCount;
        private List<RowPosition> _refBars;
        private List<double> _verDists;
        private ColumnMainBarConfigVM _mainBarConfig;
        private ColumnReinforcementConfigVM _config;

        public ColumnStirrupItemInConfigVM(ColumnStirrupItemInConfig model, OwnerProperty owner, ColumnMainBarConfigVM mainBarConfig, ColumnReinforcementConfigVM config) : base(model)
        {
            _owner = owner;
            _mainBarConfig = mainBarConfig;
            _config = config;
        }

        /// <summary>
        /// A new OptionProvider is created on every access, so each read fetches the option lists
        /// again.
        /// </summary>
        public OptionProvider OptionsCollection => new OptionProvider();
        
        public bool IsRebarReset
        {
            get => _isRebarReset;
            set => SetProperty(ref _isRebarReset, value);
        }
        public bool RebarNotSelected
        {
            get
            {
                // The stored type counts as not selected when its name equals the placeholder
                // entry, either as the literal text or as its localized label.
                if (Model.RebarBarType.Name == "Select from list" || Model.RebarBarType.Name == Ac.Mui.Localization.GetString("labelSelectFromList", "Select from list"))
                {
                    _rebarNotSelected = true;
                }
                else
                {
                    _rebarNotSelected = false;
                }
                return _rebarNotSelected;
            }
            set => SetProperty(ref _rebarNotSelected, value);
        }       
        public bool IsSelectedInUi
        {
            get => _isSelectedInUi;
            set => SetProperty(ref _isSelectedInUi, value);
        }
        public bool IsL3Enabled
        {
            get => _isL3Enabled;
            set => SetProperty(ref _isL3Enabled, value);
        }
        public bool IsStepL1Enabled
        {
            get => _isStepL1Enabled;
            set => SetProperty(ref _isStepL1Enabled, value);
        }
        public bool IsStepL2Enabled
        {
            get => _isStepL2Enabled;
            set => SetProperty(ref _isStepL2Enabled, value);
        }
        public bool IsStepL3Enabled
        {
            get => _isStepL3Enabled;
            set => SetProperty(ref _isStepL3Enabled, value);
        }       
        /// <summary>
        /// A first bar can only be picked once a reference row is chosen, and not for IShape90.
        /// IShape also disables the second bar because SecondBar mirrors FirstBar for that shape.
        /// </summary>
        public bool IsFirstBarEnabled => Model.RowPos != RowPosition.None && Model.BarShape != BarShape.IShape90;
        public bool IsSecondBarEnabled => Model.RowPos != RowPosition.None && Model.BarShape != BarShape.IShape90 && Model.BarShape != BarShape.IShape;        
        public bool IsUShapeLengthEnabled => Model.BarShape == BarShape.UShapeInverted;       
        public OwnerProperty Owner
        {
            get => _owner;
            set
            {
                _owner = value;
                OnPropertyChanged("Owner");
            }
        }
        public DisplayModel RebarBarType
        {
            get
            {
                // A stored type matches an option by Id or by Name. A type whose Id differs but
                // whose name is unchanged therefore still resolves.
                var barTypes = OptionsCollection.RebarBarTypes;
                var warning = MessageGenerator.ShowTypeNoMatchWarning(Owner);
                var result = barTypes.FirstOrDefault(x => x.Id == Model.RebarBarType?.Id || x.Name == Model.RebarBarType?.Name);
                // With no match, the first option is returned but not written to the model. The
                // warning appears unless an earlier warning had its verification box checked,
                // which sets AcceptAllWarnings for every later lookup.
                if (result == null)
                {
                    result = barTypes.FirstOrDefault();
                    IsRebarReset = true;
                    if (!MessageGenerator.AcceptAllWarnings)
                    {
                        warning.Show();
                        MessageGenerator.AcceptAllWarnings = warning.WasVerificationChecked();
                    }
                }

                OnPropertyChanged("RebarNotSelected");
                
                return result;
            }
            set
            {
                // The chosen option is copied into a new PersistModel before it is stored in the
                // model.
                var so = new PersistModel() { Id = value.Id, Name = value.Name };
                // Because so was just created, it is never the same reference as the stored
                // object, so every assignment clears IsRebarReset.
                var oldValue = !ReferenceEquals(Model.RebarBarType, so);
                SetProperty(ref Model.RebarBarType, so, "RebarBarType");
                IsRebarReset = oldValue ? false : true;
                OnPropertyChanged("RebarBarTypeShow");
                OnPropertyChanged("RebarNotSelected");
            }
        }        
        /// <summary>
        /// Shows the stored type exactly as saved, without the option lookup or fallback that the
        /// RebarBarType getter applies.
        /// </summary>
        public DisplayModel RebarBarTypeShow => new DisplayModel()
        {
            Id = Model.RebarBarType.Id,
            Name = Model.RebarBarType.Name,
        };
        public List<DisplayModel> RebarHookTypes
        {
            // The getter always fetches a fresh list and ignores the value stored by the setter.
            get => GetRebarHookTypes();
            set => SetProperty(ref _rebarHookTypes, value);
        }
        public DisplayModel StartHookType
        {
            // Resolved like RebarBarType, by Id or Name with a fallback to the first hook type,
            // but with no warning and no reset flag.
            get => GetRebarBarType("StartHookType");
            set => SetProperty(ref Model.StartHookType, new PersistModel() { Id = value.Id, Name = value.Name });
        }
        public DisplayModel EndHookType
        {
            get => GetRebarBarType("EndHookType");
            set => SetProperty(ref Model.EndHookType, new PersistModel() { Id = value.Id, Name = value.Name });
        }
        public List<BarShape> BarShapes => _config.BType == SectionShape.Round ? 
                                           new List<BarShape>(){BarShape.OShape} :
                                           new List<BarShape>() { BarShape.OShape, BarShape.UShape, BarShape.IShape, BarShape.IShape90 };

        public BarShape BarShape
        {
            get
            {
                // Reading an IShape value tells the UI to refresh SecondBar, because SecondBar
                // copies FirstBar for that shape.
                if (Model.BarShape == BarShape.IShape)
                {
                    OnPropertyChanged("SecondBar");
                }
                return Model.BarShape;
            }
            set
            {
                // The shape decides which rows RefBars yields, so the row choice and the bar
                // enable flags are refreshed after a change.
                SetProperty(ref Model.BarShape, value);
                OnPropertyChanged("RefBars");
                OnPropertyChanged("RowPos");
                OnPropertyChanged("IsFirstBarEnabled");
                OnPropertyChanged("IsSecondBarEnabled");
                OnPropertyChanged("IsUShapeLengthEnabled");
            }
        }
        public BarLayoutType LayoutType
        {
            get
            {
                // Reading the layout also sets the step enable flags. For layouts other than
                // ThreeSteps it only switches L2 on, so the L1 and L3 flags keep whatever the
                // setter last gave them.
                if (Model.LayoutType == BarLayoutType.ThreeSteps)
                {
                    IsStepL1Enabled = true;
                    IsStepL2Enabled = true;
                    IsStepL3Enabled = true;
                }
                else
                {
                    IsStepL2Enabled = true;
                }
                return Model.LayoutType;
            }
            set
            {
                SetProperty(ref Model.LayoutType, value);
                if (value == BarLayoutType.ThreeSteps)
                {
                    // These are the default shares for each layout. ThreeSteps uses 0.25/0.5/0.25.
                    // OneStep gives everything to L2. Other layouts set L1 and L2 to 1 and L3 to
                    // 0, which matches the on state of the OneBar rule in the L1 setter.
                    Model.L1 = 0.25;
                    Model.L2 = 0.5;
                    Model.L3 = 0.25;
                    IsStepL1Enabled = true;
                    IsStepL2Enabled = true;
                    IsStepL3Enabled = true;
                }
                else if(value == BarLayoutType.OneStep)
                {
                    Model.L1 = 0;
                    Model.L2 = 1;
                    Model.L3 = 0;
                    IsStepL1Enabled = false;
                    IsStepL2Enabled = true;
                    IsStepL3Enabled = false;
                }
                else
                {
                    Model.L1 = 1;
                    Model.L2 = 1;
                    Model.L3 = 0;
                    IsStepL1Enabled = false;
                    IsStepL2Enabled = true;
                    IsStepL3Enabled = false;
                }
             
                // The shares were written straight to the model, which bypasses the L1 and L2
                // setter rules, so their notifications are raised here.
                OnPropertyChanged("L1");
                OnPropertyChanged("L2");
                OnPropertyChanged("L3");
            }
        }   
        public List<RowPosition> RefBars
        {
            get
            {
                // Rebuilt on every read. Index 0 is always the None row with distance 0, and each
                // added row adds its vertical distance at the same index in _verDists.
                _refBars = new List<RowPosition>() { RowPosition.None };
                _verDists = new List<double>() { 0 };
                if (_mainBarConfig.Items.Count != 0)
                {
                    foreach (var item in _mainBarConfig.Items)
                    {
                        if (Model.BarShape == BarShape.OShape ||
                            Model.BarShape == BarShape.UShape ||
                            Model.BarShape == BarShape.IShape)
                        {
                            if ((item.RowPos == RowPosition.Bot1 || 
                                item.RowPos == RowPosition.Bot2 || 
                                item.RowPos == RowPosition.Bot3 || 
                                item.RowPos == RowPosition.Top1 || 
                                item.RowPos == RowPosition.Top2 || 
                                item.RowPos == RowPosition.Top3 || 
                                item.RowPos == RowPosition.SeatTop1 || 
                                item.RowPos == RowPosition.SeatTop2 || 
                                item.RowPos == RowPosition.SeatTop3) &&
                                (item.VerPos == VerticalPosition.None ||
                                item.VerPos == VerticalPosition.SeatTopStirrup ||
                                item.VerPos == VerticalPosition.TopStirrup) &&
                                !_refBars.Exists(x => x == item.RowPos))
                            {
                                _refBars.Add(item.RowPos);
                                _verDists.Add(item.VerDist);
                            }
                        }
                        else if(Model.BarShape == BarShape.IShape90)
                        {
                            if ((item.RowPos == RowPosition.Bot1 || 
                                item.RowPos == RowPosition.Bot2 || 
                                item.RowPos == RowPosition.Bot3 || 
                                item.RowPos == RowPosition.Top1 || 
                                item.RowPos == RowPosition.Top2 || 
                                item.RowPos == RowPosition.Top3 || 
                                item.RowPos == RowPosition.SeatTop1 || 
                                item.RowPos == RowPosition.SeatTop2 || 
                                item.RowPos == RowPosition.SeatTop3) &&
                                (item.VerPos == VerticalPosition.None ||
                                item.VerPos == VerticalPosition.SeatTopStirrup ||
                                item.VerPos == VerticalPosition.TopStirrup) ||
                                (item.RowPos == RowPosition.Center ||
                                item.RowPos == RowPosition.Center2 ||
                                item.RowPos == RowPosition.Center3 ||
                                item.RowPos == RowPosition.Center4))
                            {
                                if (!_refBars.Exists(x => x == item.RowPos))
                                {
                                    _refBars.Add(item.RowPos);
                                    _verDists.Add(item.VerDist);
                                }
                            }

                        }
                    }
                }
                // The returned list is also the one left in _refBars, which RowPos and
                // IsTopExtensionEnabled read.
                return _refBars;
            }
            set => SetProperty(ref _refBars, value);
        }

        /// <summary>
        /// _verDists runs in step with _refBars, one distance per row, built by RefBars when it has
        /// not been read yet, and index 0 is the None row with distance 0. A None row, or a row that
        /// is no longer in the list, therefore counts as enabled, and a negative vertical distance
        /// turns the extension off.
        /// </summary>
        public bool IsTopExtensionEnabled
        {
            get
            {
                if (_refBars == null || _verDists == null)
                {
                    _refBars = RefBars;
                }
                // Example: rows [None, Top1] with distances [0, -50] and RowPos Top1 give index 1,
                // and -50 is below 0, so the extension is disabled.
                int index = _refBars.IndexOf(Model.RowPos);
                return index < 0 || _verDists[index] >= 0;
            }
        }

        public RowPosition RowPos
        {
            get
            {
                // Uses the cached list when present. A stored row that is no longer offered snaps
                // to the first entry, None. The correction is written straight to the model and
                // raises no notification.
                _refBars = _refBars ?? RefBars;
                Model.RowPos = _refBars.Exists(x => x == Model.RowPos) ? _refBars.FirstOrDefault(x => x == Model.RowPos) : _refBars.FirstOrDefault();
                return Model.RowPos;
            }
            set
            {
                // The row determines which main bars can be counted, so the bar-count list, both
                // bar picks and the enabled flags are refreshed.
                SetProperty(ref Model.RowPos, value);
                OnPropertyChanged("MainBarCount");
                OnPropertyChanged("FirstBar");
                OnPropertyChanged("SecondBar");
                OnPropertyChanged("IsFirstBarEnabled");
                OnPropertyChanged("IsSecondBarEnabled");
                OnPropertyChanged("IsTopExtensionEnabled");
            }
        }
        public List<int> MainBarCount
        {
            get
            {
                // Recomputed on every read, and the cache that FirstBar and SecondBar rely on is
                // replaced.
                _mainBarCount = GetMainBarCountByRowPos();
                return _mainBarCount;
            }
            set => SetProperty(ref _mainBarCount, value);
        }
        /// <summary>
        /// Sums the Count of every main-bar item on this item's row and offers 1 to that sum.
        /// Example: two items on Top1 with counts 3 and 2 give [1, 2, 3, 4, 5]. With no matching
        /// items, the list is [0].
        /// </summary>
        private List<int> GetMainBarCountByRowPos()
        {
            var barCount = new List<int>();
            if (_mainBarConfig.Items.Count != 0)
            {
                foreach (var item in _mainBarConfig.Items)
                {
                    if (item.Model.RowPos == Model.RowPos)
                    {
                        barCount.Add(item.Count);
                    }
                }
            }
            // The method assigns the cache field itself as well as returning the list.
            _mainBarCount = new List<int>() { 0 };
            for (int i = 1; i <= barCount.Sum(); i++)
            {
                _mainBarCount.Add(i);
            }
            if (_mainBarCount.Count > 1)
            {
                // Removes the value 0, which is the first entry, so 0 stays only when the sum is
                // 0.
                _mainBarCount.Remove(0);
            }
            return _mainBarCount;
        }
        public int FirstBar
        {
            
            get
            {
                // A stored FirstBar that is not in the list snaps to the first entry and is
                // written back to the model. Example: list [1, 2, 3, 4] and stored 6 give 1.
                _mainBarCount = _mainBarCount ?? MainBarCount;
                return Model.FirstBar = _mainBarCount.Exists(x => x == Model.FirstBar) ? _mainBarCount.FirstOrDefault(x => x == Model.FirstBar) : _mainBarCount.FirstOrDefault();
            }
            set
            {
                SetProperty(ref Model.FirstBar, value);
                // A new first bar changes SecondBar when the shape is IShape, so the UI is told to
                // re-read it.
                OnPropertyChanged("SecondBar");
            }
        }
        public int SecondBar
        {
            get
            {
                // For IShape, the second bar is the model's stored FirstBar, copied into the model
                // without being checked against the bar-count list.
                if(Model.BarShape == BarShape.IShape)
                {
                    return Model.SecondBar = Model.FirstBar;
                }
                else
                {
                    _mainBarCount = _mainBarCount ?? MainBarCount;
                    return Model.SecondBar = _mainBarCount.Exists(x => x == Model.SecondBar) ? _mainBarCount.FirstOrDefault(x => x == Model.SecondBar) : _mainBarCount.FirstOrDefault();
                }
            }
            set => SetProperty(ref Model.SecondBar, value);
        }
        public double TopExtension
        {
            get => Model.TopExtension;
            set
            {
                // Negative input is stored as 0. The same rule applies to Offset, UShapeLength,
                // the step lengths and both end offsets.
                value = CheckNumberIsPositive(value);
                SetProperty(ref Model.TopExtension, value);
            }
        }
        
        public double Offset
        {
            get => Model.Offset;
            set
            {
                value = CheckNumberIsPositive(value);
                SetProperty(ref Model.Offset, value);
            }
        }
        public double UShapeLength
        {
            get => Model.UShapeLength;
            set
            {
                value = CheckNumberIsPositive(value);
                SetProperty(ref Model.UShapeLength, value);
            }
        }
        public double L1
        {
            get => Model.L1;
            set
            {
                // The LayoutType getter used here also updates the step enable flags. In OneBar,
                // L1 acts as a switch: any positive value becomes 1 with L3 at 0, and zero or a
                // negative value is stored as given with L3 set to 1.
                if (LayoutType == BarLayoutType.OneBar)
                {
                    if (value > 0)
                    {
                        value = 1;
                        Model.L3 = 0;
                    }
                    else
                    {
                        Model.L3 = 1;
                    }
                }
                else if (LayoutType == BarLayoutType.ThreeSteps)
                {
                    // L1 is clamped to 0 to 1, and the remainder is split evenly between L2 and
                    // L3. Example: 0.4 gives L2 = 0.3 and L3 = round(1 - 0.4 - 0.3) = 0.3. L3
                    // reads the L2 value that was just written.
                    value = CheckNumberRange(value);
                    if (value == 1)
                    {
                        Model.L2 = 0;
                        Model.L3 = 0;
                    }
                    else
                    {
                        Model.L2 = Math.Round((1 - value) / 2, 2);
                        Model.L3 = Math.Round(1 - value - L2, 2);
                    }
                }
                else
                {
                    // OneStep and the other layouts give the whole remainder to L2, which leaves
                    // L3 at 0 after rounding. Example: 0.3 gives L2 = 0.7 and L3 = 0.
                    value = CheckNumberRange(value);
                    if (value == 1)
                    {
                        Model.L2 = 0;
                        Model.L3 = 0;
                    }
                    else
                    {
                        Model.L2 = Math.Round(1 - value, 2);
                        Model.L3 = Math.Round(1 - value - L2, 2);
                    }
                }
                // L2 and L3 are already written to the model, so their notifications only follow
                // the L1 change.
                SetProperty(ref Model.L1, value);
                OnPropertyChanged("L2");
                OnPropertyChanged("L3");
            }
        }
        public double L2
        {
            get => Model.L2;
            set
            {
                // L2 is clamped to 0 to 1. If L1 plus L2 would pass 1, L2 is cut to 1 - L1 and L3
                // becomes 0. Example: L1 0.25 and input 0.9 give L2 0.75 and L3 0.
                if (LayoutType == BarLayoutType.ThreeSteps)
                {
                    value = CheckNumberRange(value);
                    if (L1 + value > 1)
                    {
                        value = 1 - L1;
                        Model.L3 = 0;
                    }
                    else
                    {
                        Model.L3 = Math.Round(1 - value - L1, 2);
                    }
                }
                else if(LayoutType == BarLayoutType.OneStep)
                {
                    value = CheckNumberRange(value);
                    // In OneStep an L2 of 1 takes the full length, so L1 and L3 are cleared.
                    if (value == 1)
                    {
                        Model.L1 = 0;
                        Model.L3 = 0;
                    }
                    else if (L1 + value > 1)
                    {
                        // After the cut, the rounded remainder for L3 comes out as 0.
                        value = 1 - L1;
                        Model.L3 = Math.Round(1 - value - L1, 2);
                    }
                    else
                    {
                        Model.L3 = Math.Round(1 - value - L1, 2);
                    }                        
                }
                else
                {
                    // For other layouts, L2 is only rounded to a whole number, with no range
                    // check, and L1 and L3 are left as they are.
                    value = Math.Round(value, 0);
                }
                SetProperty(ref Model.L2, value);
                OnPropertyChanged("L1");
                OnPropertyChanged("L3");
            }
        }
        public double L3
        {
            get => Model.L3;
            set
            {
                // L3 is stored as given, with no clamp and no adjustment of L1 or L2.
                SetProperty(ref Model.L3, value);
            }
        } 
        public double StepL1
        {
            get => Model.StepL1;
            set
            {
                value = CheckNumberIsPositive(value);
                SetProperty(ref Model.StepL1, value);
            }
        } 
        public double StepL2
        {
            get => Model.StepL2;
            set
            {
                value = CheckNumberIsPositive(value);
                SetProperty(ref Model.StepL2, value);
            }
        } 
        public double StepL3
        {
            get => Model.StepL3;
            set
            {
                value = CheckNumberIsPositive(value);
                SetProperty(ref Model.StepL3, value);
            }
        }      
        public double StartOffset
        {
            get => Model.StartOffset;
            set
            {
                value = CheckNumberIsPositive(value);
                SetProperty(ref Model.StartOffset, value);
            }
        }
        public double EndOffset
        {
            get => Model.EndOffset;
            set
            {
                value = CheckNumberIsPositive(value);
                SetProperty(ref Model.EndOffset, value);
            }
        }
        private List<DisplayModel> GetRebarHookTypes()
        {
            // The hook types are fetched again on every call, so callers each get the current
            // list.
            return OptionProvider.GetStirrupTieHookTypes();
        }
        /// <summary>
        /// Resolves a hook type, not a bar type: the argument picks the start or end hook, matched
        /// by Id or Name, with the first hook type as the fallback. The list is fetched up to twice
        /// per call.
        /// </summary>
        private DisplayModel GetRebarBarType(string property)
        {
            return property == "StartHookType" ?
                GetRebarHookTypes().FirstOrDefault(
                    x => x.Id == Model.StartHookType?.Id || x.Name == Model.StartHookType?.Name) ??
                GetRebarHookTypes().FirstOrDefault() :
                GetRebarHookTypes().FirstOrDefault(
                    x => x.Id == Model.EndHookType?.Id || x.Name == Model.EndHookType?.Name) ??
                GetRebarHookTypes().FirstOrDefault();
        }
        /// <summary>
        /// Clamps to the range 0 to 1 and rounds to two decimals only when the value is already
        /// inside it. Examples: -0.2 gives 0, 1.5 gives 1, and 0.456 gives 0.46.
        /// </summary>
        private double CheckNumberRange(double value)
        {
            double maxNumber = 1;
            double minNumber = 0;
            if (value < minNumber)
            {
                value = minNumber;
            }
            else if (value > maxNumber)
            {
                value = maxNumber;
            }
            else
            {
                value = Math.Round(value, 2);
            }
            return value;
        }
        private double CheckNumberIsPositive(double value)
        {
            // NaN is not less than 0, so it is returned unchanged.
            if (value < 0) return 0;
            else return value;
        }       
    }
}

/*
 * Builds and shows the add-in's Revit TaskDialog warnings. Every text is fetched through
 * Localization.GetString with a key and an English text, and the titles have no automatic prefix.
 * Some methods show their dialog at once and return the button pressed. Others return a ready
 * dialog that the caller must show, and can then read its "Apply for all" checkbox with
 * WasVerificationChecked. Shared static state is kept between calls: WarningCount counts the
 * missing-type and failed-creation dialogs, and AcceptAllWarnings is set once the user opts to
 * hide the different-family warnings. GetPropertyOwnerTitle turns an OwnerProperty value into a
 * readable settings path for the reset messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using SybeMex.Revit.ReinforcementTools.Enums;

using Autodesk.Revit.UI;

namespace SybeMex.Revit.ReinforcementTools.Services
{
    /// <summary>
    /// Holds no instance state: every member is static, so counters and flags set here are seen by
    /// every caller for as long as the class is loaded.
    /// </summary>
    public static class MessageGenerator
    {
        /// <summary>
        /// Raised by one before the dialog opens in ShowRebarTypeWarning,
        /// ShowRebarTypeWarningCancel, ShowFabricSheetWarningCancel and ShowFailedCreateRebar,
        /// whatever button is then pressed; reading and resetting it is left to callers.
        /// </summary>
        public static int WarningCount { get; set; }
        public static int OffsetWaringCount { get; set; }
        /// <summary>
        /// Starts false and is only switched to true, in ShowRebarsWillBeResetListWarning; nothing
        /// in this class sets it back to false.
        /// </summary>
        public static bool AcceptAllWarnings { get; set; } = false;
        public static string PreviewConigurationName { get; set; }

        /// <summary>
        /// Shows a Yes/No question at once, with Enter picking Yes, and returns the pressed button
        /// so the caller can decide whether to load a shape family (see PromptToLoadShapes).
        /// </summary>
        public static TaskDialogResult ShowFamilyWarning()
        {
            // TitleAutoPrefix is false so Revit does not add the add-in name in front of the
            // title.
            TaskDialog warning = new TaskDialog(Ac.Mui.Localization.GetString("labelNoFamilyLoaded", "No Family Loaded"))
            {
                TitleAutoPrefix = false,
                MainContent = Ac.Mui.Localization.GetString("labelNoRebarFamilyLoaded", "No Rebar Shape family is loaded in the project. Would you like to load one now?"),
                MainIcon = TaskDialogIcon.TaskDialogIconWarning,
                CommonButtons = TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No,
                DefaultButton = TaskDialogResult.Yes,
            };
            return warning.Show();
        }
        /// <summary>
        /// Returns the dialog without showing it; the caller calls Show and reads the Yes/No/Cancel
        /// result plus WasVerificationChecked for "Apply for all". AllowCancellation lets Escape or
        /// the close box end it as Cancel.
        /// </summary>
        public static TaskDialog ElementSectionWarning(string type = "beam")
        {
            // string.Format fills {0} with type in whatever text comes back from the lookup; the
            // English text already has type joined in and no placeholder, so with that text the
            // argument leaves the message unchanged.
            TaskDialog warning = new TaskDialog(Ac.Mui.Localization.GetString("labelDiffSection", "Different Section"))
            {
                TitleAutoPrefix = false,
                MainContent = string.Format(Ac.Mui.Localization.GetString("labelDiffTypeSection", "Some of selected " + type + " sections are different to the ones set in configuration.\nDo you want to continue?"), type),
                MainIcon = TaskDialogIcon.TaskDialogIconWarning,
                VerificationText = Ac.Mui.Localization.GetString("labelApplyAll", "Apply for all"),
                AllowCancellation = true,
                CommonButtons = TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No | TaskDialogCommonButtons.Cancel,
                DefaultButton = TaskDialogResult.Yes,
            };
            return warning;
        }
        /// <summary>
        /// Shows an information dialog at once with only a Close button, so the result is always a
        /// close and carries no choice; configName is joined into the English text and also passed
        /// to string.Format for a localized {0}.
        /// </summary>
        public static TaskDialogResult ShowRebarTypeWarning(string configName = "some")
        {
            TaskDialog warning = new TaskDialog(Ac.Mui.Localization.GetString("labelNoRebarType", "No RebarBar Type"))
            {
                TitleAutoPrefix = false,
                MainContent = string.Format(Ac.Mui.Localization.GetString("labelRebarTypeNotSelected", "Some RebarBar Types were not selected in " + configName + " configuration."), configName),
                MainIcon = TaskDialogIcon.TaskDialogIconInformation,
                CommonButtons = TaskDialogCommonButtons.Close,
                DefaultButton = TaskDialogResult.Close,
            };
            // Counted before Show, so the count grows even if the dialog is dismissed straight
            // away.
            WarningCount++;

            return warning.Show();
        }
        /// <summary>
        /// Same text as ShowRebarTypeWarning but with OK and Cancel, letting the caller stop when
        /// the result is Cancel; it also raises WarningCount before showing.
        /// </summary>
        public static TaskDialogResult ShowRebarTypeWarningCancel(string configName = "some")
        {
            TaskDialog warning = new TaskDialog(Ac.Mui.Localization.GetString("labelNoRebarType", "No RebarBar Type"))
            {
                TitleAutoPrefix = false,
                MainContent = string.Format(Ac.Mui.Localization.GetString("labelRebarTypeNotSelected", "Some RebarBar Types were not selected in " + configName + " configuration."), configName),
                MainIcon = TaskDialogIcon.TaskDialogIconInformation,
                CommonButtons = TaskDialogCommonButtons.Ok | TaskDialogCommonButtons.Cancel,
                DefaultButton = TaskDialogResult.Ok,
            };
            WarningCount++;

            return warning.Show();
        }
        /// <summary>
        /// Fabric sheet counterpart of ShowRebarTypeWarningCancel: OK/Cancel, OK by default, and
        /// WarningCount is raised before the dialog opens.
        /// </summary>
        public static TaskDialogResult ShowFabricSheetWarningCancel(string configName = "some")
        {
            TaskDialog warning = new TaskDialog(Ac.Mui.Localization.GetString("labelNoFabricSheetType", "No Fabric Sheet Type"))
            {
                TitleAutoPrefix = false,
                MainContent = string.Format(Ac.Mui.Localization.GetString("labelFabricSheetTypeNotSelected", "Some Fabric Sheet Types were not selected in " + configName + " configuration."), configName),
                MainIcon = TaskDialogIcon.TaskDialogIconInformation,
                CommonButtons = TaskDialogCommonButtons.Ok | TaskDialogCommonButtons.Cancel,
                DefaultButton = TaskDialogResult.Ok,
            };
            WarningCount++;

            return warning.Show();
        }
        /// <summary>
        /// Message is the looked-up label, a space, the id and a full stop; with the English text
        /// and elementId 12345 it reads "Failed to create rebar in element: 12345.". WarningCount
        /// is raised before showing.
        /// </summary>
        public static TaskDialogResult ShowFailedCreateRebar(int elementId)
        {
            TaskDialog warning = new TaskDialog(Ac.Mui.Localization.GetString("labelRebarCreationFailed", "Rebar Creation Failed"))
            {
                TitleAutoPrefix = false,
                MainContent = $"{Ac.Mui.Localization.GetString("labelFailedToCreateRebar", "Failed to create rebar in element:")} {elementId}.",
                MainIcon = TaskDialogIcon.TaskDialogIconInformation,
                CommonButtons = TaskDialogCommonButtons.Close,
                DefaultButton = TaskDialogResult.Close,
            };
            WarningCount++;

            return warning.Show();
        }
        /// <summary>
        /// Returns the dialog unshown with an "Apply for all" checkbox and a single OK button.
        /// barHost fills {0} and commandName fills {1} in a localized text; the defaults give
        /// "...linked to Wall. Please run 'Wall Link' command first.".
        /// </summary>
        public static TaskDialog EmptyConfigWarning(string barHost = "Wall", string commandName = "'Wall Link'")
        {
            TaskDialog warning = new TaskDialog(Ac.Mui.Localization.GetString("labelEmptyConfig", "Empty Configuration"))
            {
                TitleAutoPrefix = false,
                MainContent = string.Format(Ac.Mui.Localization.GetString("labelNoLinkedConfig", "There is no reinforcement configuration linked to " + barHost + ". Please run " + commandName + " command first."), barHost, commandName),
                MainIcon = TaskDialogIcon.TaskDialogIconWarning,
                VerificationText = Ac.Mui.Localization.GetString("labelApplyAll", "Apply for all"),
                AllowCancellation = true,
                CommonButtons = TaskDialogCommonButtons.Ok,
                DefaultButton = TaskDialogResult.Ok,
            };
            return warning;
        }
        /// <summary>
        /// Returns the dialog unshown, with the owner's settings path in quotes. For an owner that
        /// GetPropertyOwnerTitle does not map, the title is empty and the message shows "" in its
        /// place.
        /// </summary>
        public static TaskDialog ShowTypeNoMatchWarning(OwnerProperty owner)
        {
            string ownerName = GetPropertyOwnerTitle(owner);

            TaskDialog warning = new TaskDialog(Ac.Mui.Localization.GetString("labelDiffFamilyLoaded", "Different Family Loaded"))
            {
                TitleAutoPrefix = false,
                MainContent = string.Format(Ac.Mui.Localization.GetString("labelDiffRebarShapeFamilyLoaded", "Different Rebar Shape family is loaded in the project. \"" + ownerName + "\" configuration settings will be reset to default values."), ownerName),
                MainIcon = TaskDialogIcon.TaskDialogIconWarning,
                VerificationText = Ac.Mui.Localization.GetString("labelApplyAll", "Apply for all"),
                AllowCancellation = true,
                CommonButtons = TaskDialogCommonButtons.Ok,
                DefaultButton = TaskDialogResult.Ok,
            };
            return warning;
        }
        /// <summary>
        /// Returns the dialog unshown; unlike the other returned dialogs it has no checkbox and no
        /// AllowCancellation, so WasVerificationChecked has nothing to report.
        /// </summary>
        public static TaskDialog NoPartsWarning()
        {
            TaskDialog warning = new TaskDialog(Ac.Mui.Localization.GetString("labelPartsNotFound", "Parts Not Found"))
            {
                TitleAutoPrefix = false,
                MainContent = Ac.Mui.Localization.GetString("labelFailedPartInfo", "Failed to get part information."),
                MainIcon = TaskDialogIcon.TaskDialogIconWarning,
                CommonButtons = TaskDialogCommonButtons.Ok,
                DefaultButton = TaskDialogResult.Ok,
            };

            return warning;
        }
        /// <summary>
        /// Returns the dialog unshown with an "Apply for all" checkbox, so a caller looping over
        /// several elements can stop asking once it is ticked.
        /// </summary>
        public static TaskDialog NotValidRebarHost()
        {
            TaskDialog warning = new TaskDialog(Ac.Mui.Localization.GetString("labelNoValidRebarHost", "Not valid rebar host"))
            {
                TitleAutoPrefix = false,
                MainContent = Ac.Mui.Localization.GetString("labelCantHostRebar", "Selected element cannot host rebar. Please check element properties."),
                MainIcon = TaskDialogIcon.TaskDialogIconWarning,
                VerificationText = Ac.Mui.Localization.GetString("labelApplyAll", "Apply for all"),
                AllowCancellation = true,
                CommonButtons = TaskDialogCommonButtons.Ok,
                DefaultButton = TaskDialogResult.Ok,
            };
            return warning;
        }
        /// <summary>
        /// Shows at once and returns Yes or No; the default is No, so pressing Enter does not
        /// overwrite, and with AllowCancellation false there is no Cancel result to handle.
        /// </summary>
        public static TaskDialogResult ShowFileExists(string name)
        {
            TaskDialog warning = new TaskDialog(Ac.Mui.Localization.GetString("labelFileExists", "File exists"))
            {
                TitleAutoPrefix = false,
                MainContent = string.Format(Ac.Mui.Localization.GetString("labelFileNameExists", "File with name '" + name + "' already exists.\nDo you want to overwrite the file?"), name),
                MainIcon = TaskDialogIcon.TaskDialogIconWarning,
                CommonButtons = TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No,
                DefaultButton = TaskDialogResult.No,
                AllowCancellation = false,
            };
            return warning.Show();
        }
        /// <summary>
        /// Returns the dialog unshown, with the "Apply for all" checkbox and a single OK button;
        /// the result only matters through WasVerificationChecked.
        /// </summary>
        public static TaskDialog RebarWillNotUpdate()
        {
            TaskDialog warning = new TaskDialog(Ac.Mui.Localization.GetString("labelReinfNoUpdate", "Reinforcement won't update"))
            {
                TitleAutoPrefix = false,
                MainContent = Ac.Mui.Localization.GetString("labelReinfNoUpadeNotTool", "Some reinforcement in wall was created not using this tool and won't be updated."),
                MainIcon = TaskDialogIcon.TaskDialogIconWarning,
                VerificationText = Ac.Mui.Localization.GetString("labelApplyAll", "Apply for all"),
                AllowCancellation = true,
                CommonButtons = TaskDialogCommonButtons.Ok,
                DefaultButton = TaskDialogResult.Ok,
            };
            return warning;
        }
        /// <summary>
        /// Shows at once; with only OK, plus AllowCancellation, the result is OK or a cancel from
        /// Escape, and it does not touch WarningCount.
        /// </summary>
        public static TaskDialogResult ShowCantModifyRebar()
        {
            TaskDialog warning = new TaskDialog(Ac.Mui.Localization.GetString("labelReinfNoModify", "Can't modify reinforcement"))
            {
                TitleAutoPrefix = false,
                MainContent = Ac.Mui.Localization.GetString("labelReinfNoModifyNotTool", "Some reinforcement in wall was created not using this tool and can't be modified."),
                MainIcon = TaskDialogIcon.TaskDialogIconWarning,
                AllowCancellation = true,
                CommonButtons = TaskDialogCommonButtons.Ok,
                DefaultButton = TaskDialogResult.Ok,
            };
            return warning.Show();
        }
        /// <summary>
        /// Shows at once and returns OK or a cancel; the message only warns, and continuing is left
        /// to the caller.
        /// </summary>
        public static TaskDialogResult ShowCantSolveShaper()
        {
            TaskDialog warning = new TaskDialog(Ac.Mui.Localization.GetString("labelCantSolveShape", "Can't solve shape"))
            {
                TitleAutoPrefix = false,
                MainContent = Ac.Mui.Localization.GetString("labelCantSolveShapeIncorrectReinf", "Can't solve element shape. Some reinforcement may be placed incorrectly."),
                MainIcon = TaskDialogIcon.TaskDialogIconWarning,
                AllowCancellation = true,
                CommonButtons = TaskDialogCommonButtons.Ok,
                DefaultButton = TaskDialogResult.Ok,
            };
            return warning.Show();
        }
        /// <summary>
        /// Lists, in one dialog, every configuration whose settings will be reset. If the user
        /// ticks the checkbox and then answers Yes to a second prompt, AcceptAllWarnings is set.
        /// The list must not be null, because Any would throw on it.
        /// </summary>
        public static void ShowRebarsWillBeResetListWarning(List<OwnerProperty> rebarsWillBeResetList)
        {
            // An empty list shows nothing and leaves AcceptAllWarnings as it was.
            if (!rebarsWillBeResetList.Any())
            {
                return;
            }

            // Each owner adds one line ending in ";\n"; for two owners this gives "External
            // reinforcement  →  Vertical bars;\nDoor reinforcement  →  Edge bars;\n" with the
            // English texts. An owner that has no title adds a bare ";\n".
            string reinfRebarsWillBeReseted = string.Empty;
            foreach (OwnerProperty owner in rebarsWillBeResetList)
            {
                reinfRebarsWillBeReseted += $"{GetPropertyOwnerTitle(owner)};\n";
            }

            // The joined list is appended to the English text and also passed as {0}, so a
            // localized text needs a {0} placeholder to show the list.
            TaskDialog warning = new TaskDialog(Ac.Mui.Localization.GetString("labelDiffFamilyLoaded", "Different Family Loaded"))
            {
                TitleAutoPrefix = false,
                MainContent = string.Format(Ac.Mui.Localization.GetString("labelDiffFamilyLoadedResetToDefault", "Different Rebar Shape family is loaded in the project.\nFollowed configuration settings will be reset to default values:\n" + reinfRebarsWillBeReseted), reinfRebarsWillBeReseted),
                MainIcon = TaskDialogIcon.TaskDialogIconWarning,
                VerificationText = Ac.Mui.Localization.GetString("labelCopyMsgToClip", "Copy Message text to the clipboard"),
                AllowCancellation = true,
                CommonButtons = TaskDialogCommonButtons.Ok,
                DefaultButton = TaskDialogResult.Ok,
            };

            // The pressed button is not used; only the checkbox state read next decides what
            // happens.
            warning.Show();

            // Because of the short-circuit &&, the Windows Forms Yes/No box only appears when the
            // checkbox was ticked, and only a Yes answer sets the flag.
            if (warning.WasVerificationChecked() &&
                System.Windows.Forms.MessageBox.Show(Ac.Mui.Localization.GetString("labelCopyMsgToClipHideDiffFamilyWarnings", "Message text has been copied to the clipboard.\nWould you like to hide all " +
                "\"Different Family Loaded\" warnings in current configutation?"), Ac.Mui.Localization.GetString("labelDiffFamilyLoaded", "Different Family Loaded"), System.Windows.Forms.MessageBoxButtons.YesNo)
 == System.Windows.Forms.DialogResult.Yes)
            {
                AcceptAllWarnings = true;
            }
        }
        /// <summary>
        /// Maps each OwnerProperty to a settings path, with the levels joined by a spaced arrow.
        /// Values not listed in the switch give an empty string, which callers print as is.
        /// </summary>
        public static string GetPropertyOwnerTitle(OwnerProperty owner)
        {
            string ownerName = string.Empty;
            // Code point 8594 is U+2192, the rightwards arrow, padded with two spaces on each
            // side.
            string arrow = "  " + char.ConvertFromUtf32(8594) + "  ";

            switch (owner)
            {
                // With the English texts this case gives "External reinforcement  →  Vertical
                // bars".
                case OwnerProperty.ExternalLayerVerticalBar:
                    ownerName = Ac.Mui.Localization.GetString("labelExternalReinforcement", "External reinforcement") + arrow + Ac.Mui.Localization.GetString("labelVerBars", "Vertical bars");
                    break;
                case OwnerProperty.ExternalLayerHorizontalBar:
                    ownerName = Ac.Mui.Localization.GetString("labelExternalReinforcement", "External reinforcement") + arrow + Ac.Mui.Localization.GetString("labelHorBars", "Horizontal bars");
                    break;
                case OwnerProperty.InternalLayerVerticalBar:
                    ownerName = Ac.Mui.Localization.GetString("labelInternalReinforcement", "Internal reinforcement") + arrow + Ac.Mui.Localization.GetString("labelVerBars", "Vertical bars");
                    break;
                case OwnerProperty.InternalLayerHorizontalBar:
                    ownerName = Ac.Mui.Localization.GetString("labelInternalReinforcement", "Internal reinforcement") + arrow + Ac.Mui.Localization.GetString("labelHorBars", "Horizontal bars");
                    break;
                // Opening edge bars have four levels, for example "Opening reinforcement  →
                // Opening edge bars  →  Vertical  →  Left edge bars"; top and bottom use
                // Horizontal as the third level.
                case OwnerProperty.OpeningLeftEdgeBar:
                    ownerName = Ac.Mui.Localization.GetString("labelOpeningReinforcement", "Opening reinforcement") + arrow + Ac.Mui.Localization.GetString("labelOpeningEdgeBars", "Opening edge bars") + arrow + Ac.Mui.Localization.GetString("labelVertical", "Vertical") + arrow + Ac.Mui.Localization.GetString("labelEdgeBarsLeft", "Left edge bars");
                    break;
                case OwnerProperty.OpeningRightEdgeBar:
                    ownerName = Ac.Mui.Localization.GetString("labelOpeningReinforcement", "Opening reinforcement") + arrow + Ac.Mui.Localization.GetString("labelOpeningEdgeBars", "Opening edge bars") + arrow + Ac.Mui.Localization.GetString("labelVertical", "Vertical") + arrow + Ac.Mui.Localization.GetString("labelEdgeBarsRight", "Right edge bars");
                    break;
                case OwnerProperty.OpeningTopEdgeBar:
                    ownerName = Ac.Mui.Localization.GetString("labelOpeningReinforcement", "Opening reinforcement") + arrow + Ac.Mui.Localization.GetString("labelOpeningEdgeBars", "Opening edge bars") + arrow + Ac.Mui.Localization.GetString("labelHorizontal", "Horizontal") + arrow + Ac.Mui.Localization.GetString("labelEdgeBarsTop", "Top edge bars");
                    break;
                case OwnerProperty.OpeningBottomEdgeBar:
                    ownerName = Ac.Mui.Localization.GetString("labelOpeningReinforcement", "Opening reinforcement") + arrow + Ac.Mui.Localization.GetString("labelOpeningEdgeBars", "Opening edge bars") + arrow + Ac.Mui.Localization.GetString("labelHorizontal", "Horizontal") + arrow + Ac.Mui.Localization.GetString("labelEdgeBarsBot", "Bottom edge bars");
                    break;
                case OwnerProperty.OpeningDiagonalEdgeBar:
                    ownerName = Ac.Mui.Localization.GetString("labelOpeningReinforcement", "Opening reinforcement") + arrow + Ac.Mui.Localization.GetString("labelDiagonalBars", "Diagonal bars") + arrow + Ac.Mui.Localization.GetString("labelConfiguration", "Configuration");
                    break;
                // In the U-stirrup paths some words are joined by a single space instead of the
                // arrow, giving "Opening reinforcement  →  Opening U-Stirrups  →  Horizontal  →
                // Left U-Stirrups".
                case OwnerProperty.LeftOpeningUStirrup:
                    ownerName = Ac.Mui.Localization.GetString("labelOpeningReinforcement", "Opening reinforcement") + arrow + Ac.Mui.Localization.GetString("labelOpening", "Opening") + " " +
                        Ac.Mui.Localization.GetString("labelUStirrups", "U-Stirrups") + arrow + Ac.Mui.Localization.GetString("labelHorizontal", "Horizontal") + arrow +
                        Ac.Mui.Localization.GetString("labelLeft", "Left") + " " + Ac.Mui.Localization.GetString("labelUStirrups", "U-Stirrups");
                    break;
                case OwnerProperty.RightOpeningUStirrup:
                    ownerName = Ac.Mui.Localization.GetString("labelOpeningReinforcement", "Opening reinforcement") + arrow + Ac.Mui.Localization.GetString("labelOpening", "Opening") + " " +
                        Ac.Mui.Localization.GetString("labelUStirrups", "U-Stirrups") + arrow + Ac.Mui.Localization.GetString("labelHorizontal", "Horizontal") + arrow +
                        Ac.Mui.Localization.GetString("labelRight", "Right") + " " + Ac.Mui.Localization.GetString("labelUStirrups", "U-Stirrups");
                    break;
                case OwnerProperty.TopOpeningUStirrup:
                    ownerName = Ac.Mui.Localization.GetString("labelOpeningReinforcement", "Opening reinforcement") + arrow + Ac.Mui.Localization.GetString("labelOpening", "Opening") + " " +
                        Ac.Mui.Localization.GetString("labelUStirrups", "U-Stirrups") + arrow + Ac.Mui.Localization.GetString("labelVertical", "Vertical") + arrow +
                        Ac.Mui.Localization.GetString("labelTop", "Top") + " " + Ac.Mui.Localization.GetString("labelUStirrups", "U-Stirrups");
                    break;
                case OwnerProperty.BottomOpeningUStirrup:
                    ownerName = Ac.Mui.Localization.GetString("labelOpeningReinforcement", "Opening reinforcement") + arrow + Ac.Mui.Localization.GetString("labelOpening", "Opening") + " " +
                        Ac.Mui.Localization.GetString("labelUStirrups", "U-Stirrups") + arrow + Ac.Mui.Localization.GetString("labelVertical", "Vertical") + arrow +
                        Ac.Mui.Localization.GetString("labelBottom", "Bottom") + " " + Ac.Mui.Localization.GetString("labelUStirrups", "U-Stirrups");
                    break;
                case OwnerProperty.PerimeterEdge:
                    ownerName = Ac.Mui.Localization.GetString("labelPerimeterReinforcement", "Perimeter reinforcement") + arrow + Ac.Mui.Localization.GetString("labelEdgeBars", "Edge bars");
                    break;
                case OwnerProperty.PerimeterDiagonal:
                    ownerName = Ac.Mui.Localization.GetString("labelPerimeterReinforcement", "Perimeter reinforcement") + arrow + Ac.Mui.Localization.GetString("labelDiagonalBars", "Diagonal bars");
                    break;
                case OwnerProperty.VerticalPerimeterUStirrup:
                    ownerName = Ac.Mui.Localization.GetString("labelPerimeterReinforcement", "Perimeter reinforcement") + arrow + Ac.Mui.Localization.GetString("labelVertical", "Vertical") + " " +
                        Ac.Mui.Localization.GetString("labelUStirrups", "U-Stirrups");
                    break;
                case OwnerProperty.HorizontalPerimeterUStirrup:
                    ownerName = Ac.Mui.Localization.GetString("labelPerimeterReinforcement", "Perimeter reinforcement") + arrow + Ac.Mui.Localization.GetString("labelHorizontal", "Horizontal") + " " +
                        Ac.Mui.Localization.GetString("labelUStirrups", "U-Stirrups");
                    break;
                case OwnerProperty.AdditionalEdge:
                    ownerName = Ac.Mui.Localization.GetString("labelPerimeterReinforcement", "Perimeter reinforcement") + arrow + Ac.Mui.Localization.GetString("labelAdditionalEdgeRebar", "Additional Edge Rebar");
                    break;
                case OwnerProperty.LOuter:
                    ownerName = Ac.Mui.Localization.GetString("labelLConnection", "L connection") + arrow +
                        Ac.Mui.Localization.GetString("labelLOuter", "L - Outer Corner");
                    break;
                case OwnerProperty.BOuter:
                    ownerName = Ac.Mui.Localization.GetString("labelLConnection", "L connection") + arrow +
                        Ac.Mui.Localization.GetString("labelBOuter", "B - Outer Corner");
                    break;
                case OwnerProperty.LInner:
                    ownerName = Ac.Mui.Localization.GetString("labelLConnection", "L connection") + arrow +
                        Ac.Mui.Localization.GetString("labelLInner", "L - Inner Corner");
                    break;
                case OwnerProperty.BInner:
                    ownerName = Ac.Mui.Localization.GetString("labelLConnection", "L connection") + arrow +
                        Ac.Mui.Localization.GetString("labelBInner", "B - Inner Corner");
                    break;
                case OwnerProperty.DoorEdge:
                    ownerName = Ac.Mui.Localization.GetString("labelDoorReinforcement", "Door reinforcement") + arrow + Ac.Mui.Localization.GetString("labelEdgeBars", "Edge bars");
                    break;
                case OwnerProperty.DoorDiagonal:
                    ownerName = Ac.Mui.Localization.GetString("labelDoorReinforcement", "Door reinforcement") + arrow + Ac.Mui.Localization.GetString("labelDiagonalBars", "Diagonal bars");
                    break;
                case OwnerProperty.DoorUStirrup:
                    ownerName = Ac.Mui.Localization.GetString("labelDoorReinforcement", "Door reinforcement") + arrow + Ac.Mui.Localization.GetString("labelUStirrups", "U-Stirrups");
                    break;
                case OwnerProperty.WindowEdge:
                    ownerName = Ac.Mui.Localization.GetString("labelWindowReinforcement", "Window reinforcement") + arrow + Ac.Mui.Localization.GetString("labelEdgeBars", "Edge bars");
                    break;
                case OwnerProperty.WindowDiagonal:
                    ownerName = Ac.Mui.Localization.GetString("labelWindowReinforcement", "Window reinforcement") + arrow + Ac.Mui.Localization.GetString("labelDiagonalBars", "Diagonal bars");
                    break;
                case OwnerProperty.WindowUStirrup:
                    ownerName = Ac.Mui.Localization.GetString("labelWindowReinforcement", "Window reinforcement") + arrow + Ac.Mui.Localization.GetString("labelUStirrups", "U-Stirrups");
                    break;
                case OwnerProperty.AdditionalBar:
                    ownerName = Ac.Mui.Localization.GetString("labelAdditionalReinf", "Additional reinforcement") + arrow + Ac.Mui.Localization.GetString("labelAdditionalBar", "Additional bar");
                    break;
                case OwnerProperty.StructuralFabricArea:
                    ownerName = Ac.Mui.Localization.GetString("labelFabricSheetReinf", "Fabric sheet reinforcement") + arrow + Ac.Mui.Localization.GetString("labelFabricSheetArea", "Fabric Sheet Area");
                    break;
                // Beam and column main bars produce the same title, "Main rebar  →  Layout", and
                // stirrups likewise share "Stirrups  →  Layout", so a reset list cannot tell beam
                // entries from column entries.
                case OwnerProperty.BeamMainBar:
                    ownerName = Ac.Mui.Localization.GetString("labelMainRebar", "Main rebar") + arrow + Ac.Mui.Localization.GetString("labelLayout", "Layout");
                    break;
                case OwnerProperty.BeamStirrup:
                    ownerName = Ac.Mui.Localization.GetString("labelStirrups", "Stirrups") + arrow + Ac.Mui.Localization.GetString("labelLayout", "Layout");
                    break;
                case OwnerProperty.ColumnMainBar:
                    ownerName = Ac.Mui.Localization.GetString("labelMainRebar", "Main rebar") + arrow + Ac.Mui.Localization.GetString("labelLayout", "Layout");
                    break;
                case OwnerProperty.ColumnStirrup:
                    ownerName = Ac.Mui.Localization.GetString("labelStirrups", "Stirrups") + arrow + Ac.Mui.Localization.GetString("labelLayout", "Layout");
                    break;
                case OwnerProperty.ColumnCorbel:
                    ownerName = Ac.Mui.Localization.GetString("labelCorbels", "Corbels") + arrow + Ac.Mui.Localization.GetString("labelLayout", "Layout");
                    break;
                // Any other value, including ones added to the enum later, falls through to an
                // empty title.
                default:
                    ownerName = string.Empty;
                    break;
            }
            return ownerName;
        }

        /// <summary>
        /// Asks Revit to open its Load Shapes command. A posted command runs only after the current
        /// API call returns control to Revit, so code after this call does not yet see any newly
        /// loaded family.
        /// </summary>
        public static void PromptToLoadShapes(UIApplication uiApp)
        {
            RevitCommandId commandId = RevitCommandId.LookupPostableCommandId(PostableCommand.LoadShapes);

            uiApp.PostCommand(commandId);
        }
    }
}

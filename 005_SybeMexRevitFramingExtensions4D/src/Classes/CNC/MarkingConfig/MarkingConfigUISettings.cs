/*
 * Holds the settings for a marking configuration UI: boolean switches, each with its own default,
 * plus a per-category map of WPF Visibility values for individual controls. Both classes are plain
 * data with no logic.
 */
using System.Collections.Generic;
using System.Windows;

namespace SybeMex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig
{
    public class MarkingConfigUISettings
    {
        /// <summary>
        /// Defaults differ per flag: six start true and six start false, so a new instance is not
        /// all-on or all-off.
        /// </summary>
        public bool AddCommonSettingsTab { get; set; } = true;
        public bool AddFrameNamingNode { get; set; } = false;
        public bool AddDetailsNode { get; set; } = true;
        public bool AddFiltersNode { get; set; } = true;
        public bool AddPartFiltersTab { get; set; } = false;
        public bool AddMaterialTab { get; set; } = false;
        public bool AddMemberTypeNameTab { get; set; } = false;
        public bool AddMemberTypeIdNameTab { get; set; } = false;
        public bool AddPlatesMarkingNode { get; set; } = true;
        public bool AddStudsMarkingNode { get; set; } = true;
        public bool AddCltPanelsMarkingNode { get; set; } = true;
        public bool AddModuleMarkingNode { get; set; } = true;

        /// <summary>
        /// A public field, not a property, that starts as an empty dictionary, so a category has
        /// settings only after an entry is added for it. The key type allows one
        /// MarkingTabUISettings per MarkingUiCategory.
        /// </summary>
        public Dictionary<MarkingUiCategory, MarkingTabUISettings> TabsUiSettings = new Dictionary<MarkingUiCategory, MarkingTabUISettings>();
    }

    /// <summary>
    /// Any property here without an initializer starts as Visibility.Visible, because that is the
    /// enum's zero value. Only the five properties given Visibility.Collapsed start hidden.
    /// </summary>
    public class MarkingTabUISettings
    {
        /// <summary>
        /// Set explicitly to Collapsed, unlike the uninitialized properties that follow, which
        /// default to Visible.
        /// </summary>
        public Visibility PrintDetailPositionLinesVisible { get; set; } = Visibility.Collapsed;
        public Visibility EnablePrintElementPositionMarkingVisible { get; set; }
        public Visibility PrintElementPositionMarkingVisible { get; set; }
        public Visibility MarkingTextSettingsVisible { get; set; }
        public Visibility MarkingTextSizeVisible { get; set; }
        public Visibility MarkingTextPositionVisible { get; set; }
        public Visibility PositionElementMarkingTextSettingsVisible { get; set; }
        public Visibility PositionElementMarkingTextSizeVisible { get; set; }
        public Visibility PrintElementPositionSideLayoutMarkingVisible { get; set; }
        public Visibility PrintElementPositionGroupVisible { get; set; }
        public Visibility PrintElementPositionVisible { get; set; }
        public Visibility MoveOverlappingPositionMarksVisible { get; set; } = Visibility.Collapsed;

        /// <summary>
        /// Both project-side options start collapsed, while the side-layout option above them
        /// defaults to Visible.
        /// </summary>
        public Visibility ProjectLeftElementPositionSideLayoutMarkingVisible { get; set; } = Visibility.Collapsed;
        public Visibility ProjectRightElementPositionSideLayoutMarkingVisible { get; set; } = Visibility.Collapsed;
        public Visibility IncludeRotatedPrintElementPositionVisible { get; set; }
        public Visibility IncludeWithCutEndsPrintElementPositionVisible { get; set; }


        public Visibility MarkingTextYesNoBtlVisible { get; set; }
        public Visibility MarkingTextVerticalBtlVisible { get; set; }
        public Visibility MarkingTextHorizontalBtlVisible { get; set; }
        public Visibility ElementMarkingHeightOfTextVisible { get; set; }

        public Visibility PositionElementMarkingHeightOfTextVisible { get; set; }
        public Visibility ElementMarkingTextCrossMeasOffsetVisible { get; set; }
        public Visibility ElementAnnotationTabVisible { get; set; } = Visibility.Collapsed;
    }
}

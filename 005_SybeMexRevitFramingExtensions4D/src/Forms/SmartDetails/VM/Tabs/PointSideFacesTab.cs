/*
 * Defines four view-model tabs for the point side faces detail, each derived from
 * MouseMoveChangeImageTabBase and configured wholly in its constructor. Every tab stores its class
 * name in TAG and a pack URI to the same side-faces image in TabInnerImage. They are told apart
 * only by TAG and caption. Only tabs 2, 3 and 4 assign DisplayName, appending their number to the
 * localized priority label.
 */
using Ac.Mui;
using SybeMex.Revit.FramingExtensions4D.Classes.Utils;
using SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs;
using System.Runtime.InteropServices;

namespace SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.VM.Tabs
{
    public class PointSideFacesTab : MouseMoveChangeImageTabBase
    {
        /// <summary>
        /// Same gdi32 import as in each end-faces tab; it binds the native DeleteObject, which
        /// frees a GDI handle and reports success as a bool.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(nint hObject);

        public PointSideFacesTab ()
        {
            // Each class here writes its own class name into the inherited TAG field.
            TAG = "PointSideFacesTab";
            // Computed once when the tab is constructed, from the fixed Tabs folder plus whatever
            // name LocalizedFileNameProvider returns for the side-faces image.
            TabInnerImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\SmartDetails\\Resources\\Images\\Tabs\\" +
            LocalizedFileNameProvider.GetLocalizedFileName ( "PointSideFacesTree_Tab1_2D_X.png" );
        }
    }

    public class PointSideFacesTab2 : MouseMoveChangeImageTabBase
    {
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(nint hObject);

        public PointSideFacesTab2 ()
        {
            TAG = "PointSideFacesTab2";
            DisplayName = Localization.GetString ( "labelDetailPriority", "Detail Priority" ) + " 2";
            TabInnerImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\SmartDetails\\Resources\\Images\\Tabs\\" +
            LocalizedFileNameProvider.GetLocalizedFileName ( "PointSideFacesTree_Tab1_2D_X.png" );
        }
    }

    public class PointSideFacesTab3 : MouseMoveChangeImageTabBase
    {
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(nint hObject);

        public PointSideFacesTab3 ()
        {
            TAG = "PointSideFacesTab3";
            DisplayName = Localization.GetString ( "labelDetailPriority", "Detail Priority" ) + " 3";
            TabInnerImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\SmartDetails\\Resources\\Images\\Tabs\\" +
            LocalizedFileNameProvider.GetLocalizedFileName ( "PointSideFacesTree_Tab1_2D_X.png" );
        }
    }

    public class PointSideFacesTab4 : MouseMoveChangeImageTabBase
    {
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(nint hObject);

        public PointSideFacesTab4 ()
        {
            TAG = "PointSideFacesTab4";
            // The number suffix is appended after localization, so it stays a plain digit in every
            // language; with the English text this gives "Detail Priority 4".
            DisplayName = Localization.GetString ( "labelDetailPriority", "Detail Priority" ) + " 4";
            TabInnerImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\SmartDetails\\Resources\\Images\\Tabs\\" +
            LocalizedFileNameProvider.GetLocalizedFileName ( "PointSideFacesTree_Tab1_2D_X.png" );
        }
    }



}

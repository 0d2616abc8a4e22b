/*
 * Builds four view-model tabs for the point end faces detail on top of
 * MouseMoveChangeImageTabBase. Each constructor only assigns state inherited from that base. TAG
 * matches the class name. TabInnerImage is a WPF pack URI into this assembly's Tabs image folder.
 * All four tabs use the same base image name, so they differ only in TAG and caption. Tabs 2 to 4
 * set DisplayName to a localized priority label plus their number, while the first tab leaves
 * DisplayName untouched.
 */
using Ac.Mui;
using SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs;
using SybeMex.Revit.FramingExtensions4D.Classes.Utils;
using System.Runtime.InteropServices;

namespace SybeMex.Revit.FramingExtensions4D.Forms.SmartDetails.VM.Tabs
{
    public class PointEndFacesTab : MouseMoveChangeImageTabBase
    {
        /// <summary>
        /// Win32 GDI import that releases a GDI object handle, such as an HBITMAP, returning false
        /// when the handle is invalid or still selected into a device context.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(nint hObject);

        public PointEndFacesTab ()
        {
            TAG = "PointEndFacesTab";
            // The pack URI addresses a resource compiled into this assembly. The file name goes
            // through LocalizedFileNameProvider first, so the final path depends on what that
            // returns.
            TabInnerImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\SmartDetails\\Resources\\Images\\Tabs\\" +
            LocalizedFileNameProvider.GetLocalizedFileName ( "PointEndFacesTree_Tab1_2D_X.png" );
        }
    }

    public class PointEndFacesTab2 : MouseMoveChangeImageTabBase
    {
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(nint hObject);

        public PointEndFacesTab2 ()
        {
            TAG = "PointEndFacesTab2";
            // Passes the key and the English text; when that English text is returned, the label
            // reads "Detail Priority 2".
            DisplayName = Localization.GetString ( "labelDetailPriority", "Detail Priority" ) + " 2";
            TabInnerImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\SmartDetails\\Resources\\Images\\Tabs\\" +
            LocalizedFileNameProvider.GetLocalizedFileName ( "PointEndFacesTree_Tab1_2D_X.png" );
        }
    }

    public class PointEndFacesTab3 : MouseMoveChangeImageTabBase
    {
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(nint hObject);

        public PointEndFacesTab3 ()
        {
            TAG = "PointEndFacesTab3";
            DisplayName = Localization.GetString ( "labelDetailPriority", "Detail Priority" ) + " 3";
            TabInnerImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\SmartDetails\\Resources\\Images\\Tabs\\" +
            LocalizedFileNameProvider.GetLocalizedFileName ( "PointEndFacesTree_Tab1_2D_X.png" );
        }
    }

    public class PointEndFacesTab4 : MouseMoveChangeImageTabBase
    {
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(nint hObject);

        public PointEndFacesTab4 ()
        {
            TAG = "PointEndFacesTab4";
            // Differs from tab 3 only in TAG and the number suffix.
            DisplayName = Localization.GetString ( "labelDetailPriority", "Detail Priority" ) + " 4";
            TabInnerImage = "pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\\Forms\\SmartDetails\\Resources\\Images\\Tabs\\" +
            LocalizedFileNameProvider.GetLocalizedFileName ( "PointEndFacesTree_Tab1_2D_X.png" );
        }
    }



}

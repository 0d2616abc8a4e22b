/*
 * Wraps a Revit host type (HostObjAttributes) as a combobox item for picking a frame host. It
 * keeps a small WPF preview image of the type and a flag for curtain wall centerline placement.
 * The constructor turns Revit's GDI preview bitmap into a BitmapSource and frees the native
 * handle. IsCurtainWallSettingsVisible lets the UI show curtain wall settings only when the
 * wrapped type is a curtain wall type.
 */
using System;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using SybeMex.Revit.FramingExtensions4D.FrameHost.HostObjAttributes;
using Autodesk.Revit.DB;

namespace Ac.Revit.Framing4D.UI.ViewModels
{
    /// <summary>
    /// Frame host combobox Item
    /// </summary>
    public class HostObjAttributesInfoExtended : HostObjAttributesInfoBase
    {
        #region Private
        private BitmapSource _previewImage;
        private bool _curtainWallCenterlineIsInCoreLayer;
        private HostObjAttributes _frameHostType;

        /// <summary>
        /// P/Invoke for GDI's DeleteObject. The constructor uses it to free the HBITMAP returned by
        /// Bitmap.GetHbitmap, which the garbage collector does not reclaim.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);
        #endregion
        #region Properties
        /// <summary>
        /// The Revit type and its image are runtime-only and excluded from XML. After
        /// deserialization, or with the parameterless constructor, both are null.
        /// </summary>
        [XmlIgnore]
        public BitmapSource PreviewImage
        {
            get => _previewImage;
            set => _previewImage = value;
        }

        public HostObjAttributesInfoExtended()
        {
            
        }

        [XmlIgnore]
        public HostObjAttributes FrameHostType
        {
            get => _frameHostType;
            set => _frameHostType = value;
        }

        [XmlIgnore]
        public Visibility IsCurtainWallSettingsVisible
        {
            // The value is computed on each read and raises no change notification. A binding
            // refreshes it only when FrameHostType's owner re-reads it. With no host type, or with
            // a WallType whose Kind is anything but Curtain, the result is Collapsed.
            get
            {
                if (FrameHostType != null)
                {
                    WallType wallType = ((object)FrameHostType) as WallType;
                    if (wallType != null && wallType.Kind == WallKind.Curtain)
                        return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }



        /// <summary>
        /// This is the only setting of the class that is not marked XmlIgnore, so it is the one
        /// persisted with the item.
        /// </summary>
        public bool CurtainWallCenterlineIsInCoreLayer
        {
            get => _curtainWallCenterlineIsInCoreLayer;
            set => _curtainWallCenterlineIsInCoreLayer = value;
        }
        #endregion
        #region Constructors
        /// <summary>
        /// frameHostType must not be null, because GetPreviewImage is called on it directly. A null
        /// bitmap from Revit simply leaves PreviewImage null.
        /// </summary>
        public HostObjAttributesInfoExtended(HostObjAttributes frameHostType, bool curtainWallCenterlineIsInCoreLayer)
            : base(frameHostType)
        {
            _curtainWallCenterlineIsInCoreLayer = curtainWallCenterlineIsInCoreLayer;
            FrameHostType = frameHostType;
            System.Drawing.Bitmap gdiBitmap = frameHostType.GetPreviewImage(new System.Drawing.Size(256, 256));

            if (gdiBitmap != null)
            {
                // GetHbitmap creates a GDI handle that is released once the BitmapSource has
                // been created.
                IntPtr hBitmap = gdiBitmap.GetHbitmap();
                try
                {
                    // Revit is asked for a 256x256 preview, which is then scaled into a 32x32
                    // BitmapSource that fits a combobox row. Int32Rect.Empty takes the whole
                    // bitmap.
                    _previewImage = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromWidthAndHeight(32, 32));
                }
                finally
                {
                    // The finally block runs even if conversion throws, so both the GDI handle and
                    // the System.Drawing bitmap are always released.
                    DeleteObject(hBitmap);
                    gdiBitmap.Dispose();
                }
            }
        }

        #endregion

    }
}

/*
 * Base for configuration tree tabs that show a 2D image (TabInnerImage) and a 3D image
 * (TabOutterImage) and swap both while the mouse is over a caption. Subclasses assign
 * BaseImagePath and BaseImageName and then call SetDefaultImages, because the URIs are computed
 * when that call runs and are not refreshed later. The folder goes through GetBaseImagePath, which
 * picks floor, steel or default image roots from global host state. The mouse-enter command reads
 * a caption's image suffixes, and the mouse-leave command restores the defaults. TreeWindowTab is
 * a plain tab that has only a name and a tag.
 */
namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs
{
    using SybeMex.CommonControls.UI.TreeConfiguration.Classes;
    using SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.View;
    using SybeMex.Revit.WPFStyles.Base;
    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.Xml.Serialization;

    public class MouseMoveChangeImageTabBase : TreeViewTabProviderBase
    {

        /// <summary>
        /// Both fields are read only inside the image setters. Changing them after SetDefaultImages
        /// has no effect until the images are set again.
        /// </summary>
        public string BaseImagePath = "";
        public string BaseImageName = "";



        /// <summary>
        /// The order of the two calls does not matter, because each one writes a different image
        /// property.
        /// </summary>
        public void SetDefaultImages()
        {
            SetSecondaryImage("");
            SetPrimaryImage("");
        }
        /// <summary>
        /// Writes the 3D image. Example: base name "X" with parameter "2" gives folder +
        /// "X_3D_2.png". An empty or whitespace parameter gives folder + "X_3D.png".
        /// </summary>
        private void SetSecondaryImage(string parameter)
        {
            if (!string.IsNullOrWhiteSpace(parameter))
            {
                    TabOutterImage = this.GetBaseImagePath() + this.BaseImageName + "_3D_" + parameter + ".png";
            }
            else
            {
                TabOutterImage = this.GetBaseImagePath() + this.BaseImageName + "_3D.png";
            }
        }

        /// <summary>
        /// Replace only takes effect when BaseImagePath contains the matching root text exactly;
        /// otherwise the path comes back unchanged. For paths without "NonSheathingParts": a
        /// non-wall host goes to ImagesFloorMetal with the steel tool or ImagesFloorWood without
        /// it, and a wall host goes to ImagesM with the steel tool. Example:
        /// "...Resources\Images\Tabs\L\" on a steel floor becomes
        /// "...Resources\ImagesFloorMetal\Tabs\L\".
        /// </summary>
        private string GetBaseImagePath()
        {
            string basePath = @"pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\Images";
            // Paths that mention NonSheathingParts use their own image root, and the same host and
            // steel choices are then made under that root.
            if (BaseImagePath.Contains("NonSheathingParts"))
            {
                basePath = @"pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\NonSheathingParts\Images";
                // The host type is checked before the steel tool. A non-wall host therefore never
                // reaches the ImagesM folders.
                if (GLOBAL_STATE.FRAME_HOST_TYPE != FRAME_TOOL_TYPE.WALL)
                {
                    if (GLOBAL_STATE.IsSteelTool())
                    {
                        return this.BaseImagePath.Replace(basePath, @"pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\NonSheathingParts\ImagesFloorMetal");
                    }
                    else
                    {
                        return this.BaseImagePath.Replace(basePath, @"pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\NonSheathingParts\ImagesFloorWood");
                    }
                }
                if (GLOBAL_STATE.IsSteelTool())
                {
                    return this.BaseImagePath.Replace(basePath, @"pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\NonSheathingParts\ImagesM");
                }
            }
            else
            {
                if (GLOBAL_STATE.FRAME_HOST_TYPE != FRAME_TOOL_TYPE.WALL)
                {
                    if (GLOBAL_STATE.IsSteelTool())
                    {
                        return this.BaseImagePath.Replace(basePath, @"pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\ImagesFloorMetal");
                    }
                    else
                    {
                        return this.BaseImagePath.Replace(basePath, @"pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\ImagesFloorWood");
                    }
                }
                if (GLOBAL_STATE.IsSteelTool())
                {
                    return this.BaseImagePath.Replace(basePath, @"pack://application:,,,/SybeMex.Revit.FramingExtensions4D;component\Forms\PartConfiguration\Resources\ImagesM");
                }
            }

            // Reached for wall hosts without the steel tool, where the folder is used as the
            // subclass set it.
            return BaseImagePath;
        }

        /// <summary>
        /// Writes the 2D image. Example: base name "X" with parameter "1" gives folder +
        /// "X_2D_1.png", and an empty parameter gives "X_2D.png".
        /// </summary>
        private void SetPrimaryImage(string parameter)
        {
            if (!string.IsNullOrWhiteSpace(parameter))
            {
                TabInnerImage = this.GetBaseImagePath() + this.BaseImageName + "_2D_" + parameter + ".png";
            }
            else
            {
                TabInnerImage = this.GetBaseImagePath() + this.BaseImageName + "_2D.png";
            }
        }


        private ICommand _mouseEnterCommand;
        private ICommand _mouseLeaveCommand;

        [XmlIgnore]
        public ICommand MouseEnterCommand
        {
            get
            {
                // The command is created on first use and then reused. The setter can replace it,
                // and setting it to null makes the next get rebuild the default.
                if (_mouseEnterCommand == null)
                {
                    _mouseEnterCommand = new RelayCommandWithRS(param => MouseEnter(param));
                }

                return _mouseEnterCommand;
            }
            set { _mouseEnterCommand = value; }
        }

        [XmlIgnore]
        public ICommand MouseLeaveCommand
        {
            get
            {
                if (_mouseLeaveCommand == null)
                {
                    _mouseLeaveCommand = new RelayCommandWithRS(param => MouseLeave(param));
                }

                return _mouseLeaveCommand;
            }
            set { _mouseLeaveCommand = value; }
        }


        /// <summary>
        /// Only a UiGroupCaption parameter changes the images; anything else leaves them as they
        /// are. Each empty suffix falls back to the default image for that slot. Example: a caption
        /// with DisplayImage "1" and an empty secondary gives TabInnerImage "X_2D_1.png" and
        /// TabOutterImage "X_3D.png". Exceptions are swallowed.
        /// </summary>
        private void MouseEnter(object param)
        {
            try
            {

                if (param != null)
                {
                    UiGroupCaption displayCaption = param as UiGroupCaption;
                    if (displayCaption != null)
                    {
                        if (!String.IsNullOrWhiteSpace(displayCaption.DisplayImage))
                        {
                            SetPrimaryImage(displayCaption.DisplayImage);
                        }
                        else
                        {
                            SetPrimaryImage("");
                        }

                        if (!String.IsNullOrWhiteSpace(displayCaption.DisplayImageSecondary))
                        {
                            SetSecondaryImage(displayCaption.DisplayImageSecondary);
                        }
                        else
                        {
                            SetSecondaryImage("");
                        }
                    }

                }

            }
            catch { }
        }
        /// <summary>
        /// Ignores the parameter and restores both default images.
        /// </summary>
        private void MouseLeave(object param)
        {
            SetDefaultImages();
        }


    }
    /// <summary>
    /// Tab with no images or mouse commands; it only carries a caption and a tag.
    /// </summary>
    public class TreeWindowTab : TreeViewTabProviderBase
    {
        public TreeWindowTab(string displayName, string tag)
        {
            this.TAG = tag;
            this.DisplayName = displayName;
        }
    }
}

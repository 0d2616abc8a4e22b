/*
 * Keeps the sheet sizes for vertical and horizontal sheathing, together with the captions and
 * image keys that the tab images use. SheatingDimensions pairs two SheetDimensions. Its
 * InitDisplayAttributes fills localized captions, using the shorter keys when isPart is true, and
 * sets image suffixes "1" and "2". SheetDimensions stores a width and a length, can report them
 * swapped after Flip(true), and tests whether a piece fits in either orientation.
 */
using SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.View;
using SybeMex.Utilities;
using System.Xml.Serialization;

namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.SheetingDimensions
{

    public class SheatingDimensions
    {
        private SheetDimensions vertical=new SheetDimensions();
        private SheetDimensions horizontal = new SheetDimensions();

        public SheatingDimensions()
        {
           
        }

        

        public SheetDimensions Vertical { get => vertical; set => vertical = value; }
        public SheetDimensions Horizontal { get => horizontal; set => horizontal = value; }
        public void InitDisplayAttributes(bool isPart)
        {
            // The sheathing caption is written first and then overwritten for parts, so isPart
            // only chooses which key is used.
            Horizontal.DisplayName = Ac.Mui.Localization.GetString("globalCaptionHorizontalSheating");
            if(isPart) Horizontal.DisplayName = Ac.Mui.Localization.GetString("globalCaptionHorizontal");
            // The suffix is appended to the tab's base image name when this caption is hovered,
            // giving for example "_2D_2.png".
            Horizontal.DisplayImage = "2";
            Horizontal.DisplayImageSecondary = "";

            Vertical.DisplayName = Ac.Mui.Localization.GetString("globalCaptionVerticalSheating");
            if (isPart) Vertical.DisplayName = Ac.Mui.Localization.GetString("globalCaptionVertical");
            Vertical.DisplayImage = "1";
            Vertical.DisplayImageSecondary = "";
        }

    }


    public class SheetDimensions: UiGroupCaption
    {
        private double width;
        private double length;
        private bool dimensionsFliped = false;

        public SheetDimensions()
        {
        }


        

        /// <summary>
        /// When flipped, the getter returns the stored length. The setter still writes the width
        /// field, so Flip changes only what the getters report.
        /// </summary>
        public double Width
        {
            get
            {
                if (dimensionsFliped) return length;
                return width;
            }
            set
            {
                width = value;
            }
        }




        /// <summary>
        /// Left out of the XML, so it is not persisted with the sheet sizes.
        /// </summary>
        [XmlIgnore]
        public double Height { get; set; }
        public double Length
        {
            get
            {
                if (dimensionsFliped) return width;
                return length;
            }
            set
            {
                length = value;
            }
        }



        internal void Flip(bool flip)
        {
            dimensionsFliped = flip;
        }

        /// <summary>
        /// Accepts d1 by d2 in either rotation, and equal sizes pass. Example: with Length 2500 and
        /// Width 1250, the pair 1200 by 2400 fails the first test (2400 &gt; 1250) and passes the
        /// second (1200 ≤ 1250, 2400 ≤ 2500).
        /// </summary>
        internal bool AllowsDimensions(double d1, double d2)
        {
            if (DoubleUtilities.IsLessOrEqual(d1, Length) && DoubleUtilities.IsLessOrEqual(d2, Width)) return true;
            if (DoubleUtilities.IsLessOrEqual(d1, Width) && DoubleUtilities.IsLessOrEqual(d2, Length)) return true;
            return false;
        }
    }
}

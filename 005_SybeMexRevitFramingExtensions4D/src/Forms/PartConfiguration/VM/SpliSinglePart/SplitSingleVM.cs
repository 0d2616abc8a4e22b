/*
 * Runs a modeless window for choosing a part to split. At most one form is tracked, in a static
 * field. ShowSpliPartForm opens the form only when that field is empty. Before opening, it
 * restores the horizontal sheathing direction from an XML file, binds itself as DataContext, gives
 * the form a Revit owner and ties the window placement to a file. FormClosing clears the static
 * field so a later call can open a new form, then simulates an Escape key press.
 */
using SybeMex.Common.UI;
using SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.Model;
using SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.View;
using SybeMex.Revit.WPFStyles.Base;
using SybeMex.Utilities;
using SybeMex.Utilities.AppDomainUtils;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using WindowsInput;
using WindowsInput.Native;
using System.Xml.Serialization;

namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.SpliSinglePart
{
    public class SplitSingleVM
    {

        /// <summary>
        /// Static, so the last choice is shared by all instances and survives after this view model
        /// is gone. It is left out of the XML.
        /// </summary>
        [XmlIgnore]
        public static HorizontalSheathingDirection LastPickedHorizontalSheatingPlacementDirection;
        [XmlIgnore]
        public static SpliSinglePartForm modelessSplitForm;
        private HorizontalSheathingDirection horizontalSheatingPlacementDirection;


        public HorizontalSheathingDirection HorizontalSheatingPlacementDirection
        {
            get
            {
                return horizontalSheatingPlacementDirection;
            }
            set
            {
                horizontalSheatingPlacementDirection = value;
                // Every assignment, including the one made while restoring settings, also updates
                // the shared last-picked value.
                LastPickedHorizontalSheatingPlacementDirection = value;
            }
        }

        public SplitSingleVM()
        {

        }

        [XmlIgnore]
        public ICommand CloseCommand
        {
            get
            {
                // The command parameter must be the Window to close. Any other object fails the
                // cast.
                return new RelayCommandWithRS((o) => {
                    ((Window)o).Close();
                });
            }
        }

        public bool ShowSpliPartForm()
        {

            if (!IsFormShowing())
            {

                try
                {
                    // Any exception during loading is swallowed by the empty catch. A null result
                    // also keeps the current direction.
                    SplitSingleVM set = ApplicationData.DeserializeXml(typeof(SplitSingleVM), "SplitSingleWindowDataSettings.xml") as SplitSingleVM;
                    {
                        if (set != null)
                        {
                            HorizontalSheatingPlacementDirection = set.HorizontalSheatingPlacementDirection;
                        }
                    }
                }
                catch
                {

                }

                // Show rather than ShowDialog keeps the form modeless. Topmost with ShowActivated
                // false keeps it visible without taking focus when it appears.
                modelessSplitForm = new SpliSinglePartForm();
                modelessSplitForm.DataContext = this;
                modelessSplitForm.Title = Ac.Mui.Localization.GetString("globalMessageSelectPartToSplit");
                RevitOwnerWindowHandler.SetOwner(modelessSplitForm);
                ConfigurabelWindowSettingsAutomatic.BindWindowSettingsToFile(modelessSplitForm, "SplitSingleWindowSettings.xml");
                // This handler has to be attached, because it is the only place where the static
                // reference is cleared.
                modelessSplitForm.Closing += new CancelEventHandler(FormClosing);
                modelessSplitForm.Topmost = true;
                modelessSplitForm.ShowActivated = false;
                modelessSplitForm.Show();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reports only whether the static reference is set. That reference is cleared in
        /// FormClosing, not when the window is hidden.
        /// </summary>
        public static bool IsFormShowing()
        {
            if (modelessSplitForm != null)
            {
                return true;
            }
            return false;
        }

        public void Close()
        {
            if (IsFormShowing())
            {
                modelessSplitForm.Close();
            }
        }

        public void FormClosing(object sender, CancelEventArgs e)
        {
            try
            {
                Window actSheatForm = (Window)sender;
                // Clearing the reference here lets ShowSpliPartForm open a new form next time.
                modelessSplitForm = null;
                InputSimulator sim = new InputSimulator();
                // Sends a simulated Escape key press to whatever has keyboard input. Any exception
                // is ignored.
                sim.Keyboard.KeyPress(VirtualKeyCode.ESCAPE);
            }
            catch { }

        }






    }
}

using System.Collections.Generic;
using SybeMex.CommonControls.UI.TreeConfiguration.Classes;

namespace SybeMex.CommonControls.UI.TreeConfiguration
{
    /// <summary>
    /// Owns one configuration window for trees of type T. The window's GUID names it among the
    /// windows open in the session.
    /// </summary>
    public class TMainWindow2Shower<T> where T : TreeWindowVM
    {
        private static readonly HashSet<string> OpenedWindows = new HashSet<string>();

        private readonly string _windowGuid;

        public TMainWindow2Shower(string windowGuid) : this(windowGuid, true)
        {
        }

        /// <summary>
        /// With okToSave false, OK closes the window without writing the configuration, for a
        /// caller that uses the edited configuration itself.
        /// </summary>
        public TMainWindow2Shower(string windowGuid, bool okToSave)
        {
            _windowGuid = windowGuid;
            Form = new TreeConfigMainWindow { OkToSave = okToSave };
            Form.Loaded += (sender, e) => WasAlreadyOpened = true;
            Form.Closed += (sender, e) => WasAlreadyOpened = false;
        }

        public TreeConfigMainWindow Form { get; }

        /// <summary>
        /// The manager that fills the window and saves its configurations; kept for the window's
        /// lifetime.
        /// </summary>
        public object ConfigManager { get; set; }

        /// <summary>
        /// Whether a window with this GUID is open.
        /// </summary>
        public bool WasAlreadyOpened
        {
            get => OpenedWindows.Contains(_windowGuid);
            set
            {
                if (value)
                {
                    OpenedWindows.Add(_windowGuid);
                }
                else
                {
                    OpenedWindows.Remove(_windowGuid);
                }
            }
        }
    }
}

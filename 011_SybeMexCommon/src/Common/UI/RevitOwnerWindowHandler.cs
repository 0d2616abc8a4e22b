using System.Diagnostics;
using System.Windows;
using System.Windows.Interop;

namespace SybeMex.Common.UI
{
    public static class RevitOwnerWindowHandler
    {
        /// <summary>
        /// Makes the host's main window the owner of the window, so that it stays in front of the
        /// host and closes with it.
        /// </summary>
        public static void SetOwner(Window window)
        {
            new WindowInteropHelper(window).Owner = Process.GetCurrentProcess().MainWindowHandle;
        }
    }
}

using System.IO;
using System.Windows.Forms;

namespace SybeMex.Revit.WPFStyles
{
    public static class FileDialogUtils
    {
        /// <summary>
        /// Lets the user choose a file, starting in the folder of the current one; null when the
        /// user cancels.
        /// </summary>
        public static string BrowseForFile(string currentPath)
        {
            using (var dialog = new OpenFileDialog())
            {
                if (!string.IsNullOrWhiteSpace(currentPath))
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(currentPath);
                    dialog.FileName = Path.GetFileName(currentPath);
                }

                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
            }
        }
    }
}

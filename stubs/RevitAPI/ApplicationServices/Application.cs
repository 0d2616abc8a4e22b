// Stand-in for the host application (Autodesk.Revit.ApplicationServices): opens model files of
// the stand-in's own XML format and keeps the session's library paths.
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.ApplicationServices
{
    public class Application
    {
        internal readonly Dictionary<string, string> LibraryPaths = new Dictionary<string, string>();

        public string VersionNumber => "2021";

        public double ShortCurveTolerance => Line.ShortCurveTolerance;

        /// <summary>Opens a model file of the stand-in's XML format (see ModelFile).</summary>
        public Document OpenDocumentFile(string path) => ModelFile.Read(this, path);
    }

    public class ControlledApplication
    {
        private readonly Application _application;

        public ControlledApplication(Application application) { _application = application; }

        public IDictionary<string, string> GetLibraryPaths() => new Dictionary<string, string>(_application.LibraryPaths);

        public void SetLibraryPaths(IDictionary<string, string> paths)
        {
            _application.LibraryPaths.Clear();
            foreach (var kv in paths) _application.LibraryPaths[kv.Key] = kv.Value;
        }
    }
}

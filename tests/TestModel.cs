using System;
using System.IO;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SybeMex.Tests
{
    /// <summary>A new application-data folder for one test, with product "P" and sub-product "S".</summary>
    public sealed class TempAppData : IDisposable
    {
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "appdata-" + Guid.NewGuid().ToString("N"));

        public TempAppData()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Folder);
            SybeMex.Utilities.AppDomainUtils.ConfigAppDomain.InitAppDomain("en", "P", "S", "");
        }

        public void Dispose()
        {
            AppDomain.CurrentDomain.SetData("ApplicationData_SubProductD21_HACK", null);
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
        }
    }

    /// <summary>Opens a test model the way the example host does.</summary>
    public static class TestModel
    {
        public static UIApplication Open(string name)
        {
            var uiApp = new UIApplication(new Application());
            uiApp.OpenAndActivateDocument(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Models", name));
            return uiApp;
        }

        public static T Named<T>(this Document doc, string name) where T : Element
        {
            foreach (Element e in new FilteredElementCollector(doc).OfClass(typeof(T)))
                if (e.Name == name) return (T)e;
            throw new ArgumentException(name);
        }

        public static void InTransaction(this Document doc, Action action)
        {
            using (var t = new Transaction(doc, "test"))
            {
                t.Start();
                action();
                t.Commit();
            }
        }
    }
}

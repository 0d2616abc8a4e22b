using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace SybeMex.Revit.FramingExtensions4D.Forms.AssemblyErrorReport
{
    /// <summary>
    /// What went wrong while an assembly's views were made.
    /// </summary>
    public enum ReportItemType
    {
        SettingAssemblyViewNameFailed
    }

    /// <summary>
    /// One entry of the assembly report: what went wrong, in which view, and the message.
    /// </summary>
    public class AssemblyErrorReportItem
    {
        public ReportItemType Type { get; set; }

        public ElementId ViewId { get; set; }

        public string Message { get; set; }
    }

    /// <summary>
    /// Gathers what went wrong while assemblies were made, for the report shown afterwards.
    /// </summary>
    public static class AssemblyErrorLoger
    {
        public static List<AssemblyErrorReportItem> Items { get; } = new List<AssemblyErrorReportItem>();

        public static void Log(ReportItemType type, View view, string message)
        {
            Items.Add(new AssemblyErrorReportItem { Type = type, ViewId = view?.Id, Message = message });
        }
    }
}

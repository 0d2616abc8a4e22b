// Stand-in for the maker's shared libraries Ac.Mui, Ac.Gui, Ac.Products and Ac.ProgressBar:
// only the members the add-in calls, doing their work without the maker's code.
using System;
using System.Collections.Generic;

namespace Ac.Mui
{
    public static class Localization
    {
        /// <summary>The two-letter code of the user's language.</summary>
        public static string Language { get; set; } = "en";

        /// <summary>There are no translation tables: answers the default text, else the key.</summary>
        public static string GetString(string key, string defaultValue = null) =>
            string.IsNullOrEmpty(defaultValue) ? key : defaultValue;
    }
}

namespace Ac.Products
{
    public class ComponentParameter
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }

    public class Component
    {
        public List<ComponentParameter> Parameters { get; set; } = new List<ComponentParameter>();
    }
}

namespace Ac.ProgressBar
{
    public static class Progress
    {
        /// <summary>There is no progress bar here, so there is no cancel button to hide.</summary>
        public static void HideCancelButton() { }
    }
}

namespace Ac.Gui.Forms
{
    public static class ExceptionHandler
    {
        /// <summary>Shows an error to the user; here it is printed.</summary>
        public static void Show(Exception exception) => Console.WriteLine($"[Error] {exception.GetType().Name}: {exception.Message}");
    }
}

namespace Ac.Gui.Controls
{
    public static class HttpLinkLauncher
    {
        /// <summary>Hands the link to the system's browser; here there is none, so the link is printed.</summary>
        public static void OpenLink(string url) => Console.WriteLine($"[OpenLink] {url}");
    }
}

using SybeMex.Revit.ReinforcementTools.Enums;

namespace SybeMex.Revit.ReinforcementTools.Forms.WallReinforcement.SelectHideIsolate.Models
{
    /// <summary>
    /// Which bars the select, hide and isolate actions work on.
    /// </summary>
    public class SelectHideIsolateModel
    {
        public SelectRebars SelectRebars { get; set; } = SelectRebars.AllInView;

        /// <summary>
        /// Hide only until the view's temporary mode is reset.
        /// </summary>
        public bool Temporary { get; set; }

        /// <summary>
        /// Also act on the bars' hosts.
        /// </summary>
        public bool IncludeHost { get; set; }

        /// <summary>
        /// Also act on what the hosts hold, such as doors and windows.
        /// </summary>
        public bool IncludeHostedElements { get; set; }
    }
}

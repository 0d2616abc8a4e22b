using SybeMex.CommonControls.UI.TreeConfiguration.Classes.Interfaces;
using SybeMex.Revit.WPFStyles.Base;

namespace SybeMex.CommonControls.UI.TreeConfiguration.Classes
{
    /// <summary>
    /// A tab of a tree node, with the two preview images that its template may show.
    /// </summary>
    public class TreeViewTabProviderBase : BindableBase, ITreeViewTabProvider
    {
        private string _tabInnerImage;
        private string _tabOutterImage;

        public string DisplayName { get; set; }

        /// <summary>
        /// The caption of the group box that frames the tab's content.
        /// </summary>
        public string GroupBoxDisplayName { get; set; }

        /// <summary>
        /// A hidden tab is left out of its node's tabs.
        /// </summary>
        public bool IsVisible { get; set; } = true;

        public string TAG { get; set; }

        public object Data { get; set; }

        public string TabInnerImage
        {
            get => _tabInnerImage;
            set => SetProperty(ref _tabInnerImage, value);
        }

        public string TabOutterImage
        {
            get => _tabOutterImage;
            set => SetProperty(ref _tabOutterImage, value);
        }
    }
}

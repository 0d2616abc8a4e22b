namespace SybeMex.Revit.FramingExtensions4D.Forms
{
    /// <summary>
    /// How one node of the framing configuration tree is shown: caption, tree icon, the tag of
    /// the tab it describes, the key of its preview picture, and whether it is shown.
    /// </summary>
    public class TreeNodeInfoVM
    {
        public TreeNodeInfoVM(string displayName, string resourceImage, string tag, string previewResourceImage)
        {
            DisplayName = displayName;
            ResourceImage = resourceImage;
            TAG = tag;
            PreviewResourceImage = previewResourceImage;
        }

        public string DisplayName { get; set; }

        /// <summary>
        /// The pack URI of the tree icon.
        /// </summary>
        public string ResourceImage { get; set; }

        public string TAG { get; set; }

        public string PreviewResourceImage { get; set; }

        public bool IsVisible { get; set; } = true;
    }
}

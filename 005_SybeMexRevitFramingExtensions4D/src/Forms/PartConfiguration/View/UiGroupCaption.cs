/*
 * Holds a display name and two image strings; XmlIgnore keeps all three out of XML serialization,
 * and OnPropertyChanged tells bindings of changes.
 */
using System.ComponentModel;

namespace SybeMex.Revit.FramingExtensions4D.Forms.PartConfiguration.View
{
    public class UiGroupCaption : INotifyPropertyChanged
    {
        [System.Xml.Serialization.XmlIgnore]
        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }
        [System.Xml.Serialization.XmlIgnore]
        public string DisplayImage
        {
            get { return displayImage; }
            set { displayImage = value; }
        }
        [System.Xml.Serialization.XmlIgnore]
        public string DisplayImageSecondary
        {
            get { return displayImageSecondary; }
            set { displayImageSecondary = value; }
        }

        /// <summary>
        /// Fields start empty rather than null, so a new instance reads as blank until set.
        /// </summary>
        private string displayName = "";
        private string displayImage = "";
        private string displayImageSecondary = "";

        public UiGroupCaption() { }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            // Copying the event to a local first means a handler removed on another thread after
            // the null check cannot cause a null reference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) 
            { handler(this, new PropertyChangedEventArgs(name)); }
        }
    }
}

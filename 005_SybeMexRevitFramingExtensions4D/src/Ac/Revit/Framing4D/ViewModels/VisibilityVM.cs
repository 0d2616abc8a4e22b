/*
 * Holds the front, side and back visibility choices with change notification. SettingsChangeed
 * enforces the rule that front geometry must stay on while side or back is on, and it records this
 * in IsMainGeomentryFrontReadOnly. The class has a copy constructor and GetCopy for duplicating
 * settings, and the two copy different sets of members.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Ac.Revit.Framing4D.ViewModels
{
    public class VisibilityVM : INotifyPropertyChanged
    {
        private bool _back;
        /// <summary>
        /// The defaults (front and side on, back off, flag true) already satisfy the rule
        /// SettingsChangeed enforces.
        /// </summary>
        private bool _front = true;
        private bool _side = true;
        private bool _isMainGeomentryFrontEnabled = true;

        
        public VisibilityVM()
        {

        }

        /// <summary>
        /// Copies only Back, Front and Side. IncludePrecastConcreateToConreate and
        /// IsMainGeomentryFrontReadOnly keep their defaults. The setters raise PropertyChanged, but
        /// the new instance has no subscribers yet.
        /// </summary>
        public VisibilityVM(VisibilityVM from)
        {
            Back = from.Back;
            Front = from.Front;
            Side = from.Side;
        }
        public bool Front
        {
            get => _front;
            set { _front = value; OnPropertyChanged("Front"); }
        }
        public bool Side
        {
            get => _side;
            set { _side = value; OnPropertyChanged("Side"); }
        }
        public bool Back
        {
            get => _back;
            set { _back = value; OnPropertyChanged("Back"); }
        }

        public bool IncludePrecastConcreateToConreate { get; set; } 

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        [XmlIgnore]
        public bool IsMainGeomentryFrontReadOnly
        {
            get => _isMainGeomentryFrontEnabled;
            set { _isMainGeomentryFrontEnabled = value; OnPropertyChanged("IsMainGeomentryFrontReadOnly"); }
        }

        /// <summary>
        /// Meant as a PropertyChanged handler. Example: Side true and Front false sets the flag
        /// true and Front true. If this instance listens to its own events, setting Front re-enters
        /// the method, and the equality checks stop the recursion on the second pass.
        /// </summary>
        public void SettingsChangeed(Object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (Side == false && Back == false)
                {
                    if (IsMainGeomentryFrontReadOnly)
                        IsMainGeomentryFrontReadOnly = false;
                }
                else
                {
                    if (IsMainGeomentryFrontReadOnly == false)
                        IsMainGeomentryFrontReadOnly = true;
                    if (Front == false)
                        Front = true;
                }
            }
            catch
            {
                // ignored
            }

        }

        /// <summary>
        /// MemberwiseClone copies every field, including the PropertyChanged delegate, so the copy
        /// starts with the same subscribers as the original.
        /// </summary>
        public VisibilityVM GetCopy()
        {
            return (VisibilityVM)this.MemberwiseClone();
        }
    }
}

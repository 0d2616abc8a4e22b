/*
 * Holds one selectable template file path for data binding and XML settings: the Browse command
 * opens a file dialog seeded with FullPath and stores the picked path if the optional validator
 * from SetPathValidator accepts it, or if no validator is set. Setting FullPath raises
 * PropertyChanged so bound views refresh, while Title and Browse are excluded from XML
 * serialization.
 */
using Autodesk.Revit.UI;
using SybeMex.Revit.UnitUtilities;
using SybeMex.Revit.WPFStyles;
using SybeMex.Revit.WPFStyles.Base;
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Windows.Input;
using System.Windows.Forms;

namespace SybeMex.Revit.FramingExtensions4D.Forms.SmartAssemblies
{
	public class ConfigureRevitTemplateFilesConfigItem:INotifyPropertyChanged
    {
		#region Properties
		[XmlIgnore]
		public string Title { get; set; }
		
		
		string _fullPath="";
		public string FullPath
		{
			get
			{
				return _fullPath;
			}
			set
			{
				_fullPath = value;
				OnPropertyChanged("FullPath");
			}
		}
		/// <summary>
		/// Unlike FullPath, changing this raises no PropertyChanged.
		/// </summary>
		public bool IsSelected { get; set; }


		Func<string, bool> _validator;
		[XmlIgnore]
		public ICommand Browse
		{
			get
			{
				if (_browse == null)
				{
					// Built on first access and then reused; it can always execute.
					_browse = new RelayCommandWithRS
						 ((param) => {
							 BrowseForFile();
						 }
						 , (param) =>
						 {
							 return true;
						 }
						);
				}
				return _browse;
			}
			set
			{
				_browse = value;
			}
		}
		private ICommand _browse;
		
		void BrowseForFile()
        {
			// An exception from the dialog or the validator is swallowed, leaving FullPath
			// unchanged.
			try
			{
				string f;
				f = FileDialogUtils.BrowseForFile(FullPath);
				if (f != null)
				{
					if (_validator != null)
					{
						// A rejected path is dropped without notice.
						if (_validator(f))
						{
							FullPath = f;
						}
					}
					else
					{
						FullPath = f;
					}
				}
			}
			catch
			{ }
		}
		#endregion Properties




		#region Constructos
		public ConfigureRevitTemplateFilesConfigItem()
        {
        }

        #endregion Constructos



        public event PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string name)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			handler?.Invoke(this, new PropertyChangedEventArgs(name));
		}

		public void SetPathValidator(Func<string, bool> validator)
		{
			_validator = validator;
		}

	}
}

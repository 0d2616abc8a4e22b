/*
 * Pairs a fixed old configuration name with an editable new name and an overwrite flag, raising
 * change notifications so bound views stay current.
 */
using SybeMex.Revit.FramingExtensions4D.Forms.SmartAssemblies.BaseUI;

namespace SybeMex.Revit.FramingExtensions4D.Classes.DataClasses {
	public class ConfigurationNaming : ObservableObject {
		private bool? _oldConfigExist;
		private bool _overwriteExisting;
		private string _newName;

		/// <summary>
		/// Leaves the new name null until it is set.
		/// </summary>
		public ConfigurationNaming(string oldName)
			: this(oldName, null) {

		}

		public ConfigurationNaming(string oldName, string newName) {
			OldName = oldName;
			NewName = newName;
		}

		public string OldName { get; private set; }

		public string NewName {
			get => _newName;
			set {
				_newName = value;
				// Notifies only after storing, so listeners read the new value.
				OnPropertyChanged(nameof(NewName));
			}
		}

		public bool OverwriteExisting {
			get => _overwriteExisting;
			set {
				_overwriteExisting = value;
				OnPropertyChanged(nameof(OverwriteExisting));
			}
		}
	}
}

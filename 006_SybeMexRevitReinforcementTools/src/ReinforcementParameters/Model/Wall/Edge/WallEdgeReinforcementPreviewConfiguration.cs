/*
 * Bindable holder of the four opening edge bar settings, one per side. Each getter writes its side
 * into the object's Position before returning it. Whatever object is stored, every read reports
 * Top, Bottom, Left or Right to match the property. Setters go through SetProperty of
 * BindableBase.
 */
using SybeMex.Revit.WPFStyles.Base;
using SybeMex.Revit.ReinforcementTools.ConfigUtilities;
using SybeMex.Revit.ReinforcementTools.Enums;

namespace SybeMex.Revit.ReinforcementTools.ReinforcementParameters.Model.Wall.Edge
{
	public class WallEdgeReinforcementPreviewConfiguration : BindableBase
	{
		/// <summary>
		/// Each backing object exists from construction, so a read works before any set.
		/// </summary>
		private CustomConfigBaseBase _openingTopEdgeBarSettings = new CustomConfigBaseBase();
		private CustomConfigBaseBase _openingBottomEdgeBarSettings = new CustomConfigBaseBase();
		private CustomConfigBaseBase _openingLeftEdgeBarSettings = new CustomConfigBaseBase();
		private CustomConfigBaseBase _openingRightEdgeBarSettings = new CustomConfigBaseBase();


		public CustomConfigBaseBase OpeningTopEdgeBarSettings
		{
			get
			{
				_openingTopEdgeBarSettings.Position = PositionName.Top;
				return _openingTopEdgeBarSettings;
			}

			// A value set here gets its Position overwritten to Top on the next read, and a null
			// set makes that read throw.
			set => SetProperty(ref _openingTopEdgeBarSettings, value);
		}

		public CustomConfigBaseBase OpeningBottomEdgeBarSettings
		{
			get
			{
				_openingBottomEdgeBarSettings.Position = PositionName.Bottom;
				return _openingBottomEdgeBarSettings;
			}

			set => SetProperty(ref _openingBottomEdgeBarSettings, value);
		}

		public CustomConfigBaseBase OpeningLeftEdgeBarSettings
		{
			get
			{
				_openingLeftEdgeBarSettings.Position = PositionName.Left;
				return _openingLeftEdgeBarSettings;
			}

			set => SetProperty(ref _openingLeftEdgeBarSettings, value);
		}

		public CustomConfigBaseBase OpeningRightEdgeBarSettings
		{
			get
			{
				_openingRightEdgeBarSettings.Position = PositionName.Right;
				return _openingRightEdgeBarSettings;
			}

			set => SetProperty(ref _openingRightEdgeBarSettings, value);
		}
	}
}

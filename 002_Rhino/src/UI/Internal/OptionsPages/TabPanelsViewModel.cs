/*
 * Exposes toolbar settings to the options page, reading and writing TabPanelSettings and the side
 * bar's dock state directly, so each change takes effect at once and raises PropertyChanged only
 * when the value differs. The field initializers capture the settings when the model is created,
 * and OnCancel writes that snapshot back; OnApply has nothing left to commit.
 */
using Rhino.UI.Internal.TabPanels;
using System;
using System.Runtime.CompilerServices;

namespace Rhino.UI.Internal.OptionsPages
{
	class TabPanelsViewModel : ViewModel
	{
		/// <summary>
		/// Snapshot taken at construction; no getter reads these fields except MruToolBarIsVisible,
		/// and OnCancel uses the rest to restore.
		/// </summary>
		private TabControlDisplayStyle _horizontalDisplayStyle = TabPanelSettings.HorizontalDisplayStyle;
		private TabControlDisplayStyle _verticalDisplayStyle = TabPanelSettings.VerticalDisplayStyle;
		private TabControlDisplayStyle _floatingDisplayStyle = TabPanelSettings.FloatingDisplayStyle;
		private bool? _hideSingleToolBarTab = TabPanelSettings.HideSingleToolBarTab;
		private int _bitmapSize = TabPanelSettings.ToolBarImageSize;
		private int _cascadeDelay = TabPanelSettings.CascadeDelay;
		private bool? _sideBarIsVisible = true;
		private bool? _mruToolBarIsVisible = true;
		private bool? _lockDockedWindows = TabPanelSettings.LockDockedWindows;

		public bool OnApply()
		{
			return true;
		}

		public void OnCancel()
		{
			TabPanelSettings.HorizontalDisplayStyle = _horizontalDisplayStyle;
			TabPanelSettings.VerticalDisplayStyle = _verticalDisplayStyle;
			TabPanelSettings.FloatingDisplayStyle = _floatingDisplayStyle;
			TabPanelSettings.ToolBarImageSize = _bitmapSize;
			// Nullable values collapse to bool here: a null snapshot restores false.
			TabPanelSettings.HideSingleToolBarTab = _hideSingleToolBarTab == true;
			TabPanelSettings.CascadeDelay = _cascadeDelay;
			TabPanelSettings.LockDockedWindows = _lockDockedWindows == true;
			TabPanelCollection.ShowSideBar(0, _sideBarIsVisible == true);
		}

		public TabControlDisplayStyle HorizontalDisplayStyle
		{
			get => TabPanelSettings.HorizontalDisplayStyle;
			set => SetDisplayStyle(HorizontalDisplayStyle, value, v => TabPanelSettings.HorizontalDisplayStyle = v);
		}

		public TabControlDisplayStyle VerticalDisplayStyle
		{
			get => TabPanelSettings.VerticalDisplayStyle;
			set => SetDisplayStyle(VerticalDisplayStyle, value, v => TabPanelSettings.VerticalDisplayStyle = v);
		}

		public TabControlDisplayStyle FloatingDisplayStyle
		{
			get => TabPanelSettings.FloatingDisplayStyle;
			set => SetDisplayStyle(FloatingDisplayStyle, value, v => TabPanelSettings.FloatingDisplayStyle = v);
		}

		/// <summary>
		/// Compares against the current setting, writes through the delegate and raises
		/// PropertyChanged under the calling property's name; setting FloatingDisplayStyle to its
		/// current value returns false and raises nothing.
		/// </summary>
		private bool SetDisplayStyle(TabControlDisplayStyle currentValue, TabControlDisplayStyle newValue, Action<TabControlDisplayStyle> setValue, [CallerMemberName] string propertyName = null)
		{
			if (currentValue == newValue)
				return false;

			setValue(newValue);
			RaisePropertyChanged(propertyName);
			return true;
		}

		public bool? HideSingleToolBarTab
		{
			get => TabPanelSettings.HideSingleToolBarTab;
			set => SetBoolValue(HideSingleToolBarTab, value, v => TabPanelSettings.HideSingleToolBarTab = v);
		}

		public int BitmapSize
		{
			get => TabPanelSettings.ToolBarImageSize;
			set {
				// Compares against the re-read setting rather than value, so notification follows
				// what TabPanelSettings actually stored; writing 32 while 32 is stored raises
				// nothing.
				var oldValue = TabPanelSettings.ToolBarImageSize;
				TabPanelSettings.ToolBarImageSize = value;
				if (oldValue != TabPanelSettings.ToolBarImageSize)
				{
					RaisePropertyChanged();
				}
			}
		}

		public int CascadeDelay
		{
			get => TabPanelSettings.CascadeDelay;
			set
			{
				// Checks before writing, so an unchanged delay is never written to
				// TabPanelSettings.
				if (CascadeDelay != value)
				{
					TabPanelSettings.CascadeDelay = value;
					RaisePropertyChanged();
				}
			}
		}

		public bool? SideBarIsVisible
		{
			// Reads live dock state, so the getter reflects the side bar as it is now.
			get => TabPanelDockBars.IsVisible(RuiIo.RuiDefaultRui.SidebarId);
			set
			{
				// When IsVisible reports true or false, a null value counts as a change and
				// ShowSideBar receives false.
				if (TabPanelDockBars.IsVisible(RuiIo.RuiDefaultRui.SidebarId) != value)
				{
					TabPanelCollection.ShowSideBar(0, value == true);
					RaisePropertyChanged();
				}
			}
		}

		public bool? MruToolBarIsVisible
		{
			get => _mruToolBarIsVisible;
			set => SetProperty(value, ref _mruToolBarIsVisible);
		}

		public bool? LockDockedWindows
		{
			get => TabPanelSettings.LockDockedWindows;
			set => SetBoolValue(LockDockedWindows, value, v => TabPanelSettings.LockDockedWindows = v);
		}

		private bool SetBoolValue(bool? currentValue, bool? newValue, Action<bool> setValue, [CallerMemberName] string propertyName = null)
		{
			if (currentValue == newValue)
				return false;

			// Null is written as false: with current true and new null the values differ, false is
			// stored and PropertyChanged fires.
			setValue(newValue == true);
			RaisePropertyChanged(propertyName);
			return true;
		}
	}
}

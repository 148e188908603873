/*
 * Builds the application-level options page for container tab display: a static factory registers
 * the page with the options dialog, and the constructor lays out display-style dropdowns, a tab
 * image size slider and checkboxes, then sets a ContainersViewModel as the data context they all
 * bind to. Showing the page and restoring defaults refresh the controls through UpdateBindings,
 * while apply, cancel and scripted runs are forwarded to the view model. The data context is
 * assigned only after the layout exists, so every binding created during construction picks it up
 * at that point.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Resources;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Controls;
using System;
using System.Linq;
using Rhino.UI.Controls;
using System.ComponentModel;
using Slider = Rhino.UI.Controls.Slider;

namespace Rhino.UI.Internal.OptionsPages
{
	internal class ContainersPage : Panel, IOptionsPage
	{
		/// <summary>
		/// The page is built through the delegate passed last, which captures doc_sn so each page
		/// instance creates its view model for the same document.
		/// </summary>
		public static OptionsPageHost NewHost(uint doc_sn)
		{
			var assembly = typeof(ToolBarsPage).Assembly;
			var title = Localization.LocalizeString($"Containers", assembly);
			return new OptionsPageHost(
				OptionsDialogPage.PageType.Application,
				title,
				"Containers",
				Resources.ResourceIds.MRToolPaletteAppPrefPng,
				showDefaultsButton: true,
				showApplyButton: false,
				host => new ContainersPage(host, doc_sn)
			);
		}

		public bool OnShowPage()
		{
			// Re-runs the bindings each time the page is shown, so the controls reflect settings
			// that may have changed since the page was built.
			UpdateBindings(BindingUpdateMode.Destination);
			return true;
		}

		public bool OnHidePage()
		{
			return true;
		}

		public bool OnApply()
		{
			// With no view model to ask, apply is treated as successful.
			return ViewModel?.OnApply() ?? true;
		}

		public void OnCancel()
		{
			ViewModel?.OnCancel();
		}

		public void OnDefaults()
		{
			// Settings are reset first and the bindings refreshed second, so the controls show the
			// restored values rather than the old ones.
			TabPanelSettings.RestoreContainerDefaults();
			UpdateBindings(BindingUpdateMode.Destination);
		}

		public void OnHelp()
		{
			RhinoHelp.Show("options/appearance_containers.htm");
		}

		public Commands.Result RunScript(RhinoDoc doc, Commands.RunMode mode)
		{
			// Has no null guard, so it needs the data context to still be a ContainersViewModel.
			return ViewModel.RunScript(doc, mode);
		}

		public ContainersPage(OptionsPageHost host, uint doc_sn)
		{
			Host = host;
			// Only on macOS is the panel given a fixed width.
			if (Rhino.Runtime.HostUtils.RunningOnOSX)
			{
				Width = 300;
			}

			Content = new RhinoTableLayout(RhinoLayout.PaddingType.Dialog, RhinoLayout.SpacingType.Dialog)
			{
				Rows =
				{
					CreateSeparator(Localization.LocalizeString("Container Display Style", this)),
					CreateTabDisplayStylePanel(),
				}
			};
			DataContext = new ContainersViewModel(RhinoDoc.FromRuntimeSerialNumber(doc_sn));
		}

		OptionsPageHost Host { get; }

		/// <summary>
		/// Null whenever DataContext is unset or of another type.
		/// </summary>
		ContainersViewModel ViewModel => DataContext as ContainersViewModel;

		TableRow CreateSeparator(string text)
		{
			return new TableRow(new TableCell(new LabelSeparator { Text = text }));
		}

		Control CreateTabDisplayStylePanel()
		{
			// Slider moves reach TabIconSize through this callback, while the binding on Value1
			// keeps the slider showing the model's current size.
			var slider = CreateSlider(v => { ViewModel.TabIconSize = v; });
			slider.BindDataContext(c => c.Value1, (ContainersViewModel m) => m.TabIconSize);
			slider.ToolTip = Localization.LocalizeString("Tab image size in logical units from 16 to 64", this);
			var panel = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog)
			{
				Rows =
				{
					CreateControlPair(Localization.LocalizeString("Floating:", this), CreateDisplayStyleDropDown(Binding.Property((ContainersViewModel m)=>m.FloatingDisplayStyle))),
					CreateControlPair(Localization.LocalizeString("Docked top/bottom:", this), CreateDisplayStyleDropDown(Binding.Property((ContainersViewModel m)=>m.HorizontalDisplayStyle))),
					CreateControlPair(Localization.LocalizeString("Docked side:", this), CreateDisplayStyleDropDown(Binding.Property((ContainersViewModel m)=>m.VerticalDisplayStyle))),
					CreateControlPair(Localization.LocalizeString("Tab image size:", this), slider),
				},
			};
			var layout = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.Dialog)
			{
				Rows =
				{
					new TableRow(new TableCell(panel,true)),
				}
			};

			// The sidebar checkbox exists only on Windows; other platforms get no row for it.
			if (Rhino.Runtime.HostUtils.RunningOnWindows)
			{
				layout.Rows.Add(CreateCheckBox(Localization.LocalizeString("Sidebar visible", this), Binding.Property((ContainersViewModel m) => m.SideBarIsVisible)));
			}

			layout.Rows.Add(new TableRow(new TableCell(CreateCheckBox(Localization.LocalizeString("Lock docked containers", this), Binding.Property((ContainersViewModel m) => m.LockDockedWindows)), false)));
			layout.Rows.Add(new TableRow(new TableCell(CreateCheckBox(Localization.LocalizeString("Hide single tab when docked", this), Binding.Property((ContainersViewModel m) => m.HideSingleToolBarTab)), false)));
			// In an Eto table layout a null row becomes an empty scaling row that takes the spare
			// height, keeping the rows above packed at the top.
			layout.Rows.Add(null);
			return layout;
		}

		EnumDropDown<TabControlDisplayStyle> CreateDisplayStyleDropDown(IndirectBinding<TabControlDisplayStyle> binding)
		{
			var control = TabPanelControls.CreateDisplayStyleDropDown();
			// The two Bitmap arguments are the fallback values used when either side of the
			// two-way binding has no value.
			control.BindDataContext(c => c.SelectedValue, binding, DualBindingMode.TwoWay, TabControlDisplayStyle.Bitmap, TabControlDisplayStyle.Bitmap);
			return control;
		}

		Slider CreateSlider(Action<int> onValueChanged)
		{
			var slider = new Slider(this, false)
			{
				Decimals = 0,
				DrawEndLines = true,
				DrawTextOnTop = true,
				DrawTextLabels = true,
				MultipleValues = false,
				ToolTip = Localization.LocalizeString("Toolbar button image size in logical units from 16 to 64", this),
			};
			// The slider range comes from the shared toolbar image size limits in
			// TabPanelSettings.
			slider.SetMinMax(TabPanelSettings.MinimumToolBarImageSize, TabPanelSettings.MaximumToolBarImageSize);
			slider.PropertyChanged += (s, e) => {
				// Reacts only to Value1 changes that hold a double; the cast truncates, so 31.9
				// would become 31.
				if (s is Slider control && control.Value1 is double value && e.PropertyName == nameof(Slider.Value1))
				{
					onValueChanged((int)value);
				}
			};
			return slider;
		}

		TableRow CreateControlPair(string text, Control control)
		{
			return new TableRow
			{
				Cells = {
					new Label { Text = text },
					new TableCell(control,true)
				}
			};
		}

		CheckBox CreateCheckBox(string text, IndirectBinding<bool?> binding)
		{
			CheckBox control = new CheckBox
			{
				Text = text,
			};
			// A null binding leaves the checkbox unbound.
			if (binding is not null)
			{
				control.BindDataContext(c => c.Checked, binding);
			}
			return control;
		}
	}
}

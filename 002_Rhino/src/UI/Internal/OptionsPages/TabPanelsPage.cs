/*
 * Builds the toolbar options page and ties each control to a TabPanelsViewModel set as DataContext
 * at the end of the constructor, so every BindDataContext binding made while the rows are laid out
 * resolves against that model. The model writes settings as soon as a control changes, so apply
 * does little and cancel hands off to the model to restore its snapshot. Showing the page and
 * restoring defaults both push current values back into the controls through UpdateBindings.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels.Controls;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal;
using Rhino.Runtime;
using Slider = Rhino.UI.Controls.Slider;

namespace Rhino.UI.Internal.OptionsPages
{
	class TabPanelsPage : Panel, IOptionsPage
	{
		/// <summary>
		/// The host builds the page through this factory lambda, which is the only path to the
		/// private constructor from outside the class.
		/// </summary>
		public static OptionsPageHost NewHost()
		{
			var tabs = LOC.STR("Toolbars");
			var host = new OptionsPageHost(tabs, "Toolbars", "MRToolPaletteAppPref.png", true, false, pageHost => new TabPanelsPage(pageHost));
			return host;
		}

		public bool OnShowPage()
		{
			// Pulls values from the view model into the controls, so each showing reflects
			// TabPanelSettings as it stands now.
			UpdateBindings(BindingUpdateMode.Destination);
			return true;
		}

		public bool OnHidePage()
		{
			return true;
		}

		public bool OnApply()
		{
			// With no view model attached the page still allows apply; otherwise the model
			// decides.
			return ViewModel?.OnApply() ?? true;
		}

		public void OnCancel()
		{
			// The view model writes back the values it captured when it was created.
			ViewModel?.OnCancel();
		}

		public void OnDefaults()
		{
			// Settings are reset first and the controls refreshed after, because the bindings read
			// TabPanelSettings through the view model and would otherwise keep showing the old
			// values.
			TabPanelSettings.SetToDefaults(null);
			UpdateBindings(BindingUpdateMode.Destination);
		}

		public void OnHelp()
		{
		}

		public Result RunScript(Rhino.RhinoDoc doc, RunMode mode)
		{
			return Result.Success;
		}

		private TabPanelsPage(OptionsPageHost host)
		{
			Host = host;
			if (HostUtils.RunningOnOSX)
			{
				Width = 500;
			}

			Content = new RhinoTableLayout(RhinoLayout.PaddingType.Dialog, RhinoLayout.SpacingType.Dialog)
			{
				Rows =
				{
					CreateSeparator(LOC.STR("Tab Display Style")),
					CreateTabDisplayStylePanel(),

					CreateSeparator(LOC.STR("Button Options")),
					CreateButtonOptionsPanel(),

					CreateSeparator(LOC.STR("Visibility")),
					CreateVisibilityPanel(),

					CreateSeparator(LOC.STR("Other")),
					CreateOtherPanel(),
					null
				}
			};

			// Set after Content so the bindings created above, which all target the data context,
			// pick up this model; creating it also captures the settings a later cancel restores.
			DataContext = new TabPanelsViewModel();
		}

		private OptionsPageHost Host { get; }

		/// <summary>
		/// Null when DataContext holds anything else, hence the null checks in OnApply, OnCancel
		/// and the stepper handler.
		/// </summary>
		private TabPanelsViewModel ViewModel => DataContext as TabPanelsViewModel;

		private TableRow CreateSeparator(string text)
		{
			return new TableRow(new TableCell(new LabelSeparator { Text = text }, false));
		}

		private Control CreateTabDisplayStylePanel()
		{
			var col = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog);
			col.Rows.Add(CreateControlPair(LOC.STR("Floating:"), CreateDisplayStyleDropDown(Binding.Property<TabPanelsViewModel, TabControlDisplayStyle>(m => m.FloatingDisplayStyle))));
			col.Rows.Add(CreateControlPair(LOC.STR("Docked top/bottom:"), CreateDisplayStyleDropDown(Binding.Property<TabPanelsViewModel, TabControlDisplayStyle>(m => m.HorizontalDisplayStyle))));
			col.Rows.Add(CreateControlPair(LOC.STR("Docked side:"), CreateDisplayStyleDropDown(Binding.Property<TabPanelsViewModel, TabControlDisplayStyle>(m => m.VerticalDisplayStyle))));

			return new RhinoIndentedTableLayout(RhinoLayout.SpacingType.Dialog)
			{
				Rows =
				{
					new TableRow(new TableCell(col, true)),
					new TableRow(new TableCell(CreateCheckBox(LOC.STR("Hide single tab when docked"), Binding.Property<TabPanelsViewModel, bool?>(m => m.HideSingleToolBarTab)), false)),
				}
			};
		}

		private EnumDropDown<TabControlDisplayStyle> CreateDisplayStyleDropDown(IndirectBinding<TabControlDisplayStyle> binding)
		{
			var control = TabPanelControls.CreateDisplayStyleDropDown();
			// Two-way binding; Bitmap stands in on the control side and on the model side when
			// either has no value.
			control.BindDataContext(
				c => c.SelectedValue,
				binding,
				DualBindingMode.TwoWay,
				TabControlDisplayStyle.Bitmap,
				TabControlDisplayStyle.Bitmap);

			return control;
		}

		private Control CreateButtonOptionsPanel()
		{
			var bitmapSizeSlider = new Slider(this)
			{
				Decimals = 0,
				DrawEndLines = true,
				DrawTextOnTop = true,
				DrawTextLabels = true,
				MultipleValues = false,
				ToolTip = LOC.STR("Toolbar button image size in logical units from 16 to 64"),
			};
			bitmapSizeSlider.SetMinMax(TabPanelSettings.MinimumToolBarImageSize, TabPanelSettings.MaximumToolBarImageSize);
			// The delegate binding only reads the model, so the PropertyChanged handler below
			// writes the slider value back.
			bitmapSizeSlider.BindDataContext(
				c => c.Value1,
				(TabPanelsViewModel m) => (double)m.BitmapSize);
			bitmapSizeSlider.PropertyChanged += (s, e) =>
			{
				// Reacts only to the slider's OnChanging notification, so the setting follows the
				// thumb while dragging; a slider with no value is ignored.
				if (s is Slider slider && slider.Value1.HasValue && e.PropertyName == "OnChanging")
				{
					ViewModel.BitmapSize = (int)slider.Value1.Value;
				}
			};

			// Starts at zero with no upper bound set here and steps by ten; as with the slider,
			// the binding only reads and ValueChanged writes back.
			var cascadeDelayStepper = new NumericStepper { MinValue = 0, DecimalPlaces = 0, Increment = 10 };
			cascadeDelayStepper.BindDataContext(
				c => c.Value,
				(TabPanelsViewModel m) => (double)m.CascadeDelay);
			cascadeDelayStepper.ValueChanged += (s, e) =>
			{
				if (ViewModel != null)
				{
					ViewModel.CascadeDelay = (int)cascadeDelayStepper.Value;
				}
			};

			return new RhinoIndentedTableLayout(RhinoLayout.SpacingType.Dialog)
			{
				Rows =
				{
					CreateControlPair(LOC.STR("Button size:"), bitmapSizeSlider),
					CreateControlPair(LOC.STR("Cascade delay:"), cascadeDelayStepper),
				}
			};
		}

		private TableRow CreateControlPair(string text, Control control)
		{
			// The label cell keeps its natural width while the control cell takes the remaining
			// space.
			return new TableRow(new TableCell(new Label { Text = text }), new TableCell(control, true));
		}

		private Control CreateVisibilityPanel()
		{
			var mruToolbar = CreateCheckBox(LOC.STR("Last used buttons visible"), Binding.Property<TabPanelsViewModel, bool?>(m => m.MruToolBarIsVisible));
			mruToolbar.Enabled = false;

			return new RhinoIndentedTableLayout(RhinoLayout.SpacingType.Dialog)
			{
				Rows =
				{
					CreateCheckBox(LOC.STR("Sidebar visible"), Binding.Property<TabPanelsViewModel, bool?>(m => m.SideBarIsVisible)),
					mruToolbar,
					new TableLayout
					{
						Padding = new Padding(10, 0, 0, 0),
						Spacing = new Size(4, 4),
						Rows =
						{
							CreateControlPair(LOC.STR("Maximum recent buttons:"), new TextStepper()),
						}
					}
				}
			};
		}

		private Control CreateOtherPanel()
		{
			return new RhinoIndentedTableLayout(RhinoLayout.SpacingType.Dialog)
			{
				Rows =
				{
					CreateCheckBox(LOC.STR("Lock docked windows"), Binding.Property<TabPanelsViewModel, bool?>(m => m.LockDockedWindows)),
				}
			};
		}

		private CheckBox CreateCheckBox(string text, IndirectBinding<bool?> binding)
		{
			var checkBox = new CheckBox { Text = text };
			// A null binding leaves the check box unbound.
			if (binding != null)
			{
				checkBox.BindDataContext(c => c.Checked, binding);
			}
			return checkBox;
		}
	}
}

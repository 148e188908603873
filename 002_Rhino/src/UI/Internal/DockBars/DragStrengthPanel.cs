/*
 * A dockable panel lets the user view and change the native drag strength and a separate normal
 * (N) strength through a view model. The panel pushes native values into the view model when it is
 * shown and on each application idle. The view model's setters write changes back to native, and
 * its step buttons move through a fixed list of values. Showing the panel switches native drag
 * strength on and starts idle polling. Hiding, closing or unloading switches it off and unhooks
 * the idle handler.
 */
using Rhino;
using Rhino.UI;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels;
using System;
using System.Runtime.InteropServices;
using Eto.Forms;
using Resources = Rhino.Resources.ResourceIds;
using Eto.Drawing;
using Slider = Rhino.UI.Controls.Slider;

namespace Rhino.Ui.Internal.DockBars {
	[Guid("50EB6C7B-0BE0-4166-AD17-EA694C97A6F4")]
	[RhinoPanelStyle(PanelStyles.VisualStudio)]
	public class DragStrengthPanel : Panel, IPanel {
		/// <summary>
		/// Stays false when creation fails, so a later call to Register tries again.
		/// </summary>
		static bool _registerd;
		internal static void Register() {
			if (_registerd) {return;}
			_registerd = TabPanelDockBars.Create(DockBarId, "DragStrength", Localization.LocalizeString("DragStrength", 2925), new TabPanelDockBarPlacement() { Visible = false, DockLocation = ControlBarDockLocation.Floating, MostRecentDockLocation = ControlBarDockLocation.Left, DockBandSize = new Size(30, 1), DockBandItemSize = new Size (60,60), FloatSize = new Size (280, 120) },
				(uint windowRuntimeSerialnumber) => new DragStrengthPanel(), true, false);
		}

		/// <summary>
		/// The dock bar id comes from the class's Guid attribute, so changing that attribute
		/// changes the panel's identity.
		/// </summary>
		public static Guid DockBarId => typeof(DragStrengthPanel).GUID;

		readonly DragStrengthViewModel m_view_model = new DragStrengthViewModel();

		public DragStrengthPanel() {
			CreateUi();
		}

		void CreateUi() {
			Padding = RhinoLayout.Padding(RhinoLayout.PaddingType.RhinoPanel);

			// Main drag strength slider
			var sl = new Slider(this) { Decimals = 1 };
			// The range 0.1 to 100 matches the first and last entries of StrengthSteps and the
			// Can*Strength thresholds.
			sl.SetMinMax(0.1, 100.0);
			sl.ShowSettings = false;
			// This binding is two-way, so moving the slider sets Strength, which writes straight
			// through to native.
			sl.BindDataContext(c => c.Value1, (DragStrengthViewModel m) => m.Strength);

			var left = new ImageButton(Rhino.Resources.ResourceIds.LeftSvg, Rhino.Resources.ResourceIds.LeftGraySvg,
				Localization.LocalizeString("Decrease drag strength", 905));
			left.Click += (s, e) => { m_view_model.OnLeft();};
			left.BindDataContext(c => c.Enabled, (DragStrengthViewModel m) => m.CanDecreaseStrength, DualBindingMode.OneWay);

			var right = new ImageButton(Rhino.Resources.ResourceIds.RightSvg, Rhino.Resources.ResourceIds.RightGraySvg,
				Localization.LocalizeString("Increase drag strength", 2926));
			right.Click += (s, e) => { m_view_model.OnRight(); };
			right.BindDataContext(c => c.Enabled, (DragStrengthViewModel m) => m.CanIncreaseStrength, DualBindingMode.OneWay);

			var lr_layout = new StackLayout {
				Orientation = Orientation.Horizontal,
				Spacing = 0
			};
			lr_layout.Items.Add(left);
			lr_layout.Items.Add(right);

			var top_layout = new StackLayout {
				Orientation = Orientation.Horizontal,
				Spacing = 5,
				VerticalContentAlignment = VerticalAlignment.Center
			};

			top_layout.Items.Add(lr_layout);
			top_layout.Items.Add(new StackLayoutItem(sl, true));

			// Normal drag strength section
			var normal_checkbox = new CheckBox { Text = Localization.LocalizeString("Separate N Strength (UVN)", 5527) };
			normal_checkbox.BindDataContext(c => c.Checked, (DragStrengthViewModel m) => m.NormalEnabled);
			// The checkbox can be used only while the UVN gumball mode is active, which is
			// ShowNormalSection.
			normal_checkbox.BindDataContext(c => c.Enabled, (DragStrengthViewModel m) => m.ShowNormalSection, DualBindingMode.OneWay);

			var normal_sl = new Slider(this) { Decimals = 1 };
			normal_sl.SetMinMax(0.1, 100.0);
			normal_sl.ShowSettings = false;
			normal_sl.BindDataContext(c => c.Value1, (DragStrengthViewModel m) => m.NormalStrength);
			// The normal slider is enabled only when UVN is active and the checkbox is checked.
			normal_sl.BindDataContext(c => c.Enabled, (DragStrengthViewModel m) => m.ShowNormalFields, DualBindingMode.OneWay);

			var normal_left = new ImageButton(Rhino.Resources.ResourceIds.LeftSvg, Rhino.Resources.ResourceIds.LeftGraySvg,
				Localization.LocalizeString("Decrease drag strength", 5528));
			normal_left.Click += (s, e) => { m_view_model.OnNormalLeft(); };
			normal_left.BindDataContext(c => c.Enabled, (DragStrengthViewModel m) => m.CanDecreaseNormalStrength, DualBindingMode.OneWay);

			var normal_right = new ImageButton(Rhino.Resources.ResourceIds.RightSvg, Rhino.Resources.ResourceIds.RightGraySvg,
				Localization.LocalizeString("Increase drag strength", 5529));
			normal_right.Click += (s, e) => { m_view_model.OnNormalRight(); };
			normal_right.BindDataContext(c => c.Enabled, (DragStrengthViewModel m) => m.CanIncreaseNormalStrength, DualBindingMode.OneWay);

			var normal_lr_layout = new StackLayout {
				Orientation = Orientation.Horizontal,
				Spacing = 0
			};
			normal_lr_layout.Items.Add(normal_left);
			normal_lr_layout.Items.Add(normal_right);

			var normal_top_layout = new StackLayout {
				Orientation = Orientation.Horizontal,
				Spacing = 5,
				VerticalContentAlignment = VerticalAlignment.Center
			};

			normal_top_layout.Items.Add(normal_lr_layout);
			normal_top_layout.Items.Add(new StackLayoutItem(normal_sl, true));


			var layout = new TableLayout {
				Spacing = new Size(8, 8),
				Padding = new Eto.Drawing.Padding(2),
			};
			layout.Rows.Add(new TableRow(top_layout));
			layout.Rows.Add(new TableRow(normal_checkbox));
			layout.Rows.Add(new TableRow(normal_top_layout));
			layout.Rows.Add(new TableRow { ScaleHeight = true });

			Content = layout;

			// Loading the native values before DataContext is assigned lets the bindings read
			// current settings when they attach.
			GetDragStrength();
			DataContext = m_view_model;

			this.UseRhinoStyle();

			Eto.Forms.Application.Instance.AsyncInvoke(() => { // Wait until we are attached to the UI
			// Set custom floating size
				var floating_dockbar = TabPanelDockBars.FromDockBarId(DockBarId);
				// Falls back to serial number 0 when no document is active.
				var current_serialnumber = RhinoDoc.ActiveDoc?.RuntimeSerialNumber ?? 0;
				if (floating_dockbar != null && floating_dockbar.DockLocation(current_serialnumber) == ControlBarDockLocation.Floating) {
					// The 280 by 120 size matches FloatSize in the placement given at
					// registration.
					floating_dockbar.Float(current_serialnumber, TabPanelDockBarPlacement.UnsetPoint, new Size(280, 120));
				}
			});
		}

		protected override void OnShown(EventArgs e) {
			// Routes through PanelShown with serial 0, so showing the control itself enables drag
			// strength and starts polling.
			PanelShown(0, ShowPanelReason.Show);
			base.OnShown(e);
		}

		protected override void OnUnLoad(EventArgs e) {
			EnableDragStrength(false);
			RhinoApp.Idle -= RhinoApp_Idle;
			base.OnUnLoad(e);
		}

		public void PanelShown(uint documentSerialNumber, ShowPanelReason reason) {
			GetDragStrength();
			EnableDragStrength(true);
			// Removing the handler before adding it keeps repeated show notifications from
			// subscribing twice.
			RhinoApp.Idle -= RhinoApp_Idle;
			RhinoApp.Idle += RhinoApp_Idle;
		}

		public void PanelHidden(uint documentSerialNumber, ShowPanelReason reason) {
			EnableDragStrength(false);
			RhinoApp.Idle -= RhinoApp_Idle;
		}
		public void PanelClosing(uint documentSerialNumber, bool onCloseDocument) {
			EnableDragStrength(false);
			RhinoApp.Idle -= RhinoApp_Idle;
		}
		/// <summary>
		/// Polling picks up strength changes made outside the panel. Setters ignore unchanged
		/// values, so most idle ticks raise no notifications.
		/// </summary>
		void RhinoApp_Idle(object sender, EventArgs e) {
			GetDragStrength();
		}

		void UpdateNormalSectionVisibility() {
			var current_serialnumber = RhinoDoc.ActiveDoc?.RuntimeSerialNumber ?? 0;
			m_view_model.ShowNormalSection = global::UnsafeNativeMethods.CRhinoAutoGumball_IsUvnActive(current_serialnumber);
		}

		void GetDragStrength() {
			// These entry points are called with false here to read values and with true in the
			// view model setters to write them.
			m_view_model.Strength = global::UnsafeNativeMethods.CRhDragStrength_DragStrength(false, 0);
			m_view_model.NormalEnabled = global::UnsafeNativeMethods.CRhDragStrength_NormalDragStrengthEnabled(false, false);
			m_view_model.NormalStrength = global::UnsafeNativeMethods.CRhDragStrength_NormalDragStrength(false, 0);
			UpdateNormalSectionVisibility();
		}
		void EnableDragStrength(bool enabled) {
			global::UnsafeNativeMethods.CRhDragStrength_Enabled(true, enabled);
		}

	}

	public class DragStrengthViewModel : ViewModel {
		/// <summary>
		/// The fixed 1-2-5 sequence of values that the left and right buttons step through.
		/// </summary>
		static readonly double[] StrengthSteps = { 0.1, 0.2, 0.5, 1.0, 2.0, 5.0, 10.0, 20.0, 50.0, 100.0 };

		/// <summary>
		/// Returns the first step above current by more than 1e-6. For example, 3.0 gives 5.0, and
		/// 5.0 gives 10.0 because 5.0 is not above 5.000001. Anything at or above 100 returns 100.
		/// </summary>
		static double NextStrengthStep(double current) {
			foreach (var step in StrengthSteps) {
				if (step > current + 1e-6)
					return step;
			}
			return StrengthSteps[StrengthSteps.Length - 1];
		}

		/// <summary>
		/// Returns the last step below current by more than 1e-6. For example, 3.0 gives 2.0, and
		/// 0.1 or less falls through to 0.1.
		/// </summary>
		static double PreviousStrengthStep(double current) {
			for (int i = StrengthSteps.Length - 1; i >= 0; i--) {
				if (StrengthSteps[i] < current - 1e-6)
					return StrengthSteps[i];
			}
			return StrengthSteps[0];
		}

		double m_strength;
		public double Strength {
			get { return m_strength; }
			set {
				// SetProperty returns false for an unchanged value, which skips the native write
				// and the dependent notifications.
				if (!SetProperty(value, ref m_strength)) {return;}
				global::UnsafeNativeMethods.CRhDragStrength_DragStrength(true, value);
				// Both button states depend on Strength, so bound buttons must be told to
				// re-evaluate.
				RaisePropertyChanged(nameof(CanDecreaseStrength));
				RaisePropertyChanged(nameof(CanIncreaseStrength));
			}
		}

		/// <summary>
		/// The small margins keep exactly 0.1 and 100 disabled despite floating-point noise from
		/// the slider.
		/// </summary>
		public bool CanDecreaseStrength => (Strength > .100001);
		public bool CanIncreaseStrength => (Strength < 99.999999);

		public void OnLeft() {
			Strength = PreviousStrengthStep(Strength);
		}

		public void OnRight() {
			Strength = NextStrengthStep(Strength);
		}

		bool m_show_normal_section;
		public bool ShowNormalSection {
			get { return m_show_normal_section; }
			set {
				if (!SetProperty(value, ref m_show_normal_section)) {return;}
				// Every derived normal-section state reads this flag, so each one is re-raised for
				// its bindings.
				RaisePropertyChanged(nameof(ShowNormalFields));
				RaisePropertyChanged(nameof(CanDecreaseNormalStrength));
				RaisePropertyChanged(nameof(CanIncreaseNormalStrength));
			}
		}

		bool m_normal_enabled;
		public bool NormalEnabled {
			get { return m_normal_enabled; }
			set {
				if (!SetProperty(value, ref m_normal_enabled)) {return;}
				global::UnsafeNativeMethods.CRhDragStrength_NormalDragStrengthEnabled(true, value);
				// Show/Hide the normal slider based on whether the checkbox is checked AND whether uvn mode is on
				RaisePropertyChanged(nameof(ShowNormalFields));
				RaisePropertyChanged(nameof(CanDecreaseNormalStrength));
				RaisePropertyChanged(nameof(CanIncreaseNormalStrength));
			}
		}

		/// <summary>
		/// For example, with the checkbox checked but UVN inactive this is false, so the normal
		/// slider and its buttons stay disabled.
		/// </summary>
		public bool ShowNormalFields => ShowNormalSection && NormalEnabled;

		double m_normal_strength;
		public double NormalStrength {
			get { return m_normal_strength; }
			set {
				if (!SetProperty(value, ref m_normal_strength)) {return;}
				global::UnsafeNativeMethods.CRhDragStrength_NormalDragStrength(true, value);
				RaisePropertyChanged(nameof(CanDecreaseNormalStrength));
				RaisePropertyChanged(nameof(CanIncreaseNormalStrength));
			}
		}

		/// <summary>
		/// Unlike the main buttons, these also require ShowNormalFields, so they are disabled
		/// whenever the normal section is unavailable.
		/// </summary>
		public bool CanDecreaseNormalStrength => ShowNormalFields && NormalStrength > .100001;
		public bool CanIncreaseNormalStrength => ShowNormalFields && NormalStrength < 99.999999;

		public void OnNormalLeft() {
			NormalStrength = PreviousStrengthStep(NormalStrength);
		}

		public void OnNormalRight() {
			NormalStrength = NextStrengthStep(NormalStrength);
		}
	}
}

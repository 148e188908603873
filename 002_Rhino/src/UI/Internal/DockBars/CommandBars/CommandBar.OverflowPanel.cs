using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.DockBars.CommandBars;

namespace Rhino.UI.Internal.DockBars.CommandBars
{
	/// <summary>
	/// Hosts content inline until its wrapped height no longer fits the available height, then
	/// moves it into an owned borderless form placed over the strip; the content lives in only one
	/// of the two places at a time.
	/// </summary>
	internal class OverflowPanel : Panel
	{
		Control _content;
		Panel _floatingFormContent;
		Form _floatingForm;
		Window _parentWindow;
		bool _isOverflowing;
		Color? _overflowBackgroundColor;

		public Color? OverflowBackgroundColor {
			get { return _overflowBackgroundColor; }
			set {
				_overflowBackgroundColor = value;
				if (_floatingForm is not null && value is not null)
					_floatingForm.BackgroundColor = value.Value;
			}
		}


		/// <summary>
		/// When unset or returning null, the panel's own Size is used as the available size.
		/// </summary>
		public Func<SizeF?> GetAvailableSize { get; set; }

		/// <summary>
		/// When unset or not loaded, the panel's own screen rectangle stands in for the container
		/// when placing the popup.
		/// </summary>
		public Func<Control> GetContainer { get; set; }

		public OverflowPanel()
		{
		}

		public OverflowPanel(WrappingLayout layout)
		{
			Content = layout;
		}

		public new Control Content {
			get { return _content; }
			set {
				if (_content == value)
					return;
				_content = value;
				// Reset so the next update compares against a fresh inline state for the new
				// content.
				_isOverflowing = false;
				UpdateOverflowState();
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			UpdateOverflowState();
		}

		protected override void OnLoadComplete(EventArgs e)
		{
			base.OnLoadComplete(e);
			// Deferred so the first measurement runs after the initial layout has settled.
			Application.Instance.AsyncInvoke(UpdateOverflowState);
		}

		protected override void OnUnLoad(EventArgs e)
		{
			if (_floatingForm is not null && _floatingFormContent is not null)
			{
				// Focus goes back to the owner first so hiding the form does not leave keyboard
				// focus nowhere.
				_floatingForm.Owner?.Focus();
				_floatingForm.Visible = false;
				HookFormEvents(false);
				// Detaches the content from the floating form so it can be parented inline again
				// later, and clears the state so the next load shows it again.
				_floatingFormContent.Content = null;
				_isOverflowing = false;
			}
			base.OnUnLoad(e);
		}

		void HookFormEvents(bool hook)
		{
			if (_parentWindow == null)
				return;

			if (hook)
			{
				_parentWindow.SizeChanged += ParentWindow_SizeChanged;
				_parentWindow.LocationChanged += ParentWindow_LocationChanged;
			}
			else
			{
				_parentWindow.SizeChanged -= ParentWindow_SizeChanged;
				_parentWindow.LocationChanged -= ParentWindow_LocationChanged;
			}
		}

		/// <summary>
		/// Re-evaluates overflow state, switching the panel between inline and floating-form rendering
		/// based on the current available size and content height.
		/// </summary>
		public void Refresh()
		{
			UpdateOverflowState();
		}

		void UpdateOverflowState()
		{
			if (!Loaded)
				return;

			// GTK only reports up to date native sizes after a layout pass, so force one here.
			if (Platform.IsGtk)
				UpdateLayout();

			// A zero or negative size in either direction means nothing is laid out yet, so the
			// current state is kept.
			var availableSize = GetAvailableSize?.Invoke() ?? Size;
			if (_content == null || availableSize.Width <= 0 || availableSize.Height <= 0)
				return;

			// we can't use the ClientSize.Height here since we only have the height of the current container, not the whole available height
			var availableHeight = availableSize.Height - Padding.Vertical;
			// Content wraps to the available width, so measure it with an unbounded height
			// and the width inside our padding.
			var preferredSize = _content.GetPreferredSize(new SizeF(Math.Max(1, availableSize.Width - Padding.Horizontal), float.PositiveInfinity));
			// A non-positive height left after padding never triggers overflow.
			var shouldOverflow = availableHeight > 0 && preferredSize.Height > availableHeight;

			if (shouldOverflow != _isOverflowing)
			{
				_isOverflowing = shouldOverflow;
				if (shouldOverflow)
					ShowInFloatingForm();
				else
					ShowInline();
			}
			else if (shouldOverflow)
			{
				// Position update needeed while overflowing floating state, e.g. when overlapping other controls
				PositionFloatingForm();
			}
			else
			{
				// Content is inline per the existing state; make sure it's actually rendered inline.
				ShowInline();
			}
		}

		void ShowInline()
		{
			// Restore the content into this panel and ensure the floating form is fully hidden.
			if (base.Content != _content)
				base.Content = _content;
			if (_floatingForm is not null && _floatingFormContent is not null)
			{
				if (_floatingForm.Visible)
				{
					_floatingForm.Owner?.Focus();
					_floatingForm.Visible = false;
				}
				_floatingFormContent.Content = null;
			}
		}

		void ShowInFloatingForm()
		{
			if (_content == null)
				return;

			// Re-bind to the current window in case this panel has been moved to another
			// window since we first showed the floating form.
			HookFormEvents(false);
			_parentWindow = ParentWindow;
			HookFormEvents(true);

			if (_floatingForm == null || _floatingFormContent == null)
			{
				// Not activated and without a taskbar entry so the main window keeps focus while
				// the popup shows.
				_floatingForm = new Form {
					Owner = _parentWindow,
					WindowStyle = WindowStyle.None,
					Resizable = false,
					ShowInTaskbar = false,
					ShowActivated = false
				};

				_floatingForm.UseRhinoStyle();
				_floatingForm.BackgroundColor = Colors.Transparent;

				// Key events on the floating form are forwarded so shortcuts still reach this
				// panel's handlers.
				_floatingForm.KeyDown += FloatingForm_KeyDown;
				_floatingForm.KeyUp += FloatingForm_KeyUp;
				_floatingFormContent = new RoundedPanel {
					Content = _content,
					FillColor = _overflowBackgroundColor ?? ThemeSettings.Content.Background,
				};
				_floatingForm.Content = _floatingFormContent;

				// Closing the form by other means returns the content inline and clears the state; the
				// closed form and its window hooks are dropped, so the next overflow creates a new one.
				_floatingForm.Closed += (s, e) => {
					_isOverflowing = false;
					ShowInline();
					HookFormEvents(false);
					_floatingForm = null;
				};
			}
			else
			{
				// we don't need to re-wrap the form if we already have the layout
				_floatingForm.Owner = _parentWindow;
			}

			// Clear the inline content before handing the same control to the floating form.
			base.Content = null;
			_floatingFormContent.Content = _content;

			PositionFloatingForm();
			_floatingForm.Show();
		}

		void FloatingForm_KeyUp(object sender, KeyEventArgs e)
		{
			OnKeyUp(e);
		}

		void FloatingForm_KeyDown(object sender, KeyEventArgs e)
		{
			OnKeyDown(e);
		}

		void ParentWindow_SizeChanged(object sender, EventArgs e)
		{
			PositionFloatingForm();
		}

		void ParentWindow_LocationChanged(object sender, EventArgs e)
		{
			PositionFloatingForm();
		}

		void PositionFloatingForm()
		{
			if (_floatingForm == null || _content == null)
				return;
			if (!Loaded)
				return;

			UpdateLayout();

			// Recomputed from the strip's current screen bounds on every parent move or resize.
			var screenRect = RectangleToScreen(new RectangleF(PointF.Empty, Size));
			var screen = Screen.FromRectangle(screenRect) ?? Screen.PrimaryScreen;
			var workingArea = screen.WorkingArea;

			// Width is the strip's actual width, limited to the working area.
			var floatingWidth = Math.Max(1, Math.Min(screenRect.Width, workingArea.Width));
			var preferredSize = _content.GetPreferredSize(new SizeF(floatingWidth, float.PositiveInfinity));
			var floatingHeight = Math.Max(1, Math.Min(preferredSize.Height, workingArea.Height));

			// Default position: at the strip's left edge, vertically placed within the container;
			// clamp to the working area of the screen.
			var x = screenRect.Left;
			var y = GetPopupTop(screenRect, floatingHeight);

			// Right and bottom clamps come first, so left and top win when the popup is larger
			// than the working area.
			if (x + floatingWidth > workingArea.Right)
				x = workingArea.Right - floatingWidth;
			if (y + floatingHeight > workingArea.Bottom)
				y = workingArea.Bottom - floatingHeight;

			if (x < workingArea.Left) x = workingArea.Left;
			if (y < workingArea.Top) y = workingArea.Top;

			var floatRect = new RectangleF(x, y, floatingWidth, floatingHeight);
			// Expand outwards by the panel's padding so the rendered edges don't get cut off.
			if (_floatingForm.Content is RoundedPanel rounded)
				floatRect.Inset(-rounded.Padding);

			// Ceiling rounds outward, e.g. 10.4 to 11, so fractional edges are not clipped.
			_floatingForm.Bounds = Rectangle.Ceiling(floatRect);
		}

		/// <summary>
		/// Prefers top-aligned with the strip, then bottom-aligned, within the container; otherwise
		/// grows from the container toward whichever side has more room in the window.
		/// </summary>
		float GetPopupTop(RectangleF screenRect, float height)
		{
			var container = GetContainer?.Invoke();
			var containerRect = container?.Loaded == true
				? container.RectangleToScreen(new RectangleF(PointF.Empty, container.Size))
				: screenRect;
			var alignedTop = screenRect.Top;
			var alignedBottom = screenRect.Bottom - height;
			if (alignedTop + height <= containerRect.Bottom)
				return alignedTop;

			if (alignedBottom >= containerRect.Top)
				return alignedBottom;

			var parentWindow = _parentWindow ?? ParentWindow;
			if (parentWindow == null)
				return alignedTop;

			var windowBounds = parentWindow.Bounds;
			var spaceAbove = containerRect.Top - windowBounds.Top;
			var spaceBelow = windowBounds.Bottom - containerRect.Bottom;
			if (spaceAbove < spaceBelow)
				return containerRect.Top;

			return containerRect.Bottom - height;
		}
	}
}

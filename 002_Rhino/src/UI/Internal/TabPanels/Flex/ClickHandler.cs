using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.TabPanelForms;

namespace Rhino.UI.Internal.TabPanels.Flex
{
	/// <summary>
	/// Handles clicks and long holds. A hold lasting the cascade delay fires OnMouseLongHold, and
	/// when that handles it, the following mouse-up click is suppressed.
	/// </summary>
	internal class ClickHandler : IInteractivityHandler
	{
		/// <summary>
		/// Gets the UI state associated with this panel.
		/// </summary>
		private UIState State { get; }

		/// <summary>
		/// Gets the cooldown UI timer.
		/// </summary>
		private UITimer Timer { get; }

		/// <summary>
		/// Gets the container for the panel.
		/// </summary>
		private Option<FlexiContainer> Flexi { get; set; } = Option.None;

		public bool IgnoreMouseUp { get; set; } = false;

		/// <summary>
		/// Initializes a new instance of the <see cref="ClickHandler"/> class.
		/// </summary>
		/// <param name="state"></param>
		public ClickHandler(UIState state)
		{
			State = state;
			Timer = new UITimer(MouseLongHold);
			// Sets the interval once now, then again whenever any button setting changes.
			UpdateInterval(null, string.Empty);
			ToolbarSettings.Instance.Buttons.SettingChanged += UpdateInterval;
		}

		private void UpdateInterval(object? _1, string _2)
		{
			// The setting is in milliseconds and UITimer.Interval is in seconds; 500 becomes 0.5.
			Timer.Interval = ToolbarSettings.Instance.Buttons.CascadeDelay / 1000d;
		}

		/// <summary>
		/// Invoked when a long mouse hold has occurred.
		/// </summary>
		private void MouseLongHold(object? sender, EventArgs e)
		{
			if (Flexi is not Some<FlexiContainer> some) return;
			// A drag in progress or a released button turns the hold off, and stopping the timer
			// keeps it from firing again.
			if (State.ActiveDragging || !State.MouseIsDown)
			{
				Timer.Stop();
				State.InMouseLongHold = false;
				return;
			}
			Timer.Stop();
			State.InMouseLongHold = true;
			var localPoint = State.CurrentMouseLocation.ToLocal(some.Value);
			// Whether a control handled the hold decides whether the later MouseUp is treated as a
			// click.
			IgnoreMouseUp = FlexLayoutHandler.CalculateDownwardsConditional(some.Value.Child, fc =>
			{
				if (fc is not InteractiveFlexControl control) return false;
				if (!control.IsInside(localPoint)) return false;
				return control.OnMouseLongHold(State.GetArgs(some.Value));
			});
		}

		/// <summary>
		/// Internal use only. Updates the context based on the event calls.
		/// </summary>
		public void Update(FlexiContainer sender, KeyEventArgs args, string name)
		{
		}

		/// <summary>
		/// Internal use only. Updates the context based on the event calls.
		/// </summary>
		public void Update(FlexiContainer sender, DragEventArgs args, string name)
		{
		}

		/// <summary>
		/// Internal use only. Updates the context based on the event calls.
		/// </summary>
		public void Update(FlexiContainer sender, MouseEventArgs args, string name)
		{
			if (string.Equals(name, nameof(Control.MouseDown)))
			{
				MouseDown(sender, args);
				return;
			}
			if (string.Equals(name, nameof(Control.MouseUp)))
			{
				Timer.Stop();
				MouseUp(sender, args);
				ClearMouseData();
				return;
			}
			// Only the container is tracked on move; the timer callback needs it to resolve the
			// point under the cursor.
			if (string.Equals(name, nameof(Control.MouseMove))) Flexi = sender;
		}

		/// <summary>
		/// Handles the event when the mouse is pressed down.
		/// </summary>
		private void MouseDown(FlexiContainer sender, MouseEventArgs args)
		{
			State.MouseDownLocation = ScreenPointF.FromLocal(sender, args.Location);
			State.CurrentMouseLocation = ScreenPointF.FromLocal(sender, args.Location);
			State.Modifiers = args.Modifiers;
			State.Key = Keys.None;
			State.Buttons = args.Buttons;
			State.InMouseLongHold = false;
			var localPoint = State.CurrentMouseLocation.ToLocal(sender);
			// Marks the event handled only when an interactive control is under the cursor, which
			// leaves other clicks to the platform.
			args.Handled = FlexLayoutHandler.CalculateUpwardsConditional(sender.Child, fc =>
			{
				if (fc is not InteractiveFlexControl control) return false;
				if (!control.IsInside(localPoint)) return false;
				return true;
			});
			// Each press restarts the long-hold timer; MouseUp and ClearMouseData stop it.
			Timer.Start();
			Flexi = sender;
		}

		public void ClearMouseData()
		{
			State.MouseDownLocation = ScreenPointF.OffScreen;
			State.Modifiers = Keys.None;
			State.Key = Keys.None;
			State.Buttons = MouseButtons.None;
			State.InMouseLongHold = false;
			Timer.Stop();
			IgnoreMouseUp = false;
		}

		/// <summary>
		/// Handles the event when the mouse is released.
		/// </summary>
		private void MouseUp(FlexiContainer sender, MouseEventArgs args)
		{
			// A release that ends a drag or a handled long hold must not also count as a click.
			if (State.ActiveDragging) return;
			if (IgnoreMouseUp == true) return;
			var result = false;
			var localPoint = State.CurrentMouseLocation.ToLocal(sender);
			// The selection is cleared first, so a click on empty space leaves nothing selected.
			State.SetSelected((IToolbarNode?) null);
			if (sender.Child.IsInside(localPoint))
			{
				result = FlexLayoutHandler.CalculateUpwardsConditional(sender.Child, fc =>
				{
					if (fc is not InteractiveFlexControl control) return false;
					if (!control.IsInside(localPoint)) return false;
					if (sender.Options.AllowSelectItems && control.Data is not null) State.SetSelected(control);
					return sender.Options.AllowClick && control.OnClick(args);
				});
			}
			else if (sender.Instance.TryGetFlexiAtPoint(State.CurrentMouseLocation, out var flexi))
			{
				localPoint = State.CurrentMouseLocation.ToLocal(flexi);
				result = FlexLayoutHandler.CalculateUpwardsConditional(flexi.Child, fc =>
				{
					if (fc is not InteractiveFlexControl control) return false;
					if (!control.IsInside(localPoint)) return false;
					if (sender.Options.AllowSelectItems && control.Data is not null) State.SetSelected(control);
					return sender.Options.AllowClick && control.OnClick(args);
				});
			}
			else CascadePanel.Hide();
			args.Handled = result;
		}
	}
}

/*
 * A resizable Dialog<bool> lays out a message label, a content cell that takes the extra height,
 * and a row with a default and an abort button. The default button closes the dialog with true and
 * the abort button with false; Result starts as false, so closing the window any other way also
 * yields false. Subclasses set Content and Message. When the dialog is shown it limits its size to
 * the screen, fixes a minimum size, and moves itself back inside the screen bounds.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Eto;
using Rhino.Runtime;
using Rhino.UI;

namespace Rhino.UI.Forms
{
	/// <summary>
	/// Base dialog for simple "OK/Cancel" style dialogs.
	/// </summary>
	public class BaseDialog : Dialog<bool>
	{
		private readonly TableCell contentHolder;
		private readonly Label messageLabel;

		/// <summary>
		/// Gets or sets the content of the dialog.
		/// </summary>
		public Control Content
		{
			get { return contentHolder.Control; }
			set { contentHolder.Control = value; }
		}

		/// <summary>
		/// Gets or sets the message to display.
		/// This is shown as value of label above the content. 
		/// If the message is not provided, then no label is shown.
		/// </summary>
		public string Message
		{
			get { return messageLabel.Text; }
			set
			{
				messageLabel.Text = value;
				// Null and empty text both hide the label, so no empty row sits above the content.
				messageLabel.Visible = !string.IsNullOrEmpty(messageLabel.Text);
			}
		}

		public BaseDialog()
		{
			this.Resizable = true;
			this.Result = false;
			this.Padding = new Padding(10);

			messageLabel = new Label();
			messageLabel.TextAlignment = TextAlignment.Left;
			// The binding keeps Visible in step with Text whenever the label's text changes, not
			// only when it changes through Message.
			messageLabel.Bind(c => c.Visible, messageLabel, Binding.Property((Label m) => m.Text).Convert(r => !string.IsNullOrEmpty(r)));

			this.DefaultButton = new Button { Text = HostUtils.RunningOnWindows ? Localization.LocalizeString("OK", 36) : Localization.LocalizeString("Apply", 37) };
			this.DefaultButton.Click += (sender, e) =>
			{
				this.Close(true);
			};

			this.AbortButton = new Button { Text = Localization.LocalizeString("C&ancel", 38) };
			this.AbortButton.Click += (sender, e) =>
			{
				this.Close(false);
			};

			var buttons = new TableLayout
			{
				Spacing = new Size(5, 5),
			};

			// Both rows start with an empty cell; only the order of the two buttons depends on the
			// platform.
			if (HostUtils.RunningOnWindows)
				buttons.Rows.Add(new TableRow(null, this.DefaultButton, this.AbortButton));
			else
				buttons.Rows.Add(new TableRow(null, this.AbortButton, this.DefaultButton));

			contentHolder = new TableCell();

			var table = new Panel
			{
				Content = new TableLayout
				{
					Spacing = new Size(5, 5),
					Rows =
						{
							messageLabel,
							new TableRow{ ScaleHeight = true, Cells = { contentHolder } },
							buttons
						}
				}
			};

			this.UseRhinoStyle();
			// base is required here because this class's own Content property writes into
			// contentHolder, not the window.
			base.Content = table;
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);

			if (this.Screen != null)
			{
				// Limits the size to 80% of the display, e.g. 1920x1080 gives 1536x864, so a
				// 2000x700 dialog becomes 1536x700.
				Size = Size.Min(Size, Size.Round(Screen.DisplayBounds.Size * 0.8f));
			}

			var minSize = MinimumSize;

			// A zero minimum dimension is replaced by the current size, so the user can't shrink
			// the dialog below the size it first showed at.
			if (minSize.Height == 0)
				minSize.Height = Size.Height;

			if (minSize.Width == 0)
				minSize.Width = Size.Width;

			MinimumSize = Size.Max(Size.Empty, minSize);

			var screen = Screen ?? Screen.PrimaryScreen;
			if (screen != null)
			{
				var bounds = screen.Bounds;

				// Example: bounds from 0 to 1920, Width 500, x 1600; 1600+500 exceeds 1920, so x
				// becomes 1920-500-10 = 1410.
				float x = Location.X;
				if (x < bounds.X)
					x = bounds.X + 10;
				if (x + Width > bounds.Right)
					x = bounds.Right - Width - 10;

				float y = Location.Y;
				if (y < bounds.Top)
					y = bounds.Top + 10;
				if (y + Height > bounds.Bottom)
					y = Math.Max(bounds.Top, bounds.Bottom - Height - 10);

				if ((int)x != Location.X || (int)y != Location.Y)
					Location = new Point((int)x, (int)y);
			}
		}
	}
}

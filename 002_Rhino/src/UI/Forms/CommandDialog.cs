/*
 * A dialog that returns a command Result shows a content row above a row of buttons. Which buttons
 * appear is held as flag bits, OK 1, Cancel 2 and Help 4, and the public ShowButtons values are
 * combinations of these bits. The default button can refresh bindings and asks an optional
 * ViewModel before closing with Success; Cancel closes with Cancel, which is also the starting
 * Result. Help goes to a subscribed handler, or to RhinoHelp with HelpURL. After loading, the
 * saved position is restored when SavePosition is set.
 */
using Eto.Drawing;
using Eto.Forms;
using System;
using System.Linq;

#pragma warning disable 1591 // disable warning about no xml comments

namespace Rhino.UI.Forms
{
	/// <summary>
	/// Dialog for commands with OK, Cancel and Help buttons.
	/// </summary>
	public class CommandDialog : Dialog<Rhino.Commands.Result>
	{
		#region Flags
		[Flags]
		private enum ButtonFlag : int
		{
			OK = 1,
			Cancel = 2,
			Help = 4
		}

		#endregion

		#region Controls
		readonly Button m_help_button;
		readonly Button m_cancel_button;

		readonly TableRow m_content_row;

		readonly TableCell m_button_options;
		#endregion

		#region Implementation
		
		/// <summary>
		/// Starts at 7, OK plus Cancel plus Help.
		/// </summary>
		ButtonFlag m_buttons = (ButtonFlag)DefaultShowButtons;

		public Control Content
		{
			// Returns the control of the first cell, or null when the row has no cells.
			get { return m_content_row?.Cells.Select(r => r.Control).FirstOrDefault(); }
			set
			{
				m_content_row.Cells.Clear();
				m_content_row.Cells.Add(value);
			}
		}

		public Control ButtonOptions
		{
			get { return m_button_options.Control; }
			set { m_button_options.Control = value; }
		}

		public bool ShowHelpButton
		{
			get { return m_help_button.Visible; }
			set
			{
				// Returns early when the Help bit already matches, so the display is not updated
				// needlessly.
				if ((((m_buttons & ButtonFlag.Help) != 0) == value))
				{
					return;
				}
				if (value)
				{
					m_buttons |= ButtonFlag.Help;
				}
				else
				{
					m_buttons &= ~ButtonFlag.Help;
				}
				UpdateButtonDisplay();
			}
		}

		public event EventHandler<EventArgs> HelpButtonClick;

		protected void RaiseHelpEvent()
		{
			// A subscribed handler replaces the built-in help entirely.
			if (HelpButtonClick == null)
				RhinoHelp.Show(HelpURL ?? string.Empty);
			else
				HelpButtonClick(m_help_button, EventArgs.Empty);
		}

		internal string HelpURL { get; set; }

		public bool SavePosition { get; set; }

		public bool UpdateSourceOnApply { get; set; }

		void LocalizeAndRestore()
		{
			if (this.Content is not null && SavePosition)
				this.LocalizeAndRestore(this.Content.GetType());
		}

		protected override void OnLoadComplete(EventArgs e)
		{
			base.OnLoadComplete(e);

			LocalizeAndRestore();
		}

		/// <summary>
		/// Each value equals a ButtonFlag combination, so the two enums are cast into each other
		/// directly, e.g. CloseHelp 5 is OK|Help.
		/// </summary>
		public enum ShowButtons
		{
			Close = 1,
			OKCancel = 3,
			OKCancelHelp = 7,
			CloseHelp = 5
		}


		public ShowButtons Buttons
		{
			get { return (ShowButtons)m_buttons; }
			set
			{
				var new_btns = (ButtonFlag)value;
				if (new_btns == m_buttons)
					return;
				m_buttons = new_btns;
				UpdateButtonDisplay();
			}
		}

		private void UpdateButtonDisplay()
		{
			m_help_button.Visible = (m_buttons & ButtonFlag.Help) != 0;
			var show_ok = (m_buttons & ButtonFlag.OK) != 0;
			var show_cancel = (m_buttons & ButtonFlag.Cancel) != 0;
			// OK without Cancel means a single Close button: with Close (1), the default button is
			// relabelled and also becomes the abort button, while the cancel button is hidden.
			var close_button = show_ok && !show_cancel;

			m_cancel_button.Visible = show_cancel;
			DefaultButton.Text = close_button
								 ? Localization.LocalizeString("&Close", this, 6)
								 : OKButtonText;
			AbortButton = close_button ? DefaultButton : m_cancel_button;
	}

		public static ShowButtons DefaultShowButtons
		{
			get { return ShowButtons.OKCancelHelp; }
		}

		string OKButtonText
		{
			get
			{
				return Platform.IsMac ? Localization.LocalizeString("Apply", 178) : Localization.LocalizeString("O&K", 179);
			}
		}

		public CommandDialog()
		{
			Resizable = false;
			SavePosition = true;
			Result = Rhino.Commands.Result.Cancel;
			Padding = new Padding(10);

			// The default and cancel buttons must exist before UpdateButtonDisplay runs further
			// down, since it sets their text and visibility.
			DefaultButton = new Button { Text = OKButtonText };
			DefaultButton.Click += (sender, e) =>
			{
				if (UpdateSourceOnApply)
					this.UpdateBindings();
				var viewmodel = DataContext as ViewModel;
				// A ViewModel can keep the dialog open by returning false; without one, the dialog
				// always closes.
				if (viewmodel == null || viewmodel.OkToClose(this))
				{
					Close(Rhino.Commands.Result.Success);
				}
			};

			m_cancel_button = new Button { Text = Localization.LocalizeString("C&ancel", 180) };
			m_cancel_button.Click += (sender, e) => Close(Rhino.Commands.Result.Cancel);

			if (Rhino.Runtime.HostUtils.RunningOnWindows)
			{
			// The F1 key opens help only on Windows.
			KeyDown += (sender, e) =>
			{
					if (e.KeyData == Keys.F1)
						RaiseHelpEvent();
				};
			}

			m_help_button = new Button { Text = Localization.LocalizeString("Help", 181) };
			if (Rhino.Runtime.HostUtils.RunningOnOSX)
				m_help_button.Style = "mac-help";
			m_help_button.Click += (sender, args) => RaiseHelpEvent();

			UpdateButtonDisplay();

			m_button_options = new TableCell { ScaleWidth = false };

			// The row takes whatever AbortButton is at this point; with the starting flags that is
			// the cancel button.
			var button_layout = new TableLayout
			{
				Spacing = new Size(5, 5),
				Rows =
				{
					Platform.IsMac
					? new TableRow(m_help_button, m_button_options, null, AbortButton, DefaultButton)
					: new TableRow(null, m_button_options, DefaultButton, AbortButton, m_help_button)
				}
			};

			m_content_row = new TableRow { ScaleHeight = true };

			var layout = new Panel
			{
				Padding = 0,
				Content = new TableLayout
				{
					Spacing = new Size(10, 10),
					Rows =
					{
						m_content_row,
						button_layout
					}
				}
			};

			this.UseRhinoStyle();
			base.Content = layout;
		}

		public bool FocusDefaultButtonOnLoad { get; set; } = true;

		protected override void OnLoad(EventArgs e)
		{
			// Focus is requested before the base load logic runs.
			if (FocusDefaultButtonOnLoad)
				DefaultButton?.Focus();
			base.OnLoad(e);
		}
		#endregion
	}
}

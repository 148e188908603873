/*
 * Paints a small lock toggle: a 12×12 closed or open lock icon, picked by IsLocked and the
 * dark-mode flag, centred in a transparent 24×16 surface. It repaints only when IsLocked actually
 * changes. A primary press raises Click but never flips IsLocked, so the subscriber must set the
 * new state.
 */
using Rhino.Resources;
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;

namespace Rhino.UI.Controls;

class DisplayAndPrintColorLockButton : Drawable
{
	bool m_is_locked;

	public DisplayAndPrintColorLockButton()
	{
		Size = new Size(24, 16);
		BackgroundColor = Colors.Transparent;
	}

	public bool IsLocked
	{
		get => m_is_locked;
		set
		{
			if (m_is_locked == value)
				return;

			m_is_locked = value;
			Invalidate();
		}
	}

	public event EventHandler Click;

	protected override void OnPaint(PaintEventArgs e)
	{
		base.OnPaint(e);

		var resource_id = m_is_locked
			? ResourceIds.Svg_LockSmallClosedSvg
			: ResourceIds.Svg_LockSmallOpenSvg;
		var icon = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(
			resource_id,
			new Size(12, 12),
			HostUtils.RunningInDarkMode);
		if (icon == null)
			return;

		// Flooring keeps the icon on whole pixels; with the default 24×16 size this gives x = 6
		// and y = 2.
		float x = (float)Math.Floor((Width - 12) * 0.5);
		float y = (float)Math.Floor((Height - 12) * 0.5);
		e.Graphics.DrawImage(icon, new RectangleF(x, y, 12, 12));
	}

	protected override void OnMouseDown(MouseEventArgs e)
	{
		base.OnMouseDown(e);

		if (e.Buttons != MouseButtons.Primary)
			return;

		Click?.Invoke(this, EventArgs.Empty);
	}
}

/*
 * Backs Eto's ColorDialog with Rhino's own color dialog. ShowDialog remembers the current color,
 * runs the modal dialog and restores the old color on cancel. The dialog's live callback writes
 * each intermediate color through the Color setter, which raises the color-changed callback only
 * when the value differs.
 */
using System;
using Eto;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Display;
using Rhino.Runtime;
using Rhino.UI.Forms;

namespace Rhino.UI.Controls
{
  class RhinoColorDialogHandler : WidgetHandler<object, ColorDialog, ColorDialog.ICallback>, ColorDialog.IHandler, ColorListDialog.IHandler
  {
    Color _color;
    /// <inherit />
    public Color Color
    {
      get => _color;
      set
      {
        // Assigning an equal color does nothing, so restoring an unchanged color on cancel raises
        // no event.
        if (_color == value)
          return;
        _color = value;
        Callback.OnColorChanged(Widget, EventArgs.Empty);
      }
    }

    /// <inherit />
    public bool AllowAlpha { get; set; }

    /// <inherit />
    public bool SupportsAllowAlpha => true;

    /// <inherit />
    public ColorList ColorList { get; set; }

    /// <inherit />
    public bool UseDefaultColorList { get; set; } = true;

    public bool AutoDetatch { get; set; }

    public bool IsActive { get; set; }

    public void Deactivate() { }

    public DialogResult ShowDialog(Window parent)
    {
      return ShowDialog((Control)parent);
    }

    public DialogResult ShowDialog(Control parent)
    {
      // IsActive is reset in finally, so it returns to false even if the dialog throws.
      IsActive = true;
      try
      {
        var oldColor = Color;
        var selected = ShowCoreModalDialog(parent);

        if (selected)
          return DialogResult.Ok;
        Color = oldColor;
        return DialogResult.Cancel;
      }
      finally { IsActive = false; }
    }

    public bool ShowCoreModalDialog(Control parent)
    {
      // Color4f is much more precise than Eto.Drawing.Color, so convert to
      // and from it.
      var color = Color4f.FromArgb(Color.A, Color.R, Color.G, Color.B);

      NamedColorList rColorList = null;
      // A null or empty ColorList passes null as the list.
      if (ColorList?.Count > 0)
      {
        rColorList = new NamedColorList(ColorList.Name);
        foreach (var color_entry in ColorList)
        {
          rColorList.Add(new NamedColor(color_entry.Name, color_entry.Color.ToSystemDrawing()));
        }
      }

      if (!Dialogs.ShowColorDialog(
        // Pass the window in case we need to make the dialog appear above it
        parent,
        ref color,
        AllowAlpha,
        rColorList,
        c =>
      {
        Color = new Color(c.R, c.G, c.B, c.A);
      }
      ))
      {
        return false;
      }

      // After OK, the dialog's final color is written back, which raises the change callback if it
      // differs from the last live update.
      Color = new Color(color.R, color.G, color.B, color.A);
      return true;
    }
  }
}

using System;
using Eto.Forms;
using Rhino.Commands;
using Rhino.UI.Forms;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// Implements a Rhino-specific color dialog.
  /// </summary>
  class RhinoColorDialog : CommandDialog
  {
    /// <summary>
    /// Gets the <see cref="RhinoColorPanel"/> shown in the dialog.
    /// </summary>
    public RhinoColorPanel Panel { get; } = new RhinoColorPanel();

    /// <summary>
    /// Gets or sets the color currently shown in the dialog.
    /// </summary>
    public Eto.Drawing.Color Color
    {
      get => Panel.Color;
      set => Panel.Color = value;
    }

    /// <summary>
    /// Gets or sets a value indicating whether the dialog allows selection of alpha values for colors.
    /// </summary>
    public bool AllowAlpha
    {
      get => Panel.AllowAlpha;
      set => Panel.AllowAlpha = value;
    }

    public ColorList ColorList
    {
      get => Panel.ColorList;
      set => Panel.ColorList = value;
    }

    /// <summary>
    /// Event raised when the color changes in the control.
    /// </summary>
    public event EventHandler<EventArgs> ColorChanged
    {
      add { Panel.ColorChanged += value; }
      remove { Panel.ColorChanged -= value; }
    }

    public RhinoColorDialog()
    {
#pragma warning disable RH2002 // Type or member is obsolete
      Content = Panel;
#pragma warning restore RH2002 // Type or member is obsolete
      Resizable = true;
      // 130 is the localization string id paired with the English text.
      Title = Localization.LocalizeString("Select Color", 130);

      var size = new Eto.Drawing.Size(
        width: 230,
        height: 330
      );
      this.SetPositionType(GetType());
      // Applied to the minimum size, so WPF windows get 238x346 instead of 230x330.
      if (Platform.IsWpf)
      {
        // WPF doesn't calculate the size correctly, so we need to add some space
        // for the extra padding and caption bar that isn't factored in.
        // This is probably a smell for other platforms, but we don't set size
        // on them so it doesn't matter.
        size += new Eto.Drawing.Size(8, 16);
      }
#pragma warning disable RH2002 // Type or member is obsolete
      MinimumSize = size;
#pragma warning restore RH2002 // Type or member is obsolete
      Panel.Selected += Panel_Selected;
#pragma warning disable RH2002 // Type or member is obsolete
      ShowHelpButton = false;
#pragma warning restore RH2002 // Type or member is obsolete
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      // Add padding (usually around 8x16) to the panel to get our minimum size including padding
      var paddedSize = Panel.Size + Padding.Size;
      // Turn off padding for small dialogs. This allows the sliders and 2d style to be completely filled.
      Padding = paddedSize.Width >= 300 && paddedSize.Height >= 300
        ? 10
        : 4;
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      // The panel sees keys first; the dialog only handles keys the panel left unhandled.
      Panel.HandleKeyPress(e);
      if (!e.Handled)
        base.OnKeyDown(e);
    }

    void Panel_Selected(object sender, EventArgs e)
    {
      Close(Result.Success);
    }

    protected override void OnClosed(EventArgs e)
    {
      base.OnClosed(e);
      if (Result == Result.Success)
      {
        // Only a confirmed pick is added to the panel's colour list; cancelled dialogs add
        // nothing.
        Panel.AddColor(Panel.Color);
      }
    }
  }
}

using System;
using Eto.Drawing;
using Eto.Forms;
using static Rhino.UI.Controls.RhinoLayout;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// A special-purpose <see cref="StackLayout"/> used at the bottom of a dialog to hold one or
  /// more buttons.  This class tries to choose and enforce appropriate spacing and padding
  /// based on <see cref="SpacingType"/> and button platform (OS X vs.  everything else).
  /// </summary>
  /// <remarks>
  /// The button row is always horizontal.
  /// </remarks>
  public class RhinoButtonRow : StackLayout
  {
    static Rhino.Resources.ResourceCache<Eto.Drawing.Icon, Eto.Drawing.Size> Icons => Rhino.Resources.Assets.Rhino.Eto.Icons;
    /// <summary>
    /// Returns a new <see cref="RhinoButtonRow"/> with standard <see cref="PaddingType"/> and
    /// <see cref="SpacingType"/>.
    /// </summary>
    public RhinoButtonRow()
    {
      // ButtonRow padding and spacing are both zero, so buttons sit edge to edge unless they
      // provide their own margins.
      Padding = RhinoLayout.Padding(PaddingType.ButtonRow);
      Spacing = RhinoLayout.Spacing(SpacingType.ButtonRow).Width;
      Orientation = Orientation.Horizontal;
      // Right alignment packs buttons against the trailing edge of the row.
      HorizontalContentAlignment = HorizontalAlignment.Right;
    }

    /// <summary>
    /// Adds a <see cref="Eto.Forms.Button"/> to the current button row.
    /// </summary>
    public void AddButton(Eto.Forms.Button button)
    {
      Items.Add(button);
    }

    /// <summary>
    /// Adds an <see cref="ImageButton"/> to the current button row.
    /// </summary>
    public void AddButton (ImageButton imageButton)
    {
      Items.Add(imageButton);
    }

    /// <summary>
    /// Adds a new <see cref="ImageButton"/> to the current button row and returns it.
    /// </summary>
    public ImageButton AddButton()
    {
      ImageButton imageButton = new ImageButton();
      Items.Add(imageButton);
      return imageButton; 
    }

    /// <summary>
    /// Adds a new <see cref="ImageButton"/> to the current button row and returns it.
    /// </summary>
    public ImageButton AddButton(string tooltip)
    {
      ImageButton imageButton = new ImageButton { ToolTip = tooltip };
      Items.Add(imageButton);
      return imageButton;
    }

    /// <summary>
    /// Adds a new <see cref="ImageButton"/> to the current button row and returns it.
    /// </summary>
    public ImageButton AddButton(string imageResource, string tooltip)
    {
      // The image resource string is passed straight to ImageButton; the second constructor
      // argument is left null.
      ImageButton imageButton = new ImageButton(imageResource, null, tooltip);
      Items.Add(imageButton);
      return imageButton;
    }

    /// <summary>
    /// Adds a new <see cref="ImageButton"/> to the current button row and returns it.
    /// </summary>
    public ImageButton AddButton(Eto.Drawing.Image image, string tooltip)
    {
      ImageButton imageButton = new ImageButton { Image = image, ToolTip = tooltip};
      Items.Add(imageButton);
      return imageButton;
    }

    /// <summary>
    /// Adds a new <see cref="ImageButton"/> to the current button row and returns it.
    /// </summary>
    public ImageButton AddButton(Eto.Drawing.Image image, bool useOverlay, string tooltip)
    {
      ImageButton imageButton = new ImageButton { Image = image, UseOverlayIcon = useOverlay, ToolTip = tooltip };
      Items.Add(imageButton);
      return imageButton;
    }

    private static Eto.Drawing.Image ImageFromResourceAssets(string resource)
    {
      // SVG resources get an explicit 16 by 16 size since they have no intrinsic pixel size; other
      // images load at their own size. A null resource takes the non-SVG branch.
      return resource?.EndsWith("svg", StringComparison.OrdinalIgnoreCase) == true
        ? Icons.TryGet(resource, new Size(16, 16))
        : Icons.TryGet(resource);
    }
  }
}

using System.Diagnostics.CodeAnalysis;
using static Rhino.UI.Controls.RhinoLayout;
using Eto.Forms;
using Eto.Drawing;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// A replacement for <see cref="Eto.Forms.GroupBox"/> that can be themed as appropriate for
  /// its surrounding container (panel or dialog).
  /// </summary>
  public class RhinoGroupBox : Panel
  {
    protected Label TextLabel { get; }
    protected Panel ContentPanel { get; }

    /// <summary>
    /// Returns a new <see cref="RhinoGroupBox"/>.
    /// </summary>
    /// <param name="spacingType">
    /// The standard <see cref="RhinoLayout.SpacingType"/>.
    /// </param>
    public RhinoGroupBox(SpacingType spacingType)
    {
      // Starts with an empty title; Text sets it later through the same label.
      TextLabel = NewLabelSeparator(string.Empty);
      ContentPanel = new RhinoIndentedPanel();
      // The table has Eto's default padding, so the group box's own outer padding is not the value
      // exposed by the Padding property below.
      TableLayout newLayout = new TableLayout { Spacing = RhinoLayout.Spacing(spacingType) };
      newLayout.Rows.Add(TextLabel);
      // ScaleHeight lets the content row take all extra vertical space while the title row stays
      // at its natural height.
      newLayout.Rows.Add(new TableRow(ContentPanel) { ScaleHeight = true });
      base.Content = newLayout;
    }

    /// <summary>
    /// Returns or sets the text (absciss) of the group box.
    /// </summary>
    public string Text { get { return TextLabel.Text; } set { TextLabel.Text = value; } }

    /// <summary>
    /// Returns or sets the background <see cref="Color"/> of the group box.
    /// </summary>
    new public Color BackgroundColor { get { return ContentPanel.BackgroundColor; } set { ContentPanel.BackgroundColor = value; } }

    /// <summary>
    /// Hides Panel.Content so callers place their controls in the indented inner panel rather than
    /// replacing the title-and-content table.
    /// </summary>
    new public Control Content { get { return ContentPanel.Content; } set { ContentPanel.Content = value; } }

    /// <summary>
    /// Hides Panel.Padding; reads and writes go to the inner content panel, whose default is the
    /// indented left inset.
    /// </summary>
    new public Padding Padding { get { return ContentPanel.Padding; } set { ContentPanel.Padding = value; } }
  }
}

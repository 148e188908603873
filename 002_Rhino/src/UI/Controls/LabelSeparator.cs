using Eto.Drawing;
using Eto.Forms;
using Rhino.ApplicationSettings;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// Label and divider all-in-one class
  /// </summary>
  public class LabelSeparator : Panel
  {
    /// <summary>
    /// Gets or sets the displayed text, if applicable
    /// </summary>
    public string Text
    {
      get => m_label.Text;
      set => m_label.Text = value;
    }

    /// <summary>
    /// Gets or sets the color of the divider line.
    /// </summary>
    public Color Color
    {
      get => m_divider.Color;
      set => m_divider.Color = value;
    }

    /// <summary>
    /// Gets or sets a value indicating whether or not to use the original Rhino color schemes and theme selectors instead of the colors passed in
    /// </summary>
    public bool UseRhinoColorScheme { get; set; }

    readonly Label m_label;
    readonly Divider m_divider;
    public LabelSeparator()
    {
      m_label = new Label();
      m_divider = new Divider();
      // The label keeps its natural width and the divider takes the rest, stretched vertically to
      // sit level with the text.
      Content = new StackLayout()
      {
        Orientation = Orientation.Horizontal,
        VerticalContentAlignment = VerticalAlignment.Stretch,
        Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog).Width,
        Items =
        {
          m_label,
          new StackLayoutItem(m_divider, expand:true)
        }
      };
    }
  }
}

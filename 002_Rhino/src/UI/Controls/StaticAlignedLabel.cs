using Eto.Forms;
using Rhino.UI.Controls;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// A specialized <see cref="Label"/> with placement and alignment that are initialized to
  /// standard values and then not affected by changes to the parent
  /// <see cref="TableLayout"/>/<see cref="StackLayout"/>.
  /// </summary>
  public class StaticAlignedLabel : Label
  {
    /// <summary>
    /// Returns a <see cref="StaticAlignedLabel"/>.
    /// </summary>
    public StaticAlignedLabel()
    {
      // Fixed at construction so that later changes in the parent layout do not realign the label.
      VerticalAlignment = VerticalAlignment.Center;
      TextAlignment = TextAlignment.Left;
    }

    /// <summary>
    /// Returns a <see cref="StaticAlignedLabel"/>.
    /// </summary>
    public StaticAlignedLabel(TextAlignment align)
    {
      VerticalAlignment = VerticalAlignment.Center;
      TextAlignment = align;
    }
  }
}

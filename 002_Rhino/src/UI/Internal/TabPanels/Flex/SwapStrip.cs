/*
 * Horizontal strip that centres a Remove and an Add button, both disabled at first, between two
 * stretching spacers with a 20-wide gap. Button clicks are forwarded to DownClick and UpClick,
 * with the button as sender.
 */
using Eto.Forms;
using System;

namespace Rhino.UI.Internal.TabPanels.Flex
{
  internal class SwapStrip : StackLayout
  {
    public Button UpButton { get; }
    public Button DownButton { get; }

    public SwapStrip()
    {
      Orientation = Eto.Forms.Orientation.Horizontal;
      VerticalContentAlignment = VerticalAlignment.Center;
      DownButton = new Button {Text = Localization.LocalizeString("Remove Item", 4523), Enabled = false};
      UpButton = new Button {Text = Localization.LocalizeString("Add Item", 4524), Enabled = false};

      DownButton.Click += (s, e) => DownClick?.Invoke(s, e);
      UpButton.Click += (s, e) => UpClick?.Invoke(s, e);

      // Null stretch items on both ends push the buttons to the middle.
      Items.Add(new StackLayoutItem(null, true));
      Items.Add(new StackLayoutItem(DownButton, false));
      Items.Add(new StackLayoutItem(new Panel {Width = 20}, false));
      Items.Add(new StackLayoutItem(UpButton, false));
      Items.Add(new StackLayoutItem(null, true));
    }

    public event EventHandler<EventArgs> UpClick;
    public event EventHandler<EventArgs> DownClick;
  }
}

/*
 * A navigation button whose text, tooltip, image and size are set through methods; its selection
 * state is write-only.
 */
using Eto.Drawing;

namespace Rhino.UI.ObjectProperties;

interface INavigationButton
{
  NavigationButtonInstance Instance { get; }
  bool NavigationSelected { set; }
  void SetText(string text);
  void SetToolTip(string toolTipText);
  void SetImage(Image image);
  void SetSize(int width, int height);
}

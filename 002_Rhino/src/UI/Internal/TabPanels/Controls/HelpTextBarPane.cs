/*
 * Status bar pane for menu help text that is left-aligned, never toggles, and stretches to fill
 * whatever space is left.
 */
namespace Rhino.UI.Internal.TabPanels.Controls
{
  class HelpTextBarPane : StatusBarPane
  {
    public HelpTextBarPane(StatusBar statusBar) : base(statusBar, "menu help text", FitAvailableSpace)
    {
      IsToggleButton = false;
      TextAlignment = Eto.Forms.TextAlignment.Left;
    }
  }
}

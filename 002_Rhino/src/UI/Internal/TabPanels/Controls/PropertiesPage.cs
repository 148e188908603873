/*
 * The wizard's last page, which hosts a ToolBarPropertiesPanel over the shared dialog view model
 * for the tab image, side-bar container and button style. When first shown, it seeds the preview
 * from the first chosen macro that has a bitmap. It reports no next page, so the wizard can finish
 * here.
 */
using System;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal class PropertiesPage : NewToolbarWizardPage
  {
    internal PropertiesPage(NewWizardPage previous, ToolBarFileController file) : base(previous,file)
    {
      Title = Localization.LocalizeString("Toolbar tab properties", this, 2585);
      Description = Localization.LocalizeString("Specify tab image, associated side-bar container and button display style.", this, 2586);

      var content = new TableLayout();
      content.Padding = Padding.Empty;
      content.Spacing = Size.Empty;
      content.Rows.Add(new TableRow(new TableCell(PropertiesPanel = new ToolBarPropertiesPanel(file), true)) { ScaleHeight = true });
      Content = content;
      // Name editing is turned off because the name was set on the first page.
      PropertiesPanel.ViewModel.EnableToolBarName = false;

    }

    protected override void OnDataContextChanged(EventArgs e)
    {
      base.OnDataContextChanged(e);
      PropertiesPanel.DataContext = DataContext;
    }

    private ToolBarPropertiesPanel PropertiesPanel { get; }

    internal override void OnShowPage(WizardDialog wizardDialog, bool shown)
    {
      // The panel is synced to the wizard's DataContext each time the page is shown or hidden, in
      // case it was not inherited.
      if(!ReferenceEquals(PropertiesPanel.DataContext, wizardDialog.DataContext))
      {
        PropertiesPanel.DataContext = wizardDialog.DataContext;
      }
      if(!shown) return;
      if(ViewModel?.FileController is null) return;
      // The preview source is seeded only once. Later visits keep whatever is already set,
      // including a user's change.
      if(ViewModel?.PreviewSourceMacro is not null) return;

      // The first macro with a non-empty BitmapId becomes the preview source. Its settings are
      // copied into the view model and the preview is refreshed; if no macro has a bitmap, nothing
      // changes.
      var foundTool = ViewModel.Macros.FirstOrDefault(m => !m.BitmapId.IsEmpty());
      if(foundTool is not null)
      {

        ViewModel.PreviewSourceMacro = foundTool;
        ViewModel.CopyFrom(foundTool);
        ViewModel.UpdatePreviewBindings();

      }
    }
    internal override NewWizardPage? GetNextPage()
    {
      return null;
    }

    internal override bool HasNextPage()
    {
      return false;
    }
  }
}

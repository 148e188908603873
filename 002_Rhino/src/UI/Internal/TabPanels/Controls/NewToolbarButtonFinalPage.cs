/*
 * Last page of the new-button wizard, where the user sets the button's display style and can link
 * a toolbar for it to fly out. The constructor stacks an appearance section and a linked-toolbar
 * section. Both sections take ViewModel.ItemViewModel as their data context. Link actions open
 * ToolBarBrowser and store the chosen toolbar on the item view model, and the unlink action clears
 * it. The page reports no next page, so the wizard ends here.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Resources;
using Rhino.UI.Controls;
using Rhino.UI.Internal.RuiIo;
using System;
using System.Linq;
using static Rhino.UI.Controls.RhinoLayout;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal class NewToolbarButtonFinalPage : NewToolbarButtonBaseWizardPage
  {
    internal NewToolbarButtonFinalPage(NewWizardPage previousPage, NewToolbarButtonViewModel viewModel) : base(false, previousPage, viewModel)
    {
      Title = Localization.LocalizeString("Button Properties", this);
      Description = Localization.LocalizeString("Specify button display style and optionally link the button to a toolbar to fly out.", this);


      var appearanceControl = CreateAppearanceControls();
      // The appearance bindings are typed to ToolBarItemViewModel, so they need the item view
      // model as their context rather than the wizard view model.
      appearanceControl.DataContext = ViewModel.ItemViewModel;

      var content = new WizardPageContentTableLayout();
      content.Rows.Add(appearanceControl);

      content.Rows.Add(new TableRow(new TableCell(new LabelSeparator
      {
        Text = Localization.LocalizeString("Linked toolbar", this)
      }, true)));

      content.Rows.Add(CreateLinkedControls());

      //Insert a blank row to make the scollable panel fill, this is necessary to have the panel scroll and the content
      //align correctly at the top.
      content.Rows.Add(null);

      Content = content;
    }

    internal RhinoTableLayout CreateAppearanceControls()
    {
      var displayStyleRadioButtonList = new EnumRadioButtonList<ItemDisplayStyle>
      {
        Spacing = Spacing(SpacingType.Dialog),
        Orientation = Orientation.Vertical,
        GetText = v => { return ButtonEditor.ItemDisplayStyleLocalizedString(v); }
      };

      // Inserted at index 0 so that "inherit" is listed before the enum values. Its key,
      // DisplayStyleParentKey, is what the bound DisplayStyleKey carries when this choice is
      // selected.
      displayStyleRadioButtonList.Items.Insert(0, new ListItem
      {
        Text = Localization.LocalizeString("Inherit appearance from tab", this),
        Key = ToolBarItemViewModel.DisplayStyleParentKey
      });

      // Binds the selected radio key to DisplayStyleKey, so choosing an option writes its key,
      // either an enum value or the parent key, to the item view model.
      displayStyleRadioButtonList.SelectedKeyBinding.BindDataContext<ToolBarItemViewModel>(m => m.DisplayStyleKey);

      var appearanceContent = new RhinoTableLayout(PaddingType.None, SpacingType.Dialog)
      {
        Rows =
        {
          new TableLayout(new TableRow(displayStyleRadioButtonList, new TableCell(CreatePreviewControl(), true))) { Padding = 0, Spacing = Size.Empty },
          null
        }
      };

      // The right-hand side is built before the assignment, so the previous layout (the radio list
      // and preview) is nested in an indented panel below an "Appearance" separator.
      appearanceContent = new RhinoTableLayout(PaddingType.None, SpacingType.Dialog)
      {
        Rows =
        {
          new TableRow(new TableCell(new LabelSeparator { Text = Localization.LocalizeString("Appearance", this) }, true)),
          new RhinoIndentedPanel {
            Content = appearanceContent }
        }
      };

      return appearanceContent;
    }

    private TableLayout CreatePreviewControl()
    {

      var imageBinding = new ImageView
      {
        Size = TabPanelSettings.ToolBarImageDrawingSize
      };
      // The preview shows the item's PreviewImage, so it changes with the display-style choice
      // bound on the same item.
      imageBinding.BindDataContext(c => c.Image, (ToolBarItemViewModel m) => m.PreviewImage, DualBindingMode.TwoWay);

      // The null cell and the null row leave empty space around the bordered preview.
      return new TableLayout
      {
        Padding = 0,
        Size = Size.Empty,
        Rows =
        {
          new TableRow(
            null,
            //Border panel
            new Panel
            {
              Padding = 1,
              BackgroundColor = TabPanelColors.EdgeColor,
              Content = new BasePanel(false)
              {
                Padding = Drawing.ToolBarItemPadding,
                Content = imageBinding
              }
            }),
          null
        }
      };
    }

    private WizardPageContentNestedTableLayout CreateLinkedControls()
    {
      //Link/unlink ImageButtons
      var linkImageButton = TabPanelControls.CreateImageButton(
        ResourceIds.LinkSvg,
        Localization.LocalizeString("Select toolbar to link to", this),
        LinkClicked
      );

      var unlinkImageButton = TabPanelControls.CreateImageButton(
        ResourceIds.UnlinkSvg,
        Localization.LocalizeString("Remove toolbar link from button", this),
       (s, e) => ViewModel.ItemViewModel.LinkedToolBar = null
      );
      // The unlink button is enabled only while the item reports FloatToTopEnabled.
      unlinkImageButton.BindDataContext(c => c.Enabled, (ToolBarItemViewModel m) => m.FloatToTopEnabled, DualBindingMode.TwoWay);

      //Hlinks
      var linkHyper = TabPanelControls.CreateHyperlink("", LinkClicked);
      // The hyperlink shows the linked toolbar's text, and clicking it opens the same browser as
      // the link button.
      linkHyper.BindDataContext(c => c.Text, (ToolBarItemViewModel m) => m.LinkedToolBarText, DualBindingMode.TwoWay);

      var linkedToolbarContent = new WizardPageContentNestedTableLayout();
      linkedToolbarContent.DataContext = ViewModel.ItemViewModel;
      linkedToolbarContent.Rows.Add(new TableRow(unlinkImageButton, linkImageButton, new TableCell(linkHyper, true)));

      return linkedToolbarContent;
    }


    private void LinkClicked(object sender, EventArgs e)
    {
      //Retrieve the current linked toolbar
      var toolbar = ViewModel.ItemViewModel.LinkedToolBar;
      // Passes the current file and toolbar ids so the browser can start at the existing link.
      // Guid.Empty is passed for both when no toolbar is linked.
      var result = ToolBarBrowser.Show(this, toolbar?.FileId ?? Guid.Empty, toolbar?.Id ?? Guid.Empty, out var newToolBar);
      // Only a successful browse replaces the link. Cancelling or failing keeps the existing link.
      if (result == Rhino.Commands.Result.Success)
      {
        ViewModel.ItemViewModel.LinkedToolBar = newToolBar;
      }
    }

    /// <summary>
    /// Returning null here, together with HasNextPage being false, makes this the wizard's final
    /// page.
    /// </summary>
    internal override NewWizardPage GetNextPage()
    {
      return null;
    }

    internal override bool HasNextPage()
    {
      return false;
    }
  }
}

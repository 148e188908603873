/*
 * A drop-down whose list and selection are bound to the style names and parent style of the
 * annotation view model. On mouse down it shows a context menu instead of its own list, with one
 * item per style name other than the "varies" placeholder. Picking a different style makes it the
 * parent style. When overrides exist, the current style instead gets a submenu to remove the
 * overrides and, if allowed, to update the style to match or save a new style.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Resources;
using Rhino.UI.ViewModels;
using Rhino.UI.Forms;

namespace Rhino.UI.Controls
{
  class AnnotationPanelStylesDropDown : DropDown
  {
    public AnnotationPanelStylesDropDown()
    {
      this.BindDataContext<IEnumerable<object>>(nameof(DataStore), nameof(AnnotationViewModel.AnnotationStyleNames));

      this.BindDataContext<object>(nameof(SelectedValue), nameof(AnnotationViewModel.ParentDimensionStyleName));
    }
    protected override void OnMouseDown(MouseEventArgs e)
    {
      // Marking the event handled stops the normal drop list from opening, so only the context
      // menu appears.
      e.Handled = true;
      var items = MakeMenu();
      // MakeMenu returns null when the data context is not an AnnotationViewModel, and then no
      // menu is shown.
      if (items != null)
      {
        var menu = new ContextMenu(items);
        menu.Show(this);
      }
    }

    /// <summary>
    /// The dialog is prefilled with an unused name derived from n. The style is created only if the
    /// dialog is accepted and model is not null.
    /// </summary>
    public static void NewStyle(string n, AnnotationViewModel model)
    {
      var dlg = new StringBoxDialog(Localization.LocalizeString("New Style Name", 115), n, false)
      {
        Value = model?.UnusedStyleName(n)
      };

      if (dlg.ShowModal())
      {
        model?.CreateNewStyleFromAnnotationDimensionStyle(dlg.Value);
      }
    }

    private Icon CurrentStyleCheckIcon =>
      Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_checkmarkNoShadowSvg, new Size(16, 16));

    MenuItem MakeMenuItem(string text, AnnotationViewModel vm)
    {
      var button = new ButtonMenuItem()
      {
        Text = text,
        Image = (text.Equals(vm.ParentDimensionStyleName, StringComparison.Ordinal)) ? CurrentStyleCheckIcon : null
      };

      // Add commands to the currently selected style name if styling is overridden
      if (text.Equals(vm.ParentDimensionStyleName, StringComparison.Ordinal) && vm.IsStyleOverride)
      {
        // Each command is inserted at index 0, so the final order is reversed: "Save as new
        // style", then "Update ... to match", then "Remove Overrides".
        button.Items.Add(new Command((s, e) => { vm.DiscardOverrides(); }) { MenuText = Localization.LocalizeString("Remove Overrides", 240) }, 0);
        if (vm.AnnotationStyleCanBeSavedAsNewOrUpdatedToMatch)
        {
          string updateStyleString = string.Format(Localization.LocalizeString("Update '{0}' to match", 241), text);
          button.Items.Add(new Command((s, e) => { vm.UpdateStyleToMatch(text); }) { MenuText = updateStyleString }, 0);
          button.Items.Add(new Command((s, e) => { NewStyle(text, vm); }) { MenuText = Localization.LocalizeString("Save as new style", 242) }, 0);
        }
      }
      else
      {
        // This plain selection command is given only to items that do not carry the override
        // submenu.
        button.Command = new Command((s, e) => { vm.ParentDimensionStyleName = text; });
      }
      return button;
    }

    IEnumerable<MenuItem> MakeMenu()
    {
      if (DataContext is not AnnotationViewModel model)
        return null;

      // The query is lazy, so MakeMenuItem runs when the ContextMenu enumerates the items.
      return from n in model.AnnotationStyleNames where !n.Equals(AnnotationViewModel.VariesString, StringComparison.Ordinal)
             select MakeMenuItem(n, model);
    }
  }
}

/*
 * Modal dialog for the plug-in properties of one menu item: its type (normal, check, radio),
 * initial enabled and checked states, the demand-load flag, and buttons that open generated update
 * code in C++ or C#. Show rejects null, non-edit-file, submenu and separator items with Failure;
 * otherwise it builds the panel around a fresh ItemProperties, shows it modally, and copies the
 * four values back to the EditMenuItem only on Success. Every control binds to that ItemProperties
 * through the inherited DataContext, so edits stay there until then.
 */
using System.Linq.Expressions;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Resources;
using Rhino.UI.Controls;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Internal.TabPanels.Controls;

namespace Rhino.UI.Internal.TabPanels.MenuEditor
{
  class MenuItemPlugInProperties : TabPanelModalDialogPanel
  {
    public static Result Show(Eto.Forms.Control owner, ref EditMenuItem editMenuItem)
    {
      if (editMenuItem == null ||
        !editMenuItem.IsFromEditRuiFile ||
        editMenuItem.SubMenu != null ||
        editMenuItem.IsSeparator)
      {
        return Result.Failure;
      }

      var panel = new MenuItemPlugInProperties(editMenuItem);
      var dlg = new TabPanelModalDialog(Localization.LocalizeString("Menu Item Plug-in Properties", panel), false, Eto.Drawing.Size.Empty, panel);
      dlg.Buttons = Forms.CommandDialog.ShowButtons.CloseHelp;
      dlg.HelpURL = "ToolbarsAndMenus/Workspace_Editor.htm";
      // The owner is resolved from the passed control before showing; the panel and its ViewModel
      // stay readable after the dialog is disposed.
      var result = dlg.ShowModal(TabPanelModalDialog.CalculateOwner(owner));
      dlg.Dispose();

      // Any result other than Success leaves the item unchanged.
      if (result == Result.Success)
      {
        editMenuItem.ItemTypeIndex = panel.ViewModel.TypeIndex;
        editMenuItem.Enabled = panel.ViewModel.Enabled;
        editMenuItem.Checked = panel.ViewModel.Checked;
        editMenuItem.DemandLoadUpdatePlugIn = panel.ViewModel.DemandLoadUpdatePlugIn;
      }

      return result;
    }

    protected MenuItemPlugInProperties(EditMenuItem editMenuItem)
    {
      ViewModel = new ItemProperties(editMenuItem);

      Content = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog)
      {
        Rows = { CreateTypeControls(), CreateStateControls(), CreateDemandLoadControl(), CreateCodeControls() }
      };

      // Assigned after the rows exist; their bindings resolve against this inherited context.
      DataContext = ViewModel;
    }

    public ItemProperties ViewModel { get; }

    RhinoTableLayout CreateTypeControls()
    {
      var typeList = new Eto.Forms.RadioButtonList
      {
        Orientation = Eto.Forms.Orientation.Vertical,
        Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog),
        Items = { Localization.LocalizeString("Normal item", this), Localization.LocalizeString("Check item", this), Localization.LocalizeString("Radio item", this) }
      };
      // The list order matches ItemProperties' mapping: index 0 normal, 1 check, 2 radio.
      typeList.BindDataContext(v => v.SelectedIndex, (ItemProperties m) => m.TypeIndex);

      var panel = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog);
      // The null cell takes the spare width so the list keeps its natural size; the other rows use
      // the same pattern.
      panel.Rows.Add(new Eto.Forms.TableRow(typeList, null));

      return panel;
    }

    IndentedPanel CreateStateControls()
    {
      var enabledCheckBox = new Eto.Forms.CheckBox
      {
        Text = Localization.LocalizeString("Enabled", this),
        ToolTip = Localization.LocalizeString("Initial menu item enabled state", this)
      };

      enabledCheckBox.BindDataContext(c => c.Checked, (ItemProperties m) => m.Enabled);

      var checkedCheckBox = new Eto.Forms.CheckBox
      {
        Text = Localization.LocalizeString("Checked", this),
        ToolTip = Localization.LocalizeString("Initial menu item checked state", this)
      };
      checkedCheckBox.BindDataContext(c => c.Checked, (ItemProperties m) => m.Checked);


      var panel = new IndentedPanel();
      panel.Rows.Add(new Eto.Forms.TableRow(enabledCheckBox, null));
      panel.Rows.Add(new Eto.Forms.TableRow(checkedCheckBox, null));
      return panel;
    }

    IndentedPanel CreateDemandLoadControl()
    {
      var demandLoadCheckBox = new Eto.Forms.CheckBox
      {
        Text = Localization.LocalizeString("Demand load plug-in to handle menu update", this),
        ToolTip = Localization.LocalizeString("Load plug-in so that it can modify menu item states when the menu is displayed", this)
      };

      demandLoadCheckBox.BindDataContext(c => c.Checked, (ItemProperties m) => m.DemandLoadUpdatePlugIn);
      var panel = new IndentedPanel();
      panel.Rows.Add(new Eto.Forms.TableRow(demandLoadCheckBox, null));
      return panel;
    }

    Eto.Forms.TableLayout CreateCodeControls()
    {
      var codePanel = new IndentedPanel();
      codePanel.Rows.Add(new Eto.Forms.TableRow(
        new CodeButton(Localization.LocalizeString("Generate C++ Code", this), Localization.LocalizeString("Generate C++ Plug-in code for updating menu items", this), Rhino.Resources.ResourceIds.CPlusPlusPng) { Command = CreateCodeCommand(true) },
        new CodeButton(Localization.LocalizeString("Generate C# Code", this), Localization.LocalizeString("Generate C# Plug-in code for updating menu items", this), Rhino.Resources.ResourceIds.CSharpPng) { Command = CreateCodeCommand(false) },
        null
      ));

      return codePanel;
    }

    Eto.Forms.Command CreateCodeCommand(bool isCpp)
    {
      // ParentWindow is read when the button is clicked, and the generated code is for the
      // EditMenuItem being edited.
      return new Eto.Forms.Command((s, e) => MenuItemUpdateCodeForm.Show(ParentWindow, ViewModel.MenuItem, isCpp));
    }

    class CodeButton : Eto.Forms.Button
    {
      public CodeButton(string text, string toolTip, string resourceId)
      {
        Text = text;
        ToolTip = toolTip;
        // Fixed 200x40 button with a 40x40 icon left of the text.
        Size = new Eto.Drawing.Size(200, 40);
        ImagePosition = Eto.Forms.ButtonImagePosition.Left;

        Image = Assets.Rhino.Eto.Icons.TryGet(resourceId, new Eto.Drawing.Size(40, 40));
      }
    }

    class IndentedPanel : RhinoTableLayout
    {
      public IndentedPanel()
        : base(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog)
      {
        // Eto padding order is left, top, right, bottom, so this adds 20 above the group to
        // separate it from the row before.
        Padding = new Eto.Drawing.Padding(0, 20, 0, 0);
      }
    }


    public class ItemProperties : ViewModel
    {
      private int _typeIndex = 0;
      private bool _enabled = true;
      private bool _checked = false;
      private bool _demandLoadUpdatePlugIn = false;

      /// <summary>
      /// Starts from the stored menu item's Properties when they exist, otherwise from the
      /// EditMenuItem's own fields; Check maps to 1, Radio to 2 and any other type to 0.
      /// </summary>
      public ItemProperties(EditMenuItem editMenuItem)
      {
        MenuItem = editMenuItem;
        var menuItem = editMenuItem.GetMenuItem();

        if (menuItem?.Properties != null)
        {
          switch (menuItem.Properties.ItemType)
          {
            case MenuItemType.Check:
              _typeIndex = 1;
              break;
            case MenuItemType.Radio:
              _typeIndex = 2;
              break;
            default:
              _typeIndex = 0;
              break;
          }
          _enabled = menuItem.Properties.Enabled;
          _checked = menuItem.Properties.Checked;
          _demandLoadUpdatePlugIn = menuItem.Properties.DemandLoadUpdatePlugIn;
        }
        else
        {
          _typeIndex = editMenuItem.ItemTypeIndex;
          _enabled = editMenuItem.Enabled;
          _checked = editMenuItem.Checked;
          _demandLoadUpdatePlugIn = editMenuItem.DemandLoadUpdatePlugIn;
        }
      }

      public EditMenuItem MenuItem { get; }

      /// <summary>
      /// SetProperty notifies bound controls, so the radio list and check boxes stay in step with
      /// these values.
      /// </summary>
      public int TypeIndex
      {
        get => _typeIndex;
        set => SetProperty(value, ref _typeIndex);
      }

      public bool Enabled
      {
        get => _enabled;
        set => SetProperty(value, ref _enabled);
      }

      public bool Checked
      {
        get => _checked;
        set => SetProperty(value, ref _checked);
      }

      public bool DemandLoadUpdatePlugIn
      {
        get => _demandLoadUpdatePlugIn;
        set => SetProperty(value, ref _demandLoadUpdatePlugIn);
      }
    }
  }
}

// ReSharper disable CoVariantArrayConversion
#pragma warning disable 1591
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Display;
using Rhino.Resources;
using Rhino.UI.Controls;
using Rhino.UI.Internal.RuiIo;
using Size = Eto.Drawing.Size;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  /// <summary>
  /// Modal panel for editing one toolbar button: how it is displayed, its text, the left and right
  /// mouse button macros, and an optional linked toolbar. Edit shows it in a dialog. After OK,
  /// macro edits are written to the file and the view model is passed to the controller's Modify.
  /// </summary>
  internal sealed class ButtonEditor : TabPanelModalDialogPanel
  {
    /// <summary>
    /// Built from the controller in the constructor. It is the data context for the appearance and
    /// link bindings, and it is disposed together with the panel.
    /// </summary>
    ToolBarItemViewModel ViewModel { get; }
    ToolBarItemController Controller { get; }

    /// <summary>
    /// Created by the first CreateBitmapButton call, so the light and dark preview buttons come
    /// from one instance. The constructor later sets both buttons' data context to the preview
    /// macro view model.
    /// </summary>
    PreviewSplitButtons _splitButtons;

    /// <summary>
    /// The dialog's result is returned as it is unless it is Success. In that case the result
    /// becomes Success only if a macro write or the controller's Modify reports a change. If OK
    /// changed nothing, Edit returns Failure.
    /// </summary>
    public static Result Edit(ToolBarItemController itemController, Window owner)
    {
      var editPanel = new ButtonEditor(itemController);
      using (var dlg = new TabPanelModalDialog(Localization.LocalizeString("Button Editor", editPanel, 1573), true, new Size(500, 500),
        editPanel))
      {
        dlg.HelpURL = "toolbarsandmenus/button_editor.htm";
        var rc = dlg.ShowModal(TabPanelModalDialog.CalculateOwner(owner));
        if (rc == Result.Success)
        {
          // This runs before Modify, so a clone that ApplyChanges stored in LeftMacroViewModel or
          // RightMacroViewModel is already in the view model that Modify receives.
          var appliedChanges = editPanel.ApplyChanges();
          var modifiedItem = itemController.Modify(editPanel.ViewModel);
          // Both calls have already run into locals, so neither is skipped by short-circuiting.
          rc = appliedChanges || modifiedItem ? Result.Success : Result.Failure;
        }
        return rc;
      }
    }

    /// <summary>
    /// Both sides are always attempted, left first. The result is true if either side wrote
    /// anything.
    /// </summary>
    bool ApplyChanges()
    {
      var changes = false;
      if (ApplyChanges(ViewModel.LeftMacroViewModel, ViewModel.LeftMacroReferencedMoreThanOnce, true))
        changes = true;
      if (ApplyChanges(ViewModel.RightMacroViewModel, ViewModel.RightMacroReferencedMoreThanOnce, false))
        changes = true;
      return changes;
    }

    /// <summary>
    /// Writes one side's macro back to the file. Returns false when there is nothing to save, or
    /// when a new macro would have an empty script and neither a light nor a dark image.
    /// </summary>
    bool ApplyChanges(MacroViewModel macro, bool multipleReferences, bool left)
    {
      if (macro == null || (!macro.IsModified && !macro.IsImageModified))
        return false;
      var file = macro.File;
      // GetMacro returning null means this side has no macro in the file yet. A new one is added
      // under a name from MakeMacroNameUnique, unless it would be an empty macro with no images.
      if (macro.GetMacro() == null)
      {
        if (macro.Script == string.Empty && string.IsNullOrEmpty(macro.LightSvg) &&
            string.IsNullOrEmpty(macro.DarkSvg))
          return false;
        macro.Text = file.MakeMacroNameUnique(null, true);
        file.File.Macros.AddNewMacro(macro);
      }

      else if (multipleReferences) // clone existing macro and add to
      {
        var uniqueName = file.MakeMacroNameUnique(macro.Text, true);
        var clone = macro.Duplicate();
        clone.Text = uniqueName;
        clone.ToolTip = macro.ToolTip;
        clone.Script = macro.Script;
        clone.DarkMode = macro.DarkMode;
        clone.ButtonText = macro.ButtonText;
        file.File.Macros.AddNewMacro(clone);
        if (left)
          ViewModel.LeftMacroViewModel = clone;
        else
          ViewModel.RightMacroViewModel = clone;
      }
      else
      {
        // The macro is referenced only here. An emptied right-side script deletes the macro from
        // the file. An empty left-side script is still saved through ModifyMacro.
        if (macro.Script == string.Empty && !left)
          file.File.Macros.DeleteItem(macro.Id, false);
        else
          file.File.Macros.ModifyMacro(macro);
      }
      // Every path that reaches this line has added, modified or deleted a macro in the file.
      return true;
    }

    /// <summary>
    /// Keeps the dialog open, with a message, until the button has at least one macro or a linked
    /// toolbar.
    /// </summary>
    public override bool ValidateOnClose()
    {
      var ret = ViewModel.HasLeftMacro || ViewModel.HasRightMacro || ViewModel.LinkedToolBar != null;
      if (!ret)
        MessageBox.Show(ParentWindow, Localization.LocalizeString("You must select a left or right macro or link to a toolbar", 3128),
          MessageBoxType.Information);
      return ret;
    }

    ButtonEditor(ToolBarItemController controller)
    {
      ViewModel = new ToolBarItemViewModel(controller);
      Controller = controller;

      Width = 600;
      // The preview shows the left macro unless the button has no left macro and does have a right
      // one. For example, a button with only a right macro previews the right macro.
      MacroViewModel previewViewModel = ViewModel?.LeftMacroViewModel;
      if (ViewModel?.LeftMacro == null)
      {
        if (ViewModel?.RightMacro != null)
          previewViewModel = ViewModel?.RightMacroViewModel;
      }
      
      // Both sides are opened for editing, so the macro panels' bindings can change them.
      if (ViewModel?.LeftMacroViewModel != null) ViewModel.LeftMacroViewModel.IsReadOnly = false;
      if (ViewModel?.RightMacroViewModel != null) ViewModel.RightMacroViewModel.IsReadOnly = false;

      var mainTable = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog)
      {
        Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog)
      };

      // Row order is appearance, divider, macro panels (the only row that scales in height), then
      // the linked toolbar caption and controls.
      mainTable.Rows.Add(CreateAppearanceControls(previewViewModel));

      mainTable.Rows.Add(new TableRow(new TableCell(new Divider(), true)));
      mainTable.Rows.Add(new TableRow(new TableCell(CreateMacroPanels(), true)) {ScaleHeight = true});

      mainTable.Rows.Add(new TableRow(new TableCell(new LabelSeparator {Text = Localization.LocalizeString("Linked toolbar", this, 1576)}, true)));
      mainTable.Rows.Add(new TableRow(new TableCell(CreateLinkedControls(),true)));

      Content = mainTable;
      // Child controls bound to ToolBarItemViewModel inherit this context. MacroPanel sets its own
      // context, and the preview buttons are given the preview macro below, overriding the
      // inherited one.
      DataContext = ViewModel;
      if (_splitButtons != null)
      {
        var lightButton = _splitButtons.LightButton;
        var darkButton = _splitButtons.DarkButton;
        var vm = previewViewModel;
        darkButton.DataContext = vm;
        lightButton.DataContext = vm;
      }
    }

    protected override void Dispose(bool disposing)
    {
      // The view model is disposed first, then the base panel.
      ViewModel.Dispose();
      
      base.Dispose(disposing);
    }

    /// <summary>
    /// Maps a display style to its localized label. Any value not listed returns an empty string.
    /// </summary>
    public static string ItemDisplayStyleLocalizedString(ItemDisplayStyle displayStyle)
    {
      switch (displayStyle)
      {
        case ItemDisplayStyle.Bitmap:
          return Localization.LocalizeString("Image only", TabPanelUtilities.Assembly, 1577);
        case ItemDisplayStyle.Text:
          return Localization.LocalizeString("Text only", TabPanelUtilities.Assembly, 1578);
        case ItemDisplayStyle.BitmapAndText:
          return Localization.LocalizeString("Both image and text", TabPanelUtilities.Assembly, 1579);
      }

      return string.Empty;
    }

    /// <summary>
    /// The same gap is used below the appearance section and above the macro panels, framing the
    /// divider row.
    /// </summary>
    static int DividerPadding => 10;

    RhinoTableLayout CreateAppearanceControls(MacroViewModel previewViewModel)
    {
      // Radio list of the enum values, with an extra first item keyed DisplayStyleParentKey for
      // inheriting from the tab. The selection is bound by key to DisplayStyleKey.
      var itemDisplayStyleList = new EnumRadioButtonList<ItemDisplayStyle>
      {
        Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog),
        Orientation = Orientation.Vertical, GetText = (v => ItemDisplayStyleLocalizedString(v))
      };
      itemDisplayStyleList.Items.Insert(0,
        new ListItem
        {
          Text = Localization.LocalizeString("Inherit appearance from tab", this, 1580), Key = ToolBarItemViewModel.DisplayStyleParentKey
        });
      itemDisplayStyleList.SelectedKeyBinding.BindDataContext((ToolBarItemViewModel m) => m.DisplayStyleKey);
      var textBox = new TextBox();
      textBox.BindDataContext(c => c.Text, (ToolBarItemViewModel m) => m.ButtonText);

      var appearanceTableGroup = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog)
      {
        Rows =
        {
          new TableLayout
          {
            Padding = Padding.Empty,
            Spacing = Size.Empty,
            Rows = {new TableRow(itemDisplayStyleList, new TableCell(CreatePreviewControl(previewViewModel), true))}
          }
        }
      };
      appearanceTableGroup.Rows.Add(RhinoLayout.LabelTableLayout(Localization.LocalizeString("Text:", this, 2990), textBox));

      var table = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog)
      {
        Padding = new Padding(0, 0, 0, DividerPadding)
      };
      table.Rows.Add(new TableRow(new TableCell(new LabelSeparator {Text = Localization.LocalizeString("Appearance", this, 1582)}, true)));
      table.Rows.Add(new RhinoIndentedPanel {Content = appearanceTableGroup});
      return table;
    }

    /// <summary>
    /// Places the light preview and then the dark preview in one row. Both come from the shared
    /// PreviewSplitButtons instance.
    /// </summary>
    TableLayout CreatePreviewControl(MacroViewModel previewViewModel)
    {
      var buttonRow = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog);
      buttonRow.Rows.Add(new TableRow(null, CreateBitmapButton(previewViewModel, false), CreateBitmapButton(previewViewModel, true)));
      buttonRow.Rows.Add(null);

      return buttonRow;
    }

    /// <summary>
    /// Whichever call comes first creates _splitButtons with its previewViewModel. Later calls
    /// reuse that instance and only choose the light or dark button.
    /// </summary>
    TableCell CreateBitmapButton(MacroViewModel previewViewModel, bool darkMode)
    {
      if (_splitButtons == null)
      {
        _splitButtons = new PreviewSplitButtons(this, previewViewModel);
      }
      return new TableCell(darkMode ? _splitButtons.DarkButton : _splitButtons.LightButton, false);
    }

    /// <summary>
    /// A caption separator above an indented content panel. The content row takes the extra height.
    /// </summary>
    class MacroGroupPanel : Panel
    {
      LabelSeparator Caption { get; }

      RhinoIndentedPanel ContentPanel { get; }

      public MacroGroupPanel(string text, RhinoTableLayout content)
      {
        Padding = Padding.Empty;
        Caption = new LabelSeparator {Text = text};
        ContentPanel = new RhinoIndentedPanel {Content = content};
        var table = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog);
        table.Rows.Add(NewTableRow(new TableCell(Caption, true)));
        table.Rows.Add(new TableRow(new TableCell(ContentPanel, true)) {ScaleHeight = true});
        Content = table;
      }
    }

    // the macro editor control
    class MacroPanel : RhinoTableLayout
    {
      /// <summary>
      /// Binds a tooltip text box and a script area to the ToolTip and Script of one side's
      /// MacroViewModel. The DataContext is set last to that view model.
      /// </summary>
      public MacroPanel(ToolBarItemController controller, MacroViewModel viewModel, bool left)
        : base(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog)
      {
        Padding = new Padding(0, 0, 0, 4);

        // Tooltip
        var toolTip = new TextBox();
        toolTip.BindDataContext(c => c.Text, (MacroViewModel m) => m.ToolTip);
        Rows.Add(RhinoLayout.NewLabelSeparator(Localization.LocalizeString("Tooltip:", this, 3013)));
        Rows.Add(new TableRow(new TableCell(toolTip, true)));

        // AcceptsReturn and AcceptsTab let multi-line scripts be typed, instead of those keys
        // going to the dialog.
        var script = new TextArea
        {
          Wrap = true,
          AcceptsReturn = true,
          AcceptsTab = true
        };
        script.BindDataContext(c => c.Text, (MacroViewModel m) => m.Script);
        Rows.Add(RhinoLayout.NewLabelSeparator(Localization.LocalizeString("Command:", this, 3015)));
        Rows.Add(new TableRow(new TableCell(script, true)) {ScaleHeight = true});
        DataContext = viewModel;
      }
    }

    /// <summary>
    /// Left and right MacroPanels sit in equally scaling cells with a divider of width 1 between
    /// them. Each panel binds to the view model object that the side held at construction time.
    /// </summary>
    Control CreateMacroPanels()
    {
      var leftPanel = new MacroPanel(Controller, ViewModel.LeftMacroViewModel, true);
      var rightPanel = new MacroPanel(Controller, ViewModel.RightMacroViewModel, false);

      // left and right panel with divider splitting them
      var table = new TableLayout
      {
        Padding = new Padding(0, DividerPadding, 0, 0),
        Spacing = new Size(10, 0),
        Rows =
        {
          new TableRow(new TableCell(new MacroGroupPanel(Localization.LocalizeString("Left mouse button", this, 1618), leftPanel), true),
            new Divider {Width = 1},
            new TableCell(new MacroGroupPanel(Localization.LocalizeString("Right mouse button", this, 1627), rightPanel), true))
          {
            ScaleHeight = true
          }
        }
      };
      return table;
    }

    /// <summary>
    /// Wraps cells in a horizontal TableLayout with no padding and dialog spacing. It is used for
    /// the group caption row and the link row.
    /// </summary>
    static TableLayout NewTableRow(params TableCell[] cells)
    {
      var ret = TableLayout.Horizontal(cells);
      ret.Padding = Padding.Empty;
      ret.Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog);
      return ret;
    }

    RhinoIndentedPanel CreateLinkedControls()
    {
      // Unlinking clears LinkedToolBar. The button's enabled state follows FloatToTopEnabled, the
      // same property as the checkbox below.
      var removeLink = TabPanelControls.CreateImageButton(ResourceIds.UnlinkSvg, Localization.LocalizeString("Remove toolbar link from button", this, 1726),
        (s, e) => ViewModel.LinkedToolBar = null);
      removeLink.BindDataContext(c => c.Enabled, (ToolBarItemViewModel m) => m.FloatToTopEnabled);

      // Both the hyperlink and the link image open the toolbar browser through LinkClicked.
      var linkedToolBar = TabPanelControls.CreateHyperlink(string.Empty, LinkClicked);
      linkedToolBar.BindDataContext(c => c.Text, (ToolBarItemViewModel m) => m.LinkedToolBarText);

      var linkImage = TabPanelControls.CreateImageButton(ResourceIds.LinkSvg, Localization.LocalizeString("Select toolbar to link to", this, 1631), LinkClicked);

      var floatToTop = new CheckBox {Text = Localization.LocalizeString("Float to top", this, 1575)};
      floatToTop.CheckedBinding.BindDataContext((ToolBarItemViewModel m) => m.FloatToTop);
      floatToTop.BindDataContext(c => c.Enabled, (ToolBarItemViewModel m) => m.FloatToTopEnabled);
      
      var linkedPanel = new RhinoIndentedPanel
      {
        Content = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog)
        {
          Rows =
          {
            NewTableRow(removeLink, linkImage, new TableCell(linkedToolBar, true)),
            floatToTop
          }
        }
      };
      return linkedPanel;
    }

    void LinkClicked(object sender, EventArgs e)
    {
      var linkedToolBar = ViewModel.LinkedToolBar;
      // Preselects the current link's file and toolbar ids, or Guid.Empty for each when there is
      // no link. Only a Success result replaces the link.
      if (ToolBarBrowser.Show(this, linkedToolBar?.FileId ?? Guid.Empty, linkedToolBar?.Id ?? Guid.Empty,
            out var selectedController) == Result.Success)
          ViewModel.LinkedToolBar = selectedController;
    }

    /// <summary>
    /// Self-drawn control showing a delete icon followed by "Remove". It is outlined while hovered
    /// and raises Click from OnMouseUp.
    /// </summary>
    class RemoveMacroAssignmentControl : Drawable
    {
      bool _hot;

      Icon Image { get; } = Drawing.LoadImageButtonIcon(ResourceIds.Svg_namedItemDeleteHotSvg);
      string Text { get; }
      SizeF TextSize { get; }
      float HorizontalPadding => 2;

      /// <summary>
      /// Repaints only when the value actually changes and the control is loaded.
      /// </summary>
      bool Hot
      {
        get => _hot;
        set
        {
          if (_hot != value)
          {
            _hot = value;
            if (Loaded)
              Invalidate();
          }
        }
      }

      public RemoveMacroAssignmentControl()
      {
        Text = Localization.LocalizeString("Remove", this, 1757);
        TextSize = SystemFonts.Label().TextSize(Text);
        var height = Image.Height + 2;
        Height = height;
        // Width is padding 2, the icon, padding 2, the text, then 4. For example, a 16-wide icon
        // and 40-wide text give 2+16+2+40+4 = 64. Height is the icon height plus 2.
        Width = (int) (HorizontalPadding + Image.Width + HorizontalPadding + TextSize.Width + HorizontalPadding * 2.0);
      }

      protected override void OnPaint(PaintEventArgs e)
      {
        base.OnPaint(e);
        // One less than the size, so the hover outline stays inside the drawable area.
        var destination = new SizeF( // expand to fill
          Width - 1,
          Height - 1);
        if (Hot) e.Graphics.DrawRectangle(SystemColors.Selection, 0, 0, destination.Width, destination.Height);
        var x = HorizontalPadding;
        var y = (Height - Image.Height) * 0.5f;
        e.Graphics.DrawImage(Image, x, y);
        // When disabled, the icon is covered with the control color at 0.7 alpha and the text uses
        // DisabledText.
        if (!Enabled)
        {
          var disabledColor = SystemColors.Control;
          disabledColor.A = 0.7f;
          e.Graphics.FillRectangle(disabledColor, x, y, x + Image.Width - 1, y + Image.Height - 1);
        }
        x += Image.Width + HorizontalPadding;
        e.Graphics.DrawText(SystemFonts.Label(),
          Enabled ? SystemColors.ControlText : SystemColors.DisabledText,
          x, (Height - TextSize.Height) * 0.5f, Text);
      }

      public override bool Enabled
      {
        get => base.Enabled;
        set
        {
          // Change is measured before assigning the value, so only a real change on a loaded
          // control triggers a repaint.
          var changed = base.Enabled != value && Loaded;
          base.Enabled = value;
          if (changed)
            Invalidate();
        }
      }

      protected override void OnMouseEnter(MouseEventArgs e)
      {
        base.OnMouseEnter(e);
        e.Handled = true;
        Hot = true;
      }

      protected override void OnMouseLeave(MouseEventArgs e)
      {
        base.OnMouseLeave(e);
        e.Handled = true;
        Hot = false;
      }

      /// <summary>
      /// Press and release are marked handled so they stay with this control. Click fires on
      /// release.
      /// </summary>
      protected override void OnMouseDown(MouseEventArgs e)
      {
        base.OnMouseDown(e);
        e.Handled = true;
      }

      protected override void OnMouseUp(MouseEventArgs e)
      {
        base.OnMouseUp(e);
        e.Handled = true;
        Click?.Invoke(this, e);

      }

      public event EventHandler Click;
    }
  }
}

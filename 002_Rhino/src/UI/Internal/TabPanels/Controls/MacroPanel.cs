/*
 * Builds a two-column table of labels and controls for one MacroViewModel, reached through
 * DataContext. The public constructor sets that context from its argument and makes editable text
 * boxes whose read-only state and colour follow the model. The internal constructors set no
 * DataContext themselves; they build either the script box alone or a read-only view with output
 * labels and preview images. The row helpers only create controls and bindings, so values appear
 * once a MacroViewModel is the DataContext.
 */
using System.Linq.Expressions;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  /// <summary>
  /// Shows one toolbar command's name, images, script and texts; every field is bound to a
  /// MacroViewModel through DataContext, and text typed into editable fields flows back.
  /// </summary>
  class MacroPanel : Panel
  {
    public MacroPanel(MacroViewModel macro)
    {
      // With a null macro no context is set here, so the bindings below wait for whatever
      // DataContext the panel gets later.
      if (macro != null)
        DataContext = macro;
      // Kept in a variable so the Shown handler can select and focus it.
      var nameTextBox = NewTextBox(
        Localization.LocalizeString("Localized macro name", this),
        Binding.Property<MacroViewModel, string>(m => m.Text));
      var table = new TableLayout
      {
        Padding = 0,
        Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog)
      };
      table.Rows.Add(NewLableControlPair(Localization.LocalizeString("Name:", this), nameTextBox));
      table.Rows.Add(new TableRow(new TableCell(Localization.LocalizeString("Image:", this)), new TableCell(CreateBitmapButtons())));
      // The script row passes true, so it takes spare height and the one-line rows do not.
      table.Rows.Add(NewLableControlPair(Localization.LocalizeString("Command:", this), CreateScriptControl(false), true));
      table.Rows.Add(NewLableControlPair(Localization.LocalizeString("Button Text:", this), NewTextBox(
        Localization.LocalizeString("Text to appear on toolbar buttons", this),
        Binding.Property<MacroViewModel, string>(m => m.ButtonText))));
      table.Rows.Add(NewLableControlPair(Localization.LocalizeString("Menu Text:", this), NewTextBox(
        Localization.LocalizeString("Text to appear in menus", this),
        Binding.Property<MacroViewModel, string>(m => m.MenuText))));
      table.Rows.Add(NewLableControlPair(Localization.LocalizeString("Help Text:", this), NewTextBox(
        Localization.LocalizeString("Text which will appear in the Rhino status bar when a menu item is active", this), 
        Binding.Property<MacroViewModel, string>(m => m.HelpText))));
      table.Rows.Add(NewLableControlPair(Localization.LocalizeString("Tooltip:", this), NewTextBox(
        Localization.LocalizeString("Text which will appear when hovering over a button", this),
        Binding.Property<MacroViewModel, string>(m => m.ToolTip))));

      Content = table;

      // inital focus:
      Shown += (s, e) =>
      {
        // Selecting all before focusing lets typing replace the whole name at once.
        nameTextBox.SelectAll();
        nameTextBox.Focus();
      };
    }

    internal MacroPanel()
    {
      CreateContent(true);
    }

    internal MacroPanel(bool scriptOnly)
    {
      CreateContent(scriptOnly);
    }

    /// <summary>
    /// With scriptOnly set, the panel gets a heading and the script box only. Otherwise it gets the
    /// full read-only layout, which uses image previews in place of the split buttons the public
    /// constructor builds.
    /// </summary>
    void CreateContent(bool scriptOnly)
    {
      RhinoTableLayout table;
      if (scriptOnly)
      {
        table = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog);
        table.Rows.Add(new PanelSeparator(
          Localization.LocalizeString("Selected command", this), 
          PanelSeparator.SeparatorStyle.Normal));
        // The cell scales in width, so the script box fills the panel across.
        table.Rows.Add(new TableRow(
          new TableCell(CreateScriptControl(scriptOnly), true)));
        Content = table;
        return;
      }

      table = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog);
      table.Rows.Add(NewLableControlPair(Localization.LocalizeString("Name:", this), NewOutputLabel(
        Binding.Property<MacroViewModel, string>(m => m.Text))));
      table.Rows.Add(new TableRow(
        new TableCell(Localization.LocalizeString("Image:", this)), 
        new TableCell(CreateImageButtons())));
      table.Rows.Add(NewLableControlPair(Localization.LocalizeString("Command:", this), CreateScriptControl(scriptOnly), true));
      table.Rows.Add(NewLableControlPair(Localization.LocalizeString("Button Text:", this), NewOutputLabel(
        Binding.Property<MacroViewModel, string>(m => m.ButtonText))));
      table.Rows.Add(NewLableControlPair(Localization.LocalizeString("Menu Text:", this), NewOutputLabel(
        Binding.Property<MacroViewModel, string>(m => m.MenuText))));
      table.Rows.Add(NewLableControlPair(Localization.LocalizeString("Help Text:", this), NewOutputLabel(
        Binding.Property<MacroViewModel, string>(m => m.HelpText))));
      table.Rows.Add(NewLableControlPair(Localization.LocalizeString("Tooltip:", this), NewOutputLabel(
         Binding.Property<MacroViewModel, string>(m => m.ToolTip))));
      Content = table;
    }

    /// <summary>
    /// A borderless, read-only text box on the control background, so it looks like a label; the
    /// one-way binding only pushes model text into it.
    /// </summary>
    Control NewOutputLabel(IndirectBinding<string> textBinding)
    {
      var textbox = new TextBox
      {
        ShowBorder = false,
        ReadOnly = true,
        TextColor = SystemColors.ControlText
      };
      textbox.BackgroundColor = SystemColors.Control;

      textbox.BindDataContext(c => c.Text, textBinding, DualBindingMode.OneWay);

      return textbox;
    }

    /// <summary>
    /// Starts read-only in the disabled colour until the bindings take ReadOnly and TextColor from
    /// the model's IsReadOnly and TextColor. Edits flow back to the model through the two-way text
    /// binding.
    /// </summary>
    private TextBox NewTextBox(string toolTip, IndirectBinding<string> textBinding)
    {
      var textbox = new TextBox
      {
        ToolTip = toolTip,
        ReadOnly = true,
        TextColor = SystemColors.DisabledText
      };

      textbox.BindDataContext(c => c.Text, textBinding, DualBindingMode.TwoWay);
      textbox.BindDataContext(c => c.ReadOnly, (MacroViewModel m) => m.IsReadOnly, DualBindingMode.OneWay);
      textbox.BindDataContext(c => c.TextColor, (MacroViewModel m) => m.TextColor, DualBindingMode.OneWay);

      return textbox;
    }

    /// <summary>
    /// The label string becomes a plain cell and the control's cell scales in width; scaleHeight
    /// lets the row grow vertically as well.
    /// </summary>
    TableRow NewLableControlPair(string text, Control control, bool scaleHeight = false)
    {
      return new TableRow
      {
        Cells =
        {
          text,
          new TableCell(control, true),
        },
        ScaleHeight = scaleHeight
      };
    }

    /// <summary>
    /// The trailing null cell takes the spare width, so the light and dark buttons stay packed to
    /// the left with 6 px between them.
    /// </summary>
    Control CreateBitmapButtons()
    {
      var table = new TableLayout();
      table.Spacing = new Size(6, 0);
      table.Rows.Add(new TableRow(
        CreateBitmapButton(false),
        CreateBitmapButton(true),
        null));
      return table;
    }

    /// <summary>
    /// Same arrangement as CreateBitmapButtons, but with display-only previews for the light and
    /// dark themes.
    /// </summary>
    Control CreateImageButtons()
    {
      var table = new TableLayout();
      table.Spacing = new Size(6, 0);
      table.Rows.Add(new TableRow(
        CreateImageButton(false),
        CreateImageButton(true),
        null));
      return table;
    }

    PreviewImageControl CreateImageButton(bool darkMode)
    {
      // ShouldDisposeImage is false, so the control does not dispose images it receives through
      // the binding from the view model.
      var image = new PreviewImageControl(Drawing.PreviewImageSize.Width)
      {
        DarkMode = darkMode,
        ShouldDisposeImage = false,
        Enabled = false // prevents the mouse tracking effect, since this is display only
      }; 

      // darkMode picks which of the model's two preview images this control shows.
      if (darkMode)
        image.BindDataContext(c => c.Image, (MacroViewModel m) => m.DarkPreviewImage, DualBindingMode.OneWay);
      else
        image.BindDataContext(c => c.Image, (MacroViewModel m) => m.LightPreviewImage, DualBindingMode.OneWay);

      return image;
    }

    /// <summary>
    /// A multi-line script box 100 px tall, or 32 px in script-only mode. The script binds two-way,
    /// while read-only state and colour follow the model as in NewTextBox.
    /// </summary>
    Control CreateScriptControl(bool scriptOnly)
    {
      var macroScript = new TextArea
      {
        Height = 100,
        ReadOnly = true,
        AcceptsReturn = true,
        AcceptsTab = true,
        Wrap = false,
        ToolTip = Localization.LocalizeString("Script to run when menu item or toolbar button is clicked", this),
      };

      if (scriptOnly)
        macroScript.Height = 32;

      macroScript.TextBinding.BindDataContext((MacroViewModel m) => m.Script, DualBindingMode.TwoWay);
      macroScript.BindDataContext(c => c.ReadOnly, (MacroViewModel m) => m.IsReadOnly, DualBindingMode.OneWay);
      macroScript.BindDataContext(c => c.TextColor, (MacroViewModel m) => m.TextColor, DualBindingMode.OneWay);

      return macroScript;
    }

    /// <summary>
    /// Created on first use, so the light and dark cells share one PreviewSplitButtons. It is built
    /// from the DataContext at that moment, which is null when the public constructor got a null
    /// macro.
    /// </summary>
    PreviewSplitButtons _splitButtons;
    TableCell CreateBitmapButton(bool darkMode)
    {
      if (_splitButtons == null)
        _splitButtons = new PreviewSplitButtons(this, DataContext as MacroViewModel);
      return new TableCell(darkMode ? _splitButtons.DarkButton : _splitButtons.LightButton, false);
    }
  }
}

/*
 * Shows a modal editor for a single toolbar button item, backed by a
 * RuiToolBarControlItemEditorModel. The editor covers the display style and text, the light and
 * dark SVG images, the left and right mouse macros, and a linked toolbar with its float-to-top
 * option. Edit prepares the model and shows the dialog. The nested panel builds controls whose
 * bindings read and write the model, mostly through the data context and two-way, so edits go
 * straight into the model. The image preview button and the menus on both preview buttons route
 * through OnImportSvgClick and OnExportSvgClick, which open file dialogs, complete the chosen name
 * with GetFileName, and then pass it to the model or write a file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Input;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using Rhino.UI.Internal.RuiIo;
using Command = Eto.Forms.Command;

namespace Rhino.UI.Internal.RuiControls
{
  internal class RuiToolBarControlItemEditor : CommandDialog
  {
    /// <summary>
    /// Builds the dialog, picks its owner and returns the modal result; the using block disposes
    /// the dialog once ShowModal returns. On macOS the parent is always dropped to null; elsewhere
    /// a null parent falls back to the Rhino main window.
    /// </summary>
    public static Result Edit(RuiToolBarControlItemEditorModel dataContext, Window parent)
    {
      using (var editor = new RuiToolBarControlItemEditor(dataContext))
      {
        if (HostUtils.RunningOnOSX)
          parent = null;
        else if (parent == null)
          parent = RhinoEtoApp.MainWindow;
        // Cleared before the modal loop starts, so a true value read after ShowModal returns was
        // set while this dialog was open.
        dataContext.Modified = false;
        return editor.ShowModal(parent);
      }
    }

    /// <summary>
    /// Private, so Edit is the only way to create and show the editor; the panel holds all controls
    /// and state.
    /// </summary>
    private RuiToolBarControlItemEditor(RuiToolBarControlItemEditorModel dataContext)
    {
      Title = LOC.STR("Button Editor");
      Resizable = true;
      Content = new EditorPanel(dataContext);
    }

    /// <summary>
    /// The panel on the dialog.
    /// </summary>
    private class EditorPanel : Panel
    {
      /// <summary>
      /// Model is assigned before InitializeControls because the builders read Model directly.
      /// DataContext is set last, after every BindDataContext binding exists, so they all attach to
      /// the model in one step.
      /// </summary>
      public EditorPanel(RuiToolBarControlItemEditorModel dataContext)
      {
        if (dataContext == null) throw new ArgumentNullException(nameof(dataContext));
        Model = dataContext;
        InitializeControls();
        DataContext = Model;
      }

      private EnumRadioButtonList<ItemDisplayStyle> _test;

      /// <summary>
      /// Stacks the appearance section, a divider, the macro panels, the linked toolbar dropdown
      /// and the float-to-top checkbox; only the macro row scales, so it takes any extra height
      /// when the dialog is resized.
      /// </summary>
      private void InitializeControls()
      {
        var linkedToolbarControl = new RuiToolBarDropDown();
        // Fills the dropdown from the model's File, passing the item's ToolBarId; the selected key
        // then binds two-way to LinkedToolBarIdString.
        linkedToolbarControl.LoadToolBars(Model.File, Model.ToolBarId);
        linkedToolbarControl.SelectedKeyBinding.BindDataContext<RuiToolBarControlItemEditorModel>(
          m => m.LinkedToolBarIdString, DualBindingMode.TwoWay);
        var floatToTopCheckBox = new CheckBox {Text = LOC.STR("Float to top")};
        floatToTopCheckBox.CheckedBinding.BindDataContext<RuiToolBarControlItemEditorModel>(m => m.FloatToTop, DualBindingMode.TwoWay);
        // Bound straight to Model rather than through the data context, so the checkbox's Enabled
        // state follows FloatToTopEnabled one way.
        floatToTopCheckBox.Bind(c => c.Enabled, Model, m => m.FloatToTopEnabled);

        var layout = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog);
        layout.Rows.Add(CreateAppearanceControls());
        layout.Rows.Add(new TableRow(new TableCell(new Divider(), true)));
        layout.Rows.Add(new TableRow(new TableCell(CreateMacroPanels(), true)) { ScaleHeight = true });
        layout.Rows.Add(new TableRow(new TableCell(new LabelSeparator { Text = LOC.STR("Linked toolbar") }, true)));
        layout.Rows.Add(new TableRow(new TableCell(linkedToolbarControl, true)));
        layout.Rows.Add(floatToTopCheckBox);
        Content = layout;
      }

      /// <summary>
      /// Returns the Appearance section: the display-style radio list and Text box on the left,
      /// with the two image preview buttons in a non-scaling cell on the right. The trailing null
      /// row in the left layout absorbs spare height so the controls stay packed at the top.
      /// </summary>
      private Control CreateAppearanceControls()
      {
        var displayStyleParentKey = RuiToolBarControlItemEditorModel.DisplayStyleParentKey;
        var displayStyleControls = new EnumRadioButtonList<ItemDisplayStyle>
        {
          Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog),
          Orientation = Orientation.Vertical,
          GetText = v => DisplayStyles[v]
        };
        _test = displayStyleControls;
        // The inherit option is inserted at index 0 with its own key, so it appears above the enum
        // values. Selection binds by string key to DisplayStyleKey, which lets this option and the
        // enum values share one binding.
        displayStyleControls.Items.Insert(0, new ListItem {Text = LOC.STR("Inherit appearance from tab"), Key = displayStyleParentKey});
        displayStyleControls.SelectedKeyBinding.BindDataContext<RuiToolBarControlItemEditorModel>(m => m.DisplayStyleKey, DualBindingMode.TwoWay);

        var otherList = new RadioButtonList();
        otherList.Orientation = Orientation.Vertical;
        otherList.Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog);
        otherList.Items.Add(LOC.STR("Inherit appearance from tab"));
        otherList.Items.Add(LOC.STR("Image only"));
        otherList.Items.Add(LOC.STR("Text only"));
        otherList.Items.Add(LOC.STR("Both image and text"));
        var textBox = new TextBox();
        textBox.TextBinding.BindDataContext<RuiToolBarControlItemEditorModel>(m => m.Text, DualBindingMode.TwoWay);
        var layout = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog)
        {
          Rows =
          {
            displayStyleControls,
            RhinoLayout.LabelTableLayout(LOC.STR("Text:"), textBox, true, RhinoLayout.SpacingType.Dialog),
            null
          }
        };
        var rightToLeftLayout = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog);
        rightToLeftLayout.Rows.Add(new TableRow(new TableCell(new LabelSeparator {Text = LOC.STR("Appearance")}, true)));
        rightToLeftLayout.Rows.Add(new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog)
        {
          Rows =
          {
            new TableRow(new TableCell(layout, true), new TableCell(CreateImageButtons(), false)) { ScaleHeight = false }
          }
        });
        return rightToLeftLayout;
      }

      /// <summary>
      /// Both preview buttons are sized from Model.ImageSize, and their images follow the model's
      /// light and dark preview properties one way. Only the light button reacts to a
      /// primary-button press: on either its preview area or the button itself, the press opens a
      /// light SVG import with the dark checks bypassed. The dark button acts only through its
      /// menu.
      /// </summary>
      private Control CreateImageButtons()
      {
        var previewButton = new RuiPreviewSplitButton(Model.ImageSize)
        {
          ToolTip = LOC.STR("Light mode image options"),
          Menu = CreateLightContextMenu()
        };

        previewButton.Preview.Bind(c => c.Image, Model, m => m.LightPreviewImage);
        previewButton.Preview.MouseDown += (s, e) =>
        {
          if (e.Buttons == MouseButtons.Primary)
            OnImportSvgClick(false, true);
        };
        previewButton.MouseDown += (s, e) =>
        {
          if (e.Buttons == MouseButtons.Primary)
            OnImportSvgClick(false, true);
        };

        var previewButtonDark = new RuiPreviewSplitButton(Model.ImageSize)
        {
          ToolTip = LOC.STR("Dark mode image options"),
          DarkMode = true,
          Menu = CreateDarkContextMenu()
        };
        previewButtonDark.Preview.Bind(c => c.Image, Model, m => m.DarkPreviewImage);

        return new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog)
        {
          Rows =
          {
            previewButton,
            previewButtonDark,
            null
          }
        };
      }

      /// <summary>
      /// Import passes darkMode false, so the dark-mode checks in OnImportSvgClick never apply
      /// here.
      /// </summary>
      private ContextMenu CreateLightContextMenu()
      {
        var itemImport = new ButtonMenuItem { Text = LOC.STR("Import...") };
        itemImport.Click += (s, e) => OnImportSvgClick(false, false);

        var itemExport = new ButtonMenuItem { Text = LOC.STR("Export...") };
        itemExport.Click += (s, e) => OnExportSvgClick(false);

        return new ContextMenu
        {
          Items =
          {
            itemImport,
            itemExport
          }
        };
      }

      /// <summary>
      /// The three radio items set Model.DarkMode through commands, and their Checked state is
      /// bound from the model's option properties, so the menu shows the model's current choice
      /// rather than the last click.
      /// </summary>
      private ContextMenu CreateDarkContextMenu()
      {
        var exportCommand = new Command();
        // The export here passes true, so it exports the dark image when one exists; a PNG export
        // still renders in light mode.
        exportCommand.Executed += (s, e) => OnExportSvgClick(true);
        var itemExport = new ButtonMenuItem { Text = LOC.STR("Export..."), Command = exportCommand };

        var useSameCommand = new Command();
        useSameCommand.Executed += (s, e) => Model.DarkMode = RuiPreviewImage.DarkModeOption.UseSame;
        var itemUseSame = new RadioMenuItem { Text = LOC.STR("Use light image for dark modes"), Command = useSameCommand };
        itemUseSame.Bind(c => c.Checked, Model, m => m.UseSameImageOption);

        var autoConvertCommand = new Command();
        autoConvertCommand.Executed += (s, e) => Model.DarkMode = RuiPreviewImage.DarkModeOption.AutoConvert;
        var itemAutoConvert = new RadioMenuItem { Text = LOC.STR("Recolor light image for dark modes"), Command = autoConvertCommand };
        itemAutoConvert.Bind(c => c.Checked, Model, m => m.AutoConvertOption);

        var specifyDarkCommand = new Command();
        // Choosing a separate dark image sets SpeifyDark first. If no dark SVG exists yet, the
        // dark import opens at once with the checks bypassed. If SvgDark is still blank afterwards
        // (for example, the dialog was cancelled), the mode falls back to AutoConvert, so this
        // choice does not leave SpeifyDark set without a dark image.
        specifyDarkCommand.Executed += (s, e) =>
        {
          Model.DarkMode = RuiPreviewImage.DarkModeOption.SpeifyDark;
          if (string.IsNullOrWhiteSpace(Model.SvgDark))
          {
            OnImportSvgClick(true, true);
            if (string.IsNullOrWhiteSpace(Model.SvgDark))
              Model.DarkMode = RuiPreviewImage.DarkModeOption.AutoConvert;
          }
        };
        var itemSpecifyDark = new RadioMenuItem { Text = LOC.STR("Use a different image..."), Command = specifyDarkCommand };
        itemSpecifyDark.Bind(c => c.Checked, Model, m => m.SpecifyDarkOption);

        return new ContextMenu
        {
          Items =
          {
            itemExport,
            new SeparatorMenuItem(),
            itemUseSame,
            itemAutoConvert,
            itemSpecifyDark
          }
        };
      }

      /// <summary>
      /// Places the left and right macro editors side by side in equally scaled group boxes; the
      /// row scales height, so both panels grow with the dialog.
      /// </summary>
      private Control CreateMacroPanels()
      {
        var layout = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog);
        layout.Rows.Add(new TableRow(
          new TableCell(new GroupBox
          {
            Text = LOC.STR("Left mouse button"),
            Content = new RuiMacroPanel(Model.LeftMacro, true)
          }, true),
          new TableCell(new GroupBox
          {
            Text = LOC.STR("Right mouse button"),
            Content = new RuiMacroPanel(Model.Rightacro, true)
          }, true)) {ScaleHeight = true});
        return layout;
      }

      /// <summary>
      /// Returns null for a blank name. Returns the name unchanged when it ends in "." plus any
      /// filter extension, compared case-insensitively; entries starting with "*" are skipped as
      /// wildcard patterns. Otherwise the default extension is appended. With a filter entry of
      /// "svg", "icon.SVG" comes back as is and "icon" becomes "icon.svg".
      /// </summary>
      private string GetFileName(FileDialog dialog, string defaultExtensionWithoutDot)
      {
        var fileName = dialog.FileName;
        if (string.IsNullOrWhiteSpace(fileName))
          return null;
        foreach (var filter in dialog.Filters)
        {
          foreach (var extension in filter.Extensions)
          {
            if (!extension.StartsWith("*") && fileName.EndsWith("." + extension, StringComparison.OrdinalIgnoreCase))
              return fileName;
          }
        }

        return fileName + "." + defaultExtensionWithoutDot;
      }

      /// <summary>
      /// Labels for the three enum values, read by the radio list's GetText. The inherit option is
      /// not in this table because it is inserted as a separate keyed item. Being static, the
      /// strings are localized once, when the type is first used.
      /// </summary>
      private static readonly Dictionary<ItemDisplayStyle, string> DisplayStyles = new Dictionary<ItemDisplayStyle, string>
      {
        {ItemDisplayStyle.Bitmap, LOC.STR("Image only")},
        {ItemDisplayStyle.Text, LOC.STR("Text only")},
        {ItemDisplayStyle.BitmapAndText, LOC.STR("Both image and text")}
      };

      public RuiToolBarControlItemEditorModel Model { get; }

      /// <summary>
      /// When darkMode is true and the checks are not bypassed, the import goes ahead only if the
      /// mode is SpeifyDark and a light Svg already exists. Any exception from the dialog or the
      /// model's import is reported through HostUtils.ExceptionReport instead of escaping the UI
      /// event handler.
      /// </summary>
      private void OnImportSvgClick(bool darkMode, bool ignoreDarkModeChecks)
      {
        if (darkMode && !ignoreDarkModeChecks)
        {
          if (Model.DarkMode != RuiPreviewImage.DarkModeOption.SpeifyDark)
            return;
          if (string.IsNullOrWhiteSpace(Model.Svg))
            return;
        }
        try
        {
          var openDialog = new Eto.Forms.OpenFileDialog
          {
            Title = LOC.STR("SVG File to Import"),
            FileName = Model.SvgName
          };
          openDialog.Filters.Add(new FileFilter(LOC.STR("Scalable Vector Graphics (*.svg)"), "svg"));
          openDialog.CurrentFilterIndex = 0;
          if (openDialog.ShowDialog(this) != DialogResult.Ok)
            return;
          // GetFileName adds ".svg" when the typed name has no matching extension; the result goes
          // to the model together with the light or dark flag.
          Model.ImportSvgFile(GetFileName(openDialog, "svg"), darkMode);
        }
        catch (Exception ex)
        {
          HostUtils.ExceptionReport(ex);
        }
      }

      /// <summary>
      /// Offers SVG first and PNG second; the final file extension, not the chosen filter, decides
      /// the output format.
      /// </summary>
      private void OnExportSvgClick(bool darkMode)
      {
        // The dark image is exported for dark mode when one is present, otherwise the light one;
        // with neither there is nothing to write, so no dialog opens.
        var svg = !darkMode || string.IsNullOrEmpty(Model.SvgDark) ? Model.Svg : Model.SvgDark;
        if (string.IsNullOrEmpty(svg))
          return;
        var saveDialog = new Eto.Forms.SaveFileDialog
        {
          Title = LOC.STR("Export Image File"),
          FileName = Model.SvgName
        };
        saveDialog.Filters.Add(new FileFilter(LOC.STR("Scalable Vector Graphics (*.svg)"), "svg"));
        saveDialog.Filters.Add(new FileFilter(LOC.STR("Portable Network Graphics (*.png)"), "png"));
        saveDialog.CurrentFilterIndex = 0;
        if (saveDialog.ShowDialog(this) != DialogResult.Ok)
          return;
        var fileName = GetFileName(saveDialog, "svg");
        try
        {
          // Any extension other than ".svg" renders the SVG as a square bitmap, ImageSize on each
          // side, and saves it as PNG. For example, an ImageSize of 32 gives a 32×32 file. If
          // rendering returns null, nothing is written and no message is shown.
          switch (Path.GetExtension(fileName).ToLower())
          {
            case ".svg":
              File.WriteAllText(fileName, svg);
              break;
            default:
              var bitmap = DrawingUtilities.BitmapFromSvg(svg, Model.ImageSize, Model.ImageSize, false);
              if (bitmap == null)
                break;
              bitmap.Save(fileName, ImageFormat.Png);
              break;
          }
        }
        catch
        {
          // Any failure while writing or saving ends up here and is shown as an information
          // message naming the file, rather than being thrown.
          MessageBox.Show(this, string.Format(LOC.STR("Error writing SVG file:\n{0}"), fileName),
            MessageBoxType.Information);
        }
      }
    }
  }
}

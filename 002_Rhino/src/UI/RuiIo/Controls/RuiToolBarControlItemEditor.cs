/*
 * Builds and shows a modal dialog for editing one toolbar item through a
 * RuiToolBarControlItemEditorModel. Edit creates the dialog, clears the model's Modified flag and
 * returns the result of ShowModal. The nested EditorPanel builds its controls from the model, then
 * sets the model as its DataContext, so every BindDataContext binding reads from and writes to
 * that model. The image buttons and their menus read and write the light and dark SVGs through the
 * model. Imports go through Model.ImportSvgFile, and exports write the SVG text or a PNG rendering
 * to disk.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Forms;

namespace Rhino.UI.RuiIo.Controls
{
  class RuiToolBarControlItemEditor : CommandDialog
  {
    #region static methods

    /// <summary>
    /// Returns the result of ShowModal. On macOS the dialog is shown without an owner; elsewhere a
    /// null parent falls back to the main Rhino window. Modified is set to false just before
    /// showing, so after the dialog closes it only reflects changes made during this session.
    /// </summary>
    public static Rhino.Commands.Result Edit(RuiToolBarControlItemEditorModel dataContext, Window parent)
    {
      using (var dialog = new RuiToolBarControlItemEditor(dataContext))
      {
        if (HostUtils.RunningOnOSX)
          parent = null;
        else if (parent == null)
          parent = RhinoEtoApp.MainWindow;

        dataContext.Modified = false;
        return dialog.ShowModal(parent);
      }
    }

    #endregion

    /// <summary>
    /// Private so that the dialog is only created through Edit, which prepares the parent and the
    /// model first.
    /// </summary>
    private RuiToolBarControlItemEditor(RuiToolBarControlItemEditorModel dataContext)
    {
      Title = LOC.STR("Button Editor", this);
      Resizable = true;
      Content = new EditorPanel(dataContext);
    }

    class EditorPanel : Panel
    {
      /// <summary>
      /// Throws for a null model. Controls are built before DataContext is assigned, so the
      /// controls created in InitializeControls are already in place when the model becomes the
      /// binding context.
      /// </summary>
      public EditorPanel(RuiToolBarControlItemEditorModel dataContext)
      {
        if (dataContext == null)
          throw new ArgumentNullException("dataContext");

        Model = dataContext;
        InitializeControls();
        DataContext = Model;
      }

      void InitializeControls()
      {
        var toolBarDropDown = new RuiToolBarDropDown();
        // The drop-down is filled from the model's file and current toolbar id before its selected
        // key is bound to LinkedToolBarIdString.
        toolBarDropDown.LoadToolBars(Model.File, Model.ToolBarId);
        toolBarDropDown.SelectedKeyBinding.BindDataContext((RuiToolBarControlItemEditorModel m) => m.LinkedToolBarIdString);

        var floatToTop = new CheckBox
        {
          Text = LOC.STR("Float to top"),
        };
        floatToTop.CheckedBinding.BindDataContext((RuiToolBarControlItemEditorModel m) => m.FloatToTop);
        // Enabled is bound straight to the model object rather than through DataContext.
        floatToTop.Bind((CheckBox c) => c.Enabled, Model, (RuiToolBarControlItemEditorModel m) => m.FloatToTopEnabled);

        var panel = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog);
        panel.Rows.Add(CreateAppearanceControls());
        panel.Rows.Add(new TableRow(new TableCell(new Divider())));
        // Only the macro row has ScaleHeight set, so extra height from resizing the dialog goes to
        // the two macro panels.
        panel.Rows.Add(new TableRow(new TableCell(CreateMacroPanels(), true)) { ScaleHeight = true });
        panel.Rows.Add(new TableRow(new TableCell(new LabelSeparator { Text = LOC.STR("Linked toolbar") })));
        panel.Rows.Add(new TableRow(new TableCell(toolBarDropDown)));
        panel.Rows.Add(floatToTop);
        Content = panel;
      }

      Control CreateAppearanceControls()
      {
        var displayStyleList = new EnumRadioButtonList<ItemDisplayStyle>
        {
          Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog),
          Orientation = Orientation.Vertical,
          GetText = v => DisplayStyles[v]
        };
        // Filters the enum values as the list is populated, so ItemDisplayStyle.None gets no radio
        // button of its own.
        displayStyleList.AddValue += (s, e) => e.ShouldAdd = e.Value != ItemDisplayStyle.None; // None has no text: the inherit entry stands for it
        _test = displayStyleList;
        // Inserted at index 0 so the inherit choice comes first. Its key, DisplayStyleParentKey,
        // is what DisplayStyleKey holds when the item takes its style from the tab.
        displayStyleList.Items.Insert(0,
          new ListItem { Text = LOC.STR("Inherit appearance from tab", this), Key = RuiToolBarControlItemEditorModel.DisplayStyleParentKey });
        displayStyleList.SelectedKeyBinding.BindDataContext((RuiToolBarControlItemEditorModel m) => m.DisplayStyleKey);

        var textControl = new TextBox();
        textControl.TextBinding.BindDataContext((RuiToolBarControlItemEditorModel m) => m.Text);

        var controlLayout = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog)
        {
          Rows =
          {
            displayStyleList,
            RhinoLayout.LabelTableLayout(LOC.STR("Text:", this), textControl, true, RhinoLayout.SpacingType.Dialog),
            null
          }
        };

        var layout = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog)
        {
          Rows =
          {
            new TableRow(new TableCell(new LabelSeparator { Text = LOC.STR("Appearance", this) }, true)),
            new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog)
            {
              Rows = { new TableRow(new TableCell(controlLayout, true), new TableCell(CreateImageButtons(), false)) { ScaleHeight = false } }
            },
          }
        };

        return layout;
      }

      /// <summary>
      /// Two stacked split buttons: the first previews and edits the light image, the second the
      /// dark image. A primary click on the light button or its preview opens the SVG import
      /// straight away. The dark image is changed only through its menu.
      /// </summary>
      Control CreateImageButtons()
      {
        var button = new RuiPreviewSplitButton(Model.ImageSize)
        {
          ToolTip = LOC.STR("Light mode image options"),
          Menu = CreateLightContextMenu(),
        };
        button.Preview.Bind(c => c.Image, Model, m => m.LightPreviewImage);
        button.Preview.MouseDown += (s, e) =>
        {
          if (e.Buttons == MouseButtons.Primary)
            OnImportSvgClick(false, true);
        };
        button.MouseDown += (s, e) =>
        {
          if (e.Buttons == MouseButtons.Primary)
            OnImportSvgClick(false, true);
        };

        var darkButton = new RuiPreviewSplitButton(Model.ImageSize)
        {
          ToolTip = LOC.STR("Dark mode image options"),
          DarkMode = true,
          Menu = CreateDarkContextMenu(),
        };
        darkButton.Preview.Bind(c => c.Image, Model, m => m.DarkPreviewImage);

        return new RhinoTableLayout(
          RhinoLayout.PaddingType.None,
          RhinoLayout.SpacingType.Dialog)
        {
          Rows = {button, darkButton, null}
        };
      }

      ContextMenu CreateLightContextMenu()
      {
        var importCommand = new ButtonMenuItem { Text = LOC.STR("Import...", this) };
        importCommand.Click += (s, e) => OnImportSvgClick(false, false);

        var exportCommand = new ButtonMenuItem { Text = LOC.STR("Export...", this) };
        exportCommand.Click += (s, e) => OnExportSvgClick(false);

        return new ContextMenu {
          Items = { importCommand, exportCommand },
        };
      }

      ContextMenu CreateDarkContextMenu()
      {
        var importCommand = new ButtonMenuItem { Text = LOC.STR("Import...", this) };
        // Import from this menu only proceeds when DarkMode is SpeifyDark and a light SVG exists;
        // see OnImportSvgClick.
        importCommand.Command = new Command((s, e) => OnImportSvgClick(true, false));

        var exportCommand = new ButtonMenuItem { Text = LOC.STR("Export...", this) };
        // Exports the dark SVG, or falls back to the light one when no dark SVG is set.
        exportCommand.Command = new Command((s, e) => OnExportSvgClick(true));

        var sameAsLight = new RadioMenuItem
        {
          Text = LOC.STR("Use light image for dark modes"),
          Command = new Command((s, e) => Model.DarkMode = RuiPreviewImage.DarkModeOption.UseSame),
        };
        // The three radio items reflect the model's option flags through bindings; clicking one
        // only sets Model.DarkMode.
        sameAsLight.Bind(c => c.Checked, Model, m => m.UseSameImageOption);

        var convert = new RadioMenuItem
        {
          Text = LOC.STR("Recolor light image for dark modes"),
          Command = new Command((s, e) => Model.DarkMode = RuiPreviewImage.DarkModeOption.AutoConvert),
        };
        convert.Bind(c => c.Checked, Model, m => m.AutoConvertOption);

        var selectSpecific = new RadioMenuItem
        {
          Text = LOC.STR("Use a different image..."),
          Command = new Command((s, e) =>
          {
            // The mode is set first, and an import is opened only when no dark SVG exists yet. If
            // the import is cancelled or leaves SvgDark blank, the mode falls back to AutoConvert
            // so a specific-dark mode is never left without an image.
            Model.DarkMode = RuiPreviewImage.DarkModeOption.SpeifyDark;
            if (string.IsNullOrWhiteSpace(Model.SvgDark))
            {
              OnImportSvgClick(true, true);
              if (string.IsNullOrWhiteSpace(Model.SvgDark))
                Model.DarkMode = RuiPreviewImage.DarkModeOption.AutoConvert;
            }
          }
        )};
        selectSpecific.Bind(c => c.Checked, Model, m => m.SpecifyDarkOption);

        return new ContextMenu {
          Items = { importCommand, exportCommand,
            new SeparatorMenuItem(),
            sameAsLight, convert, selectSpecific },
        };
      }

      Control CreateMacroPanels()
      {
        var panel = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog);
        panel.Rows.Add(new TableRow
        {
          ScaleHeight = true,
          Cells =
          {
            new TableCell(new GroupBox { Text = LOC.STR("Left mouse button", this), Content = new RuiMacroPanel(Model.LeftMacro, true)}, true),
            new TableCell(new GroupBox { Text = LOC.STR("Right mouse button", this), Content= new RuiMacroPanel(Model.Rightacro, true)}, true),
          }
        });

        return panel;
      }

      /// <summary>
      /// Returns null for a blank name. A name that already ends in any filter's extension
      /// (case-insensitive) is kept as is; otherwise the default extension is appended. For
      /// example, with filters "svg" and "png", "icon.PNG" is returned unchanged and "icon" becomes
      /// "icon.svg". Extensions beginning with "*" are ignored when matching.
      /// </summary>
      static string GetFileName(FileDialog dialog, string defaultExtensionWithoutDot)
      {
        string fileName = dialog.FileName;
        if (string.IsNullOrWhiteSpace(fileName))
          return null;
        foreach (var filter in dialog.Filters)
        {
          foreach (var ext in filter.Extensions)
          {
            if (!ext.StartsWith("*") && fileName.EndsWith("." + ext, StringComparison.OrdinalIgnoreCase))
            {
              return fileName;
            }
          }
        }
        return fileName + "." + defaultExtensionWithoutDot;
      }

      void OnImportSvgClick(bool darkMode, bool ignoreDarkModeChecks)
      {
        // For a dark import from the menu, nothing happens unless the model is in SpeifyDark mode
        // and a light SVG already exists.
        if (darkMode && !ignoreDarkModeChecks)
        {
          if (Model.DarkMode != RuiPreviewImage.DarkModeOption.SpeifyDark)
            return;
          if (string.IsNullOrWhiteSpace(Model.Svg))
            return;
        }
        try
        {
          var openDialog = new OpenFileDialog
          {
            Title = LOC.STR("SVG File to Import", this),
            FileName = Model.SvgName,
          };
          openDialog.Filters.Add(new FileFilter(LOC.STR("Scalable Vector Graphics (*.svg)", this), "svg"));
          openDialog.CurrentFilterIndex = 0;

          var rc = openDialog.ShowDialog(this);
          if (rc != DialogResult.Ok)
            return;

          // Model.ImportSvgFile receives a file name that always ends in a filter extension, and
          // darkMode selects which image receives the SVG. Exceptions from the dialog or the
          // import are reported through HostUtils.ExceptionReport instead of propagating.
          Model.ImportSvgFile(GetFileName(openDialog, "svg"), darkMode);
        }
        catch (Exception ex)
        {
          HostUtils.ExceptionReport(ex);
        }
      }

      void OnExportSvgClick(bool darkMode)
      {
        // The dark SVG is exported for dark mode when one is present, and the light SVG otherwise.
        // If neither exists, nothing is offered.
        var svg = !darkMode || string.IsNullOrEmpty(Model.SvgDark) ? Model.Svg : Model.SvgDark;
        if (string.IsNullOrEmpty(svg))
          return;
        var saveDialog = new SaveFileDialog
        {
          Title = LOC.STR("Export Image File"),
          FileName = Model.SvgName,
        };
        saveDialog.Filters.Add(new FileFilter(LOC.STR("Scalable Vector Graphics (*.svg)", this), "svg"));
        saveDialog.Filters.Add(new FileFilter(LOC.STR("Portable Network Graphics (*.png)", this), "png"));
        saveDialog.CurrentFilterIndex = 0;

        var rc = saveDialog.ShowDialog(this);
        if (rc != DialogResult.Ok)
          return;

        // The extension chosen here drives the switch below. "a.svg" is written as raw SVG text,
        // while "a.png" or any other extension is rendered and saved as PNG.
        string filename = GetFileName(saveDialog, "svg");
        try
        {
          System.Drawing.Bitmap preview;
          // GetFileName returns a non-blank name after an OK result, so GetExtension receives a
          // real name here.
          switch (Path.GetExtension(filename).ToLower())
          {
            case ".svg":
              File.WriteAllText(filename, svg);
              break;

            case ".pgn":
            default:
              // A dark export without a separate dark SVG recolors the light one, as the dark preview
              // does, unless the light image is used for dark modes.
              preview = DrawingUtilities.BitmapFromSvg(svg, Model.ImageSize, Model.ImageSize, darkMode && string.IsNullOrEmpty(Model.SvgDark) && !Model.UseSameImageOption);
              if (preview == null)
                break;
              preview.Save(filename, System.Drawing.Imaging.ImageFormat.Png);
              break;
          }
        }
        catch
        {
          // Any failure while rendering or writing is shown to the user with the target file name,
          // and is not rethrown.
          MessageBox.Show(this, string.Format(LOC.STR("Error writing SVG file:\n{0}", this), filename));
        }
      }

      /// <summary>
      /// Static, so the strings are localized by assembly rather than by instance. Its keys are the
      /// only styles GetText can label; None never needs a label because it is filtered out of the
      /// list.
      /// </summary>
      static Dictionary<ItemDisplayStyle, string> DisplayStyles { get; } = new Dictionary<ItemDisplayStyle, string>
      {
        { ItemDisplayStyle.Bitmap, LOC.STR("Image only", typeof(EditorPanel).Assembly) },
        { ItemDisplayStyle.Text, LOC.STR("Text only", typeof(EditorPanel).Assembly) },
        { ItemDisplayStyle.BitmapAndText, LOC.STR("Both image and text", typeof(EditorPanel).Assembly) },
      };

      /// <summary>
      /// Set once in the constructor and never replaced, so every binding and handler in the panel
      /// works on the same model.
      /// </summary>
      public RuiToolBarControlItemEditorModel Model { get; }
      EnumRadioButtonList<ItemDisplayStyle> _test;
    }
  }
}

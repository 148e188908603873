/*
 * Shows a modal Eto dialog for printing or for exporting to PDF or SVG, and turns the user's
 * choices into capture settings. Each public entry point calls ShowPrintDialogHelper. That helper
 * gets a view model from PrintInterfaceTable for the destination, updates it for the document,
 * shows a CommandDialog and saves settings unless the user cancels. Callers then read
 * PrintInterfaceTable.ViewModel to build ViewCaptureSettings or PrintFileOptions. Two static
 * fields, the last document serial and the last PDF folder, are shared by the dialog helper and
 * the save-file dialog, so what one records changes what the next call sees.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Display;
using Rhino.Runtime;
using Rhino.UI.Forms.ViewModels;
using Rhino.FileIO;
using Color = System.Drawing.Color;

namespace Rhino.UI.Forms
{
  public class PrintDialogUi
  {
    private static readonly string g_pdf_dialog_title = Localization.LocalizeString("Export PDF", 334);
    private static readonly string g_svg_dialog_title = Localization.LocalizeString("Export SVG", 333);
    private static readonly string g_print_dialog_title = Localization.LocalizeString("Print Setup", 1586);
    /// <summary>
    /// Last folder used for a PDF save, shared across documents for the whole session; it is
    /// cleared when that folder no longer exists.
    /// </summary>
    private static string m_document_path = string.Empty;
    /// <summary>
    /// Serial of the last document seen, written both by ShowSavePdfFileDialog and
    /// ShowPrintDialogHelper; the helper compares against it to tell the view-model factory whether
    /// the document changed.
    /// </summary>
    private static uint m_previous_doc = 0;

    /// <summary>
    /// Selects which view-model factory the helper uses, whether selected-object mode is cleared,
    /// and which label and extra buttons the dialog gets.
    /// </summary>
    private enum Destination
    {
      Printer,
      Pdf,
      Svg,
    }

    public PrintDialogUi(uint documentRuntimeSerialNumber, PersistentSettings settings)
    {
      // Opens with the printer destination; the settings are persisted only when the dialog
      // returns Success.
      var result = ShowPrintDialog(g_print_dialog_title, documentRuntimeSerialNumber, settings, false, true);
      if (result != Result.Success)
        return;

      // Persists through the shared static view model, not through a local reference.
      PrintInterfaceTable.ViewModel.SaveSettings(settings);
    }

    /// <summary>
    /// Summons the export image (SVG) dialogue and displays it.
    /// </summary>
    /// <param name="documentRuntimeSerialNumber"></param>
    /// <param name="settings"></param>
    /// <returns>Returns a ViewCaptureSettings for the first SVG page on "Save", returns null on cancel.</returns>
    public static ViewCaptureSettings EtoExportSvg(uint documentRuntimeSerialNumber, PersistentSettings settings)
    {
      var result = ShowPrintDialogHelper(g_svg_dialog_title, documentRuntimeSerialNumber, settings, false, Destination.Svg);
      // A missing shared view model is treated the same as a cancel and yields null.
      if (result != Result.Success || PrintInterfaceTable.ViewModel == null)
        return null;

      PrintInterfaceTable.ViewModel.SaveSettings(settings);
      return PrintInterfaceTable.ViewModel.BuildViewCaptureSettings(false, true);
    }

    /// <summary>
    /// This EtoExportSvgArray function displays the export image (SVG) dialogue and returns an array of ViewCaptureSettings depending on the selected options.
    /// </summary>
    /// <param name="documentRuntimeSerialNumber"></param>
    /// <param name="settings"></param>
    /// <returns>Returns an array of ViewCaptureSettings or a single ViewCaptureSettings if "SingleExport" is selected or null on cancel.</returns>
    public static ViewCaptureSettings[] EtoExportSvgArray(uint documentRuntimeSerialNumber, PersistentSettings settings, FileWriteOptions options)
    {
      // The file options' selected-only flag becomes the helper's forced flag, which is passed to
      // Update after the export path has cleared OnlySelectedObjects.
      var result = ShowPrintDialogHelper(g_svg_dialog_title, documentRuntimeSerialNumber, settings, options.WriteSelectedObjectsOnly, Destination.Svg);
      if (result != Result.Success || PrintInterfaceTable.ViewModel == null)
        return null;

      PrintInterfaceTable.ViewModel.SaveSettings(settings);
      // With multiple layouts, one settings object per page comes from GetVcsPages, and the page
      // keys are dropped.
      if (PrintInterfaceTable.ViewModel.MultipleLayouts)
      {
        var vcsList = PrintInterfaceTable.ViewModel.GetVcsPages();
        return vcsList.Select(c => c.Value).ToArray();
      }

      // Only one export option is available
      var vcs = PrintInterfaceTable.ViewModel.BuildViewCaptureSettings(false, true);
      // A null capture from the single-layout path also returns null, so callers cannot tell it
      // apart from a cancel.
      if (vcs == null)
        return null;
      return new Rhino.Display.ViewCaptureSettings[] { vcs };
    }

    /// <summary>
    /// This EtoExportPdf function displays the export PDF dialogue to the user and returns a list of export options. Does not save PDF files.
    /// </summary>
    /// <param name="documentRuntimeSerialNumber"></param>
    /// <param name="settings"></param>
    /// <param name="selectedObjectsOnly"></param>
    /// <returns>Returns a list of export options for each layout or a single export option if "SingleExport" is selected. Returns an empty list if no layouts are selected. Returns null if the PDF Export dialog is canceled.</returns> 
    public static List<KeyValuePair<string, ViewCaptureSettings>> EtoExportPdf(uint documentRuntimeSerialNumber, PersistentSettings settings, bool selectedObjectsOnly)
    {
      try
      {
        // Cancel returns null, while any exception below returns an empty list, so callers can
        // distinguish the two.
        var result = ShowPrintDialogHelper(g_pdf_dialog_title, documentRuntimeSerialNumber, settings, selectedObjectsOnly, Destination.Pdf);
        if (result != Result.Success)
          return null;

        var viewCaptureSettingsList = new List<KeyValuePair<string, ViewCaptureSettings>>();
        // Multi-layout mode returns each page with its key; single mode returns one entry with an
        // empty key.
        if (PrintInterfaceTable.ViewModel.MultipleLayouts)
        {
          var vcsList = PrintInterfaceTable.ViewModel.GetVcsPages();
          viewCaptureSettingsList.AddRange(vcsList.Select(vcs => new KeyValuePair<string, ViewCaptureSettings>(vcs.Key, vcs.Value)));
        }
        else
        {
          // In this method the settings are saved again only on the single-layout branch.
          if (PrintInterfaceTable.ViewModel != null)
            PrintInterfaceTable.ViewModel.SaveSettings(settings);

          viewCaptureSettingsList.Add(new KeyValuePair<string, ViewCaptureSettings>(string.Empty, PrintInterfaceTable.ViewModel.BuildViewCaptureSettings(false, true)));
        }
        RhinoApp.WriteLine(Localization.LocalizeString("PDF saved successfully", 696));
        return viewCaptureSettingsList;
      }
      catch (Exception ex)
      {
        // The exception is reported and swallowed, so the caller receives an empty list rather
        // than an exception.
        HostUtils.DebugString("Exception caught during ETOExportPDF");
        HostUtils.ExceptionReport(ex);
        return new List<KeyValuePair<string, ViewCaptureSettings>>();
      }
    }

    /// <summary>
    /// This EtoExportPdfPrintOptions function displays the export PDF dialogue and returns a list of PrintFileOptions for multiple character output.
    /// </summary>
    /// <param name="documentRuntimeSerialNumber"></param>
    /// <param name="settings"></param>
    /// <param name="selectedObjectsOnly"></param>
    /// <returns>Returns a list of PrintFileOptions, otherwise returns null if the PDF Export dialog is canceled. Returns an empty list if no layouts are selected.</returns>
    public static List<PrintFileOptions> EtoExportPdfPrintOptions(uint documentRuntimeSerialNumber, PersistentSettings settings, bool selectedObjectsOnly)
    {
      try
      {
        var result = ShowPrintDialogHelper(g_pdf_dialog_title, documentRuntimeSerialNumber, settings, selectedObjectsOnly, Destination.Pdf);
        if (result != Result.Success)
          return null;

        var printFileOptions = new List<PrintFileOptions>();
        // Multi-layout mode takes the view model's prebuilt options; single mode wraps one capture
        // in a PrintFileOptions that sets only Vcs.
        if (PrintInterfaceTable.ViewModel.MultipleLayouts)
        {
          var pfo = PrintInterfaceTable.ViewModel.GetPrintFileOptions();
          printFileOptions.AddRange(pfo);
        }
        else
        {
          var viewCaptureSettings = PrintInterfaceTable.ViewModel.BuildViewCaptureSettings(false, true);
          PrintFileOptions pfo = new PrintFileOptions { Vcs = viewCaptureSettings };
          printFileOptions.Add(pfo);
        }
        // Settings are saved after the options are built, on both branches.
        if (PrintInterfaceTable.ViewModel != null)
          PrintInterfaceTable.ViewModel.SaveSettings(settings);

        return printFileOptions;
      }
      catch (Exception ex)
      {
        HostUtils.DebugString("Exception caught during ETOExportPDF");
        HostUtils.ExceptionReport(ex);
        return new List<PrintFileOptions>();
      }
    }

    /// <summary>
    /// Shows save file dialog and returns dialog result and save path.
    /// </summary>
    /// <param name="documentName"></param>
    /// <param name="documentRuntimeSerial"></param>
    /// <param name="path"></param>
    /// <returns></returns>
    public static DialogResult ShowSavePdfFileDialog(string documentName, uint documentRuntimeSerial, out string path)
    {
      // The path starts empty, so a cancelled dialog hands back "" to the caller.
      path = "";

      var rhinoDoc = RhinoDoc.FromRuntimeSerialNumber(documentRuntimeSerial);
      if (rhinoDoc != null)
      {
      // The document's folder replaces the remembered one only when it resolves to a non-null
      // value; otherwise the last used folder is kept.
      var doc_path = Path.GetDirectoryName(rhinoDoc.Path);
      if (doc_path != null)
      {
      if (m_document_path != doc_path || m_previous_doc != documentRuntimeSerial)
        m_document_path = doc_path;
      }
      // Recording the serial here means a ShowPrintDialogHelper call that follows for the same
      // document sees it as unchanged.
      m_previous_doc = documentRuntimeSerial;
      }
      Uri save_pdf_path = null;
      // A missing folder, including the empty string, is cleared and leaves save_pdf_path null, so
      // both dialogs fall back to the default directory.
      if (!Directory.Exists(m_document_path))
      {
        m_document_path = string.Empty;
      }
      else
      {
        save_pdf_path = new Uri(m_document_path);
      }

      // When CustomPdfSavePath is on and a remembered folder exists, that folder wins; otherwise a
      // non-empty FileDialogDefaults directory is used, and failing that the dialog's own start
      // location.
      var useCustomPdfPath = PersistentSettings.RhinoAppSettings.GetBool("CustomPdfSavePath", false);
      var defaultDirectory = FileDialogDefaults.GetDefaultDirectory(FileDialogType.SavePdf);
      
      // A folder picker replaces the file dialog only when multi-file export and multiple layouts
      // are both on, because EtoExportPdf then writes one numbered file per page into that folder.
      if (PrintInterfaceTable.ViewModel != null
          && PrintInterfaceTable.ViewModel.MultiFileExportEnabled
          && PrintInterfaceTable.ViewModel.MultipleLayouts)
      {
        var folderDialog = new SelectFolderDialog
        {
          Title = g_pdf_dialog_title
        };

        if (save_pdf_path != null && useCustomPdfPath)
        {
          folderDialog.Directory = m_document_path;
        }
        else if (!string.IsNullOrEmpty(defaultDirectory))
        {
          folderDialog.Directory = defaultDirectory;
        }

        DialogResult folderResult = folderDialog.ShowDialog(RhinoEtoApp.MainWindow);
        // The chosen folder becomes both the remembered path and the default directory. This
        // branch returns before the file-in-use check.
        if (folderResult == DialogResult.Ok)
        {
          path = folderDialog.Directory;
          m_document_path = path; 
          FileDialogDefaults.SetDefaultDirectory(FileDialogType.SavePdf, path);
        }
        return folderResult;
      }

      var saveFileDialog = new SaveFileDialog
      {
        CheckFileExists = false,
        Title = g_pdf_dialog_title,
        FileName = documentName
      };

      if (save_pdf_path != null && useCustomPdfPath)
      {
        saveFileDialog.Directory = save_pdf_path;
      }
      else if (!string.IsNullOrEmpty(defaultDirectory))
      {
        saveFileDialog.Directory = new Uri(defaultDirectory);
      }
      
      // This single filter restricts the dialog to .pdf.
      saveFileDialog.Filters.Add(new FileFilter(Localization.LocalizeString("PDF", 1583), new string[] { ".pdf" }));
      saveFileDialog.CurrentFilter = saveFileDialog.Filters[0];
      DialogResult result = saveFileDialog.ShowDialog(RhinoEtoApp.MainWindow);
      if (result == DialogResult.Ok)
      {
        path = saveFileDialog.FileName;
        // The file's directory, not the file, is remembered for the next save.
        m_document_path = Path.GetDirectoryName(path);
        FileDialogDefaults.SetDefaultDirectory(FileDialogType.SavePdf, m_document_path);
      }

      // The check runs even after a cancel; with path still "", File.Exists is false, so the
      // Cancel result comes back unchanged. Abort means the user gave up on a locked file.
      if (IsPdfInUse(path))
        return DialogResult.Abort;

      return result;
    }

    /// <summary>
    /// Loops while the file is locked: Retry tests again, and any other answer returns true.
    /// Returns false once the file is free or absent.
    /// </summary>
    public static bool IsPdfInUse(string path)
    {
      var message = string.Format(Localization.LocalizeString("The process cannot access the file\n'{0}'\nbecause it is being used by another process.", 4962), path);
      while (IsFileInUse(path))
      {
        if (Dialogs.ShowMessage(
              message,
              Localization.LocalizeString("Error", 3223),
              ShowMessageButton.RetryCancel,
              ShowMessageIcon.Warning 
          ) != ShowMessageResult.Retry)
          return true;
      }

      return false;
    }

    /// <summary>
    /// Tries an exclusive read-write open. A missing file counts as not in use, and any exception,
    /// including a permission error, counts as in use.
    /// </summary>
    public static bool IsFileInUse(string filePath)
    {
      try
      {
        if (!File.Exists(filePath))
          return false;

        // FileMode.Open never creates the file, and the handle is released at once by the using
        // block.
        using (_ = File.Open(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
        {
          // If no exception was thrown, the file is not in use
          return false;
        }
      }
      catch (IOException)
      {
        // The file is being used by another process
        return true;
      }
      catch (UnauthorizedAccessException)
      {
        // The current user does not have permission to access the file
        return true;
      }
      catch (Exception)
      {
        // Some other error occurred
        return true;
      }
    }
    
    /// <summary>
    /// Asks for the destination first, then shows the options dialog, then writes the PDFs itself.
    /// The base name is the document name without its extension.
    /// </summary>
    public static void EtoExportPdf(uint documentRuntimeSerialNumber, PersistentSettings settings)
    {
      var rhinoDoc = RhinoDoc.FromRuntimeSerialNumber(documentRuntimeSerialNumber);
      var documentName = string.Empty;
      if (rhinoDoc != null)
        documentName = Path.GetFileNameWithoutExtension(rhinoDoc.Name);

      // Because the save dialog records the serial first, the helper call below sees the document
      // as unchanged.
      var dialogResult = ShowSavePdfFileDialog(documentName, documentRuntimeSerialNumber, out var path);
      if (dialogResult != DialogResult.Ok)
        return;

      Result result = ShowPrintDialogHelper(g_pdf_dialog_title, documentRuntimeSerialNumber, settings, false, Destination.Pdf);
      if (result != Result.Success)
        return;

      PrintInterfaceTable.ViewModel.SaveSettings(settings);

      var savingLayoutString = Localization.LocalizeString("Saving layout", 690);

      // Save a PDF for each page (MULTIPLE layout type)
      if (PrintInterfaceTable.ViewModel.MultipleLayouts)
      {
        // The folder-picker result is a directory, so files are named after the document; a file
        // path supplies its own name and directory.
        var vcsList = PrintInterfaceTable.ViewModel.GetVcsPages();

        var isFolder = Directory.Exists(path);
        var fileName = isFolder ? documentName : Path.GetFileNameWithoutExtension(path);
        var directoryPath = isFolder ? path : Path.GetDirectoryName(path);
        // The numbering starts at 1: three pages with base name "Part" give Part_1.pdf, Part_2.pdf
        // and Part_3.pdf.
        var i = 1;

        foreach (var vcs in vcsList)
        {
          // A fresh FilePdf per page makes each page its own file. A null result means the PDF
          // plug-in did not load, and the whole export stops.
          var pdf = FilePdf.Create();
          if (pdf == null)
          {
            RhinoApp.WriteLine(Localization.LocalizeString("Failed to load PDF Export plug-in", 802));
            return;
          }

          pdf.AddPage(vcs.Value);
          // Numbered names are used only when there is more than one page; a lone page goes to the
          // chosen path, or to folder/name.pdf.
          if (vcsList.Count > 1)
          {
            string outputFileName = $"{fileName}_{i++}.pdf";
            // directoryPath is null when Path.GetDirectoryName returns null, and the export then
            // stops.
            if (directoryPath != null)
            {
              string outputFile = Path.Combine(directoryPath, outputFileName);
              pdf.Write(outputFile);
              // The file existing after Write is the only success test, and the first missing file
              // stops the remaining pages.
              if (File.Exists(outputFile))
                RhinoApp.WriteLine("File saved successfully " + outputFile);
              else
              {
                RhinoApp.WriteLine("Failed to save " + outputFile);
                return;
              }
            }
            else
            {
              RhinoApp.WriteLine(Localization.LocalizeString("Failed to save to path", 3147));
              return;
            }
          }
          else
            pdf.Write(isFolder ? Path.Combine(path, fileName + ".pdf") : path);
        }
      }
      // Save a single PDF for all pages
      else
      {
        // In single-layout mode, one capture built from the view model becomes the only page of
        // the chosen file.
        var pdf = FilePdf.Create();
        if (pdf == null)
        {
          RhinoApp.WriteLine(Localization.LocalizeString("Failed to load PDF Export plug-in", 802));
          return;
        }

        pdf.AddPage(PrintInterfaceTable.ViewModel.BuildViewCaptureSettings(false, true));
        pdf.Write(path);
        RhinoApp.WriteLine(File.Exists(path) ? Localization.LocalizeString("PDF saved successfully", 691) : "Failed to save " + path);
      }
    }

    public static Result ShowPrintDialog(string dialogTitle, uint documentRuntimeSerialNumber, PersistentSettings settings, bool selectedObjectsOnly, bool showPrinterDestinations)
    {
      // Always uses the printer destination.
      return ShowPrintDialogHelper(dialogTitle, documentRuntimeSerialNumber, settings, selectedObjectsOnly, Destination.Printer);
    }

    internal static Result ShowPrintDialog(string dialogTitle, uint documentRuntimeSerialNumber, PersistentSettings settings, bool selectedObjectsOnly, bool showPrinterDestinations, Action<PrintOptionsViewModel> configure)
    {
      // The configure callback is forwarded so it can adjust the view model after Update and
      // before the dialog is built.
      return ShowPrintDialogHelper(dialogTitle, documentRuntimeSerialNumber, settings, selectedObjectsOnly, Destination.Printer, configure);
    }

    private static Result ShowPrintDialogHelper(string dialogTitle, uint documentRuntimeSerialNumber, PersistentSettings settings, bool forceSelectedObjectsOnly, Destination destination, Action<PrintOptionsViewModel> configure = null)
    {
      var doc_has_changed = false;
      // doc_has_changed is true only on the first call after the serial differs from the stored
      // one.
      if (m_previous_doc != documentRuntimeSerialNumber)
      {
        m_previous_doc = documentRuntimeSerialNumber;
        doc_has_changed = true;
      }
      PrintOptionsViewModel viewModel = null;
      switch (destination)
      {
        case Destination.Printer:
          viewModel = PrintInterfaceTable.GetViewModelForPrinting(settings, doc_has_changed);
          break;
        case Destination.Pdf:
          viewModel = PrintInterfaceTable.GetViewModelForPdf(settings, doc_has_changed);
          break;
        case Destination.Svg:
          viewModel = PrintInterfaceTable.GetViewModelForSvg(settings, doc_has_changed);
          break;
      }
      // A null view model from the factory fails without showing any dialog.
      if (viewModel == null)
        return Result.Failure;

      // Don't let exports to PDF or SVG show selected objects only -
      // this differs from the existing Print command, where "n object".
      // selected changes the operation not from a full layout print to
      // a selection, but to rather an object art placement on paper.
      if (destination != Destination.Printer)
        viewModel.OnlySelectedObjects = false;

      viewModel.Update(documentRuntimeSerialNumber, settings, forceSelectedObjectsOnly);

      // The caller's changes come last, after the reset and Update.
      configure?.Invoke(viewModel);

      var printInterfaceTable = new PrintInterfaceTable(viewModel);

      var projectDialog = new CommandDialog
      {
        MinimumSize = new Size(900, 600),
        Size = new Size(900, 600),
        Resizable = true,
        Title = dialogTitle,
        Maximizable = true,
        Minimizable = true
      };

      // Deferred with AsyncInvoke so the table's width is measured after layout. A width of 0 or
      // less means the table is not laid out yet, so nothing is changed.
      projectDialog.Shown += (sender, args) =>
      {
        Application.Instance.AsyncInvoke(() =>
        {
          if (printInterfaceTable.Width <= 0) return;
          // The extra width is the dialog chrome around the content. Example: dialog 900, table
          // 880 gives an extra 20; with MinimumContentWidth 950, the minimum becomes 970, which is
          // above 900, so it is raised.
          var extraWidth = projectDialog.Width - printInterfaceTable.Width;
          if (extraWidth < 0) extraWidth = 0;
          var minWidth = printInterfaceTable.MinimumContentWidth + extraWidth;
          if (minWidth > projectDialog.MinimumSize.Width)
          {
            projectDialog.MinimumSize = new Size(minWidth, projectDialog.MinimumSize.Height);
          }
        });
      };

      var openAfterCheckBox = new CheckBox { Text = Localization.LocalizeString("Open after saving", 1554) };
      // Bound to the selected printer: checked mirrors OpenAfterSave, and it is visible only when
      // IsRhinoPdf is true.
      openAfterCheckBox.BindDataContext(c => c.Checked, (PrintOptionsViewModel m) => m.SelectedPrinter.OpenAfterSave);
      openAfterCheckBox.BindDataContext(c => c.Visible, (PrintOptionsViewModel m) => m.SelectedPrinter.IsRhinoPdf, DualBindingMode.TwoWay, false, false);
      openAfterCheckBox.DataContext = viewModel;

      var controlPaddingTable = new TableLayout();
      controlPaddingTable.Rows.Add(new TableRow(new TableCell(openAfterCheckBox, false)));

      // SVG gets a Save label; both PDF and printer keep the Print label.
      if (destination == Destination.Svg)
        projectDialog.DefaultButton.Text = Localization.LocalizeString("Save", 1555);
      else
        projectDialog.DefaultButton.Text = Localization.LocalizeString("Print", 3151);

      if (destination == Destination.Printer)
      {
        // The button row is found as the parent TableLayout of the first Button child; if it is
        // not a TableLayout, no extra controls are added.
        var buttonTableLayout = projectDialog.Children.OfType<Button>().FirstOrDefault()?.Parent as TableLayout;
        if (buttonTableLayout != null)
        {
          var closeButton = new Button { Text = Localization.LocalizeString("C&lose", 3236) };
          closeButton.Tag = "close";
          // Closing with Result.Nothing is not Cancel, so it takes the OnClose and save-settings
          // path below.
          closeButton.Click += (s, e) =>
          {
            projectDialog.Close(Result.Nothing);
          };

          CheckBox showPrintLogCheckBox = new CheckBox { Text = LOC.STR("Show print log") };
          showPrintLogCheckBox.BindDataContext(c => c.Checked, (PrintOptionsViewModel m) => m.ShowPrintLog);
          showPrintLogCheckBox.DataContext = viewModel;

          var printButtonRow = buttonTableLayout.Rows.FirstOrDefault();
          if (printButtonRow != null)
          {
            // Controls are inserted only when the row has exactly five cells. Each insertion
            // shifts the later indices: on Windows Close goes to 3, the checkbox to 1 and the log
            // to 0; on macOS the checkbox goes to 3, ahead of Close, and the log to 1.
            if (printButtonRow.Cells.Count == 5)
            {
              printButtonRow?.Cells.Insert(3, closeButton);
              if (HostUtils.RunningOnWindows)
                printButtonRow?.Cells.Insert(1, openAfterCheckBox);

              if (HostUtils.RunningOnOSX)
                printButtonRow?.Cells.Insert(3, openAfterCheckBox);

              printButtonRow.Cells.Insert(HostUtils.RunningOnOSX ? 1 : 0, showPrintLogCheckBox);
            }
            // The close button becomes the abort button even when the row was not five cells and
            // the button was never placed.
            projectDialog.AbortButton = closeButton;
          }
        }
      }

      projectDialog.Content = printInterfaceTable;
      EtoExtensions.SetPositionType(projectDialog, typeof(PrintInterfaceTable));

      var dialogResult = projectDialog.ShowModal(RhinoEtoApp.MainWindow);
      // Only a printer cancel resets the view model; a PDF or SVG cancel leaves it as edited.
      // Every other result runs OnClose and saves the settings.
      if (dialogResult == Result.Cancel)
      {
        if (destination == Destination.Printer)
        {
          printInterfaceTable.ResetPrintViewModel();
        }
      }
      else
      {
        viewModel.OnClose();
        viewModel.SaveSettings(settings);
      }

      // Clears the table's binding to the view model once the modal dialog has returned.
      printInterfaceTable.DataContext = null;

      return dialogResult;
    }
  }
}

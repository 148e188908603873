/*
 * Backs a dialog that exports a document's markups to a multi-page PDF. The constructor reads
 * saved options from a persistent settings child and lists each non-deleted markup as a checkable
 * item with a thumbnail. Most option setters write their new value back to the same settings.
 * OkToClose requires at least one checked item, asks for a file path and checks whether the file
 * is in use. It then calls ExportToPdf, which finds the document again by its runtime serial
 * number and lays out one page per markup: the bitmap is fitted inside the margins, above a footer
 * of metadata and wrapped comments.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.Resources;
using Rhino.Runtime;
using Rhino.UI.Forms;
using Rhino.UI.Forms.ViewModels;

namespace Rhino.UI.DialogPanels
{
  class MarkupExportViewModel : ViewModel
  {
    /// <summary>
    /// The document is held by runtime serial number rather than by reference, and is looked up
    /// again on each use; it is 0 when no document was passed.
    /// </summary>
    readonly uint m_doc_sn;

    public MarkupExportViewModel(RhinoDoc doc, IEnumerable<Guid> preselectedIds)
    {
      m_doc_sn = doc?.RuntimeSerialNumber ?? 0;
      PageSizes = BuildPageSizes();

      // A null preselection is treated as empty, and an empty preselection checks every listed
      // markup.
      var preselected = new HashSet<Guid>(preselectedIds ?? Enumerable.Empty<Guid>());

      m_include_file_name = GetBool("IncludeFileName", true);
      m_include_markup_name = GetBool("IncludeMarkupName", true);
      m_include_author = GetBool("IncludeAuthor", true);
      m_include_date = GetBool("IncludeDate", true);
      m_include_comments = GetBool("IncludeComments", true);
      m_open_after_save = GetBool("OpenAfterSave", true);
      // The default passed in is the field initializer's 0.25, because field initializers run
      // before the constructor body.
      m_margin_inches = GetDouble("MarginInches", m_margin_inches);
      // Metric documents default to index 2 (millimeters) and all others to index 0 (inches).
      var defaultUnitIndex = doc?.IsMetricUnitSystem(true) == true ? 2 : 0;
      // The stored index is clamped to 0..2 so it always matches MarginUnitNames and MarginUnits;
      // for example, a stored 5 becomes 2.
      m_margin_unit_index = Math.Min(2, Math.Max(0, GetInt("MarginUnitIndex", defaultUnitIndex)));

      if (doc?.Markups == null)
        return;

      // The count is read once into i before the loop starts.
      for (int i = doc.Markups.Count, i1 = 0; i1 < i; i1++)
      {
        var markup = doc.Markups.FindIndex(i1);
        if (markup == null || markup.IsDeleted)
          continue;

        // If building the thumbnail fails, the error is reported and the markup is still listed,
        // with no image.
        Image thumbnail = null;
        try
        {
          var bmp = markup.Thumbnail(48);
          if (bmp != null)
            thumbnail = bmp.ToEto();
        }
        catch (Exception ex)
        {
          HostUtils.ExceptionReport(ex);
        }

        // An unnamed markup takes its label from its loop position plus one, not from
        // markup.Index.
        MarkupCollection.Add(new MarkupExportItem
        {
          Index = markup.Index,
          Name = string.IsNullOrEmpty(markup.Name) ? string.Format(Localization.LocalizeString("Markup {0}", 5085), i1 + 1) : markup.Name,
          Thumbnail = thumbnail,
          Checked = preselected.Count == 0 || preselected.Contains(markup.Id)
        });
      }
    }

    public FilterCollection<MarkupExportItem> MarkupCollection { get; } = new FilterCollection<MarkupExportItem>();
    public PageSizeInfo[] PageSizes { get; }

    int m_page_size_index;
    public int PageSizeIndex
    {
      get => m_page_size_index;
      set => SetProperty(value, ref m_page_size_index);
    }

    bool m_landscape;
    public bool Landscape
    {
      get => m_landscape;
      set => SetProperty(value, ref m_landscape);
    }

    /// <summary>
    /// Starts at 150, one of the Resolutions values; Dpi, PageSizeIndex and Landscape are never
    /// written to settings.
    /// </summary>
    int m_dpi = 150;
    public int Dpi
    {
      get => m_dpi;
      set => SetProperty(value, ref m_dpi);
    }

    double m_margin_inches = 0.25;
    /// <summary>Margin size in inches (the canonical value).</summary>
    public double MarginInches
    {
      get => m_margin_inches;
      set
      {
        // Settings are written only when SetProperty reports a real change.
        if (SetProperty(value, ref m_margin_inches))
          SetDouble("MarginInches", value);
      }
    }

    int m_margin_unit_index;
    public int MarginUnitIndex
    {
      get => m_margin_unit_index;
      set
      {
        // Changing the unit leaves the inch value alone, but MarginValue must be redisplayed in
        // the new unit.
        if (SetProperty(value, ref m_margin_unit_index))
        {
          SetInt("MarginUnitIndex", value);
          RaisePropertyChanged(nameof(MarginValue));
        }
      }
    }

    /// <summary>Margin size expressed in the currently selected display unit.</summary>
    public double MarginValue
    {
      // 0.25 in shown in millimeters is 0.25 × 25.4 = 6.35; entering 10 mm stores 10 / 25.4 ≈
      // 0.3937 in.
      get => m_margin_inches * RhinoMath.UnitScale(UnitSystem.Inches, MarginUnits);
      set => MarginInches = value * RhinoMath.UnitScale(MarginUnits, UnitSystem.Inches);
    }

    /// <summary>
    /// Any index other than 1 or 2 falls back to inches.
    /// </summary>
    UnitSystem MarginUnits => m_margin_unit_index switch
    {
      1 => UnitSystem.Centimeters,
      2 => UnitSystem.Millimeters,
      _ => UnitSystem.Inches,
    };

    bool m_include_file_name;
    public bool IncludeFileName
    {
      get => m_include_file_name;
      set
      {
        if (SetProperty(value, ref m_include_file_name))
          SetBool("IncludeFileName", value);
      }
    }

    bool m_include_markup_name;
    public bool IncludeMarkupName
    {
      get => m_include_markup_name;
      set
      {
        if (SetProperty(value, ref m_include_markup_name))
          SetBool("IncludeMarkupName", value);
      }
    }

    bool m_include_author;
    public bool IncludeAuthor
    {
      get => m_include_author;
      set
      {
        if (SetProperty(value, ref m_include_author))
          SetBool("IncludeAuthor", value);
      }
    }

    bool m_include_date;
    public bool IncludeDate
    {
      get => m_include_date;
      set
      {
        if (SetProperty(value, ref m_include_date))
          SetBool("IncludeDate", value);
      }
    }

    bool m_include_comments;
    public bool IncludeComments
    {
      get => m_include_comments;
      set
      {
        if (SetProperty(value, ref m_include_comments))
          SetBool("IncludeComments", value);
      }
    }

    bool m_open_after_save = true;
    public bool OpenAfterSave
    {
      get => m_open_after_save;
      set
      {
        if (SetProperty(value, ref m_open_after_save))
          SetBool("OpenAfterSave", value);
      }
    }

    /// <summary>
    /// The bucket is looked up on every access; if app settings are unavailable, the getters below
    /// return their defaults and the setters do nothing.
    /// </summary>
    static PersistentSettings SettingsBucket => PersistentSettings.RhinoAppSettings?
      .AddChild("UI")?
      .AddChild("MarkupExportToPdf");

    static bool GetBool(string key, bool defaultValue) =>
      SettingsBucket?.GetBool(key, defaultValue) ?? defaultValue;

    static void SetBool(string key, bool value) => SettingsBucket?.SetBool(key, value);

    static int GetInt(string key, int defaultValue) =>
      SettingsBucket?.GetInteger(key, defaultValue) ?? defaultValue;

    static void SetInt(string key, int value) => SettingsBucket?.SetInteger(key, value);

    static double GetDouble(string key, double defaultValue) =>
      SettingsBucket?.GetDouble(key, defaultValue) ?? defaultValue;

    static void SetDouble(string key, double value) => SettingsBucket?.SetDouble(key, value);

    public static readonly int[] Resolutions = { 72, 150, 300, 600 };

    /// <summary>
    /// The order here must match the index mapping in MarginUnits: 0 inches, 1 centimeters, 2
    /// millimeters.
    /// </summary>
    public static readonly string[] MarginUnitNames =
    {
      Localization.LocalizeString("inches", 5319),
      Localization.LocalizeString("centimeters", 5320),
      Localization.LocalizeString("millimeters", 5321),
    };

    /// <summary>
    /// Shared by every MarkupExportItem as its checked-state icon.
    /// </summary>
    public static readonly Icon CheckImage = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.CheckmarkPng, new Size(16, 16));

    /// <summary>
    /// Sizes are stored in inches, in portrait; A sizes are converted from millimeters, for example
    /// 210 / 25.4 ≈ 8.2677.
    /// </summary>
    static readonly PageSizeInfo[] StandardPageSizes =
    {
      new PageSizeInfo(Localization.LocalizeString("Letter (8.5 x 11 in)", 5079), 8.5, 11.0),
      new PageSizeInfo(Localization.LocalizeString("Legal (8.5 x 14 in)", 5080), 8.5, 14.0),
      new PageSizeInfo(Localization.LocalizeString("Tabloid (11 x 17 in)", 5081), 11.0, 17.0),
      new PageSizeInfo(Localization.LocalizeString("A4 (210 x 297 mm)", 5082), 8.2677, 11.6929),
      new PageSizeInfo(Localization.LocalizeString("A3 (297 x 420 mm)", 5083), 11.6929, 16.5354),
      new PageSizeInfo(Localization.LocalizeString("A5 (148 x 210 mm)", 5084), 5.8268, 8.2677),
    };

    /// <summary>
    /// A display name plus a portrait width and height in inches; orientation is applied later from
    /// Landscape.
    /// </summary>
    internal readonly struct PageSizeInfo
    {
      public PageSizeInfo(string name, double widthInches, double heightInches)
      {
        Name = name;
        WidthInches = widthInches;
        HeightInches = heightInches;
      }

      public string Name { get; }
      public double WidthInches { get; }
      public double HeightInches { get; }
    }

    // Custom pages are converted to inches, and width/height are swapped if needed
    // so every stored size is portrait and the landscape flag sets the orientation.
    static PageSizeInfo[] BuildPageSizes()
    {
      // The standard sizes come first, so PageSizeIndex 0 to 5 always means those entries and
      // custom pages follow them.
      var pages = new List<PageSizeInfo>(StandardPageSizes);

      PrintedPageDefinition[] custom = null;
      try
      {
        // If reading custom pages fails, only the standard sizes are offered.
        custom = FilePdf.GetCustomPages();
      }
      catch (System.Exception ex)
      {
        HostUtils.ExceptionReport(ex);
      }

      foreach (var page in custom ?? Array.Empty<PrintedPageDefinition>())
      {
        try
        {
          // Pages with no description are skipped, as are pages with a non-positive converted
          // size.
          if (page == null || string.IsNullOrWhiteSpace(page.Description))
            continue;

          var inchesScale = RhinoMath.UnitScale(page.Units, UnitSystem.Inches);
          double widthInches = page.Width * inchesScale;
          double heightInches = page.Height * inchesScale;
          if (widthInches <= 0 || heightInches <= 0)
            continue;

          if (widthInches > heightInches)
          {
            var tmp = widthInches;
            widthInches = heightInches;
            heightInches = tmp;
          }

          // The label uses the page's original width, height and units, so it may read as
          // landscape even though the stored size was swapped to portrait.
          var name = PrintOptionsViewModel.FormatUserPresetDisplayName(
            page.Description, page.Width, page.Height, page.Units);
          pages.Add(new PageSizeInfo(name, widthInches, heightInches));
        }
        catch (System.Exception ex)
        {
          HostUtils.ExceptionReport(ex);
        }
      }

      return pages.ToArray();
    }

    double PageWidthInches
    {
      get
      {
        // Landscape swaps the stored dimensions; Letter in landscape gives 11 in wide by 8.5 in
        // high.
        var size = PageSizes[m_page_size_index];
        return !m_landscape ? size.WidthInches : size.HeightInches;
      }
    }

    double PageHeightInches
    {
      get
      {
        var size = PageSizes[m_page_size_index];
        return !m_landscape ? size.HeightInches : size.WidthInches;
      }
    }

    public override bool OkToClose(object parent)
    {
      // Null entries are ignored; returning false keeps the dialog open.
      var selected = MarkupCollection.Where(item => item != null && item.Checked).ToList();
      if (selected.Count == 0)
      {
        Dialogs.ShowMessage(
          Localization.LocalizeString("Select at least one markup to export.", 5086),
          Localization.LocalizeString("Export Markups to PDF", 5087),
          ShowMessageButton.OK,
          ShowMessageIcon.Information);
        return false;
      }

      var path = PromptForPdfPath();
      if (string.IsNullOrEmpty(path))
        return false;

      // A file reported as in use stops the export before anything is written.
      if (PrintDialogUi.IsPdfInUse(path))
        return false;

      return ExportToPdf(selected, path);
    }

    string PromptForPdfPath()
    {
      var doc = RhinoDoc.FromRuntimeSerialNumber(m_doc_sn);
      var defaultName = string.Empty;
      if (doc != null)
      {
        // "Part.3dm" gives "Part_markups"; with no name and no path the default is "markups".
        defaultName = Path.GetFileNameWithoutExtension(doc.Name);
        if (string.IsNullOrEmpty(defaultName) && !string.IsNullOrEmpty(doc.Path))
          defaultName = Path.GetFileNameWithoutExtension(doc.Path);
      }
      if (string.IsNullOrEmpty(defaultName))
        defaultName = "markups";
      else
        defaultName += "_markups";

      var dlg = new SaveFileDialog
      {
        CheckFileExists = false,
        Title = Localization.LocalizeString("Export Markups to PDF", 5088),
        FileName = defaultName,
      };
      dlg.Filters.Add(new FileFilter(Localization.LocalizeString("PDF", 5089), ".pdf"));
      dlg.CurrentFilter = dlg.Filters[0];

      // Returns null on cancel, which OkToClose treats as "do not close".
      return dlg.ShowDialog(RhinoEtoApp.MainWindow) == DialogResult.Ok
        ? dlg.FileName
        : null;
    }

    bool ExportToPdf(IEnumerable<MarkupExportItem> items, string path)
    {
      var doc = RhinoDoc.FromRuntimeSerialNumber(m_doc_sn);
      if (doc?.Markups == null)
        return false;

      var pdf = FilePdf.Create();
      if (pdf == null)
      {
        RhinoApp.WriteLine(Localization.LocalizeString("Failed to load PDF Export plug-in", 802));
        return false;
      }

      var dpi = m_dpi;
      // Letter portrait at 150 dpi is 1275 × 1650 px; a 0.25 in margin rounds 37.5 to 38 px,
      // leaving a 1199 × 1574 content area. The Max calls keep each size at least 1.
      var pageW = Math.Max(1, (int)Math.Round(PageWidthInches * dpi));
      var pageH = Math.Max(1, (int)Math.Round(PageHeightInches * dpi));
      var marginPx = Math.Max(0, (int)Math.Round(m_margin_inches * dpi));
      var contentW = Math.Max(1, pageW - 2 * marginPx);
      var contentH = Math.Max(1, pageH - 2 * marginPx);

      var pdfFont = new Rhino.DocObjects.Font("Arial");

      var docName = GetDocumentDisplayName(doc);
      // Line heights convert point sizes to pixels with 1.4 spacing; at 150 dpi a 9 pt line is
      // 18.75 × 1.4 = 26.25 px, an 8 pt line about 23.33 px, and the gap about 11.67 px.
      var footerLineHeightPx = 9.0f * dpi / 72.0 * 1.4;
      var commentLineHeightPx = 8.0f * dpi / 72.0 * 1.4;
      var footerGapPx = 8.0f * dpi / 72.0 * 0.7;
      // Each character is assumed to be 4 pt wide; at 150 dpi that is about 8.33 px, so a 1199 px
      // width allows 143 characters, never fewer than 8.
      var charWidthPx = Math.Max(1.0, 4.0 * dpi / 72.0);
      var maxCommentChars = Math.Max(8, (int)(contentW / charWidthPx));
      var written = 0;
      foreach (var item in items)
      {
        // Items hold markup indices, so markups deleted or missing since the dialog opened are
        // skipped here.
        var markup = doc.Markups.FindIndex(item.Index);
        if (markup == null || markup.IsDeleted)
          continue;

        // The bitmap is disposed once its page has been drawn.
        using (var src = markup.Bitmap)
        {
          if (src == null || src.Width < 1 || src.Height < 1)
            continue;

          var metadataLine = BuildMetadataLine(markup, docName);
          // Comments are limited to six wrapped lines.
          var commentLines = m_include_comments
            ? WrapComments(markup.Comments, maxCommentChars, 6)
            : new List<string>();

          // Metadata plus two comment lines at 150 dpi totals 26.25 + 46.67 + 11.67 ≈ 84.58 px.
          var footerHeightPx = 0.0;
          if (!string.IsNullOrEmpty(metadataLine))
            footerHeightPx += footerLineHeightPx;
          if (commentLines.Count > 0)
            footerHeightPx += commentLines.Count * commentLineHeightPx;
          if (footerHeightPx > 0)
            footerHeightPx += footerGapPx;

          // The footer is capped at half the content height so the image always keeps at least
          // half of the space.
          footerHeightPx = Math.Min(footerHeightPx, contentH * 0.5);
          var imageHeightPx = Math.Max(1, contentH - (int)Math.Round(footerHeightPx));

          // One uniform scale fits the bitmap, which is then centered in the area above the
          // footer; a 1000 × 500 bitmap in 1199 × 1489 gets a scale of 1.199 and is drawn 1199 ×
          // 599.5 at (38, 482.75).
          var scale = Math.Min((double)contentW / src.Width, (double)imageHeightPx / src.Height);
          var drawW = (float)(src.Width * scale);
          var drawH = (float)(src.Height * scale);
          var drawX = marginPx + (contentW - drawW) / 2f;
          var drawY = marginPx + (imageHeightPx - drawH) / 2f;

          var page = pdf.AddPage(pageW, pageH, dpi);
          pdf.DrawBitmap(page, src, drawX, drawY, drawW, drawH, 0f);

          // The footer text starts one gap below the image area, aligned to the left margin.
          double footerY = marginPx + imageHeightPx + footerGapPx;
          if (!string.IsNullOrEmpty(metadataLine))
          {
            DrawFooterLine(pdf, page, metadataLine, marginPx, footerY, 9f, pdfFont);
            footerY += footerLineHeightPx;
          }
          foreach (var line in commentLines)
          {
            DrawFooterLine(pdf, page, line, marginPx, footerY, 8f, pdfFont);
            footerY += commentLineHeightPx;
          }

          written++;
        }
      }

      // When no page was added, nothing is written and the dialog stays open.
      if (written == 0)
      {
        RhinoApp.WriteLine(Localization.LocalizeString("No markups could be exported.", 5090));
        return false;
      }

      try
      {
        pdf.Write(path);
      }
      catch (Exception ex)
      {
        HostUtils.ExceptionReport(ex);
        RhinoApp.WriteLine(string.Format(Localization.LocalizeString("Failed to save {0}", 5091), path));
        return false;
      }

      // The success or failure message depends on whether the file exists after Write.
      var saved = File.Exists(path);
      RhinoApp.WriteLine(saved
        ? string.Format(Localization.LocalizeString("Markups exported to {0}", 5092), path)
        : string.Format(Localization.LocalizeString("Failed to save {0}", 5093), path));

      if (saved && m_open_after_save)
        OpenSavedFile(path);

      return true;
    }

    static void OpenSavedFile(string path)
    {
      try
      {
        // Shell execute opens the PDF in whatever application is associated with the file type.
        var psi = new ProcessStartInfo(path) { UseShellExecute = true };
        new Process { StartInfo = psi }.Start();
      }
      catch (Exception ex)
      {
        HostUtils.ExceptionReport(ex);
      }
    }

    /// <summary>
    /// Prefers Name, otherwise the file name of Path with its extension kept, unlike the default
    /// save name, which strips it.
    /// </summary>
    static string GetDocumentDisplayName(RhinoDoc doc)
    {
      if (doc == null)
        return string.Empty;

      if (!string.IsNullOrEmpty(doc.Name))
        return doc.Name;

      if (!string.IsNullOrEmpty(doc.Path))
        return Path.GetFileName(doc.Path);

      return string.Empty;
    }

    string BuildMetadataLine(Markup markup, string documentFileName)
    {
      var parts = new List<string>();
      // Each part is included only when its option is on and its text is not blank; when every
      // part is dropped, the join returns an empty string and the footer has no metadata line.
      if (m_include_file_name && !string.IsNullOrWhiteSpace(documentFileName))
        parts.Add(documentFileName);
      if (m_include_markup_name && !string.IsNullOrWhiteSpace(markup.Name))
        parts.Add(markup.Name);
      if (m_include_author && !string.IsNullOrWhiteSpace(markup.CreatedBy))
        parts.Add(markup.CreatedBy);
      if (m_include_date)
      {
        var ts = markup.Created;
        // DateTime.MinValue is treated as "no date"; "g" formats a short date and time in the
        // current culture.
        if (ts != DateTime.MinValue)
          parts.Add(ts.ToLocalTime().ToString("g"));
      }
      return string.Join("   •   ", parts);
    }

    void DrawFooterLine(
      FilePdf pdf,
      int page,
      string text,
      double x,
      double y,
      float heightPoints,
      Rhino.DocObjects.Font font)
    {
      // Top alignment makes y the top edge of the text line, which matches how footerY advances.
      const TextHorizontalAlignment horizontalAlignment = TextHorizontalAlignment.Left;
      const TextVerticalAlignment verticalAlignment = TextVerticalAlignment.Top;
      pdf.DrawText(page, text, x, y, heightPoints, font, System.Drawing.Color.Black, System.Drawing.Color.Empty, 0f, 0f, horizontalAlignment, verticalAlignment);
    }

    // Simple whitespace-based word wrap that approximates line width by character count.
    static List<string> WrapComments(string text, int maxChars, int maxLines)
    {
      var lines = new List<string>();
      if (string.IsNullOrWhiteSpace(text))
        return lines;

      // Line endings are normalized so each source line wraps on its own; blank lines add no
      // output.
      var normalized = text.Replace("\r\n", "\n").Replace('\r', '\n');
      foreach (var paragraph in normalized.Split('\n'))
      {
        var words = paragraph.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        var current = string.Empty;
        foreach (var word in words)
        {
          var candidate = current.Length == 0 ? word : current + " " + word;
          // A word longer than maxChars is kept whole on its own line rather than split.
          if (candidate.Length > maxChars && current.Length > 0)
          {
            lines.Add(current);
            current = word;
          }
          else
          {
            current = candidate;
          }
        }
        if (current.Length > 0)
          lines.Add(current);
      }

      // The prefix is added after wrapping, so the first line can be longer than maxChars by the
      // prefix's length.
      if (lines.Count > 0)
        lines[0] = Localization.LocalizeString("Comments: ", 5094) + lines[0];

      // With seven lines and a limit of six, the sixth is cut to maxChars − 1 characters if needed
      // and ends with an ellipsis.
      if (lines.Count > maxLines)
      {
        lines = lines.GetRange(0, maxLines);
        var last = lines[maxLines - 1];
        if (last.Length > maxChars - 1)
          last = last.Substring(0, Math.Max(0, maxChars - 1));
        lines[maxLines - 1] = last + "…";
      }

      return lines;
    }
  }

  /// <summary>
  /// One checklist row: a markup index, its label, a thumbnail and a checked state with an icon
  /// that follows it.
  /// </summary>
  class MarkupExportItem : ViewModel
  {
    bool m_checked;
    public bool Checked
    {
      get => m_checked;
      set
      {
        // CheckIcon is derived from Checked, so the UI is told to refresh it too.
        if (SetProperty(value, ref m_checked))
          RaisePropertyChanged(nameof(CheckIcon));
      }
    }

    public int Index { get; set; }
    public string Name { get; set; }
    public Image Thumbnail { get; set; }

    public Image CheckIcon => Checked ? MarkupExportViewModel.CheckImage : null;
  }
}

/*
 * Shows a modal dialog that resolves a name clash when a block is exported to a file path that
 * already exists. HookProc reads the document serial number, block id, block name and file name
 * from named parameters and shows the dialog. It then writes the picked option back as the integer
 * "choice" and the check box state as "doForAll". The three option tiles and the Skip and Cancel
 * buttons all go through Choose, which records the option and closes the dialog. The two preview
 * images belong to the dialog and are disposed with it; the tiles only draw them.
 */
using Eto.Drawing;
using Eto.Forms;
using System;
using System.IO;
using System.Linq;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.Runtime;
using Rhino.UI.Forms;
using Font = Eto.Drawing.Font;

namespace Rhino.UI.Internal
{
#pragma warning disable 1591
  internal class ExportBlockOverwriteDialog : Dialog
  {
    const int TileWidth = 402;
    const int PreviewWidth = 78;
    const int PreviewHeight = 55;

    /// <summary>
    /// HookProc casts this to int, so the declaration order sets the numbers the caller receives:
    /// Cancel=0, Replace=1, DontCopy=2, KeepBoth=3, Skip=4. Reordering the members changes that
    /// contract.
    /// </summary>
    enum Choice { Cancel, Replace, DontCopy, KeepBoth, Skip }

    /// <summary>
    /// Starts as Cancel, so closing the window without clicking anything reports Cancel.
    /// </summary>
    Choice m_choice = Choice.Cancel;
    readonly CheckBox m_do_for_all;
    readonly Image m_block_preview;
    readonly Image m_file_preview;

    internal static void HookProc(object sender, NamedParametersEventArgs args)
    {
      // The TryGet results are ignored, so a missing value keeps its default of 0, Guid.Empty or
      // null. Null strings become empty when the dialog is built.
      args.TryGetUnsignedInt("docSerialNumber", out uint docSerialNumber);
      args.TryGetGuid("blockId", out Guid blockId);
      args.TryGetString("blockName", out string blockName);
      args.TryGetString("fileName", out string fileName);

      // If no document has this serial number, doc can be null; BlockPreview handles that through
      // its null-conditional calls.
      var doc = RhinoDoc.FromRuntimeSerialNumber(docSerialNumber);
      using (var dlg = new ExportBlockOverwriteDialog(doc, blockId, blockName ?? string.Empty, fileName ?? string.Empty))
      {
        dlg.ShowModal(RhinoEtoApp.MainWindow);
        args.Set("choice", (int)dlg.m_choice);
        // Checked is a nullable bool, so comparing with true turns an indeterminate or null state
        // into false.
        args.Set("doForAll", dlg.m_do_for_all.Checked == true);
      }
    }

    ExportBlockOverwriteDialog(RhinoDoc doc, Guid blockId, string blockName, string fileName)
    {
      Title = LOC.STR("Export Block");
      Resizable = false;
      Minimizable = false;
      Maximizable = false;
      Padding = new Padding(12);
      this.UseRhinoStyle();

      m_block_preview = BlockPreview(doc, blockId);
      m_file_preview = FilePreview(fileName);
      // Replace shows the block's preview and Don't copy shows the existing file's preview. Both
      // list fileName as the destination and blockName as the source.
      var replace = new OptionTile(LOC.STR("Copy and replace"), LOC.STR("Replace the file in the destination folder with the file you are copying:"), m_block_preview, fileName, blockName);
      var dont = new OptionTile(LOC.STR("Don't copy"), LOC.STR("No files will be changed. Leave this file in the destination folder:"), m_file_preview, fileName, blockName);
      // The two-argument constructor gives a shorter tile with no preview or file lines.
      var both = new OptionTile(LOC.STR("Copy, but keep both files"), LOC.STR("The file you are copying will be renamed"));

      replace.Click += (s, e) => Choose(Choice.Replace);
      dont.Click += (s, e) => Choose(Choice.DontCopy);
      both.Click += (s, e) => Choose(Choice.KeepBoth);

      m_do_for_all = new CheckBox { Text = LOC.STR("Do this for all conflicts") };

      var skip = new Button { Text = LOC.STR("&Skip") };
      skip.Click += (s, e) => Choose(Choice.Skip);
      var cancel = new Button { Text = LOC.STR("Cancel") };
      cancel.Click += (s, e) => Choose(Choice.Cancel);
      AbortButton = cancel;

      // Skip and Cancel swap places depending on the platform. The null cell stretches, which
      // pushes the buttons to the right edge.
      var actions = HostUtils.RunningOnWindows
        ? new TableRow(m_do_for_all, null, skip, cancel)
        : new TableRow(m_do_for_all, null, cancel, skip);

      var layout = new TableLayout { Spacing = new Size(0, 4) };
      layout.Rows.Add(new Label { Text = LOC.STR("There is already a file with the same name in this location."), Font = OptionTile.TitleFont });
      layout.Rows.Add(new Label { Text = LOC.STR("Click the file you want to keep") });
      layout.Rows.Add(replace);
      layout.Rows.Add(dont);
      layout.Rows.Add(both);
      layout.Rows.Add(new TableLayout { Padding = new Padding(0, 8, 0, 0), Spacing = new Size(6, 0), Rows = { actions } });
      Content = layout;
    }

    void Choose(Choice choice)
    {
      m_choice = choice;
      Close();
    }

    /// <summary>
    /// The previews are released here, not in the tiles, because each tile only holds a reference
    /// it does not own.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        m_block_preview?.Dispose();
        m_file_preview?.Dispose();
      }
      base.Dispose(disposing);
    }

    static Image BlockPreview(RhinoDoc doc, Guid blockId)
    {
      try
      {
        var definition = doc?.InstanceDefinitions.Find(blockId, true);
        // 156x110 is exactly twice the 78x55 preview box, so the fit in OnPaint scales it by 0.5.
        using (var bitmap = definition?.CreatePreviewBitmap(DefinedViewportProjection.Perspective, new System.Drawing.Size(156, 110)))
          return bitmap?.ToEto();
      }
      catch (Exception ex)
      {
        // A failure is reported and null is returned, so the dialog still opens. The tile then
        // draws an empty frame in place of the image.
        HostUtils.ExceptionReport(ex);
        return null;
      }
    }

    static Image FilePreview(string fileName)
    {
      try
      {
        if (string.IsNullOrWhiteSpace(fileName) || !File.Exists(fileName))
          return null;
        using (var bitmap = File3dm.ReadPreviewImage(fileName))
          return bitmap?.ToEto();
      }
      catch (Exception ex)
      {
        HostUtils.ExceptionReport(ex);
        return null;
      }
    }

    /// <summary>
    /// A custom-drawn clickable tile showing a title and a wrapped message, optionally followed by
    /// a preview box, the destination path and the source name. Its height is fixed in the
    /// constructor, so the layout knows the size before the first paint.
    /// </summary>
    class OptionTile : Drawable
    {
      /// <summary>
      /// 1.2 times the default font size. The dialog's heading label uses it as well.
      /// </summary>
      internal static readonly Font TitleFont = SystemFonts.Default(SystemFonts.Default().Size * 1.2f);
      static readonly Font NormalFont = SystemFonts.Default();
      const int Pad = 8;

      readonly string m_title;
      readonly string m_message;
      readonly Image m_preview;
      readonly string m_destination;
      readonly string m_source;
      readonly bool m_has_file;
      readonly float m_message_height;
      bool m_hover;
      public event EventHandler<EventArgs> Click;

      public OptionTile(string title, string message)
      {
        m_title = title;
        m_message = message;
        // 386 equals TileWidth minus two Pads (402 - 16), the same width OnPaint uses for text, so
        // the measured height matches the drawn text. Max keeps at least one line's height for an
        // empty message.
        using (var text = Text(message, NormalFont, 386, true))
          m_message_height = Math.Max(NormalFont.LineHeight, text.Measure().Height);
        Size = new Size(TileWidth, (int)Math.Ceiling(Pad + TitleFont.LineHeight + 2 + m_message_height + Pad));
      }

      public OptionTile(string title, string message, Image preview, string destination, string source) : this(title, message)
      {
        m_preview = preview;
        m_destination = destination;
        m_source = source;
        m_has_file = true;
        // Adds a 6 px gap and the 55 px preview row. With a 20 px title line and a 17 px message,
        // the height is 8+20+2+17+6+55+8 = 116.
        Size = new Size(TileWidth, (int)Math.Ceiling(Pad + TitleFont.LineHeight + 2 + m_message_height + 6 + PreviewHeight + Pad));
      }

      protected override void OnMouseEnter(MouseEventArgs e)
      {
        base.OnMouseEnter(e);
        m_hover = true;
        Invalidate();
      }

      protected override void OnMouseLeave(MouseEventArgs e)
      {
        base.OnMouseLeave(e);
        m_hover = false;
        Invalidate();
      }

      protected override void OnMouseUp(MouseEventArgs e)
      {
        base.OnMouseUp(e);
        // Fires only for a primary-button release inside the tile, so pressing and then dragging
        // off the tile does not choose anything.
        if (e.Buttons == MouseButtons.Primary && new RectangleF(Size).Contains(e.Location))
          Click?.Invoke(this, EventArgs.Empty);
      }

      protected override void OnPaint(PaintEventArgs e)
      {
        base.OnPaint(e);
        var g = e.Graphics;
        if (m_hover)
        {
          var state = ThemeSettings.Content.Button.EnabledHover;
          // The half-pixel offset and the size reduced by one keep the 1 px border stroke inside
          // the control's bounds.
          using (var path = GraphicsPath.GetRoundRect(new RectangleF(0.5f, 0.5f, Width - 1, Height - 1), 3))
          {
            g.FillPath(state.Background, path);
            g.DrawPath(state.Border, path);
          }
        }

        var textWidth = Width - 16f;
        var y = (float)Pad;
        // DrawLine advances by one line only. The wrapped message therefore advances by the height
        // measured in the constructor.
        y += DrawLine(g, m_title, TitleFont, Pad, y, textWidth) + 2;
        DrawLine(g, m_message, NormalFont, Pad, y, textWidth, true);
        y += m_message_height;
        if (!m_has_file)
          return;

        y += 6;
        var previewRectangle = new RectangleF(Pad, y, PreviewWidth, PreviewHeight);
        if (m_preview != null)
        {
          // Fits the image inside the box while keeping its aspect ratio. A 200x100 image gives
          // min(0.39, 0.55) = 0.39, so it draws at 78x39 and is offset 8 px down to be centred
          // vertically.
          var scale = Math.Min(previewRectangle.Width / m_preview.Width, previewRectangle.Height / m_preview.Height);
          var imageSize = new SizeF(m_preview.Width * scale, m_preview.Height * scale);
          previewRectangle = new RectangleF(
            previewRectangle.X + (previewRectangle.Width - imageSize.Width) / 2,
            previewRectangle.Y + (previewRectangle.Height - imageSize.Height) / 2,
            imageSize.Width,
            imageSize.Height);
          g.DrawImage(m_preview, previewRectangle);
        }
        // The frame hugs the fitted image, or the whole box when there is no preview.
        g.DrawRectangle(ThemeSettings.Content.Button.Enabled.Border, previewRectangle);

        // 92 = 8 + 78 preview width + 6 gap, so the text column starts to the right of the
        // preview.
        const float FilePadding = Pad + 84;
        var fileY = y + Pad;
        // Only the destination path is shortened by FitPath. The source relies on
        // character-ellipsis trimming.
        fileY += DrawLine(g, FitPath(m_destination, NormalFont, Width - FilePadding - Pad), NormalFont, FilePadding, fileY, Width - FilePadding - Pad) + 2;
        DrawLine(g, m_source, NormalFont, FilePadding, fileY, Width - FilePadding - Pad);
      }

      /// <summary>
      /// Keeps the file name whole and removes directory characters from the end, one at a time,
      /// adding "…" and a separator, until the string fits. For "C:\a\bb\f.3dm" it tries
      /// "C:\a\bb…\f.3dm", then "C:\a\b…\f.3dm", and so on. If nothing fits, it falls back to "…"
      /// plus the separator and the file name, which can still overflow.
      /// </summary>
      static string FitPath(string path, Font font, float width)
      {
        if (string.IsNullOrEmpty(path) || font.MeasureString(path).Width <= width)
          return path;

        var fileName = Path.GetFileName(path);
        var directory = path.Substring(0, path.Length - fileName.Length);
        for (int i = directory.Length - 1; i > 0; i--)
        {
          var candidate = $"{directory.Substring(0, i)}…{Path.DirectorySeparatorChar}{fileName}";
          if (font.MeasureString(candidate).Width <= width)
            return candidate;
        }
        return $"…{Path.DirectorySeparatorChar}{fileName}";
      }

      static FormattedText Text(string text, Font font, float width, bool wrap) => new FormattedText
      {
        Text = text ?? string.Empty,
        Font = font,
        MaximumWidth = width,
        Wrap = wrap ? FormattedTextWrapMode.Word : FormattedTextWrapMode.None,
        Trimming = FormattedTextTrimming.CharacterEllipsis
      };

      /// <summary>
      /// Returns the font's line height even when the text is empty or wraps, so an empty line
      /// still advances y by one line.
      /// </summary>
      static float DrawLine(Graphics g, string text, Font font, float x, float y, float width, bool wrap = false)
      {
        if (!string.IsNullOrEmpty(text))
          using (var brush = new SolidBrush(ThemeSettings.Content.Text.Enabled))
          using (var formattedText = Text(text, font, width, wrap))
          {
            formattedText.ForegroundBrush = brush;
            g.DrawText(formattedText, new PointF(x, y));
          }
        return font.LineHeight;
      }
    }
  }
#pragma warning restore 1591
}

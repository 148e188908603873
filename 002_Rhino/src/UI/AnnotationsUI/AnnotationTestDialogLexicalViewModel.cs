/*
 * Keeps a Rhino text entity and an editable rich-text Document in step in both directions. The
 * constructor turns each text run of the entity into one paragraph holding a single text element.
 * Superscript and subscript runs are marked by putting a marker string in front of their text.
 * Whenever the document raises Changed, every paragraph is turned back into a text run and the
 * entity's whole run list is replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.ExtendedRichTextArea;
using Eto.ExtendedRichTextArea.Model;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI.Annotations;

namespace Rhino.UI.AnnotationsUI
{
  internal class AnnotationTestDialogLexicalViewModel: ViewModel
  {
    #region attributes
    Rhino.Geometry.TextEntity textEntity;
    readonly string _supOpen = "<superscript>";
    readonly string _subOpen = "<subscript>";
    Document document;
    #endregion

    #region properties
    public Document Document
    {
      get
      {
        // Creating the document here also subscribes the handler, so edits to a document made on
        // first read still reach the entity.
        if (document == null)
        {
          document = new Document();
          document.Changed += OnDocumentChanged;
        }
        return document;
      }
      set
      {
        if (document == value) return;
        // Unhooking the old document keeps its later edits from overwriting the entity after it
        // has been replaced.
        if (document != null) document.Changed -= OnDocumentChanged;

        document = value;
        if (document != null) document.Changed += OnDocumentChanged;

        RaisePropertyChanged(nameof(Document));
      }
    }
    #endregion

    public AnnotationTestDialogLexicalViewModel(Rhino.Geometry.TextEntity textEntity)
    {
      this.textEntity = textEntity;
      UpdateDocument();
    }

    internal void UpdateDocument()
    {
      var textRuns = textEntity.GetTextRuns();
      // With no runs, the current document is kept; if none exists yet, the getter creates an
      // empty one on first read.
      if (textRuns.Length == 0) return;

      Document newDocument = new Document();
      foreach (var textRun in textRuns)
      {
        var paragraphElement = rhTextRun2eto(textRun);
        newDocument.Add(paragraphElement);
      }
      // Assigning through the property rather than the field moves the Changed subscription and
      // raises PropertyChanged.
      Document = newDocument;
    }

    ParagraphElement rhTextRun2eto(TextRun tr)
    {
      string _script = tr.IsSuperscript() ? _supOpen : tr.IsSubscript() ? _subOpen : "";

      ParagraphElement pe = new ParagraphElement()
      {
        new TextElement()
        {
          Text = _script+tr.Text,
        }
      };
      // The run's font, with its face and decorations, goes on the paragraph, where
      // eto2rhTextRun reads the font and styles back.
      if (tr.TryGetFont(out var font))
        pe.Attributes = new Attributes { Font = Functions.FontToEto(font, (font.Underlined ? FontDecoration.Underline : FontDecoration.None) | (font.Strikeout ? FontDecoration.Strikethrough : FontDecoration.None)) };
      return pe;
    }

    TextRun eto2rhTextRun(ParagraphElement pe, double textHeight)
    {
      bool getRhBold(ParagraphElement e) => e.Attributes?.Typeface?.Bold ?? false;
      bool getRhItalic(ParagraphElement e) => e.Attributes?.Typeface?.Italic ?? false;
      bool getRhUnderline(ParagraphElement e) => e.Attributes?.Underline ?? false;
      bool getRhStrikethrough(ParagraphElement e) => e.Attributes?.Strikethrough ?? false;

      // Removes the marker so it never reaches the Rhino text; for example "<subscript>2" becomes
      // "2", and the run is set to subscript below.
      string text = pe.Text.StartsWith(_supOpen) ? pe.Text.Remove(0, _supOpen.Length) : pe.Text.StartsWith(_subOpen) ? pe.Text.Remove(0, _subOpen.Length) : pe.Text;

      // The fraction height is half the entity's text height, so a height of 10 gives 5. Bold,
      // italic and decorations fall back to false when attributes are absent.
      var tr = new TextRun(
        eto2rh(pe.Attributes?.Font), // RhinoFont
        textHeight, // height
        textHeight / 2.0, // fraction
        System.Drawing.Color.Purple,
        getRhBold(pe),
        getRhItalic(pe),
        getRhUnderline(pe),
        getRhStrikethrough(pe),
        text);
      if (pe.Text.StartsWith(_supOpen))
      {
        tr.SetSuperscript();
      }
      else if(pe.Text.StartsWith(_subOpen))
      {
        tr.SetSubscript();
      }

      return tr;
    }

    /// <summary>
    /// Falls back to the default Rhino font when there is no Eto font or the family and face lookup
    /// returns null.
    /// </summary>
    Rhino.DocObjects.Font eto2rh(Eto.Drawing.Font ef) => 
      ef is null ? Functions.DefaultRhinoFont : Functions.RhinoFont(ef.FamilyName, ef.Typeface.Name) ?? Functions.DefaultRhinoFont;

    void OnDocumentChanged(object sender, System.EventArgs e)
    {
      var textHeight = textEntity.TextHeight;
      // Elements that are not paragraphs are skipped, and each change rebuilds every run.
      List<Rhino.Geometry.TextRun> rhTextRuns = 
        document.OfType<ParagraphElement>().Select(pe => eto2rhTextRun(pe, textHeight)).ToList();
      textEntity.SetTextRuns(rhTextRuns);
    }
  }
}

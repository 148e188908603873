// Stand-in for Eto.ExtendedRichTextArea's editor control (not served by NuGet): a panel that keeps its
// document, caret, selection and selection attributes in memory; it draws nothing of its own.
using System;
using System.ComponentModel;
using Eto.Drawing;
using Eto.ExtendedRichTextArea.Model;
using Eto.ExtendedRichTextArea.SpellCheck;
using Eto.Forms;

namespace Eto.ExtendedRichTextArea
{
  public class ExtendedRichTextArea : Panel
  {
    Document document = new Document();
    int selectionStart;
    int selectionEnd;
    Attributes selectionAttributes;
    Attributes pendingAttributes;

    public event EventHandler<EventArgs> DocumentChanged;

    public event EventHandler<EventArgs> CaretIndexChanged;

    public event EventHandler<EventArgs> SelectionChanged;

    public event EventHandler<EventArgs> SelectionAttributesChanged;

    /// <summary>Shown while it is set (e.g. for a "(varies)" text); the caller clears it.</summary>
    public Document Placeholder { get; set; }

    public SpellChecker SpellChecker { get; set; }

    /// <summary>Maps the font of a run to the font it is displayed with.</summary>
    public Func<Font, Font> DisplayFontSubstitution { get; set; }

    /// <summary>The edited document; setting null sets an empty one. Raises DocumentChanged when replaced.</summary>
    public Document Document
    {
      get => document;
      set
      {
        value ??= new Document();
        if (ReferenceEquals(document, value))
          return;
        document = value;
        ResetSelectionAttributes();
        pendingAttributes = null;
        selectionStart = Math.Min(selectionStart, document.Length);
        selectionEnd = Math.Min(selectionEnd, document.Length);
        OnDocumentChanged(EventArgs.Empty);
      }
    }

    public int CaretIndex
    {
      get => Math.Min(selectionEnd, document.Length);
      set => SetSelection(value, value);
    }

    public TextRange Selection
    {
      get => document.GetRange(Math.Min(selectionStart, document.Length), Math.Min(selectionEnd, document.Length));
      set
      {
        if (value == null)
          SetSelection(CaretIndex, CaretIndex);
        else
          SetSelection(value.Start, value.End);
      }
    }

    public string SelectionText
    {
      get => Selection.Text;
      set
      {
        var selection = Selection;
        document.BeginEdit();
        document.Delete(selection.Start, selection.End);
        document.InsertText(selection.Start, value);
        document.EndEdit();
        SetSelection(selection.Start, selection.Start + (value?.Length ?? 0));
      }
    }

    /// <summary>
    /// The attributes at the selection (the document defaults overlaid with the text's own). Changing a
    /// value of the returned object applies it to the selected text, or to the next inserted text when
    /// nothing is selected. Setting applies every set value the same way; null drops pending values.
    /// </summary>
    public Attributes SelectionAttributes
    {
      get
      {
        if (selectionAttributes == null)
        {
          var selection = Selection;
          var attributes = document.DefaultAttributes.Clone();
          attributes.Merge(document.GetAttributes(selection.Start, selection.End));
          attributes.Merge(pendingAttributes);
          attributes.PropertyChanged += OnSelectionAttributeChanged;
          selectionAttributes = attributes;
        }
        return selectionAttributes;
      }
      set
      {
        ResetSelectionAttributes();
        var selection = Selection;
        if (value == null)
          pendingAttributes = null;
        else if (selection.Length > 0)
          document.SetAttributes(selection.Start, selection.End, value);
        else
          pendingAttributes = value.Clone();
        OnSelectionAttributesChanged(EventArgs.Empty);
      }
    }

    void OnSelectionAttributeChanged(object sender, PropertyChangedEventArgs e)
    {
      var changed = new Attributes();
      changed.CopyProperty((Attributes)sender, e.PropertyName);
      var selection = Selection;
      if (selection.Length > 0)
        document.SetAttributes(selection.Start, selection.End, changed);
      else
        (pendingAttributes ??= new Attributes()).CopyProperty(changed, e.PropertyName);
    }

    void ResetSelectionAttributes()
    {
      if (selectionAttributes != null)
        selectionAttributes.PropertyChanged -= OnSelectionAttributeChanged;
      selectionAttributes = null;
    }

    void SetSelection(int start, int end)
    {
      int length = document.Length;
      start = Math.Max(0, Math.Min(start, length));
      end = Math.Max(0, Math.Min(end, length));
      if (start == selectionStart && end == selectionEnd)
        return;
      bool caretMoved = end != selectionEnd;
      selectionStart = start;
      selectionEnd = end;
      ResetSelectionAttributes();
      OnSelectionChanged(EventArgs.Empty);
      if (caretMoved)
        OnCaretIndexChanged(EventArgs.Empty);
      OnSelectionAttributesChanged(EventArgs.Empty);
    }

    /// <summary>Replaces the selection with the text and puts the caret after it.</summary>
    public void InsertText(string text)
    {
      var selection = Selection;
      document.BeginEdit();
      document.Delete(selection.Start, selection.End);
      document.InsertText(selection.Start, text, pendingAttributes);
      document.EndEdit();
      pendingAttributes = null;
      int caret = selection.Start + (text?.Replace("\r\n", "\n").Length ?? 0);
      SetSelection(caret, caret);
    }

    /// <summary>Inserts an element at the caret: text into the line, a block (e.g. a list) after the paragraph.</summary>
    public void Insert(IElement element)
    {
      if (element == null)
        return;
      document.InsertElement(CaretIndex, element);
    }

    protected virtual void OnDocumentChanged(EventArgs e) => DocumentChanged?.Invoke(this, e);

    protected virtual void OnCaretIndexChanged(EventArgs e) => CaretIndexChanged?.Invoke(this, e);

    protected virtual void OnSelectionChanged(EventArgs e) => SelectionChanged?.Invoke(this, e);

    protected virtual void OnSelectionAttributesChanged(EventArgs e) => SelectionAttributesChanged?.Invoke(this, e);
  }
}

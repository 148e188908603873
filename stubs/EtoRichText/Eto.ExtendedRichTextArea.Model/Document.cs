// Stand-in for Eto.ExtendedRichTextArea's document (not served by NuGet): the element tree, its text and
// attributes kept in memory; positions count characters, with "\n" between lines.
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;

namespace Eto.ExtendedRichTextArea.Model
{
  public class Document : BlockElement
  {
    internal const float DefaultFontSize = 12f;

    int editLevel;
    bool changedWhileEditing;
    TextAlignment textAlignment;

    /// <summary>Raised once per change of the content, attributes or alignment.</summary>
    public event EventHandler<EventArgs> Changed;

    /// <summary>Attributes of text that sets none of its own.</summary>
    public Attributes DefaultAttributes { get; } = new Attributes();

    public Font DefaultFont => DefaultAttributes.Font;

    public Brush DefaultForeground { get; set; }

    public TabStopsType TabStops { get; set; }

    public SizeF AvailableSize { get; set; } = SizeF.PositiveInfinity;

    public WrapMode WrapMode { get; set; }

    public TextAlignment TextAlignment
    {
      get => textAlignment;
      set
      {
        if (textAlignment == value)
          return;
        textAlignment = value;
        RaiseChanged();
      }
    }

    public TextRange DocumentRange => GetRange(0, Length);

    public TextRange GetRange(int start, int end) => new TextRange(this, start, end);

    internal void BeginEdit() => editLevel++;

    internal void EndEdit()
    {
      if (--editLevel == 0 && changedWhileEditing)
      {
        changedWhileEditing = false;
        Changed?.Invoke(this, EventArgs.Empty);
      }
    }

    internal void RaiseChanged()
    {
      if (editLevel > 0)
        changedWhileEditing = true;
      else
        Changed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>Each text element with its start position.</summary>
    IEnumerable<(TextElement element, int start)> Segments()
    {
      foreach (var line in GetLines())
      {
        int position = line.Start;
        foreach (var inline in line.Inlines)
        {
          yield return (inline, position);
          position += inline.Length;
        }
      }
    }

    /// <summary>
    /// A copy of the attributes of the first text in the range (for an empty range, of the text before
    /// the position); null when there is no text there.
    /// </summary>
    public Attributes GetAttributes(int start, int end)
    {
      var segments = Segments().Where(s => s.element.Length > 0).ToList();
      TextElement found;
      if (start < end)
        found = segments.FirstOrDefault(s => s.start < end && s.start + s.element.Length > start).element;
      else
        found = segments.FirstOrDefault(s => s.start < start && start <= s.start + s.element.Length).element
          ?? segments.FirstOrDefault(s => s.start == start).element;
      if (found == null)
        return null;
      return found.Attributes?.Clone() ?? new Attributes();
    }

    /// <summary>Sets the values that are set in <paramref name="attributes"/> on the text in the range.</summary>
    public void SetAttributes(int start, int end, Attributes attributes)
    {
      if (start >= end || attributes == null)
        return;
      BeginEdit();
      SplitAt(start);
      SplitAt(end);
      foreach (var (element, position) in Segments().ToList())
      {
        if (position >= start && position + element.Length <= end && element.Length > 0)
        {
          element.Attributes ??= new Attributes();
          element.Attributes.Merge(attributes);
          RaiseChanged();
        }
      }
      EndEdit();
    }

    /// <summary>Splits the text element that spans the position in two.</summary>
    void SplitAt(int position)
    {
      foreach (var (element, start) in Segments())
      {
        if (start < position && position < start + element.Length)
        {
          var parent = element.parent;
          var tail = new TextElement { Text = element.Text.Substring(position - start), Attributes = element.Attributes?.Clone() };
          element.Text = element.Text.Substring(0, position - start);
          parent.Insert(parent.IndexOf(element) + 1, tail);
          return;
        }
      }
    }

    /// <summary>Inserts text at the position; each "\n" starts a new paragraph.</summary>
    internal void InsertText(int position, string text, Attributes attributes = null)
    {
      if (string.IsNullOrEmpty(text))
        return;
      BeginEdit();
      var pieces = text.Replace("\r\n", "\n").Split('\n');
      for (int i = 0; i < pieces.Length; i++)
      {
        if (i > 0)
        {
          SplitParagraph(position);
          position++;
        }
        InsertInline(position, pieces[i], attributes);
        position += pieces[i].Length;
      }
      EndEdit();
    }

    void InsertInline(int position, string text, Attributes attributes)
    {
      if (text.Length == 0)
        return;
      var line = GetLines().FirstOrDefault(l => l.Start <= position && position <= l.Start + l.Length);
      if (line == null)
      {
        var paragraph = new ParagraphElement();
        paragraph.Add(new TextElement { Text = text, Attributes = attributes?.Clone() });
        Add(paragraph);
        return;
      }
      TextElement target = null;
      int targetStart = line.Start;
      int start = line.Start;
      foreach (var inline in line.Inlines)
      {
        if (start < position && position <= start + inline.Length || start == position && target == null)
        {
          target = inline;
          targetStart = start;
          if (start < position)
            break;
        }
        start += inline.Length;
      }
      if (target == null)
      {
        line.Block.Insert(0, new TextElement { Text = text, Attributes = attributes?.Clone() });
        return;
      }
      if (attributes == null)
      {
        target.Text = target.Text.Insert(position - targetStart, text);
        return;
      }
      // text with its own attributes becomes a text element of its own
      SplitAt(position);
      var merged = target.Attributes?.Clone() ?? new Attributes();
      merged.Merge(attributes);
      var parent = target.parent;
      int index = parent.IndexOf(target) + (position > targetStart ? 1 : 0);
      parent.Insert(index, new TextElement { Text = text, Attributes = merged });
    }

    /// <summary>Ends the paragraph at the position; what follows goes into a new paragraph after it.</summary>
    void SplitParagraph(int position)
    {
      SplitAt(position);
      var line = GetLines().FirstOrDefault(l => l.Start <= position && position <= l.Start + l.Length);
      if (line == null)
      {
        Add(new ParagraphElement());
        Add(new ParagraphElement());
        return;
      }
      var block = line.Block;
      // the children from the first text at or after the position move to the new paragraph
      int index = -1;
      int start = line.Start;
      foreach (var inline in line.Inlines)
      {
        if (start >= position)
        {
          index = block.IndexOf(inline);
          break;
        }
        start += inline.Length;
      }
      if (index < 0)
        index = line.Inlines.Count > 0 ? block.IndexOf(line.Inlines.Last()) + 1 : 0;
      ParagraphElement next = block is ListItemElement item
        ? new ListItemElement { Level = item.Level }
        : new ParagraphElement();
      next.Attributes = block.Attributes?.Clone();
      var moved = block.Skip(index).ToList();
      foreach (var child in moved)
        block.Remove(child);
      foreach (var child in moved)
        next.Add(child);
      if (block.parent != null)
        block.parent.Insert(block.parent.IndexOf(block) + 1, next);
      else
        block.Insert(index, next);
    }

    /// <summary>Removes the text in the range; lines whose break falls in the range are joined.</summary>
    internal void Delete(int start, int end)
    {
      if (start >= end)
        return;
      BeginEdit();
      SplitAt(start);
      SplitAt(end);
      var lines = GetLines();
      foreach (var (element, position) in Segments().ToList())
      {
        if (position >= start && position + element.Length <= end && element.Length > 0)
          element.parent.Remove(element);
      }
      for (int i = lines.Count - 2; i >= 0; i--)
      {
        int lineBreak = lines[i].Start + lines[i].Length;
        if (start <= lineBreak && lineBreak < end)
          JoinLines(lines[i], lines[i + 1]);
      }
      EndEdit();
    }

    static void JoinLines(Line first, Line second)
    {
      var remaining = first.Inlines.Where(i => i.parent == first.Block).ToList();
      int index = remaining.Count > 0 ? first.Block.IndexOf(remaining.Last()) + 1 : 0;
      var block = second.Block;
      foreach (var text in block.OfType<TextElement>().ToList())
      {
        block.Remove(text);
        first.Block.Insert(index++, text);
      }
      if (block.Count == 0 && block != first.Block && block.parent != null)
      {
        var parent = block.parent;
        parent.Remove(block);
        if (parent is ListElement && parent.Count == 0)
          parent.parent?.Remove(parent);
      }
    }

    /// <summary>Inserts an element at the position: text goes into the line, a block after the top block there.</summary>
    internal void InsertElement(int position, IElement element)
    {
      if (element is TextElement text)
      {
        InsertText(position, text.Text, text.Attributes);
        return;
      }
      var line = GetLines().FirstOrDefault(l => l.Start <= position && position <= l.Start + l.Length);
      BlockElement top = line?.Block;
      while (top != null && top.parent != null && top.parent != this)
        top = top.parent;
      if (top == null || top == this)
        Add(element);
      else
        base.Insert(IndexOf(top) + 1, element);
    }
  }
}

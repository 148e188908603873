// Stand-in for Eto.ExtendedRichTextArea's text range (not served by NuGet): a start and end in a document.
using System;
using System.Linq;

namespace Eto.ExtendedRichTextArea.Model
{
  public class TextRange
  {
    public TextRange(Document document, int start, int end)
    {
      Document = document;
      Start = Math.Max(0, Math.Min(start, end));
      End = Math.Max(start, end);
    }

    public Document Document { get; }

    public int Start { get; }

    public int End { get; }

    public int Length => End - Start;

    public string Text
    {
      get
      {
        var text = Document.Text;
        int start = Math.Min(Start, text.Length);
        return text.Substring(start, Math.Min(End, text.Length) - start);
      }
    }

    /// <summary>
    /// Turns the paragraphs in the range into the items of one new list of the given type (items
    /// already in a list get that list's type changed); in an empty range with no text, adds an empty list.
    /// </summary>
    public void ReplaceWithList(ListType type)
    {
      var document = Document;
      document.BeginEdit();
      var lines = document.GetLines().Where(l => l.Start <= End && l.Start + l.Length >= Start).ToList();
      if (lines.Count == 0)
      {
        var list = new ListElement { Type = type };
        list.Add(new ListItemElement());
        document.Add(list);
      }
      ListElement newList = null;
      foreach (var line in lines)
      {
        if (line.Block is ListItemElement && line.Block.parent is ListElement existing)
        {
          existing.Type = type;
          continue;
        }
        if (!(line.Block is ParagraphElement paragraph) || paragraph.parent == null)
          continue;
        var parent = paragraph.parent;
        if (newList == null)
        {
          newList = new ListElement { Type = type };
          parent.Insert(parent.IndexOf(paragraph), newList);
        }
        var item = new ListItemElement { Attributes = paragraph.Attributes?.Clone() };
        foreach (var child in paragraph.ToList())
        {
          paragraph.Remove(child);
          item.Add(child);
        }
        newList.Add(item);
        parent.Remove(paragraph);
      }
      document.EndEdit();
    }
  }
}

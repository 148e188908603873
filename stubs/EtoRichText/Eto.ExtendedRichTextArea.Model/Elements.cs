// Stand-in for Eto.ExtendedRichTextArea's document elements (not served by NuGet): a plain tree kept in memory.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Eto.ExtendedRichTextArea.Model
{
  /// <summary>A part of a document: a run of text or a block holding other elements.</summary>
  public interface IElement
  {
    string Text { get; }

    int Length { get; }

    Attributes Attributes { get; }

    IBlockElement Parent { get; }
  }

  /// <summary>An element that holds other elements (document, paragraph, list, list item).</summary>
  public interface IBlockElement : IElement, IList<IElement>
  {
  }

  /// <summary>A run of text that shares one set of attributes.</summary>
  public class TextElement : IElement
  {
    string text = string.Empty;

    internal BlockElement parent;

    public string Text
    {
      get => text;
      set
      {
        text = value ?? string.Empty;
        parent?.OnChanged();
      }
    }

    public int Length => text.Length;

    public Attributes Attributes { get; set; }

    public IBlockElement Parent => parent;
  }

  /// <summary>
  /// Base of the elements that hold others. Its text is its lines joined by "\n": each paragraph is a
  /// line, and text elements directly inside another block form a line of their own.
  /// </summary>
  public abstract class BlockElement : Collection<IElement>, IBlockElement
  {
    internal BlockElement parent;

    public Attributes Attributes { get; set; }

    public IBlockElement Parent => parent;

    public string Text => string.Join("\n", GetLines().Select(l => l.Text));

    public int Length => Text.Length;

    internal Document Document => this as Document ?? parent?.Document;

    internal void OnChanged() => Document?.RaiseChanged();

    protected override void InsertItem(int index, IElement item)
    {
      Attach(item);
      base.InsertItem(index, item);
      OnChanged();
    }

    protected override void SetItem(int index, IElement item)
    {
      Detach(this[index]);
      Attach(item);
      base.SetItem(index, item);
      OnChanged();
    }

    protected override void RemoveItem(int index)
    {
      Detach(this[index]);
      base.RemoveItem(index);
      OnChanged();
    }

    protected override void ClearItems()
    {
      foreach (var item in this)
        Detach(item);
      base.ClearItems();
      OnChanged();
    }

    void Attach(IElement item)
    {
      if (item is TextElement text)
        text.parent = this;
      else if (item is BlockElement block)
        block.parent = this;
    }

    void Detach(IElement item)
    {
      if (item is TextElement text && text.parent == this)
        text.parent = null;
      else if (item is BlockElement block && block.parent == this)
        block.parent = null;
    }

    internal List<Line> GetLines()
    {
      var lines = new List<Line>();
      CollectLines(lines);
      int position = 0;
      foreach (var line in lines)
      {
        line.Start = position;
        position += line.Length + 1;
      }
      return lines;
    }

    void CollectLines(List<Line> lines)
    {
      Line current = null;
      if (this is ParagraphElement)
      {
        current = new Line(this);
        lines.Add(current);
      }
      foreach (var child in this)
      {
        if (child is TextElement text)
        {
          if (current == null)
          {
            current = new Line(this);
            lines.Add(current);
          }
          current.Inlines.Add(text);
        }
        else if (child is BlockElement block)
        {
          block.CollectLines(lines);
          current = null;
        }
      }
    }
  }

  /// <summary>One line of text: the text elements of one block that stand together.</summary>
  internal sealed class Line
  {
    public Line(BlockElement block) => Block = block;

    public BlockElement Block { get; }

    public List<TextElement> Inlines { get; } = new List<TextElement>();

    public int Start { get; set; }

    public int Length => Inlines.Sum(i => i.Length);

    public string Text => string.Concat(Inlines.Select(i => i.Text));
  }

  public class ParagraphElement : BlockElement
  {
    /// <summary>The paragraph's text; setting it replaces the content with one text element.</summary>
    public new string Text
    {
      get => base.Text;
      set
      {
        var document = Document;
        document?.BeginEdit();
        Clear();
        Add(new TextElement { Text = value });
        document?.EndEdit();
      }
    }
  }

  public class ListElement : BlockElement
  {
    ListType type = ListType.Unordered;

    public ListType Type
    {
      get => type;
      set
      {
        type = value;
        OnChanged();
      }
    }
  }

  public class ListItemElement : ParagraphElement
  {
    /// <summary>Nesting level of the item, 0 for the outermost.</summary>
    public int Level { get; set; }
  }
}

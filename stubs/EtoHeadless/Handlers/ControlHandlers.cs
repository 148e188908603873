// Stand-in for an Eto platform (no Eto platform package is served): the controls that need more than
// kept properties (size, child controls, selection, tabs, pages, the menu bar, context menus, which pick
// Platform.ContextMenuAnswers when queued).
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;

namespace Eto.Headless.Handlers
{
  /// <summary>
  /// Controls here keep their size and state as plain values and never lay out, measure or draw, so
  /// results that real Eto platforms compute from native widgets come back unchanged or fixed.
  /// </summary>
  public class ControlHandler : HeadlessHandler
  {
    public Size Size
    {
      get => Get<Size>("Size");
      set => Set("Size", value);
    }

    public int Width
    {
      get => Size.Width;
      set => Size = new Size(value, Size.Height);
    }

    public int Height
    {
      get => Size.Height;
      set => Size = new Size(Size.Width, value);
    }

    public Size ClientSize
    {
      get => Size;
      set => Size = value;
    }

    public IEnumerable<Control> VisualControls => (Widget as Container)?.Controls ?? Enumerable.Empty<Control>();

    /// <summary>
    /// Returns the stored size whatever size is offered, where real platforms measure the control's
    /// content.
    /// </summary>
    public SizeF GetPreferredSize(SizeF availableSize) => Size;

    /// <summary>
    /// Gives the point back unchanged, where real platforms add the control's position on screen.
    /// </summary>
    public PointF PointToScreen(PointF point) => point;

    public PointF PointFromScreen(PointF point) => point;
  }

  public class GridHandler : ControlHandler
  {
    protected readonly SortedSet<int> Selected = new SortedSet<int>();

    protected virtual int RowCount => 0;

    public IEnumerable<int> SelectedRows
    {
      get => Selected.ToArray();
      set
      {
        var rows = new SortedSet<int>(value ?? Enumerable.Empty<int>());
        if (rows.SetEquals(Selected))
          return;
        Selected.Clear();
        Selected.UnionWith(rows);
        OnSelectionChanged();
      }
    }

    public void SelectRow(int row)
    {
      if (Selected.Contains(row))
        return;
      if (!Get<bool>("AllowMultipleSelection"))
        Selected.Clear();
      Selected.Add(row);
      OnSelectionChanged();
    }

    public void UnselectRow(int row)
    {
      if (Selected.Remove(row))
        OnSelectionChanged();
    }

    public void SelectAll() => SelectedRows = Enumerable.Range(0, RowCount);

    public void UnselectAll() => SelectedRows = Enumerable.Empty<int>();

    /// <summary>
    /// Returns true without committing anything, as no cell is ever edited here.
    /// </summary>
    public bool CommitEdit() => true;

    public bool CancelEdit() => true;

    protected void OnSelectionChanged() => (Callback as Grid.ICallback)?.OnSelectionChanged((Grid)Widget, EventArgs.Empty);
  }

  public class GridViewHandler : GridHandler
  {
    protected override int RowCount => DataStore?.Count() ?? 0;

    public IEnumerable<object> DataStore
    {
      get => Get<IEnumerable<object>>("DataStore");
      set
      {
        Set("DataStore", value);
        UnselectAll();
      }
    }

    public IEnumerable<object> SelectedItems
    {
      get
      {
        var store = DataStore?.ToList();
        if (store == null)
          return Enumerable.Empty<object>();
        return Selected.Where(r => r >= 0 && r < store.Count).Select(r => store[r]).ToList();
      }
    }
  }

  public class TreeGridViewHandler : GridHandler
  {
    public ITreeGridItem SelectedItem
    {
      get => Get<ITreeGridItem>("SelectedItem");
      set
      {
        if (Equals(SelectedItem, value))
          return;
        Set("SelectedItem", value);
        OnSelectionChanged();
      }
    }

    public IEnumerable<object> SelectedItems => SelectedItem == null ? Enumerable.Empty<object>() : new object[] { SelectedItem };
  }

  /// <summary>Radio buttons created with the same controller form one group: checking one unchecks the
  /// others (each raising its changed callback), as a real platform's radio group does.</summary>
  public class RadioButtonHandler : ControlHandler
  {
    private List<RadioButtonHandler> group = new List<RadioButtonHandler>();

    public void Create(RadioButton controller)
    {
      if (controller?.Handler is RadioButtonHandler first)
        group = first.group;
      group.Add(this);
    }

    public bool Checked
    {
      get => Get<bool>("Checked");
      set
      {
        Set("Checked", value);
        if (value)
          foreach (var other in group.Where(h => h != this))
            other.Set("Checked", false);
      }
    }
  }

  public class TabControlHandler : ControlHandler
  {
    private int count;

    /// <summary>
    /// Ignores index and page and keeps only a count of tabs, unlike real platforms, which add a
    /// native tab.
    /// </summary>
    public void InsertTab(int index, TabPage page)
    {
      count++;
      if (Get<int>("SelectedIndex") < 0)
        Set("SelectedIndex", 0);
    }

    public void RemoveTab(int index, TabPage page)
    {
      count--;
      if (Get<int>("SelectedIndex") >= count)
        Set("SelectedIndex", count - 1);
    }

    public void ClearTabs()
    {
      count = 0;
      Set("SelectedIndex", -1);
    }
  }

  public class MenuBarHandler : HeadlessHandler
  {
    public ButtonMenuItem ApplicationMenu => FindOrAdd("&File", 0);

    public ButtonMenuItem HelpMenu => FindOrAdd("&Help", -1);

    private ButtonMenuItem FindOrAdd(string text, int index)
    {
      var items = ((MenuBar)Widget).Items;
      var item = items.OfType<ButtonMenuItem>().FirstOrDefault(i => i.Text == text);
      if (item == null)
      {
        item = new ButtonMenuItem { Text = text };
        if (index < 0)
          items.Add(item);
        else
          items.Insert(index, item);
      }
      return item;
    }
  }

  public class ContextMenuHandler : HeadlessHandler
  {
    /// <summary>
    /// Nothing is shown and nothing waits for the user: the opening and closing callbacks run at
    /// once, then the next queued answer, if any, clicks the first item with exactly that text, and
    /// an answer that no item has throws.
    /// </summary>
    public void Show(Control relativeTo, PointF? location)
    {
      var menu = (ContextMenu)Widget;
      var callback = Callback as ContextMenu.ICallback;
      callback?.OnOpening(menu, EventArgs.Empty);
      ScreenWriter.Write(menu);
      callback?.OnClosing(menu, EventArgs.Empty);
      callback?.OnClosed(menu, EventArgs.Empty);
      if (Platform.ContextMenuAnswers.Count > 0)
      {
        var text = Platform.ContextMenuAnswers.Dequeue();
        menu.Items.First(i => i.Text == text).PerformClick();
      }
    }
  }
}

namespace Eto.Headless.Handlers
{
  public class TextAreaHandler : ControlHandler
  {
    public virtual string Text
    {
      get => Get<string>("Text");
      set => Set("Text", value ?? "");
    }

    public int TextLength => Text.Length;

    public void Append(string text, bool scrollToCursor) => Text += text;
  }

  /// <summary>Keeps the text; RTF that is loaded is kept as it is and saved back until the text changes.</summary>
  public class RichTextAreaHandler : TextAreaHandler
  {
    private TextBuffer buffer;
    private string rtf;

    public override string Text
    {
      get => base.Text;
      set
      {
        rtf = null;
        base.Text = value;
      }
    }

    public ITextBuffer Buffer => buffer ?? (buffer = new TextBuffer(this));

    private sealed class TextBuffer : ITextBuffer
    {
      private readonly RichTextAreaHandler owner;

      public TextBuffer(RichTextAreaHandler owner) => this.owner = owner;

      public IEnumerable<RichTextAreaFormat> SupportedFormats => new[] { RichTextAreaFormat.Rtf, RichTextAreaFormat.PlainText };

      public void Load(System.IO.Stream stream, RichTextAreaFormat format)
      {
        using (var reader = new System.IO.StreamReader(stream, System.Text.Encoding.UTF8))
        {
          var text = reader.ReadToEnd();
          if (format == RichTextAreaFormat.Rtf)
          {
            owner.Text = PlainText(text);
            owner.rtf = text;
          }
          else
          {
            owner.Text = text;
          }
        }
      }

      public void Save(System.IO.Stream stream, RichTextAreaFormat format)
      {
        // Saving as RTF gives the loaded RTF unchanged, or else a bare document built from the
        // text, so "a\nb" becomes {\rtf1\ansi a\par b}.
        var text = format == RichTextAreaFormat.Rtf ? owner.rtf ?? ToRtf(owner.Text) : owner.Text;
        var bytes = System.Text.Encoding.UTF8.GetBytes(text);
        stream.Write(bytes, 0, bytes.Length);
      }

      public void Clear() => owner.Text = "";

      public void Delete(Range<int> range)
      {
        var text = owner.Text;
        var start = Math.Max(0, Math.Min(range.Start, text.Length));
        var length = Math.Max(0, Math.Min(range.Length(), text.Length - start));
        owner.Text = text.Remove(start, length);
      }

      public void Insert(int position, string text)
      {
        var current = owner.Text;
        owner.Text = current.Insert(Math.Max(0, Math.Min(position, current.Length)), text ?? "");
      }

      /// <summary>
      /// Formatting calls do nothing here, unlike real platforms, so bold, fonts and colours set on
      /// a range are lost and never reach saved RTF.
      /// </summary>
      public void SetBold(Range<int> range, bool bold)
      {
      }

      public void SetItalic(Range<int> range, bool italic)
      {
      }

      public void SetUnderline(Range<int> range, bool underline)
      {
      }

      public void SetStrikethrough(Range<int> range, bool strikethrough)
      {
      }

      public void SetFont(Range<int> range, Eto.Drawing.Font font)
      {
      }

      public void SetForeground(Range<int> range, Eto.Drawing.Color color)
      {
      }

      public void SetBackground(Range<int> range, Eto.Drawing.Color color)
      {
      }

      public void SetFamily(Range<int> range, Eto.Drawing.FontFamily family)
      {
      }

      private static string ToRtf(string text)
      {
        var sb = new System.Text.StringBuilder(@"{\rtf1\ansi ");
        foreach (var c in text ?? "")
        {
          if (c == '\\' || c == '{' || c == '}')
            sb.Append('\\').Append(c);
          else if (c == '\n')
            sb.Append(@"\par ");
          else if (c == '\r')
            continue;
          else if (c > 127)
            sb.Append(@"\u").Append((int)(short)c).Append('?');
          else
            sb.Append(c);
        }
        return sb.Append('}').ToString();
      }

      // the text of an RTF document: groups of the header (font table, colours ...) and control words dropped
      private static string PlainText(string rtf)
      {
        var sb = new System.Text.StringBuilder();
        var skip = new Stack<bool>();
        bool skipping = false;
        for (int i = 0; i < rtf.Length; i++)
        {
          var c = rtf[i];
          if (c == '{')
          {
            skip.Push(skipping);
            if (i + 2 < rtf.Length && rtf[i + 1] == '\\' && (rtf[i + 2] == '*' || StartsWithWord(rtf, i + 2, "fonttbl", "colortbl", "stylesheet", "info")))
              skipping = true;
          }
          else if (c == '}')
          {
            skipping = skip.Count > 0 && skip.Pop();
          }
          else if (c == '\\' && i + 1 < rtf.Length)
          {
            var next = rtf[i + 1];
            if (next == '\\' || next == '{' || next == '}')
            {
              if (!skipping)
                sb.Append(next);
              i++;
              continue;
            }
            int j = i + 1;
            while (j < rtf.Length && char.IsLetter(rtf[j]))
              j++;
            var word = rtf.Substring(i + 1, j - i - 1);
            int k = j;
            while (k < rtf.Length && (char.IsDigit(rtf[k]) || rtf[k] == '-'))
              k++;
            var number = rtf.Substring(j, k - j);
            if (k < rtf.Length && rtf[k] == ' ')
              k++;
            if (!skipping)
            {
              if (word == "par" || word == "line")
                sb.Append('\n');
              else if (word == "tab")
                sb.Append('\t');
              else if (word == "u" && int.TryParse(number, out var code))
              {
                sb.Append((char)code);
                if (k < rtf.Length && rtf[k] == '?')
                  k++;
              }
            }
            i = k - 1;
          }
          else if (!skipping && c != '\r' && c != '\n')
          {
            sb.Append(c);
          }
        }
        return sb.ToString().TrimEnd('\n');
      }

      private static bool StartsWithWord(string text, int index, params string[] words)
        => words.Any(w => string.CompareOrdinal(text, index, w, 0, w.Length) == 0);
    }
  }
}

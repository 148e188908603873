/*
 * Supplies localized display names for dimension-style enum values and converts between the
 * rich-text editor's element tree and Rhino TextRun sequences. Editor-to-runs conversion walks
 * elements recursively, emitting begin and end markers for lists and list items, a NewLine after
 * each plain paragraph, and separate runs around tabs. Runs-to-editor conversion fills paragraphs
 * from text and tab runs, closes them on NewLine runs, and hands each list span to
 * CreateDocumentList, which advances the caller's index. The static activeContainer field carries
 * the open paragraph between loop iterations and is reset to null when a conversion finishes, so
 * two conversions cannot run at the same time.
 */
using Eto.Forms;
using Rhino.DocObjects;
using System.Drawing;
using Rhino.DocObjects.Tables;
using Eto.Drawing;
using Rhino.PlugIns;
using Rhino.Geometry;
using Rhino.Commands;
using System;
using Eto.ExtendedRichTextArea.Model;
using System.Collections.Generic;
using System.Linq;
using Eto;
using Rhino.UI;
using Rhino.UI.Controls;

namespace Rhino.UI.Annotations
{
  /// <summary>
  /// Pairs a LengthDisplay value with its description for use as a selectable item.
  /// </summary>
  class DimensionLengthDisplayInfo
  {
    public Rhino.DocObjects.DimensionStyle.LengthDisplay DimensionLengthDisplay { get; }
    public string DimensionLengthDisplayName { get; }
    public string LocalizedDescription { get; }
    public DimensionLengthDisplayInfo(Rhino.DocObjects.DimensionStyle.LengthDisplay lu, string desc, bool varies=false)
    {
      DimensionLengthDisplay = lu;
      // When varies is true the description is used as the name; otherwise the name is the enum
      // value's string form.
      DimensionLengthDisplayName = varies? desc: System.Convert.ToString(lu);
      LocalizedDescription = desc;
    }
  }

  /// <summary>
  /// Maps each UnitSystem except CustomUnits and Unset to a localized name, with None shown as
  /// "Model units".
  /// </summary>
  class UnitSystemNamesDict: Dictionary<UnitSystem, string>
  {
    public UnitSystemNamesDict()
    {
      // The intermediate dictionary uses the enum values as keys, so each unit system is added at
      // most once.
      foreach (var kv in Enum.GetValues(typeof(UnitSystem)).Cast<UnitSystem>().Where(x => x != UnitSystem.CustomUnits).ToDictionary(us => us, us => Localization.UnitSystemName(us, true, false, false)))
      {
        if (kv.Key == UnitSystem.None)
          Add(UnitSystem.None, Localization.LocalizeString("Model units", g_asm, 210));
        else if (kv.Key == UnitSystem.Unset)
          continue;
        else
          Add(kv.Key, kv.Value);
      }
    }

    /// <summary>
    /// Static initializers run in textual order, so this must stay above Names; otherwise the
    /// constructor would run while g_asm is still null.
    /// </summary>
    static System.Reflection.Assembly g_asm = Rhino.UI.Runtime.Utilities.Assembly;

    public static UnitSystemNamesDict Names { get; } = new UnitSystemNamesDict();
  }

  /// <summary>
  /// Localized labels for the two stack display formats; g_asm must stay declared before
  /// DisplayFormats for the same initialization-order reason.
  /// </summary>
  class StackFormatDict: Dictionary<DimensionStyle.StackDisplayFormat, string>
  {
    public StackFormatDict()
    {
      Add(DimensionStyle.StackDisplayFormat.None, Localization.LocalizeString("No Stack", g_asm, 973));
      Add(DimensionStyle.StackDisplayFormat.StackHorizontal, Localization.LocalizeString("Stack Horizontal", g_asm, 974));
    }

    static System.Reflection.Assembly g_asm = Rhino.UI.Runtime.Utilities.Assembly;

    public static StackFormatDict DisplayFormats { get; } = new StackFormatDict();
  }

  /// <summary>
  /// Localized labels for the three text locations relative to the dimension line.
  /// </summary>
  class TextLocationDict: Dictionary<DimensionStyle.TextLocation, string>
  {
    public TextLocationDict()
    {
      Add(DimensionStyle.TextLocation.AboveDimLine, Localization.LocalizeString("Above line", g_asm, 961));
      Add(DimensionStyle.TextLocation.InDimLine, Localization.LocalizeString("In line", g_asm, 962));
      Add(DimensionStyle.TextLocation.BelowDimLine, Localization.LocalizeString("Below line", g_asm, 963));
    }

    static System.Reflection.Assembly g_asm = Rhino.UI.Runtime.Utilities.Assembly;

    public static TextLocationDict Location { get; } = new TextLocationDict();
  }

  /// <summary>
  /// Localized labels for the four tolerance display formats.
  /// </summary>
  class ToleranceFormatDict: Dictionary<DimensionStyle.ToleranceDisplayFormat, string>
  {
    public ToleranceFormatDict()
    {
      Add(DimensionStyle.ToleranceDisplayFormat.None, Localization.LocalizeString("No tolerance", g_asm, 975));
      Add(DimensionStyle.ToleranceDisplayFormat.Symmetrical, Localization.LocalizeString("Symmetrical", g_asm, 976));
      Add(DimensionStyle.ToleranceDisplayFormat.Deviation, Localization.LocalizeString("Deviation", g_asm, 977));
      Add(DimensionStyle.ToleranceDisplayFormat.Limits, Localization.LocalizeString("Limits", g_asm, 978));
    }

    static System.Reflection.Assembly g_asm = Rhino.UI.Runtime.Utilities.Assembly;

    public static ToleranceFormatDict Formats { get; } = new ToleranceFormatDict();
  }

  /// <summary>
  /// Carries the arrow type so a chosen image item can be mapped back to the style's ArrowType.
  /// </summary>
  class ArrowImageListItem: ImageListItem
  {
    public DimensionStyle.ArrowType ArrowType { get; set; }

  }

  static class V9Functions
  {
    /// <summary>
    /// A run whose text equals this marker becomes a Tab run, which lets tabs survive the split in
    /// SplitTextForTextRuns.
    /// </summary>
    private const string tab_text_run_marker = ":|:|:|:|:|tab_text_run:|:|:|:|:|";

    /// <summary>
    /// Holds the paragraph that TextRuns2ErtaDocument is currently filling, or null when the next
    /// text run must open a new one.
    /// </summary>
    private static IBlockElement activeContainer;

    internal static Document CreateErtaDocument()
    {
      return new Document
      {
        WrapMode = WrapMode.Word
      };
    }

    internal static bool GetShowListsInDimensions()
    {
      bool result;
      Rhino.PersistentSettings.RhinoAppSettings.TryGetBool("ShowListsInDimensions", out result);
      return result;
    }

    internal static void SetShowListsInDimensions(bool enabled)
    {
      Rhino.PersistentSettings.RhinoAppSettings.SetBool("ShowListsInDimensions", enabled);
    }

    /// <summary>
    /// Adds or removes the [[ ]] stacking brackets, e.g. "[[1/2]]" becomes "1/2", and "1/2" becomes
    /// "[[1/2]]"; returns false when nothing changed.
    /// </summary>
    internal static bool TryToggleStackedBrackets(string txt, out string toggledText)
    {
      toggledText = "";
      //comments make it seem like stacked brackets are toggled but they aren't really
      if (txt.StartsWith("[[_/") || txt.EndsWith("/_]]"))
      {
        // Text carrying the stacked super or subscript markers is left alone.
        return false;
      }
      else if (txt.StartsWith("[[") && txt.EndsWith("]]"))
      {
        toggledText = txt.Replace("[[", "").Replace("]]", "");
        return true;
      }
      else if (txt.Contains("/") && txt.Length > 2)
      {
        // Only the trimmed content is wrapped, so " 1/2 " becomes " [[1/2]] " and the surrounding
        // whitespace is kept.
        toggledText = txt.Replace(txt.Trim(), "[[" + txt.Trim() + "]]");
        return true;
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// Falls back to the default Rhino font when the Eto font is null or no matching Rhino font is
    /// found.
    /// </summary>
    private static Rhino.DocObjects.Font eto2rh(Eto.Drawing.Font ef)
    {
      var rhinoFont = ef is null ? Functions.DefaultRhinoFont : Functions.RhinoFont(ef.FamilyName, ef.Typeface.Name);
      return rhinoFont is null ? Functions.DefaultRhinoFont : rhinoFont;
    }

    /// <summary>
    /// Any missing attribute or typeface counts as false.
    /// </summary>
    private static (bool bold, bool italic, bool underline, bool strikethru) FontAttr(Eto.ExtendedRichTextArea.Model.Attributes attrs)
    {
      var bold = attrs?.Typeface?.Bold == true;
      var italic = attrs?.Typeface?.Italic == true;
      var underline = attrs?.Underline == true;
      var strikethru = attrs?.Strikethrough == true;
      return (bold, italic, underline, strikethru);
    }

    private static TextRunType TextRunTypeFromEditorElementType(Eto.ExtendedRichTextArea.Model.IElement element, string beginOrEnd)
    {
      var rt = TextRunType.None;
      // Matching is on the exact runtime type name, so a subclass with a different name falls to
      // the default and yields None.
      switch (element.GetType().Name)
      {
        case "TextElement":
          rt = TextRunType.Text;
          break;
        case "ParagraphElement":
          rt = TextRunType.None;
          break;
        case "ListElement":
          rt = beginOrEnd == "begin" ? TextRunType.ListBegin :
            beginOrEnd == "end" ? TextRunType.ListEnd :
            TextRunType.None;
          break;
        case "ListItemElement":
          rt = beginOrEnd == "begin" ? TextRunType.ListItemBegin :
            beginOrEnd == "end" ? TextRunType.ListItemEnd :
            TextRunType.None;
          break;
        default:
          rt = TextRunType.None;
          break;
      }
      return rt;
    }

    private static TextRun CreateTextRunFromContainerElement(Eto.ExtendedRichTextArea.Model.IElement element, string beginOrEnd)
    {
      var rt = TextRunTypeFromEditorElementType(element, beginOrEnd);
      return new TextRun
      {
        RunType = rt
      };
    }

    /// <summary>
    /// Each tab becomes tab, marker, tab before splitting, e.g. "a\tb" gives ["a", marker, "b"] and
    /// "\tb" gives ["", marker, "b"].
    /// </summary>
    private static string[] SplitTextForTextRuns(string text)
    {
      //important not to lose the first or last tab char
      //C# default behavior puts it in an empty string
      return text.Replace(@"	", $"{'\t'}{tab_text_run_marker}{'\t'}").Split('\t');
    }

    private static List<TextRun> CreateTextRunsFromTextElement(Eto.ExtendedRichTextArea.Model.IElement element)
    {
      //being tabs into account by splitting them up
      var (bold,italic, underline, strikethru) = FontAttr(element.Attributes);
      var trt = TextRunTypeFromEditorElementType(element, "");
      var font = eto2rh(element.Attributes?.Font);
      // An element holding only a tab becomes one Tab run, other text is split at tabs, and any
      // non-text element yields a single empty run.
      return (trt == TextRunType.Text ? element.Text == "\t" ? new[] { tab_text_run_marker } : SplitTextForTextRuns(element.Text) : new[] { "" })
      .Select(txt =>
        new TextRun
        (
          font,
          1,
          0.5,
          System.Drawing.Color.Purple,
          bold, italic, underline, strikethru, txt == tab_text_run_marker ? "" : txt
        )
        {
          RunType = txt == tab_text_run_marker? TextRunType.Tab : trt
        }
      ).ToList();
    }

    /// <summary>
    /// False for the Document and for plain paragraphs; list items are excluded from the paragraph
    /// test, so they still get begin and end runs.
    /// </summary>
    private static bool ElementHasTextRunEquivalent(Eto.ExtendedRichTextArea.Model.IElement element)
    {
      return !(element is Document || element is ParagraphElement && !(element is ListItemElement));
    }

    /// <summary>
    /// Plain paragraphs end a line, while list items rely on their begin and end runs instead.
    /// </summary>
    private static bool ElementIsFollowedByANewLine(Eto.ExtendedRichTextArea.Model.IElement element)
    {
      return element is ParagraphElement && !(element is ListItemElement);
    }

    /// <summary>
    /// Emits a container's begin run, then its children in order, then its end run; e.g. a
    /// paragraph holding text "a" yields a Text run "a" followed by a NewLine.
    /// </summary>
    internal static IEnumerable<TextRun> EnumerateTextRunsFromEditorDocument(Eto.ExtendedRichTextArea.Model.IElement element)
    {
      if (element is TextElement te)
      {
        //convert all text to tab<->text transitions
        foreach (var tr in (CreateTextRunsFromTextElement(te)))
        {
          //text runs with <super> or <sub> attributes will have eto attr superscript/subscript set to true manually
          //this check then catches it and sets the tr as such
          if(te.Attributes?.Superscript == true) { tr.SetSuperscript(); }
          else if (te.Attributes?.Subscript == true) { tr.SetSubscript(); }
          // Superscript and subscript are applied to every piece the text element was split into.
          yield return tr;
        }
      }
      else if (ElementHasTextRunEquivalent(element))
      {
        yield return CreateTextRunFromContainerElement(element, "begin");
      }
      if (element is IBlockElement e)
      {
        foreach (var child in e)
        {
          foreach (var c in EnumerateTextRunsFromEditorDocument(child))
          {
            yield return c;
          }
        }
      }
      // Text elements get no end run because their runs were already produced above.
      if (!(element is TextElement) && ElementHasTextRunEquivalent(element))
      {
        yield return CreateTextRunFromContainerElement(element, "end");
      }
      if (ElementIsFollowedByANewLine(element))
      {
        // Placed after the children, so the line break follows the paragraph's content.
        yield return new TextRun
        {
          RunType = TextRunType.NewLine
        };
      }
    }

    /// <summary>
    /// Converts without any font decoration; bold and italic come through the run's own attributes.
    /// </summary>
    private static Eto.Drawing.Font rh2eto(Rhino.DocObjects.Font rf)
    {
      return Functions.FontToEto(rf, Eto.Drawing.FontDecoration.None);      
    }

    private static bool RunCanBeInsideAListItem(TextRun tr)
    {
      // Only these run types are turned into content of the open list item.
      return tr.RunType == TextRunType.Text || tr.RunType == TextRunType.Tab || tr.RunType == TextRunType.NewLine;
    }

    /// <summary>
    /// Expects trs[i] to be a ListBegin run and leaves i on the run where scanning stopped,
    /// normally ListEnd, so the caller's loop increment steps past it.
    /// </summary>
    private static ListElement CreateDocumentList(TextRun[] trs, ref int i)
    {
      //first run is list
      if(trs[i].RunType != TextRunType.ListBegin)
      {
        throw new System.IO.InvalidDataException("CreateDocumentList called with wrong TextRun type");
      }
      var l = new ListElement();
      IBlockElement container = l;
      int start = i;
      // The index is advanced before each check, so the ListBegin run itself is never processed as
      // content.
      while (trs[++i].RunType != TextRunType.ListEnd)
      {
        var tr = trs[i];
        if(tr.RunType == TextRunType.ListItemBegin)
        {
          // A second ListItemBegin before the previous item's ListItemEnd throws here.
          if(!(container is ListElement))
          {
            throw new System.IO.InvalidDataException($"List item can only be added to root List and not {tr.RunType}");
          }
          var li = new ListItemElement();
          container.Add(li);
          container = li;
        }
        else if(container is ListItemElement && RunCanBeInsideAListItem(tr))
        {
          //do not need new lines as list item added after previous one is added will create them automatically?
          //if we include it the list item after will be empty
          if (!tr.IsNewLine)
          {
            var te = new TextElement
            {
              Text = tr.RunType == TextRunType.Text ? tr.Text : "\t"
            };
            if (te.Attributes == null) { te.Attributes = new Attributes(); }
            if (tr.IsSuperscript())
            {
              te.Attributes.Superscript = true;
            }
            if (tr.IsSubscript())
            {
              te.Attributes.Subscript = true;
            }
            if(tr.TryGetFont(out var f))
            {
              te.Attributes.Font = rh2eto(f);
            }
            (container as ListItemElement).Add(te);
          }
        }
        else if(tr.RunType == TextRunType.ListItemEnd)
        {
          if(!(container is ListItemElement))
          {
            throw new System.IO.InvalidDataException($"Trying to close a list item but active item is {tr.RunType}");
          }
          // Returning to the list is what allows the next ListItemBegin to be accepted.
          container = l;
        }
        // Stops scanning after more than 200 runs of the list and returns the list built so far.
        // Remaining runs up to ListEnd are then read by the caller as ordinary runs.
        if (i - start > 200)
        {
          break;
        }
      }
      return l;
    }

    /// <summary>
    /// Builds a Document in which consecutive text and tab runs share one paragraph and lists
    /// become ListElement children.
    /// </summary>
    internal static Document TextRuns2ErtaDocument(TextRun[] textRuns)
    {

      TextRun par2nl(TextRun t)
      {
        // Paragraph runs are handled exactly like NewLine runs.
        if (t.RunType == TextRunType.Paragraph) { t.RunType = TextRunType.NewLine; }
        return t;
      }

      var trs = textRuns.Select(tr => par2nl(tr)).ToArray();

      var doc = new Document();

      for (int i = 0; i < trs.Length; i++)
      {
        var tr = trs[i];
        if(tr.RunType == TextRunType.ListBegin)
        {
          // A list can only start when no paragraph is open, i.e. after a NewLine or at the start
          // of the runs.
          if(!(activeContainer is null))
          {
            throw new System.IO.InvalidDataException("trying to set List container but one is already set");
          }
          var l = CreateDocumentList(trs,ref i);
          //could also save and pass the currently active container to whatever function creates lists so that list recursion
          //is possible
          doc.Add(l);
        }
        else if (tr.RunType == TextRunType.NewLine)
        {
          //if this is the first tr in the list the active container will be null
          if(!(activeContainer is ListElement || activeContainer is ListItemElement))
          {
            activeContainer = null;
          }
        }
        else if(tr.RunType == TextRunType.Text || tr.RunType == TextRunType.Tab)
        {
          // The first text or tab run after a break opens a fresh paragraph.
          if(activeContainer is null)
          {
            activeContainer = new ParagraphElement();
            doc.Add(activeContainer);
          }
          if(activeContainer is ParagraphElement pe)
          {
            var te = new TextElement
            {
              Text = tr.RunType == TextRunType.Tab ? "\t" : tr.Text
            };
            if (te.Attributes == null) { te.Attributes = new Attributes(); }
            // Stacked text ending in "/_" becomes superscript and text starting with "_/" becomes
            // subscript, e.g. "3/_" becomes superscript "3"; anything else is wrapped as
            // "[[text]]".
            if (tr.IsStacked())
            {
              if(te.Text.EndsWith("/_"))
              {
                te.Text = te.Text.Substring(0, te.Text.Length - 2);
                te.Attributes.Superscript = true;
              }
              else if(te.Text.StartsWith("_/"))
              {
                te.Text = te.Text.Substring(2);
                te.Attributes.Subscript = true;
              }
              else
              {
                te.Text = $"[[{te.Text}]]";
              }
            }
            // The run's own superscript or subscript flag is applied after the stacked handling,
            // so it can set the attribute as well.
            if (tr.IsSuperscript())
            {
              te.Attributes.Superscript = true;
            }
            else if (tr.IsSubscript())
            {
              te.Attributes.Subscript = true;
            }
            if(tr.TryGetFont(out var f))
            {
              te.Attributes.Font = rh2eto(f);
            }
            pe.Add(te);
          }
          else
          {
            throw new System.InvalidOperationException("tr2doc: current run is a text element but container is not a paragraph");
          }
        }
      }
      // Cleared so that the next conversion starts with no open paragraph.
      activeContainer = null;
      return doc;
    }

    

  }
}

/*
 * Abstract view model that connects an annotation's text and style properties to an Eto user
 * interface. Each property reads and writes the IAnnotation, which is either a single Annotation
 * being created or an AnnotationObjects selection, and raises change notifications so dependent
 * flags such as the override indicators refresh. Text moves in both directions through an extended
 * rich text area document: UpdateDocument builds that document from the annotation's text runs,
 * and the document's Changed event maps edits back into runs. The static UpdatingContext flag
 * breaks that loop, so code that writes to the annotation and then rebuilds the document sets it
 * first and clears it afterwards. SyncPropertiesWithAnnotationStyle reloads the cached font state
 * from the first character and re-raises nearly every property; it runs after style changes,
 * discarded overrides and undo.
 */
#pragma warning disable CS1591
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Eto.Drawing;
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Runtime;
using Rhino.UI.Annotations;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using sc = Eto.Drawing.Color;

using Eto.ExtendedRichTextArea;
using Eto.ExtendedRichTextArea.Model;

using dc = Eto.Drawing.Color;
using drawingSize = Eto.Drawing.Size;

namespace Rhino.UI.ViewModels
{
  using Font = Rhino.DocObjects.Font;

  /// <summary>
  /// ViewModel base class for annotation properties and for creating annotation styles.
  /// </summary>
  abstract class AnnotationV9ViewModel : ViewModel
  {
    /// <summary>
    /// Backing field for ExtendedRichTextAreaDocument. It stays null until the getter creates a
    /// document or UpdateDocument assigns one, and the Changed handler is attached only to the
    /// instance held here.
    /// </summary>
    private Eto.ExtendedRichTextArea.Model.Document extendedRichTextAreaDocument;
    /// <summary>
    /// Static, so every instance shares it. While it is true, OnExtendedRichTextAreaDocumentChanged
    /// ignores editor changes. Code that changes the annotation and then rebuilds the editor
    /// document sets it around that work, so the rebuilt document is not mapped back into the
    /// annotation.
    /// </summary>
    public static bool UpdatingContext;
    /// <summary>
    /// Static and shared by every instance. While it is true, the bold, italic and underline
    /// setters return before storing a new value.
    /// </summary>
    public static bool SuppressChangeEvent;
    /// <summary>
    /// Makes the next SelectedFontQuartetName assignment proceed even when the name equals the
    /// current one. The setter clears it once it passes that check, so it applies to one assignment
    /// only.
    /// </summary>
    internal bool ForceFontNameUpdateEvenIfSameFontSelected;
    /// <summary>
    /// True only while DiscardOverrides runs. It is protected, so derived classes can read it
    /// during the notifications that call raises.
    /// </summary>
    protected bool discardingOverrides;
    /// <summary>
    /// Document identity, stored as a runtime serial number. The Document property resolves it on
    /// every read and stores 0 when it is assigned null.
    /// </summary>
    private uint m_runtime_serial_number;
    /// <summary>
    /// The constructors set this to an Annotation or an AnnotationObjects, or leave it null when
    /// only a serial number is given. Most members dereference it without a null check.
    /// </summary>
    protected IAnnotation Annotation;

    /// <summary>
    /// Opens the native annotation style editor for the annotation's document. It does nothing when
    /// the annotation or its document is missing.
    /// </summary>
    public void DisplayDocumentPropertiesPage()
    {
      if (Annotation?.Document == null)
        return;

      // With no common parent style, a message is written and the style id falls back to the
      // document's current style, and then to Guid.Empty.
      if (Annotation?.ParentDimensionStyle == null)
        RhinoApp.WriteLine(Localization.LocalizeString("The selected annotations do not all use the same annotation style. The annotation style editor will open with the currently selected style.", 4958));

      Guid styleId = Annotation?.ParentDimensionStyle?.Id ?? RhinoDoc.ActiveDoc?.DimStyles?.CurrentId ?? Guid.Empty;
      global::UnsafeNativeMethods.CRhinoUiHooks_DisplayEditDimStylePropertiesPage(Annotation.Document.RuntimeSerialNumber, styleId);
    }

    /// <summary>
    /// Command-line counterpart of the panel. Each pass builds an option list of style names and
    /// prompts for a literal string. Picking a style reassigns every annotation in objectList and
    /// loops to prompt again. Entering text replaces the text of every annotation and ends the
    /// loop, and any other result also ends it. An empty objectList skips the prompt, redraws and
    /// returns Success.
    /// </summary>
    public virtual Result OnRunScript<T>(RhinoDoc doc, T[] objectList)
    {
      while (objectList.Length != 0)
      {
        var getString = new GetString();
        bool hasVaries = false;
        var styles = new List<DimensionStyle>();
        var optionNames = new List<string>();
        var optionName = Localization.LocalizeCommandOptionName("AnnotationStyle", 2652);

        // VariesString comes first when present, because AnnotationStyleNames puts it in front. It
        // is followed by the names that FindName resolves, and names with no matching style, such
        // as the Edit Style entry, are dropped. Once the varies entry is stepped past, an option
        // index lines up with an index into styles.
        foreach (string styleName in AnnotationStyleNames)
        {
          if (styleName == VariesString)
          {
            hasVaries = true;
            optionNames.Add(RhinoGet.StringToCommandOptionName(styleName));
          }
          else
          {
            DimensionStyle found = doc.DimStyles.FindName(styleName);
            if (found != null)
            {
              styles.Add(found);
              optionNames.Add(RhinoGet.StringToCommandOptionName(styleName));
            }
          }
        }

        int currentIndex = 0;
        // With no varies entry, the default option is the first annotation's root style, or else
        // the document's current style. FindIndex returns -1 when that style is not listed, and
        // Math.Max turns that into 0.
        if (!hasVaries)
        {
          Guid currentId = doc.DimStyles.CurrentId;
          if (((object)objectList.First() as RhinoObject)?.Geometry is AnnotationBase firstAnnotation)
            currentId = doc.DimStyles.FindRoot(firstAnnotation.DimensionStyleId, true)?.Id ?? currentId;
          currentIndex = Math.Max(0, styles.FindIndex(st => st.Id == currentId));
        }

        getString.AddOptionList((string)optionName, optionNames, currentIndex);
        getString.SetCommandPrompt(Localization.LocalizeString("Text string", 143));
        if (VariesString == TextString)
          getString.SetCommandPromptDefault(VariesString);
        else
          getString.SetCommandPromptDefault(TextString);

        GetResult result = getString.GetLiteralString();
        if (result == GetResult.Option)
        {
          int optionIndex = getString.Option().CurrentListOptionIndex;
          // Option 0 is the varies entry, so choosing it changes nothing and prompts again.
          // Otherwise one is subtracted; for example, option 3 maps to styles[2].
          if (hasVaries)
          {
            if (optionIndex == 0)
              continue;
            optionIndex--;
          }

          if (optionIndex >= 0 && optionIndex < styles.Count)
          {
            DimensionStyle newStyle = styles[optionIndex];
            foreach (T item in objectList)
            {
              if (((object)item as RhinoObject)?.Geometry is AnnotationBase annotation)
              {
                // Besides reparenting, the style's font is written directly to the text when the
                // style has one. A message is printed for each annotation that changes.
                annotation.ParentDimensionStyle = newStyle;
                Font styleFont = newStyle.Font;
                if (styleFont != null)
                  annotation.SetFontDirect(styleFont, false);
                ((RhinoObject)(object)item).CommitChanges();
                RhinoApp.WriteLine("New style: " + newStyle.Name);
              }
            }
          }
        }
        else
        {
          // Any result other than an option or a string, such as a cancel, ends the loop without
          // touching the text.
          if (result != GetResult.String)
            break;

          string text = getString.StringResult();
          foreach (T item in objectList)
          {
            if (((object)item as RhinoObject)?.Geometry is AnnotationBase annotation)
            {
              // Each annotation's text is parsed against its own style, so a selection mixing
              // styles keeps each style as the base for its runs.
              DimensionStyle annotationStyle = doc.DimStyles.Find(annotation.DimensionStyleId, true);
              IList<TextRun> textRuns = AnnotationBase.RtfToTextRuns(text, annotationStyle);
              annotation.SetTextRuns(textRuns);
              ((RhinoObject)(object)item).CommitChanges();
            }
          }
          break;
        }
      }

      // Reached on every exit from the loop, including a cancel, and always reports Success.
      doc.Views.Redraw();
      return Result.Success;
    }

    /// <summary>
    /// Writes the message to the command line, shows it in a dialog titled Not Supported, then
    /// returns Success.
    /// </summary>
    protected Result NotSupportedMessageYet(string message)
    {
      RhinoApp.WriteLine(message);
      Dialogs.ShowMessage(message, Localization.LocalizeString("Not Supported", 136));
      return Result.Success;
    }

    /// <summary>
    /// Leaves Annotation null and Document unresolved at serial 0, so members that read Annotation
    /// cannot be used until a subclass sets it.
    /// </summary>
    protected AnnotationV9ViewModel(uint argsRuntimeSerialNumber)
    {
      ArgsRuntimeSerialNumber = argsRuntimeSerialNumber;
    }

    /// <summary>
    /// Creation mode for a single annotation. The document comes from the annotation, and
    /// SyncPropertiesWithAnnotationStyle runs last because it reads both Annotation and m_cep.
    /// </summary>
    protected AnnotationV9ViewModel(uint argsRuntimeSerialNumber, Annotation annotation)
    {
      ArgsRuntimeSerialNumber = argsRuntimeSerialNumber;
      Document = annotation.Document;
      Annotation = annotation;
      m_cep = Cep.Creation;
      SyncPropertiesWithAnnotationStyle();
    }

    public bool IsNotCreation => m_cep != Cep.Creation;
    public bool IsCreation => m_cep == Cep.Creation;

    /// <summary>
    /// True for a single Annotation or for a selection of exactly one annotation. A larger
    /// selection has no single style to save from or update.
    /// </summary>
    public bool AnnotationStyleCanBeSavedAsNewOrUpdatedToMatch 
      => Annotation is Annotation ||
        Annotation is AnnotationObjects aos && aos.Count == 1;

    public bool Enabled
    {
      get { return Annotation.Enabled; }
      set { Annotation.Enabled = value; }
    }

    public uint ArgsRuntimeSerialNumber { get; }

    /// <summary>
    /// Edit or properties-panel mode for a selection. The two handlers keep InCommitChanges true
    /// between BeginCommitChanges and EndCommitChanges.
    /// </summary>
    protected AnnotationV9ViewModel(uint argsRuntimeSerialNumber, AnnotationObjects annotationObjects, Cep creationEditProperties = Cep.Edit)
    {
      ArgsRuntimeSerialNumber = argsRuntimeSerialNumber;
      m_cep = creationEditProperties;
      Document = annotationObjects.Document;
      AnnotationObjects aos = annotationObjects;
      aos.BeginCommitChanges += (s, e) => { InCommitChanges = true; };
      aos.EndCommitChanges += (s, e) => { InCommitChanges = false; };
      Annotation = aos;
      SyncPropertiesWithAnnotationStyle();
    }

    /// <summary>
    /// The mode: creation, edit or properties panel. Only the constructors set it, and IsCreation,
    /// InProperiesPanel, the style-name code and the sync code read it.
    /// </summary>
    protected Cep m_cep = Cep.Edit;

    public Cep CreateEditProperties { get => m_cep; }
    public bool InProperiesPanel => m_cep == Cep.Properties;

    public bool InCommitChanges { get; private set; }

    /// <summary>
    /// A write that arrives while insideCreateNewStyleFromAnnotationDimensionStyle is set is
    /// dropped and clears the flag, so only one such write is swallowed.
    /// </summary>
    public DimensionStyle ParentDimensionStyle
    {
      get => Annotation.ParentDimensionStyle;
      set
      {
        if (insideCreateNewStyleFromAnnotationDimensionStyle)
        {
          insideCreateNewStyleFromAnnotationDimensionStyle = false;
          return;
        }

        Annotation.ParentDimensionStyle = value;
      }
    }

    /// <summary>
    /// A null name from the annotation means the selection mixes styles, and the getter shows it as
    /// VariesString.
    /// </summary>
    public string ParentDimensionStyleName
    {
      get
      {
        return Annotation?.ParentDimensionStyleName ?? VariesString;
      }
      set
      {
        // The Edit Style entry appended by AnnotationStyleNames is not a style. Selecting it opens
        // the style editor and leaves the assignment unchanged.
        if (value == Localization.LocalizeString("Edit Style", this, 72) + "...")
        {
          DisplayDocumentPropertiesPage();
          return;
        }

        if (Annotation == null ||
            Annotation.ParentDimensionStyleName == value)
          return;

        if (insideCreateNewStyleFromAnnotationDimensionStyle)
        {
          insideCreateNewStyleFromAnnotationDimensionStyle = false;
          return;
        }

        Annotation.ParentDimensionStyleName = value;
        // In creation mode the chosen style also becomes the document's current style.
        if (m_cep == Cep.Creation && ParentDimensionStyle != null)
          Document.DimStyles.SetCurrent(ParentDimensionStyle.Index, true);

        // The new style's font is written straight to the text while UpdatingContext is set, so
        // rebuilding the editor document does not feed the old runs back into the annotation.
        var font = Annotation.ParentDimensionStyle?.Font;
        if (font != null)
        {
          UpdatingContext = true;
          Annotation.SetFontDirect(font, false);
          UpdateDocument();
          UpdatingContext = false;
        }

        // AnnotationStyleNames is raised again so the varies entry disappears once a single style
        // is set. The full resync then refreshes every dependent property.
        RaisePropertyChanged(() => AnnotationStyleNames);
        RaisePropertyChanged(() => ParentDimensionStyleName);
        RaisePropertyChanged(() => IsParentDimstyleValid);
        SyncPropertiesWithAnnotationStyle();
      }
    }

    /// <summary>
    /// Returns the sorted names of styles that are neither children nor deleted. In the properties
    /// panel the Edit Style entry is appended after sorting, so it stays last. When the annotation
    /// has no single parent style, VariesString is placed in front.
    /// </summary>
    public IEnumerable<string> AnnotationStyleNames
    {
      get
      {
        List<string> styleNames = new List<string>();

        foreach (DimensionStyle ds in Document.DimStyles)
        {
          if (!ds.IsChild && !ds.IsDeleted)
            styleNames.Add(ds.Name);
        }
        styleNames.Sort();
        if (InProperiesPanel)
          styleNames.Add(Localization.LocalizeString("Edit Style", this, 72) + "...");

        if (Annotation.ParentDimensionStyleName != null)
          return styleNames;
        else return new List<string>() { VariesString }.Concat(styleNames);
      }
    }

    public bool IsParentDimstyleValid
    {
      get { return Annotation.ParentDimensionStyleName != null; }
    }

    /// <summary>
    /// A null first-character font means the fonts differ across the selection.
    /// </summary>
    private bool HasVariesFont
    {
      get { return Annotation.FirstCharFont == null; }
    }

    /// <summary>
    /// True when the cached name carries the NotInstalledString suffix, which
    /// SyncPropertiesWithAnnotationStyle appends for fonts missing from the system.
    /// </summary>
    public bool QuartetNameFontIsNotInstalled
    {
      get { return m_selected_font_quartetname.EndsWith(AnnotationViewModel.NotInstalledString); }
    }

    /// <summary>
    /// Covers three cases. Mixed fonts get a list led by a VariesString entry. A font that is not
    /// installed gets a fresh list led by its suffixed name, flagged with all four faces so the
    /// bold and italic checks treat it as changeable. Otherwise the shared quartet list is
    /// returned.
    /// </summary>
    public IList<FontQuartet> FontQuartets
    {
      get
      {
        if (HasVariesFont)
        {
          if (m_font_family_plus_faces_with_varies == null)
          {
            m_font_family_plus_faces_with_varies = new List<FontQuartet>(new[] { new FontQuartet(AnnotationViewModel.VariesString, false, false, false, false) }.Concat(Functions.FontQuartets));
          }
          return m_font_family_plus_faces_with_varies;
        }
        else if (QuartetNameFontIsNotInstalled)
        {
          return new List<FontQuartet>(new[] { new FontQuartet(m_selected_font_quartetname, true, true, true, true) }.Concat(Functions.FontQuartets));
        }

        return Functions.FontQuartets;
      }
    }

    /// <summary>
    /// Static cache built from Functions.FontQuartets on first use and reused by every instance
    /// afterwards.
    /// </summary>
    static List<FontQuartet> m_font_family_plus_faces_with_varies = null;

    /// <summary>
    /// Null does not count as whitespace here. IsWhiteSpace(null) is false, while "" and "  " are
    /// true, so a null text passes every !IsWhiteSpace check.
    /// </summary>
    private bool IsWhiteSpace(string s)
    {
      return s != null && string.IsNullOrWhiteSpace(s);
    }

    /// <summary>
    /// Whitespace-only text may be committed only if the selection allows empty text. A single
    /// Annotation, or any text that is not whitespace, may always be committed.
    /// </summary>
    private bool AnnotationMayBeCommitted
    {
      get
      {
        if (IsWhiteSpace(Annotation?.PlainText))
          return (Annotation as AnnotationObjects)?.CanCommitEmptyText ?? true;
        return true;
      }
    }

    /// <summary>
    /// A derived class returns raw editor text here to make UpdateDocument build one plain
    /// paragraph instead of mapping the annotation's runs. The default, null, selects the runs.
    /// </summary>
    protected virtual string GetEditorText() => null;

    internal virtual string GetEditorTextOnFocus() => null;

        /// <summary>
        /// Maps the family the editor actually displays to the quartet name of the uninstalled font
        /// it replaces, with case-insensitive keys. Every UpdateDocument rebuilds it, and
        /// GetMissingFontQuartetName reads it.
        /// </summary>
        readonly Dictionary<string, string> m_substituteFontToOriginalQuartetName = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    /// <summary>Rebuilds <see cref="ExtendedRichTextAreaDocument"/> from the editor text or the annotation's text runs.</summary>
    internal void UpdateDocument()
    {
      // The new document inherits the previous document's available size, or an unbounded size
      // when there is none. Reading the field avoids creating a document just for this.
      var size = extendedRichTextAreaDocument?.AvailableSize ?? SizeF.PositiveInfinity;

      var activeFont = Annotation.Font ?? Annotation.ParentDimensionStyle?.Font
        ?? Document?.DimStyles?.Current?.Font;

      var editorText = GetEditorText();
      TextRun[] runs;
      Document ertDoc;
      if (editorText != null)
      {
        // The runs stay empty on this path, so no missing-font entries are recorded below.
        runs = Array.Empty<TextRun>();
        ertDoc = V9Functions.CreateErtaDocument();

        // Tab stops are three text heights wide, measured in points, and are converted to 96-dpi
        // pixels except on macOS. With the 12-point fallback: 3 × 12 = 36 points, which becomes 36
        // × 96 / 72 = 48 on other platforms.
        float activeTextHeight = ertDoc.DefaultAttributes.Size ?? 12f;
        float tabStopPoints = 3 * activeTextHeight;
        if (!Rhino.Runtime.HostUtils.RunningOnOSX)
          tabStopPoints = tabStopPoints * (96f / 72f);
        ertDoc.TabStops = TabStopsType.Fixed(tabStopPoints);

        ertDoc.Add(new ParagraphElement { Text = editorText });
      }
      else
      {
        runs = Annotation.GetTextRuns();
        ertDoc = TextRunsToFromDocumentMapping.MapTextRunsToDocument(runs.ToList(), activeFont);
      }

      ertDoc.AvailableSize = size;

      // Remember which family is shown in place of each font that is not installed,
      // so the original quartet name can be reported.
      m_substituteFontToOriginalQuartetName.Clear();
      // First pass: collects the families used by installed fonts in these runs. Such a family is
      // never recorded as a replacement below, so text that really uses it is not reported as
      // missing.
      var installedQuartetFamilies = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
      foreach (TextRun installedCheckRun in runs)
      {
        if (installedCheckRun != null && installedCheckRun.TryGetFont(out Font installedCheckFont)
          && installedCheckFont != null && installedCheckFont.IsInstalled)
          installedQuartetFamilies.Add(installedCheckFont.FamilyName);
      }
      // Second pass: each uninstalled font is converted to the Eto font the editor uses, and that
      // family is mapped to the original quartet name. The first uninstalled font for a family
      // wins, and a font whose conversion throws is skipped. Example: if uninstalled 'A Regular'
      // is displayed as family 'B' and no installed run uses 'B', the map gets B → 'A Regular'.
      foreach (TextRun swapRun in runs)
      {
        if (swapRun != null && swapRun.TryGetFont(out Font swapFont) && swapFont != null && !swapFont.IsInstalled)
        {
          try
          {
            string swappedFamily = Functions.FontToEto(swapFont, FontDecoration.None)?.Family?.Name;
            if (swappedFamily != null && !installedQuartetFamilies.Contains(swappedFamily)
              && !m_substituteFontToOriginalQuartetName.ContainsKey(swappedFamily))
              m_substituteFontToOriginalQuartetName[swappedFamily] = swapFont.QuartetName;
          }
          catch { }
        }
      }

      // Assigning through the property moves the Changed subscription to the new document and
      // raises the change notification.
      ExtendedRichTextAreaDocument = ertDoc;
    }

    protected string m_selected_font_quartetname = null;
    bool m_rich_text_area_has_focus = false;

    /// <summary>True while the text area has keyboard focus.</summary>
    public bool RichTextAreaHasFocus
    {
      get => m_rich_text_area_has_focus;
      set
      {
        if (m_rich_text_area_has_focus != value)
        {
          m_rich_text_area_has_focus = value;
          RaisePropertyChanged(() => RichTextAreaHasFocus);
        }
      }
    }

    /// <summary>
    /// Text of the current annotation, including TextFields like <DimensionLength>.
    /// </summary>
    public string PlainTextWithFields => Annotation.PlainTextWithFields;

    /// <summary>
    /// Cached copy of the annotation's plain text. SyncPropertiesWithAnnotationStyle refreshes it,
    /// and the font setters use it for their whitespace and whole-selection checks.
    /// </summary>
    public string PlainText { get; set; }

    /// <summary>
    /// Currently selected text.
    /// </summary>
    public string SelectedText
    {
      get;
      set;
    }

    /// <summary>
    /// SelectedFontQuartetName writes the font to the annotation only while this is true. It also
    /// ignores names while the current font is not installed, unless this is true.
    /// </summary>
    public bool SetFamilyPlusFaceNameAction
    {
      get;
      set;
    }

    /// <summary>
    /// One-shot flag. FontIsBold reads and clears it on every assignment, and applies bold to the
    /// text only when it was true.
    /// </summary>
    public bool SetBoldAction
    {
      get;
      set;
    }

    /// <summary>
    /// One-shot flag that FontIsItalic reads and clears on every assignment, like SetBoldAction.
    /// </summary>
    public bool SetItalicAction
    {
      get;
      set;
    }

    /// <summary>
    /// One-shot flag that FontIsUnderlined reads and clears on every assignment, like
    /// SetBoldAction.
    /// </summary>
    public bool SetUnderlineAction
    {
      get;
      set;
    }

    /// <summary>
    /// True when no text or all of the text is selected.
    /// </summary>
    public bool NoOrAllTextIsSelected
    {
      // Example: with PlainText "Hello", a selection of " Hello " counts as all of the text, while
      // "Hell" does not. An empty or whitespace selection counts as no selection.
      get
      {
        if (!String.IsNullOrWhiteSpace(SelectedText))
          return SelectedText.Trim() == (PlainText?.Trim() ?? "");
        return true;
      }
    }

    bool _isCursorAEOB = false;

    public bool IsCursorAtEndOfBuffer
    {
      get
      {
        return _isCursorAEOB;
      }
      set
      {
        if (_isCursorAEOB != value)
        {
          _isCursorAEOB = value;
        }
      }
    }

    bool _didTextAreaHaveFocus = false;
    public bool DidTextAreaHaveFocus { get=>_didTextAreaHaveFocus;
      set
      {
        _didTextAreaHaveFocus = value;
      }
    }

    /// <summary>
    /// While this is true, SelectedFontQuartetName holds back the bold and italic notifications.
    /// The setter then clears it.
    /// </summary>
    public bool UserInteractingWithFontDropDown { get; set; } = false;

    public string SelectedFontQuartetName
    {
      get
      {
        return m_selected_font_quartetname;
      }
      set
      {
        // Null and VariesString are display values, not fonts, so they are ignored.
        if (value == null)
          return;

        if (value == VariesString)
          return;

        // Outside a user font action, a font shown as not installed keeps its suffixed name,
        // because assignments are ignored.
        if (!SetFamilyPlusFaceNameAction)
        {
          if (QuartetNameFontIsNotInstalled) return;
        }

        FontQuartet matchingFont = FontQuartets.SingleOrDefault(x => String.CompareOrdinal(x.QuartetName, value) == 0);
        if (matchingFont != null)
          value = matchingFont.QuartetName;

        // Assigning the same name does nothing unless ForceFontNameUpdateEvenIfSameFontSelected
        // requests a rerun. That flag is cleared just below, so it applies once.
        if (value == SelectedFontQuartetName &&
            !ForceFontNameUpdateEvenIfSameFontSelected)
          return;

        bool _ = IsCursorAtEndOfBuffer;
        ForceFontNameUpdateEvenIfSameFontSelected = false;

        // Captured before the change so FontQuartets is raised again only when the varies state
        // flips, which adds or removes the varies entry in that list.
        var wasVaries = HasVariesFont;

        m_selected_font_quartetname = value;
        // The font is resolved with the current bold and italic flags. When the returned font's
        // Bold or Italic differs from those flags, the flags are updated to match it.
        Font f = Functions.RhinoFont(m_selected_font_quartetname, m_font_is_bold, m_font_is_italic);

        if (m_font_is_bold != f.Bold)
        {
          m_font_is_bold = f.Bold;
          // Not raised while the user is working in the dropdown.
          if (!UserInteractingWithFontDropDown)
            RaisePropertyChanged(() => FontIsBold);
        }

        if (m_font_is_italic != f.Italic)
        {
          m_font_is_italic = f.Italic;
          // Not raised while the user is working in the dropdown.
          if (!UserInteractingWithFontDropDown)
            RaisePropertyChanged(() => FontIsItalic);
        }
        UserInteractingWithFontDropDown = false;

        RaisePropertyChanged(() => SelectedFontQuartetName);
        RaisePropertyChanged(() => SelectedFont);

        // The font is applied to the whole text only when all of these hold: a user font action,
        // an editor that neither has nor had focus, text that is not whitespace, no text or all
        // text selected, and text that may be committed. UpdatingContext keeps the rebuilt
        // document from mapping back into the annotation.
        if (SetFamilyPlusFaceNameAction && !RichTextAreaHasFocus && !DidTextAreaHaveFocus
          && !IsWhiteSpace(PlainText) && NoOrAllTextIsSelected
          && AnnotationMayBeCommitted)
        {
          UpdatingContext = true;
          Annotation.SetFontDirect(f, false, m_font_is_underlined);
          UpdateDocument();
          RaisePropertyChanged(() => TextString);
          RaisePropertyChanged(() => FontIsBold);
          RaisePropertyChanged(() => FontIsItalic);
          RaisePropertyChanged(() => FontIsUnderlined);
          UpdatingContext = false;
        }
        else if (SetFamilyPlusFaceNameAction)
        {
          // For whitespace-only text the font is still set on the annotation, but the editor
          // document is not rebuilt.
          if (IsWhiteSpace(Annotation?.PlainText) && AnnotationMayBeCommitted)
            Annotation.SetFontDirect(f, false, m_font_is_underlined);
        }
        RaisePropertyChanged(() => IsStyleOverride);
        RaisePropertyChanged(() => IsFontOverridden);
        RaiseFontDisplayCueChanged();
        RaisePropertyChanged(() => IsBoldItalicOrUnderlineOverridden);
        RaisePropertyChanged(() => IsBoldOverridden);
        RaisePropertyChanged(() => IsBoldChangeable);
        RaisePropertyChanged(() => IsItalicOverridden);
        RaisePropertyChanged(() => IsItalicChangeable);

        if (wasVaries != HasVariesFont)
          RaisePropertyChanged(() => FontQuartets);
      }
    }

    /// <summary>
    /// Returns the not-installed label for an editor family recorded by UpdateDocument; for family
    /// 'B' in the example there, it returns 'A Regular' followed by NotInstalledString. Returns
    /// null for a null family or one that was not recorded.
    /// </summary>
    internal string GetMissingFontQuartetName(string etoFamilyName)
    {
      if (etoFamilyName != null && m_substituteFontToOriginalQuartetName.TryGetValue(etoFamilyName, out var missingQuartetName))
        return missingQuartetName + " " + AnnotationViewModel.NotInstalledString;
      return null;
    }

    /// <summary>
    /// Shows a missing font's name without touching the annotation or the bold and italic flags.
    /// FontQuartets is raised first, so the list built for a suffixed name includes it.
    /// </summary>
    internal void SetSelectedMissingFont(string missingFontQuartetName)
    {
      m_selected_font_quartetname = missingFontQuartetName;
      RaisePropertyChanged(() => FontQuartets);
      RaisePropertyChanged(() => SelectedFontQuartetName);
    }

    /// <summary>
    /// While a not-installed name is shown, the setter ignores new names unless
    /// SetFamilyPlusFaceNameAction is set. In that case the field is set directly and both lists
    /// are refreshed; otherwise the normal setter applies the font.
    /// </summary>
    internal void SetSelectedInstalledFont(string quartetName)
    {
      if (QuartetNameFontIsNotInstalled)
      {
        m_selected_font_quartetname = quartetName;
        RaisePropertyChanged(() => FontQuartets);
        RaisePropertyChanged(() => SelectedFontQuartetName);
      }
      else
        SelectedFontQuartetName = quartetName;
    }

    /// <summary>
    /// Null when no entry of FontQuartets has exactly the cached name.
    /// </summary>
    public FontQuartet SelectedFontQuartet
    {
      get
      {
        return FontQuartets.SingleOrDefault(af => String.CompareOrdinal(af.QuartetName, m_selected_font_quartetname) == 0);
      }
    }


    /// <summary>
    /// Null for a missing name, for VariesString and for a font that is not installed. Otherwise it
    /// returns the Rhino font for the name with the current bold and italic flags, converted to Eto
    /// without decoration.
    /// </summary>
    public Eto.Drawing.Font SelectedFont
    {
      get
      {
        if (m_selected_font_quartetname != null &&
              String.CompareOrdinal(m_selected_font_quartetname, VariesString) != 0 &&
              !QuartetNameFontIsNotInstalled)
          return Functions.FontToEto(Functions.RhinoFont(m_selected_font_quartetname, m_font_is_bold, m_font_is_italic), FontDecoration.None);
        else
          return null;
      }
    }

    public bool IsFontOverridden
    {
      get
      {
        return Annotation.IsFontOverridden(SelectedFontQuartetName);
      }
    }

    /// <summary>
    /// Unlike IsBoldItalicOrUnderlineOverridden, this also counts a changed font family.
    /// </summary>
    public bool IsFontBoldItalicOrUnderlineOverridden
    {
      get
      {
        return IsFontOverridden || IsBoldOverridden || IsItalicOverridden || IsUnderlineOverridden;
      }
    }

    protected bool m_font_is_bold = false;

    public bool FontIsBold
    {
      get
      {
        return m_font_is_bold;
      }
      set
      {
        // Ignored while the selected quartet lacks either a bold face or a regular face.
        if (!IsBoldChangeable)
          return;

        var _ = IsCursorAtEndOfBuffer;

        // SetBoldAction is read and cleared before the equality check, so even an assignment that
        // changes nothing consumes it.
        var setBoldActionNow = SetBoldAction;
        if (SetBoldAction) SetBoldAction = false;

        if (value == m_font_is_bold)
          return;

        if (SuppressChangeEvent)
          return;

        m_font_is_bold = value;

        RaisePropertyChanged(() => FontIsBold);

        // Bold reaches the text only for a user action, with the editor unfocused, text that is
        // not whitespace and no text or all text selected. SetRunsFontAttribute takes 0 here, 1 in
        // FontIsItalic and 2 in FontIsUnderlined.
        if (setBoldActionNow && !RichTextAreaHasFocus
          && !IsWhiteSpace(PlainText) && NoOrAllTextIsSelected)
        {
          UpdatingContext = true;
          Annotation.SetRunsFontAttribute(0, value);
          UpdateDocument();
          UpdatingContext = false;
          RaisePropertyChanged(() => TextString);
          RaisePropertyChanged(() => SelectedFont);
          RaisePropertyChanged(() => SelectedFontQuartetName);
        }
        RaisePropertyChanged(() => IsStyleOverride);
        RaisePropertyChanged(() => IsBoldItalicOrUnderlineOverridden);
      }
    }

    public bool IsBoldOverridden
    {
      get
      {
        return Annotation.IsBoldOverridden(FontIsBold);
      }
    }

    /// <summary>
    /// Whether to enable or disable the bold checkbox
    /// </summary>
    public bool IsBoldChangeable
    {
      // With one known font, bold can be toggled only if both a bold and a regular face exist.
      // With mixed fonts or an unlisted name, the annotation decides.
      get
      {
        if (SelectedFontQuartet != null && !HasVariesFont)
        {
          return SelectedFontQuartet.HasBoldFont && SelectedFontQuartet.HasRegularFont;
        }
        return Annotation.IsBoldChangeable;
      }
    }

    /// <summary>
    /// Writes the parent style's font over the text and resyncs. It does nothing when there is no
    /// common parent style or that style has no font.
    /// </summary>
    internal void ApplyStyleFontToText()
    {
      var font = Annotation.ParentDimensionStyle?.Font;
      if (font == null)
        return;

      UpdatingContext = true;
      Annotation.SetFontDirect(font, false);
      UpdateDocument();
      UpdatingContext = false;
      SyncPropertiesWithAnnotationStyle();
    }

    protected bool m_font_is_italic = false;

    public bool FontIsItalic
    {
      get
      {
        return m_font_is_italic;
      }
      set
      {
        var _ = IsCursorAtEndOfBuffer;

        // Read and cleared on every assignment, before the equality check, just as FontIsBold
        // handles SetBoldAction.
        var setItalicAction = SetItalicAction;
        if (SetItalicAction) SetItalicAction = false;

        if (value == m_font_is_italic)
          return;

        if (SuppressChangeEvent)
          return;

        m_font_is_italic = value;

        RaisePropertyChanged(() => FontIsItalic);

        if (setItalicAction && !RichTextAreaHasFocus
          && !IsWhiteSpace(PlainText) && NoOrAllTextIsSelected)
        {
          UpdatingContext = true;
          Annotation.SetRunsFontAttribute(1, value);
          UpdateDocument();
          UpdatingContext = false;
          RaisePropertyChanged(() => TextString);
          RaisePropertyChanged(() => SelectedFont);
          RaisePropertyChanged(() => SelectedFontQuartetName);
        }
        RaisePropertyChanged(() => IsStyleOverride);
        RaisePropertyChanged(() => IsBoldItalicOrUnderlineOverridden);
      }
    }

    public bool IsItalicOverridden
    {
      get
      {
        return Annotation.IsItalicOverridden(FontIsItalic);
      }
    }

    /// <summary>
    /// Whether to enable or disable the italic checkbox
    /// </summary>
    public bool IsItalicChangeable
    {
      // Same rule as IsBoldChangeable, applied to the italic face.
      get
      {
        if (SelectedFontQuartet != null && !HasVariesFont)
        {
          return SelectedFontQuartet.HasItalicFont && SelectedFontQuartet.HasRegularFont;
        }
        return Annotation.IsItalicChangeable;
      }
    }

    bool m_font_is_underlined = false;

    public bool FontIsUnderlined
    {
      get
      {
        return m_font_is_underlined;
      }
      set
      {
        var _ = IsCursorAtEndOfBuffer;

        var setUnderlineActionNow = SetUnderlineAction;
        if (SetUnderlineAction) SetUnderlineAction = false;

        if (value == m_font_is_underlined)
          return;

        if (SuppressChangeEvent)
          return;

        m_font_is_underlined = value;

        RaisePropertyChanged(() => FontIsUnderlined);

        if (setUnderlineActionNow && !RichTextAreaHasFocus
          && !IsWhiteSpace(PlainText) && NoOrAllTextIsSelected)
        {
          UpdatingContext = true;
          AnnotationObjects multiAnn = Annotation as AnnotationObjects;
          // With more than one annotation, the underline is set on their runs directly.
          if (multiAnn != null && multiAnn.Count > 1)
          {
            Annotation.SetRunsFontAttribute(2, value);
          }
          else
          {
            // Single annotation: underline the whole editor document, then derive the text runs from it.
            var etaDoc = ExtendedRichTextAreaDocument;
            var def = new Attributes { Underline = value };
            etaDoc.SetAttributes(0, etaDoc.Length, def);
            // Runs are mapped back using the annotation's text height and the style font, or the
            // current style's font, as the base. OnTextRunsSet lets a subclass see them before
            // they are stored. UpdatingContext is already set, so the change event from
            // SetAttributes does not map the document a second time.
            double einsteinHeight = Annotation.TextHeight;
            Font einsteinFont = Annotation.ParentDimensionStyle?.Font ?? Document?.DimStyles?.Current?.Font;
            var einsteinRuns = TextRunsToFromDocumentMapping.MapDocumentToTextRuns(etaDoc, einsteinHeight, einsteinFont);
            OnTextRunsSet(einsteinRuns);
            Annotation.SetTextRuns(einsteinRuns);
          }
          UpdateDocument();
          UpdatingContext = false;
          RaisePropertyChanged(() => TextString);
          RaisePropertyChanged(() => SelectedFont);
          RaisePropertyChanged(() => SelectedFontQuartetName);
        }
        RaisePropertyChanged(() => IsStyleOverride);
        RaisePropertyChanged(() => IsBoldItalicOrUnderlineOverridden);
      }
    }

    /// <summary>
    /// The getter creates the document on first read and subscribes to its Changed event. The
    /// setter moves that subscription, so only the current document feeds edits back.
    /// </summary>
    public Eto.ExtendedRichTextArea.Model.Document ExtendedRichTextAreaDocument
    {
      get
      {
        if (extendedRichTextAreaDocument == null)
        {
          extendedRichTextAreaDocument = V9Functions.CreateErtaDocument();
          extendedRichTextAreaDocument.Changed += OnExtendedRichTextAreaDocumentChanged;
        }
        return extendedRichTextAreaDocument;
      }
      set
      {
        if (extendedRichTextAreaDocument != value)
        {
          if (extendedRichTextAreaDocument != null)
            extendedRichTextAreaDocument.Changed -= OnExtendedRichTextAreaDocumentChanged;

          extendedRichTextAreaDocument = value;

          if (extendedRichTextAreaDocument != null)
            extendedRichTextAreaDocument.Changed += OnExtendedRichTextAreaDocumentChanged;
          RaisePropertyChanged(nameof(ExtendedRichTextAreaDocument));
        }
      }
    }

    #region ERTA pipeline helpers

    /// <summary>
    /// Reseeds the editor's default attributes from the annotation's runs and font. It reads the
    /// field so it never creates a document, and it skips a selection with no first annotation.
    /// </summary>
    internal void RefreshDocumentDefaultAttributes()
    {
      if (extendedRichTextAreaDocument == null)
        return;

      if (Annotation is AnnotationObjects multiAnn && multiAnn.First == null)
        return;

      Font activeFont = Annotation.Font ?? Annotation.ParentDimensionStyle?.Font
        ?? Document?.DimStyles?.Current?.Font;
      TextRun[] activeTextRuns = Annotation.GetTextRuns();
      TextRunsToFromDocumentMapping.SeedDefaultAttributes(
        extendedRichTextAreaDocument,
        activeTextRuns != null ? new List<TextRun>(activeTextRuns) : null,
        activeFont);
    }

    public virtual string TextString => Annotation?.PlainText ?? String.Empty;
    public virtual bool TextStringIsNull => Annotation?.TextString == null;
    public virtual bool TextStringIsNullOrWhiteSpace => Annotation?.TextStringIsNullOrWhiteSpace ?? true;
    public bool TextHasMeasurableTextFields => (Annotation as AnnotationObjects)?.HasMeasurableTextFields ?? false;

    #endregion

    /// <summary>
    /// Font of the annotation style.
    /// </summary>
    public Eto.Drawing.Font Font
    {
      // Returns the style font, not the text's font: the parent style's font, or the current
      // style's font when the selection has no common parent. Underline carries over as an Eto
      // decoration.
      get
      {
        var etoFont = Annotation.ParentDimensionStyle?.Font ?? Document.DimStyles.Current.Font;
        return Functions.FontToEto(etoFont, etoFont.Underlined ? FontDecoration.Underline : FontDecoration.None);
      }
    }

    /// <summary>
    /// Only the first char is analyzed.
    /// </summary>
    public Rhino.DocObjects.Font FirstCharFont => Annotation.FirstCharFont;

    public bool FirstCharFontIsEngravingFont => FirstCharFont.IsEngravingFont || FirstCharFont.IsSingleStrokeFont;

    /// <summary>
    /// True when any text run uses a single-stroke or engraving font.
    /// </summary>
    public bool TextHasSingleStrokeOrEngravingFont
    {
      // Checks every run, not just the first character. Null runs and runs without a font are
      // skipped, and a missing run list gives false.
      get
      {
        TextRun[] runs = Annotation?.GetTextRuns();
        if (runs == null)
          return false;
        foreach (TextRun run in runs)
        {
          if (run != null && run.TryGetFont(out Font runFont) && runFont != null)
          {
            if (runFont.IsSingleStrokeFont || runFont.IsEngravingFont)
              return true;
          }
        }
        return false;
      }
    }

    /// <summary>
    /// The tooltip explaining the editor's font substitution, or null when no run uses a single-stroke or engraving font.
    /// </summary>
    public string FontDisplaySubstitutionTooltip
    {
      get
      {
        if (!TextHasSingleStrokeOrEngravingFont)
          return null;
        return Localization.LocalizeString(
          "Single-stroke font shown using Arial in the editor; the actual font is used when the text is drawn in the viewport.", 5097);
      }
    }

    /// <summary>
    /// Both cues depend on the fonts in the runs, so they are raised together wherever the text or
    /// the font changes.
    /// </summary>
    void RaiseFontDisplayCueChanged()
    {
      RaisePropertyChanged(() => TextHasSingleStrokeOrEngravingFont);
      RaisePropertyChanged(() => FontDisplaySubstitutionTooltip);
    }

    public int TextObjectFont
    {
      get;
      set;
    }

    /// <summary>
    /// Text height.
    /// </summary>
    public double TextHeight
    {
      get
      {
        return Annotation.TextHeight;
      }
      set
      {
        // Differences smaller than about 2.3e-10 are ignored, so writing back an equal value
        // neither reaches the annotation nor raises notifications.
        if (RhinoMath.EpsilonEquals(value, Annotation.TextHeight, 0.00000000023283064365386963))
          return;

        Annotation.TextHeight = value;
        RaisePropertyChanged(() => TextHeight);
        RaisePropertyChanged(() => IsTextHeightInvalid);
        RaisePropertyChanged(() => IsTextHeightOverridden);
        RaisePropertyChanged(()=>IsStyleOverride);
      }
    }

    /// <summary>
    /// True if the text height value is not a valid height.
    /// </summary>
    public bool IsTextHeightInvalid
    {
      get { return TextHeight <= 0; }
    }

    /// <summary>
    /// True if the text height property value varies or is overridden.
    /// </summary>
    public bool IsTextHeightOverridden
    {
      get
      {
        return Annotation.IsFieldOverridden(DimensionStyle.Field.TextHeight);
      }
    }

    /// <summary>
    /// Model space scale for dimensions.
    /// </summary>
    public double ModelSpaceScale
    {
      get
      {
        return Annotation.ModelSpaceScale;
      }
      set
      {
        // Same tolerance as TextHeight, so an equal value is not written to the annotation.
        if (RhinoMath.EpsilonEquals(value, Annotation.ModelSpaceScale, 0.00000000023283064365386963))
          return;

        Annotation.ModelSpaceScale = value;
        RaisePropertyChanged(() => ModelSpaceScale);
        RaisePropertyChanged(() => IsModelSpaceScaleInvalid);
        RaisePropertyChanged(() => IsModelSpaceScaleOverridden);
        RaisePropertyChanged(() => IsStyleOverride);
      }
    }

    /// <summary>
    /// True if the model space scale value not a valid number
    /// </summary>
    public bool IsModelSpaceScaleInvalid
    {
      get { return ModelSpaceScale <= 0; }
    }

    /// <summary>
    /// True if the model space scale property value varies or is overridden.
    /// </summary>
    public bool IsModelSpaceScaleOverridden
    {
      get
      {
        return Annotation.IsFieldOverridden(DimensionStyle.Field.DimensionScale);
      }
    }

    #region BACKGROUND MASK

    /// <summary>
    /// True if the mask margin controls can be edited.
    /// </summary>
    public bool EnableMarginControls
    {
      // The margin controls need a single mask type other than 0. The color controls below need
      // type 2, and both are off when the types vary.
      get { return Annotation.SelectedMaskTypeIndex.HasValue && SelectedMaskTypeIndex != 0; }
    }

    public bool EnableMarginColorControls
    {
      get { return Annotation.SelectedMaskTypeIndex.HasValue && SelectedMaskTypeIndex == 2; }
    }

    /// <summary>Returns list of mask types.
    /// </summary>
    public List<string> MaskTypeList
    {
      get
      {
        if (Annotation.SelectedMaskTypeIndex.HasValue)
          return Names.MaskTypes;
        // With mixed mask types the list starts with VariesString, so each list position is one
        // ahead of SelectedMaskTypeIndex.
        return new List<string>() { VariesString }.Concat(Names.MaskTypes).ToList();
      }
    }

    /// <summary>Returns the selected mask type's description.
    /// </summary>
    public string SelectedMaskType
    {
      get
      {
        if (Annotation.SelectedMaskTypeIndex.HasValue)
          return Names.MaskTypes[SelectedMaskTypeIndex];
        else return VariesString;
      }
      set
      {
        // Picking the varies entry changes nothing. Any other description becomes its index in
        // Names.MaskTypes, or -1 if it is not found.
        if (value == VariesString)
          return;
        SelectedMaskTypeIndex = Names.MaskTypes.IndexOf(value);
      }
    }

    public int SelectedMaskTypeIndex
    {
      // Returns -1 when the mask types differ across the selection.
      get
      {
        return Annotation.SelectedMaskTypeIndex ?? -1;
      }
      set
      {
        if (value == SelectedMaskTypeIndex)
          return;

        if (Annotation != null)
          Annotation.SelectedMaskTypeIndex = value;

        // For any type other than 2, the style's mask color is restored if the color differs, and
        // for type 0 an overridden offset is reset to the style's offset. Both steps require a
        // common parent style.
        if (value != 2)
          if (ParentDimensionStyle != null)
          {
            if (value == 0 && IsMaskOffsetOverridden)
              MaskOffset = ParentDimensionStyle.MaskOffset;

            if (ParentDimensionStyle != null)
              if (EtoMaskColor != Eto.Drawing.Color.FromArgb(ParentDimensionStyle.MaskColor.ToArgb()))
                EtoMaskColor = Eto.Drawing.Color.FromArgb(ParentDimensionStyle.MaskColor.ToArgb());

            RaisePropertyChanged(() => MaskOffset);
            RaisePropertyChanged(() => IsMaskOffsetOverridden);
            RaisePropertyChanged(() => IsMaskOffsetInvalid);
            RaisePropertyChanged(() => EtoMaskColor);
          }

        RaisePropertyChanged(() => SelectedMaskType);
        RaisePropertyChanged(() => SelectedMaskTypeIndex);
        RaisePropertyChanged(() => IsMaskOverriden);
        RaisePropertyChanged(() => IsMaskColorOverriden);
        RaisePropertyChanged(() => EnableMarginControls);
        RaisePropertyChanged(() => EnableMarginColorControls);
        RaisePropertyChanged(() => IsStyleOverride);
      }
    }

    /// <summary>
    /// Mask color for the color control.
    /// </summary>
    public Eto.Drawing.Color EtoMaskColor
      {
        get { return Annotation.EtoMaskColor; }
        set
        {
          if (value == EtoMaskColor)
            return;
          Annotation.EtoMaskColor = value;
          RaisePropertyChanged(() => EtoMaskColor);
          RaisePropertyChanged(() => IsMaskOverriden);
          RaisePropertyChanged(() => IsMaskColorOverriden);
          RaisePropertyChanged(()=>IsStyleOverride);
        }
      }

    /// <summary>
    /// True if any of the mask properties display <varies> or are overridden
    /// </summary>
    public bool IsMaskOverriden
    {
      // Counts only the draw, color-source and color fields; the offset and frame overrides have
      // their own properties.
      get {
        return 
          Annotation.IsFieldOverridden(DimensionStyle.Field.DrawMask) ||
          Annotation.IsFieldOverridden(DimensionStyle.Field.MaskColorSource) ||
          Annotation.IsFieldOverridden(DimensionStyle.Field.MaskColor);
      }
    }

    public bool IsMaskColorOverriden
    {
      get {
        // With no shared parent style (the selection's styles differ) there is nothing to compare.
        return ParentDimensionStyle != null && EtoMaskColor != Eto.Drawing.Color.FromArgb(ParentDimensionStyle.MaskColor.ToArgb());
      }
    }

    /// <summary>
    /// The offset of the mask's edge from the text it is a mask over.
    /// </summary>
    public double MaskOffset
    {
      get { return Annotation.MaskOffset; }
      set
      {
        // Negative values, NaN and changes smaller than 0.0001 are not stored. The notifications
        // are raised either way, so a rejected entry such as -2 still raises the invalid-value
        // notification for MaskOffset.
        if (value >= 0 && !Double.IsNaN(value) && !RhinoMath.EpsilonEquals(MaskOffset, value, 0.0001))
        {
          Annotation.MaskOffset = value;
        }
        RaiseInvalidPropertyValue(() => MaskOffset);
        RaisePropertyChanged(() => IsMaskOffsetOverridden);
        RaisePropertyChanged(() => IsMaskOffsetInvalid);
        RaisePropertyChanged(() => IsStyleOverride);
      }
    }

    /// <summary>
    /// True if mask offset property is overridden.
    /// </summary>
    public bool IsMaskOffsetOverridden
    {
      get
      {
        return Annotation.IsFieldOverridden(DimensionStyle.Field.MaskBorder);
      }
    }

    public bool IsMaskOffsetInvalid
    {
      // True when the annotation reports an offset of -1, within about 2.3e-10.
      get { return RhinoMath.EpsilonEquals(Annotation.MaskOffset, -1, 0.00000000023283064365386963); }
    }

    /// <summary>
    /// True if the mask frame property is overridden.
    /// </summary>
    public bool IsMaskFrameOverriden
    {
      get
      {
        return Annotation.IsFieldOverridden(DimensionStyle.Field.MaskFrameType);
      }
    }

    /// <summary>Returns list of mask frame types.
    /// </summary>
    public List<string> MaskFramesList
    {
      get
      {
        if (Annotation.SelectedMaskFrame.HasValue)
          return Names.MaskFramesDescriptions;
        return new List<string>() { VariesString }.Concat(Names.MaskFramesDescriptions).ToList();
      }
    }

    /// <summary>Returns the selected mask frame type's description.
    /// </summary>
    public string SelectedMaskFrame
    {
      get
      {
        if (Annotation.SelectedMaskFrame.HasValue)
        {
          // A frame missing from Names.MaskFrames gives the default pair, and its null Value is
          // returned.
          KeyValuePair<DimensionStyle.MaskFrame, string> selectedFrame =
          Names.MaskFrames.SingleOrDefault(kvp => kvp.Key == Annotation.SelectedMaskFrame.Value);
          return selectedFrame.Value;
        }
        else return VariesString;
      }
      set
      {
        if (value == VariesString)
          return;

        // An unknown description gives the default pair with a null Value, so nothing is assigned.
        KeyValuePair<DimensionStyle.MaskFrame, string> maskFrame = Names.MaskFrames.SingleOrDefault(mf => mf.Value == value);

        if (maskFrame.Value != null)
        {
          Annotation.SelectedMaskFrame = maskFrame.Key;
          RaisePropertyChanged(() => IsMaskFrameOverriden);
          RaisePropertyChanged(()=>IsStyleOverride);
        }
      }
    }
    #endregion

    /// <summary>
    /// The color of the displayed text.
    /// </summary>
    public Eto.Drawing.Color FontColor
    {
      get => m_font_color;
      set
      {
        if (value == m_font_color)
          return;
        m_font_color = value;
        RaisePropertyChanged(() => FontColor);
      }
    }
    Eto.Drawing.Color m_font_color;

    /// <summary>
    /// Rewrites styleToChange as a standalone copy of the annotation's effective style. Overrides
    /// are cleared, the parent is removed, and the chosen font is applied when it is a real,
    /// installed quartet. The modified style then becomes the annotation's parent and the
    /// document's current style, and the view resyncs. Nothing happens when the annotation has no
    /// single style.
    /// </summary>
    public void UpdateStyleToMatch(DimensionStyle styleToChange)
    {
      if (Annotation.DimensionStyle == null)
        return;

      styleToChange.CopyFrom(Annotation.DimensionStyle);
      styleToChange.ClearAllFieldOverrides();
      styleToChange.ParentId = Guid.Empty;
      if (!String.IsNullOrEmpty(m_selected_font_quartetname) &&
            String.CompareOrdinal(m_selected_font_quartetname, VariesString) != 0 &&
            !QuartetNameFontIsNotInstalled)
      {
        var f = Functions.RhinoFont(m_selected_font_quartetname, m_font_is_bold, m_font_is_italic);
        if (f != null)
          styleToChange.Font = f;
      }

      Document.DimStyles.Modify(styleToChange, styleToChange.Id, false);
      Annotation.ParentDimensionStyle = styleToChange;

      RaisePropertyChanged(() => ParentDimensionStyle);

      Document.DimStyles.SetCurrent(styleToChange.Index, false);

      SyncPropertiesWithAnnotationStyle();
    }

    /// <summary>
    /// Looks the style up by name and updates it as in the overload above.
    /// </summary>
    public void UpdateStyleToMatch(string styleName)
    {
      UpdateStyleToMatch(Document.DimStyles.FindName(styleName));
    }

    /// <summary>
    /// Raises every override indicator again; derived classes may add their own.
    /// </summary>
    protected virtual void RaisePropertyChanged_IsOverridden()
    {
      RaisePropertyChanged(() => IsStyleOverride);
      RaisePropertyChanged(() => IsFontOverridden);
      RaiseFontDisplayCueChanged();
      RaisePropertyChanged(() => IsBoldItalicOrUnderlineOverridden);
      RaisePropertyChanged(() => IsBoldOverridden);
      RaisePropertyChanged(() => IsItalicOverridden);
      RaisePropertyChanged(() => IsUnderlineOverridden);
      RaisePropertyChanged(() => IsTextHeightOverridden);
      RaisePropertyChanged(() => IsModelSpaceScaleOverridden);
      RaisePropertyChanged(() => IsMaskOffsetOverridden);
      RaisePropertyChanged(() => IsMaskOverriden);
      RaisePropertyChanged(() => IsMaskColorOverriden);
      RaisePropertyChanged(() => IsMaskFrameOverriden);
      RaisePropertyChanged(() => PrimaryDimensionLengthDisplayIsOverridden);
    }

    // Discards the annotation's overrides and reapplies the style font to the text.
    public void DiscardOverrides()
    {
      // discardingOverrides covers the whole reset. UpdatingContext covers the font write and the
      // document rebuild, so the editor does not push the old runs back.
      discardingOverrides = true;
      Annotation.DiscardOverrides();
      UpdatingContext = true;
      Font f = Annotation.ParentDimensionStyle?.Font;
      if (f != null)
        Annotation.SetFontDirect(f, false);
      UpdateDocument();
      UpdatingContext = false;
      SyncPropertiesWithAnnotationStyle();
      discardingOverrides = false;
      RaisePropertyChanged_IsOverridden();
    }

    /// <summary>
    /// Runs the MatchAnnotation command with echo on, then moves focus to the main window.
    /// </summary>
    public void UpdateAnnotationToMatch()
    {
      RhinoApp.RunScript("_MatchAnnotation", true);
      RhinoApp.SetFocusToMainWindow();
    }

    /// <summary>
    /// Both lists are static caches built on first use. Passing true returns the plain list;
    /// passing false returns a list led by a ModelUnits entry labelled VariesString, for selections
    /// whose length display differs.
    /// </summary>
    protected IList<Rhino.UI.Annotations.DimensionLengthDisplayInfo> GetDimensionLengthDisplays(bool dimensionLengthDisplay)
    {
      if (m_dimension_length_display_infos == null)
      {
        m_dimension_length_display_infos = new List<Rhino.UI.Annotations.DimensionLengthDisplayInfo>(Names.DimensionLengthDisplayInfos);
      }

      if (dimensionLengthDisplay)
        return m_dimension_length_display_infos;

      if (m_dimension_length_display_with_varies == null)
      {
        m_dimension_length_display_with_varies = new List<Rhino.UI.Annotations.DimensionLengthDisplayInfo>(new[] {
          new Rhino.UI.Annotations.DimensionLengthDisplayInfo(DimensionStyle.LengthDisplay.ModelUnits, VariesString, true)
        }.Concat(m_dimension_length_display_infos));
      }
      return m_dimension_length_display_with_varies;
    }

    internal IList<Rhino.UI.Annotations.DimensionLengthDisplayInfo> DimensionLengthDisplayInfos
    {
      get
      {
        // A null annotation or mixed values select the varies list.
        return GetDimensionLengthDisplays(Annotation?.DimensionLengthDisplay.HasValue ?? false);
      }
    }

    static List<Rhino.UI.Annotations.DimensionLengthDisplayInfo> m_dimension_length_display_infos;
    static List<Rhino.UI.Annotations.DimensionLengthDisplayInfo> m_dimension_length_display_with_varies;

    public virtual string PrimaryDimensionLengthDisplay
    {
      get
      {
        if (!Annotation.DimensionLengthDisplay.HasValue)
          return VariesString;

        // Returns the enum member name. The setter parses that same name back, and a string that
        // is not a member name makes Enum.Parse throw.
        return Convert.ToString(Annotation.DimensionLengthDisplay);
      }
      set
      {
        if (value == null || value == VariesString)
          return;

        Annotation.DimensionLengthDisplay = (DimensionStyle.LengthDisplay)Enum.Parse(typeof(DimensionStyle.LengthDisplay), value);
        RaisePropertyChanged(() => DimensionLengthDisplayInfos);
        RaisePropertyChanged(() => PrimaryDimensionLengthDisplay);
        RaisePropertyChanged(() => PrimaryDimensionLengthDisplayIsOverridden);
        RaisePropertyChanged(() => IsStyleOverride);
      }
    }

    public bool PrimaryDimensionLengthDisplayIsOverridden
    {
      get
      {
        return Annotation.IsFieldOverridden(DimensionStyle.Field.DimensionLengthDisplay);
      }
    }

    public string UnusedStyleName(string name)
    {
      return Document.DimStyles.GetUnusedStyleName(name);
    }

    /// <summary>
    /// Set by CreateNewStyleFromAnnotationDimensionStyle while it raises notifications. The first
    /// style or style-name write during that window is dropped and clears the flag.
    /// </summary>
    bool insideCreateNewStyleFromAnnotationDimensionStyle;

    /// <summary>
    /// Creates a new, unparented annotation style.
    /// </summary>
    public void CreateNewStyleFromAnnotationDimensionStyle(string newName)
    {
      // Separate from the document's styles
      var newStyle = Annotation.DimensionStyle.Duplicate(newName, Guid.NewGuid(), Guid.Empty);
      // Duplicate gives the copy a new id and an empty parent id. The style becomes the parent
      // before the flag is set, so this assignment is applied; only writes that arrive during the
      // notifications below are dropped.
      var newStyleIndex = Document.DimStyles.Add(newStyle, false);
      ParentDimensionStyle = Document.DimStyles.FindIndex(newStyleIndex);
      Document.DimStyles.SetCurrent(newStyleIndex, true);
      SyncPropertiesWithAnnotationStyle();
      insideCreateNewStyleFromAnnotationDimensionStyle = true;
      RaisePropertyChanged(() => AnnotationStyleNames);
      RaisePropertyChanged(() => ParentDimensionStyle);
      RaisePropertyChanged(() => ParentDimensionStyleName);
      // Cleared even if no write arrived, so a later style change is not dropped.
      insideCreateNewStyleFromAnnotationDimensionStyle = false;
    }

    protected bool RefreshingFromAnnotation { get; private set; } = false;

    /// <summary>
    /// Refreshes the properties settings object to match the annotation. This is used when Ctrl + Z, AKA undo, is called.
    /// </summary>
    internal void RefreshFromAnnotation()
    {
      // The flag is reset in finally, so an exception during the sync cannot leave it set.
      RefreshingFromAnnotation = true;
      try
      {
        SyncPropertiesWithAnnotationStyle();
      }
      finally
      {
        RefreshingFromAnnotation = false;
      }
    }

    public virtual void SyncPropertiesWithAnnotationStyle()
    {
      // Font state comes from the first character. A null quartet name means mixed fonts and
      // becomes VariesString.
      m_selected_font_quartetname = Annotation?.FirstCharQuartetName ?? VariesString;
      PlainText = Annotation?.PlainText;
      Func<string, bool> quartetNameIsNotVaries = qn => { return string.Compare(qn, VariesString) != 0; };
      // In creation mode an uninstalled font is replaced by the default Rhino font. In other modes
      // the name is kept and NotInstalledString is appended, so 'A Regular' becomes 'A Regular
      // (not installed)', unless the name is VariesString.
      if (CreateEditProperties == Cep.Creation)
      {
        if (false == Functions.QuartetNameIsInstalled(m_selected_font_quartetname))
        {
          m_selected_font_quartetname = Functions.DefaultRhinoFont.QuartetName;
        }

      } else if (quartetNameIsNotVaries(m_selected_font_quartetname) &&
          !Functions.QuartetNameIsInstalled(m_selected_font_quartetname))
          m_selected_font_quartetname += " " + AnnotationViewModel.NotInstalledString;

      // The fields are set directly, not through the setters, so no text is reformatted and the
      // one-shot action flags stay untouched.
      m_font_is_bold = Annotation?.FirstCharIsBold ?? false;
      m_font_is_italic = Annotation?.FirstCharIsItalic ?? false;
      m_font_is_underlined = Annotation?.FirstCharIsUnderline ?? false;

      RaisePropertyChanged(() => FontQuartets);
      RaisePropertyChanged(() => SelectedFontQuartetName);
      RaisePropertyChanged(() => Font);
      RaisePropertyChanged(() => SelectedFont);
      RaisePropertyChanged(() => FontIsBold);
      RaisePropertyChanged(() => FontIsItalic);
      RaisePropertyChanged(() => FontIsUnderlined);
      RaisePropertyChanged(() => TextString);
      RaisePropertyChanged(() => SelectedMaskTypeIndex);
      RaisePropertyChanged(() => SelectedMaskType);
      RaisePropertyChanged(() => EnableMarginControls);
      RaisePropertyChanged(() => EnableMarginColorControls);
      RaiseInvalidPropertyValue(() => MaskOffset);
      RaisePropertyChanged(() => IsMaskOffsetOverridden);
      RaisePropertyChanged(() => IsMaskOffsetInvalid);
      RaisePropertyChanged(() => EtoMaskColor);
      RaisePropertyChanged(() => IsMaskOverriden);
      RaisePropertyChanged(() => IsMaskColorOverriden);
      RaisePropertyChanged(() => IsMaskFrameOverriden);
      RaisePropertyChanged(() => SelectedMaskFrame);
      RaisePropertyChanged(() => MaskTypeList);
      if (CreateEditProperties == Cep.Creation)
      {
        // Assigned through the setter, which writes only when the value differs by more than its
        // tolerance. 12 is used when there is no annotation.
        TextHeight = Annotation?.TextHeight ?? 12;
      }
      RaisePropertyChanged(() => TextHeight);
      RaisePropertyChanged(() => ModelSpaceScale);
      // Reset to opaque black on every sync.
      FontColor = new Eto.Drawing.Color(0, 0, 0, 1);
      RaisePropertyChanged(() => IsFontOverridden);
      RaiseFontDisplayCueChanged();
      RaisePropertyChanged(() => IsBoldOverridden);
      RaisePropertyChanged(() => IsBoldItalicOrUnderlineOverridden);
      RaisePropertyChanged(() => IsItalicOverridden);
      RaisePropertyChanged(() => IsUnderlineOverridden);
      RaisePropertyChanged(() => DimensionLengthDisplayInfos);
      RaisePropertyChanged(() => PrimaryDimensionLengthDisplay);
      RaisePropertyChanged(() => PrimaryDimensionLengthDisplayIsOverridden);
      RaisePropertyChanged(() => TextHasMeasurableTextFields);
      RaisePropertyChanged(() => IsStyleOverride);
      RaisePropertiesCanBeEdited();
      RaiseIsStyleOverridden();
    }

    private void RaiseIsStyleOverridden()
    {
      RaisePropertyChanged(() => IsTextHeightOverridden);
      RaisePropertyChanged(() => IsModelSpaceScaleOverridden);
      RaisePropertyChanged(() => IsMaskOverriden);
      RaisePropertyChanged(() => IsMaskColorOverriden);
      RaisePropertyChanged(() => IsMaskOffsetOverridden);
    }

    public bool IsStyleOverride
    {
      get
      {
        // The style counts as overridden when the annotation reports field overrides or when the
        // font family, bold, italic or underline differs.
        return Annotation.HasPropertyOverrides || IsFontBoldItalicOrUnderlineOverridden;
      }
    }

    /// <summary>
    /// Shows the text field dialog and returns its format string, or an empty string when the
    /// dialog is not confirmed. Inside a command dialog the modal is run through PushPickButton
    /// with the main window as owner; otherwise the parent control owns it.
    /// </summary>
    public string ShowTextFieldsForm(object parent)
    {
      TextFieldViewModel tfvm = new TextFieldViewModel(Document, true);
      var window = TextFieldPanel.CreateDialog(tfvm);
      Eto.Forms.Control parentContainerRhinoApp = (parent as Eto.Forms.Control);
      var parentWindow = parentContainerRhinoApp?.ParentWindow;
      Result rc = Result.Cancel;
      if (parentWindow is null || parentWindow is CommandDialog == false)
      {
        rc = window.ShowModal(parentContainerRhinoApp);
      }
      else
      {
        EtoExtensions.PushPickButton(parentWindow, (s, e) => {
          rc = window.ShowModal(RhinoEtoApp.MainWindow);
        });
      }

      if (rc != Result.Success)
        return "";

      return tfvm.CalculateFinalFormatString();
    }

    public string ImportTextFile(out RichTextAreaFormat richText)
    {
      var d = new OpenFileDialog
      {
        Title = Localization.LocalizeString("Select text file to import", 161),
        Filters =
        {
          new FileFilter(Localization.LocalizeString("Supported files (*.rtf;*.txt)",186), "*.txt", "*.rtf"),
          new FileFilter(Localization.LocalizeString("Text files (*.txt)",187), "*.txt"),
          new FileFilter(Localization.LocalizeString("Rich Text files (*.rtf)",188), "*.rtf"),
          new FileFilter(Localization.LocalizeString("All files (*.*)",189), "*.*")
        },
      };
      if (d.ShowDialog(null) == DialogResult.Ok)
      {
        var filename = d.FileName;
        // Filter 2 always means RTF and filter 1 always means plain text. Under any other filter
        // the extension decides, ignoring case, so 'notes.RTF' chosen under the all-files filter
        // is read as RTF. On cancel, richText is PlainText and the method returns null.
        var isRtf = d.CurrentFilterIndex is 2 ||
                    (d.CurrentFilterIndex != 1 && filename.EndsWith(".rtf", StringComparison.OrdinalIgnoreCase));
        richText = isRtf
          ? RichTextAreaFormat.Rtf
          : RichTextAreaFormat.PlainText;
        return filename;
      }

      richText = RichTextAreaFormat.PlainText;
      return null;
    }

    public void CommitTextString()
    {
      (Annotation as AnnotationObjects)?.CommitTextString();
    }
    /// <summary>
    /// Commits a property for all selected objects
    /// </summary>
    /// <typeparam name="TAnnotation">Annotation base type</typeparam>
    /// <typeparam name="T">Property type</typeparam>
    /// <param name="propValue">Function that obtains a property value from an object with type TAnnotation</param>
    /// <param name="compare">Function that compares two property values</param>
    /// <param name="actionName">optional action name</param>
    public void CommitProperty<TAnnotation, T>(Func<TAnnotation, T> propValue, Func<T, T, bool> compare, string actionName) where TAnnotation : AnnotationBase
    {
      (Annotation as AnnotationObjects)?.CommitCollectionProperty(propValue, compare, actionName);
    }

    /// <summary>
    /// Set the callback actions to be called whenever a value is changed in the dialog.
    /// </summary>
    public void SetPreviewCallbacks(Action<RhinoDoc> doPreview, Action<RhinoDoc> cancelPreview)
    {
      // The callbacks are stored only on a selection; a single annotation ignores them.
      if (Annotation is AnnotationObjects ao)
      {
        ao.DoPreviewAction = doPreview;
        ao.CancelPreviewAction = cancelPreview;
      }
    }

    /// <summary>
    /// Runs the cancel callback before discarding uncommitted changes, then refreshes TextString.
    /// Only a selection is affected.
    /// </summary>
    public virtual void CancelPreviewAndDiscardUncommittedChanges()
    {
      if (Annotation is AnnotationObjects ao)
      {
        ao.CancelPreviewAction?.Invoke(Document);
        ao.DiscardUncommittedChanges();
        RaisePropertyChanged(() => TextString);
      }
    }

    /// <summary>
    /// True when the current annotations were created with text runs,
    /// as opposed to plain strings.
    /// </summary>
    internal bool WasCreatedWithTextRuns => Annotation.WasCreatedWithTextRuns;


    internal TextRun[] GetTextRuns() => Annotation.GetTextRuns();

    public string TextHeightUnitSystem
    {
      get
      {
        return Localization.UnitSystemName(Document.ActiveSpace == ActiveSpace.PageSpace ? Document.PageUnitSystem : Document.ModelUnitSystem, false, false, true);
      }
    }

    public float TextControlWrapWidth { get; set; }

    /// <summary>
    /// Converts the control's width into annotation units. The control's text is taken as 12 units
    /// high, and each control text height maps to 1.3 annotation text heights. Example: width 240
    /// and text height 2 give 240 / 12 = 20 heights, so 2 × 1.3 × 20 = 52. A width of 0 or less
    /// gives 0.
    /// </summary>
    public double WrapWidth
    {
      get
      {
        double wrapWidth = 0;
        double controlTextHeight = 12;
        double controlWidth = TextControlWrapWidth;
        if (controlWidth > 0)
        {
          double widthInTextHeights = controlWidth / controlTextHeight;
          wrapWidth = Annotation.TextHeight * 1.3 * widthInTextHeights;
        }
        return wrapWidth;
      }
    }

    public void RaisePropertiesCanBeEdited()
    {
      RaisePropertyChanged(() => CanPropertyBoldBeEdited);
      RaisePropertyChanged(() => CanPropertyItalicBeEdited);
      RaisePropertyChanged(() => CanPropertyUnderlineBeEdited);
      RaisePropertyChanged(() => CanPropertyFontBeEdited);
      RaisePropertyChanged(() => CanPropertyTextStringBeEdited);
      RaisePropertyChanged(() => CanCapitalisationBeEdited);
    }

    public bool CanPropertyBoldBeEdited => Annotation != null && Annotation.TextStringCanBeFormatted;

    public bool IsBoldItalicOrUnderlineOverridden => IsBoldOverridden || IsItalicOverridden || IsUnderlineOverridden;

    public bool CanPropertyItalicBeEdited => Annotation != null && Annotation.TextStringCanBeFormatted;

    public bool CanPropertyUnderlineBeEdited => Annotation != null && Annotation.TextStringCanBeFormatted;

    public bool IsUnderlineOverridden => Annotation.IsUnderlineOverridden(FontIsUnderlined);

    public bool HasRtfFormatting => Annotation.HasRtfFormatting;

    public bool CanPropertyFontBeEdited => Annotation != null && Annotation.TextStringCanBeFormatted;

    public bool CanPropertyTextStringBeEdited => Annotation != null && Annotation.TextStringCanBeEdited;

    /// <summary>
    /// Also false while the text varies across the selection.
    /// </summary>
    public bool CanCapitalisationBeEdited => Annotation != null && Annotation.TextStringCanBeEdited && TextString != VariesString;

    /// <summary>
    /// Resolved from the stored serial number on each read rather than held as a reference. Only
    /// the constructors assign it.
    /// </summary>
    public RhinoDoc Document
    {
      get => RhinoDoc.FromRuntimeSerialNumber(m_runtime_serial_number);
      private set => m_runtime_serial_number = value?.RuntimeSerialNumber ?? 0;
    }

    public HashSet<uint> CullList { get; set; }

    public AnnotationObjectBase[] AnnotationObjectBases => (Annotation as AnnotationObjects)?.AnnotationObjectBases?.ToArray();

    /// <summary>
    /// Returns the key of the first item with the given arrow type. With no match, including a null
    /// arrow type that no item carries, the UserBlock item's key is used, and First throws if the
    /// list has no such item.
    /// </summary>
    protected static string ArrowTypeAsString(List<ArrowImageListItem> alis, DimensionStyle.ArrowType? at)
    {
      string key = alis.FirstOrDefault(ali => ali.ArrowType == at)?.Key;
      if (key == null)
        key = alis.First(ali => ali.ArrowType == DimensionStyle.ArrowType.UserBlock).Key;
      return key;
    }

    public static string VariesString => Localization.LocalizeString("(varies)", 532);

    public static string NotInstalledString => Localization.LocalizeString("(not installed)", 369);

    /// <summary>
    /// Maps each editor change back into text runs. Changes are ignored under UpdatingContext or
    /// for a selection with no first annotation. Runs are built with the annotation's text height
    /// and the style font, or the current style's font.
    /// </summary>
    void OnExtendedRichTextAreaDocumentChanged(object sender, EventArgs e)
    {
      if (UpdatingContext)
        return;

      var multiAnn = Annotation as AnnotationObjects;
      if (multiAnn != null && multiAnn.First == null)
        return;

    double p = Annotation.TextHeight;
    Font activeFont = Annotation.ParentDimensionStyle?.Font ?? Document?.DimStyles?.Current?.Font;
    List<TextRun> te = TextRunsToFromDocumentMapping.MapDocumentToTextRuns(ExtendedRichTextAreaDocument, p, activeFont);
    // An empty result is not applied to a selection of several annotations, so clearing the editor
    // leaves each annotation's text in place.
    if (multiAnn != null && multiAnn.Count > 1 && te.Count == 0)
      return;
    OnTextRunsSet(te);
    // A selection stores the runs without committing them; a single annotation takes them
    // directly.
    if (multiAnn != null)
      multiAnn.SetTextRunsNoCommit(te);
    else
      Annotation.SetTextRuns(te);
      if (multiAnn == null)
      (Annotation as AnnotationObjects)?.DoPreviewAction?.Invoke(Document);
    // DocText is raised by its string name, followed by the font cues that depend on the runs.
    RaisePropertyChanged("DocText");
    RaiseFontDisplayCueChanged();
    }

    /// <summary>
    /// Applies the current editor document to the bound annotation now.
    /// </summary>
    internal void ApplyEditorDocumentToAnnotation()
      => OnExtendedRichTextAreaDocumentChanged(this, EventArgs.Empty);

    /// <summary>
    /// Hook called with the mapped runs before they are stored on the annotation, both from the
    /// editor change handler and from the single-annotation underline path. It does nothing by
    /// default.
    /// </summary>
    protected virtual void OnTextRunsSet(List<TextRun> runs) { }

  }
}

/*
 * Abstract view model behind the annotation editing UI for text, font, bold, italic and underline,
 * text height, model space scale, mask, length display and dimension style. It wraps either one
 * annotation being created or a set of annotation objects being edited, both reached through the
 * IAnnotation field. Each setter writes through to that wrapper and then raises change
 * notifications for the properties that depend on it, including the override flags that compare
 * the annotation with its parent dimension style. SyncPropertiesWithAnnotationStyle re-reads the
 * font state from the annotation's first character and refreshes every bound property; it runs in
 * the constructors and after each style change. When selected objects disagree, the localized
 * varies string is shown and is put at the top of the option lists. The font setters depend on the
 * UI setting the Set*Action flags and the caret and selection state (PlainText, SelectedText,
 * IsCursorAtEndOfBuffer) before it assigns the property.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.UI.Controls;
using Rhino.UI.Annotations;
using Rhino.UI.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.FileIO;
using System.Runtime.InteropServices;
using Rhino;
using Rhino.Commands;
using System.IO;
using Font = Eto.Drawing.Font;

namespace Rhino.UI.ViewModels
{
  abstract class AnnotationViewModel : ViewModel
  {
    /// <summary>
    /// Static, so one flag is shared by every instance. It is held true only while this class
    /// changes the annotation's text or font formatting, and reset right after.
    /// </summary>
    public static bool UpdatingContext;
    /// <summary>
    /// Static and shared by all instances. While true, the FontIsBold, FontIsItalic and
    /// FontIsUnderlined setters return before storing a new value, though their Set*Action flag has
    /// already been cleared.
    /// </summary>
    public static bool SuppressChangeEvent;

    /// <summary>
    /// Static cache of the font list with a varies entry at the top. It is built once from
    /// Functions.FontQuartets on first use and then shared by every instance.
    /// </summary>
    static List<FontQuartet> m_font_family_plus_faces_with_varies;
    /// <summary>
    /// Lets SelectedFontQuartetName reapply a font whose name equals the current one. The setter
    /// clears it once it has passed the same-name check.
    /// </summary>
    internal bool ForceFontNameUpdateEvenIfSameFontSelected;
    /// <summary>
    /// Holds the installed quartet name, the varies string, or a name ending in the not-installed
    /// suffix added by SyncPropertiesWithAnnotationStyle.
    /// </summary>
    protected string m_selected_font_quartetname;


    bool m_rich_text_area_has_focus;
    protected bool m_font_is_bold;
    protected bool m_font_is_italic;
    bool m_font_is_underlined;
    /// <summary>
    /// Starts as Edit. The single-annotation constructor switches it to Creation, and the
    /// collection constructor takes it from its argument.
    /// </summary>
    protected Cep m_cep = Cep.Edit;
    bool _isCursorAEOB;
    bool _didTextAreaHaveFocus;

    Color m_font_color;
    /// <summary>
    /// True only while DiscardOverrides runs, spanning the discard, the RTF removal and the resync.
    /// </summary>
    protected bool discardingOverrides;
    /// <summary>
    /// Static caches used by GetDimensionLengthDisplays: the plain list, and the same list with a
    /// varies entry at the top. Both are shared by all instances.
    /// </summary>
    static List<DimensionLengthDisplayInfo> m_dimension_length_display_infos;
    static List<DimensionLengthDisplayInfo> m_dimension_length_display_with_varies;
    /// <summary>
    /// One-shot flag. While it is true, the next ParentDimensionStyle or ParentDimensionStyleName
    /// assignment is swallowed and the flag is cleared.
    /// </summary>
    bool insideCreateNewStyleFromAnnotationDimensionStyle;

    #region custom properties

    public uint ArgsRuntimeSerialNumber { get; }

    uint m_runtime_serial_number;

    #endregion

    protected IAnnotation Annotation;

    /// <summary>
    /// Opens the native dimension style properties page for the parent style. It does nothing
    /// unless the annotation has both a parent style and a document.
    /// </summary>
    public void DisplayDocumentPropertiesPage()
    {
      if (Annotation?.ParentDimensionStyle != null)
        if (Annotation?.Document != null)
          UnsafeNativeMethods.CRhinoUiHooks_DisplayEditDimStylePropertiesPage(Annotation.Document.RuntimeSerialNumber, Annotation.ParentDimensionStyle.Id);
    }

    /// <summary>
    /// Command-line editing for scripts. Each pass prompts for a text string and offers an option
    /// list of styles. Picking a style assigns it to every annotation and prompts again. Typing a
    /// string sets it as rich text on each annotation and ends the loop, and any other result also
    /// ends it. An empty list skips the loop, redraws and returns Success.
    /// </summary>
    public virtual Result OnRunScript<T>(RhinoDoc doc, T[] objectList)
    {
      var current_index = doc.DimStyles.CurrentIndex;
      // The loop only ends through a break. The continue and style-option paths loop back and
      // prompt again.
      while (objectList.Length > 0)
      {
        var get = new GetString();
        bool multiple_values = false;

        var style_names = new List<string>();
        // When the style names include the varies entry, the objects use different styles. The
        // option then starts at list position 0, which is that varies entry.
        foreach (var name in AnnotationStyleNames)
        {
          if (name == VariesString)
          {
            multiple_values = true;
            current_index = 0;
          }

          string option_string = RhinoGet.StringToCommandOptionName(name);
          style_names.Add(option_string);
        }

        // With one shared style, the option list starts at the first object's style. Find is given
        // its id and the table index of the result is used.
        if (!multiple_values)
        {
          var first_geometry = objectList.First() as RhinoObject;
          if (first_geometry?.Geometry is AnnotationBase annotation)
          {
            var style_id = annotation.DimensionStyleId;
            current_index = doc.DimStyles.Find(style_id, true).Index;
          }
        }

        get.AddOptionList(Localization.LocalizeCommandOptionName("AnnotationStyle", 2652), style_names, current_index);
        get.SetCommandPrompt(Localization.LocalizeString("Text string", 143));

        // The prompt default is the current text, which is the varies string when the objects hold
        // different text.
        if (VariesString == TextString)
          get.SetCommandPromptDefault(VariesString);
        else
          get.SetCommandPromptDefault(TextString);

        // Any literal string is accepted, including spaces, so the typed text reaches SetRichText
        // unchanged.
        GetResult res = get.GetLiteralString();

        if (res == GetResult.Option)
        {
          int index = get.Option().CurrentListOptionIndex;
          // Picking the varies entry changes nothing and prompts again. Otherwise the index is
          // shifted back by one to skip the varies entry. For example, list position 3 maps to
          // index 2.
          if (multiple_values)
          {
            if (index == 0)
              continue;
            index--;
          }
          // The option is mapped back to its style name, because AnnotationStyleNames sorts the
          // names and skips child and deleted styles, so it does not follow table order.
          current_index = index;
          var chosen_style = doc.DimStyles.FindName(AnnotationStyleNames.ElementAt(get.Option().CurrentListOptionIndex));
          // Retrieve annotations and update their dimension style.
          foreach (T obj in objectList)
          {
            if (obj is RhinoObject ro && ro.Geometry is AnnotationBase annotation)
            {
              var style_id = chosen_style.Id;
              annotation.DimensionStyleId = style_id;
              ro.CommitChanges();
            }

            // A line is written for each annotation in the list, so choosing a style for three
            // objects echoes the new name three times.
            if (obj is RhinoObject)
            {
              var geometry = (obj as RhinoObject).Geometry;
              if (geometry is AnnotationBase is_annotation)
              {
                var style_name = chosen_style.Name;
                RhinoApp.WriteLine("New style: " + style_name);
              }
            }
          }
        }
        else if (res == GetResult.String)
        {
          // The string is passed to SetRichText with each object's own style, so objects on
          // different styles get their own defaults.
          var result = get.StringResult();

          // Retrieve annotations and update their text.
          foreach (T obj in objectList)
          {
            if (obj is RhinoObject ro && ro.Geometry is AnnotationBase annotation)
            {
              var dimension_style = doc.DimStyles.Find(annotation.DimensionStyleId, true);
              annotation.SetRichText(result, dimension_style);
              ro.CommitChanges();
            }
          }

          // Applying text ends the command. Option picks, by contrast, loop back to the prompt.
          break;
        }
        else break;
      }

      doc.Views.Redraw();

      return Result.Success;
    }

    /// <summary>
    /// The message goes both to the command line and to a dialog. Success is returned, so the
    /// caller does not report a failed command.
    /// </summary>
    protected Result NotSupportedMessageYet(string message)
    {
      RhinoApp.WriteLine(message);
      Dialogs.ShowMessage(message,
                                      Localization.LocalizeString("Not Supported", 136));
      return Result.Success;
    }

    #region Constructors

    protected AnnotationViewModel(uint argsRuntimeSerialNumber)
    {
      ArgsRuntimeSerialNumber = argsRuntimeSerialNumber;
    }

    /// <summary>
    /// A single annotation means creation mode. The view model reads its initial state from the
    /// annotation at once.
    /// </summary>
    protected AnnotationViewModel(uint argsRuntimeSerialNumber, Annotation annotation)
    {
      ArgsRuntimeSerialNumber = argsRuntimeSerialNumber;
      Document = annotation.Document;
      Annotation = annotation;
      m_cep = Cep.Creation;
      SyncPropertiesWithAnnotationStyle();
    }

    #endregion
    public bool IsNotCreation
    {
      get
      {
        return m_cep != Cep.Creation;
      }
    }
    /// <summary>
    /// True for a single annotation, or for a collection that holds exactly one object. A mixed
    /// selection of several objects cannot be saved as a style or update one.
    /// </summary>
    public bool AnnotationStyleCanBeSavedAsNewOrUpdatedToMatch
    {
      get
      {
        return (Annotation is Annotation) || ((Annotation is AnnotationObjects) &&
                                              ((AnnotationObjects)(object)Annotation).Count == 1);
      }
    }
    public bool Enabled
    {
      get { return Annotation.Enabled; }
      set { Annotation.Enabled = value; }
    }
    #region Annotation Creation

    /// <summary>
    /// For a set of existing objects, the commit events are hooked so InCommitChanges is true only
    /// between BeginCommitChanges and EndCommitChanges.
    /// </summary>
    protected AnnotationViewModel(uint argsRuntimeSerialNumber, AnnotationObjects annotationObjects, Cep creationEditProperties = Cep.Edit)
    {
      ArgsRuntimeSerialNumber = argsRuntimeSerialNumber;
      m_cep = creationEditProperties;

      Document = annotationObjects.Document;
      var ao = annotationObjects;
        ao.BeginCommitChanges += (s, e) => { InCommitChanges = true; };
        ao.EndCommitChanges += (s, e) => { InCommitChanges = false; };
      Annotation = ao;
      SyncPropertiesWithAnnotationStyle();
    }

    #endregion
    public Cep CreateEditProperties
    {
      get { return m_cep; }
    }

    public bool InProperiesPanel
    {
      get { return m_cep == Cep.Properties; }
    }

    public bool InCommitChanges { get; private set; }

    #region Style Local (Vs Block) Overrides

    /// <summary>
    /// The setter is skipped once when CreateNewStyleFromAnnotationDimensionStyle has armed the
    /// one-shot flag, so an echo from the UI does not overwrite the style it just assigned.
    /// </summary>
    public DimensionStyle ParentDimensionStyle
    {
      get { return Annotation.ParentDimensionStyle; }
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
    /// The getter returns the varies string when there is no annotation or its parent style name is
    /// null, which marks objects on different styles.
    /// </summary>
    public string ParentDimensionStyleName
    {
      get { return Annotation?.ParentDimensionStyleName ?? AnnotationViewModel.VariesString; }
      set
      {
        // The "Edit Style..." entry appended by AnnotationStyleNames is not a style. Picking it
        // opens the style properties page and assigns nothing.
        if (value == Localization.LocalizeString("Edit Style", this, 72) + "...")
        {
          DisplayDocumentPropertiesPage();
          return;
        }
        // Re-selecting the current name does nothing, which stops bound controls from raising a
        // loop of change events.
        if (Annotation == null || Annotation.ParentDimensionStyleName == value)
          return;

        if (insideCreateNewStyleFromAnnotationDimensionStyle)
        {
          insideCreateNewStyleFromAnnotationDimensionStyle = false;
          return;
        }
        Annotation.ParentDimensionStyleName = value;
        // In creation mode the chosen style also becomes the document's current style.
        if ((m_cep == Cep.Creation) && (ParentDimensionStyle != null))
          Document.DimStyles.SetCurrent(ParentDimensionStyle.Index, true); // just to regenerate

        // The annotation takes the new style's font, so the text shows in that font before the
        // resync reads it back from the first character.
        var font = Annotation.ParentDimensionStyle?.Font;
        if (font != null)
          Annotation.Font = font;
        RaisePropertyChanged(() => AnnotationStyleNames);
        RaisePropertyChanged(() => ParentDimensionStyleName);
        RaisePropertyChanged(() => IsParentDimstyleValid);
        SyncPropertiesWithAnnotationStyle();
      }
    }

    /// <summary>
    /// Lists only top-level, non-deleted styles, sorted by name. In the properties panel an "Edit
    /// Style..." command entry is appended. When the parent style name is null, the varies entry is
    /// put first. For example, styles B and A plus a child of A give "A", "B", or "(varies)", "A",
    /// "B".
    /// </summary>
    public IEnumerable<string> AnnotationStyleNames
    {
      get
      {
        var style_names = new List<string>();
        foreach (var st in Document.DimStyles)
          if (!st.IsChild && !st.IsDeleted)
            style_names.Add(st.Name);
        style_names.Sort();

        if (InProperiesPanel)
          style_names.Add(Localization.LocalizeString("Edit Style", this, 72) + "...");

        if (Annotation.ParentDimensionStyleName != null)
          return style_names;

        return new List<string> { AnnotationViewModel.VariesString }.Concat(style_names);
      }
    }

    public bool IsParentDimstyleValid
    {
      get { return Annotation.ParentDimensionStyleName != null; }
    }

    #endregion

    /// <summary>
    /// A null first-character font means the characters use different fonts.
    /// </summary>
    bool HasVariesFont => Annotation.FirstCharFont == null;

    /// <summary>
    /// If true, the name of the selected font is not installed and will be drawn with the default style
    /// </summary>
    public bool QuartetNameFontIsNotInstalled => m_selected_font_quartetname.EndsWith(NotInstalledString);

    #region Font

    /// <summary>
    /// Three cases. With a varies font, the cached list starts with a varies entry. With a
    /// not-installed name, a new list is built on each call with that name first, so the combo box
    /// can show it. Otherwise the shared installed font list is returned.
    /// </summary>
    public IList<FontQuartet> FontQuartets
    {
      get
      {
        if (HasVariesFont)
        {
          if (m_font_family_plus_faces_with_varies == null)
            m_font_family_plus_faces_with_varies = new List<FontQuartet> { new FontQuartet(VariesString, false, false, false, false) }.Concat(Functions.FontQuartets).ToList();
          return m_font_family_plus_faces_with_varies;
        }
        else if (QuartetNameFontIsNotInstalled)
          return new List<FontQuartet> { new FontQuartet(m_selected_font_quartetname, false, false, false, false) }.Concat(Functions.FontQuartets).ToList();
        return Functions.FontQuartets;
      }
    }

    /// <summary>
    /// Null counts as not white space here, so a null PlainText still passes the !IsWhiteSpace
    /// checks in the font setters.
    /// </summary>
    bool IsWhiteSpace(string s) => s != null && string.IsNullOrWhiteSpace(s);

    public bool RichTextAreaHasFocus
    {
      get { return m_rich_text_area_has_focus; }
      set
      {
        System.Diagnostics.Debug.WriteLine($"RichTextAreaHasFocus set to {value} inside {ToString().Replace("Rhino.UI.ViewModels.","")}");
        if (m_rich_text_area_has_focus != value)
        {
          m_rich_text_area_has_focus = value;
          RaisePropertyChanged(() => RichTextAreaHasFocus);
        }
      }
    }

    public bool UserInteractingWithFontDropDown { get; set; }

    /// <summary>
    /// Assigned by the font drop-down. It changes the stored name, adjusts bold and italic to the
    /// faces the font has, and applies the font to the whole text only when
    /// SetFamilyPlusFaceNameAction is set and the apply mode and caret state allow it.
    /// </summary>
    public string SelectedFontQuartetName
    {
      get { return m_selected_font_quartetname; }
      set
      {
        // Null and the varies entry are placeholders, not fonts, so choosing them changes nothing.
        if (value == null) return;

        if (value == VariesString) return;

        // A not-installed name shown from the annotation is kept while bindings refresh. Only an
        // explicit font action replaces it.
        if ( ! SetFamilyPlusFaceNameAction && QuartetNameFontIsNotInstalled) return; // don't replace non-installed name unless asked explicitly

        // Maps the value to the list's own instance of the name by ordinal match. A name that is
        // not in the list is kept as given.
        string sel_qn = FontQuartets.SingleOrDefault(x => string.CompareOrdinal(x.QuartetName, value) == 0)?.QuartetName;
        if (sel_qn != null) value = sel_qn;

        // Unless forced, re-selecting the current font does nothing, so the force flag is cleared
        // only on the paths that get past this check.
        if (value == SelectedFontQuartetName && ! ForceFontNameUpdateEvenIfSameFontSelected)
          return;

        // Caret and varies state are captured before anything changes, because the later apply
        // decision and the FontQuartets refresh compare against them.
        bool is_cursor_at_end = IsCursorAtEndOfBuffer;
        ForceFontNameUpdateEvenIfSameFontSelected = false;
        bool is_varies = HasVariesFont;

        m_selected_font_quartetname = value;
        // Resolves a face for the requested style. When the family has no such face, the Bold or
        // Italic of the result differs, and the flags are brought in line with the face actually
        // used.
        var fi = Functions.RhinoFont(m_selected_font_quartetname, m_font_is_bold, m_font_is_italic);
        if (m_font_is_bold != fi.Bold)
        {
          m_font_is_bold = fi.Bold;
          if (!UserInteractingWithFontDropDown)
            RaisePropertyChanged(() => FontIsBold);
        }

        if (m_font_is_italic != fi.Italic)
        {
          m_font_is_italic = fi.Italic;
          if (!UserInteractingWithFontDropDown)
            RaisePropertyChanged(() => FontIsItalic);
        }
        // While the user works the drop-down, the bold and italic notifications are held back. The
        // flag covers only this one assignment and is cleared here.
        UserInteractingWithFontDropDown = false;
        RaisePropertyChanged(() => SelectedFontQuartetName);
        RaisePropertyChanged(() => SelectedFont);
        if (SetFamilyPlusFaceNameAction)
        {
          // Decides whether the font applies to the whole string. For example, with the mode
          // ExceptWhenCaretAtEol and the caret at the end of the text, the result is false. In
          // word mode it is true only when the text area neither has focus nor had it before.
          bool apply_to_whole_string =
            (RtfFontApplyMode == RtfFontApplyModes.IfSelectionIsEmptyThenApplyToEntireString) ||
            (RtfFontApplyMode == RtfFontApplyModes.IfSelectionIsEmptyThenApplyToEntireStringExceptWhenCaretAtEol && !is_cursor_at_end) ||
            (RtfFontApplyMode == RtfFontApplyModes.IfSelectionIsEmptyThenApplyToWordAtInsertionPoint
             && ! RichTextAreaHasFocus && ! DidTextAreaHaveFocus)
              ;

          System.Diagnostics.Debug.WriteLine($"{nameof(RtfFontApplyMode)} is {RtfFontApplyMode}");
          System.Diagnostics.Debug.WriteLine($"Calc'ed value for 'apply_to_whole_string' is {apply_to_whole_string}");

          if (apply_to_whole_string)
          {
            System.Diagnostics.Debug.WriteLine($"{nameof(PlainText)} is " + (string.IsNullOrWhiteSpace(PlainText) ? "empty" : "not empty"));
            System.Diagnostics.Debug.WriteLine($"{nameof(IsCursorAtEndOfBuffer)} is " + (IsCursorAtEndOfBuffer ? "true (at end)" : "false (not at end)"));

            // The whole annotation is changed only when there is text and the selection is empty
            // or covers all of it. A partial selection leaves the font to the rich text control.
            if (!IsWhiteSpace(PlainText) && NoOrAllTextIsSelected)
            {
              UpdatingContext = true;
              Annotation.Font = fi;
              RaisePropertyChanged(() => TextString);
                RaisePropertyChanged(() => FontIsBold);
                RaisePropertyChanged(() => FontIsItalic);
                RaisePropertyChanged(() => FontIsUnderlined);
              UpdatingContext = false;
            }
          }
        }

        RaisePropertyChanged(() => IsStyleOverride);
        RaisePropertyChanged(() => IsFontOverridden);
        RaisePropertyChanged(() => IsBoldItalicOrUnderlineOverridden);
        RaisePropertyChanged(() => IsBoldOverridden);
        RaisePropertyChanged(() => IsBoldChangeable);
        RaisePropertyChanged(() => IsItalicOverridden);
        RaisePropertyChanged(() => IsItalicChangeable);
        if (is_varies != HasVariesFont)
          RaisePropertyChanged(() => FontQuartets);
      }
    }

    /// <summary>
    /// Ordinal lookup of the stored name in the current list. It is null when the name is not
    /// listed.
    /// </summary>
    public FontQuartet SelectedFontQuartet => FontQuartets.SingleOrDefault(af => string.CompareOrdinal(af.QuartetName, m_selected_font_quartetname) == 0);

    /// <summary>
    /// Returns null for no name, for the varies entry and for fonts that are not installed, so the
    /// UI gets an Eto font only for a real installed face.
    /// </summary>
    public Font SelectedFont
    {
      get
      {
        if (m_selected_font_quartetname != null &&
            String.CompareOrdinal(m_selected_font_quartetname, VariesString) != 0 &&
            !QuartetNameFontIsNotInstalled)
        {
          return Functions.FontToEto(Functions.RhinoFont(m_selected_font_quartetname, m_font_is_bold, m_font_is_italic),
            FontDecoration.None);
        }

        return null;
      }
    }

    public bool IsFontOverridden => Annotation.IsFontOverridden(SelectedFontQuartetName);

    public bool IsFontBoldItalicOrUnderlineOverridden
    {
      get { return IsFontOverridden || IsBoldOverridden || IsItalicOverridden || IsUnderlineOverridden; }
    }

    /// <summary>
    /// Toggled from the UI after it sets SetBoldAction. The value is stored and notified, and it is
    /// written to the whole text only under the same apply-mode and selection rules as the font
    /// name.
    /// </summary>
    public bool FontIsBold
    {
      get { return m_font_is_bold; }
      set
      {
        // When the selected face has no bold or no regular variant, the assignment is ignored
        // before the action flag is read or cleared.
        if ( ! IsBoldChangeable ) return;

        bool is_cursor_at_end = IsCursorAtEndOfBuffer;
          // The request flag is captured and cleared together, so each UI request applies at most
          // once, even when the value turns out unchanged.
          bool set_bold_requested = SetBoldAction;
        if (SetBoldAction)
        {
          SetBoldAction = false;
        }

        // The flag has already been cleared when these early returns run, so an unchanged value or
        // suppressed events consume the request.
        if (value == m_font_is_bold)
          return;

        if (SuppressChangeEvent)
          return;


        // in preferences there's a checkbox which decides if changing the font style should apply to all the selected text or just to the next characters
        m_font_is_bold = value;
        RaisePropertyChanged(() => FontIsBold);
        if (set_bold_requested)
        {
          // In word-at-insertion-point mode, this setter applies to the whole string only when the
          // text area lacks focus. It does not check DidTextAreaHaveFocus.
          bool apply_to_whole_string =
            (RtfFontApplyMode == RtfFontApplyModes.IfSelectionIsEmptyThenApplyToEntireString) ||
            (RtfFontApplyMode == RtfFontApplyModes.IfSelectionIsEmptyThenApplyToEntireStringExceptWhenCaretAtEol && !is_cursor_at_end) ||
            (RtfFontApplyMode == RtfFontApplyModes.IfSelectionIsEmptyThenApplyToWordAtInsertionPoint && !RichTextAreaHasFocus)
              ;

          System.Diagnostics.Debug.WriteLine($"{nameof(RtfFontApplyMode)} is {RtfFontApplyMode}");
          System.Diagnostics.Debug.WriteLine($"Calc'ed value for 'apply_to_whole_string' is {apply_to_whole_string}");

          if (apply_to_whole_string)
          {
            System.Diagnostics.Debug.WriteLine($"{nameof(PlainText)} is " + (string.IsNullOrWhiteSpace(PlainText) ? "empty" : "not empty"));
            System.Diagnostics.Debug.WriteLine($"{nameof(IsCursorAtEndOfBuffer)} is " + (IsCursorAtEndOfBuffer ? "true (at end)" : "false (not at end)"));

            if (!IsWhiteSpace(PlainText) && NoOrAllTextIsSelected)
            {
              UpdatingContext = true;
              Annotation.SetTextStringBold(value);
              UpdatingContext = false;
              RaisePropertyChanged(() => TextString);
              RaisePropertyChanged(() => SelectedFont);
              RaisePropertyChanged(() => SelectedFontQuartetName);
            }
          }
        }
        RaisePropertyChanged(() => IsStyleOverride);
        RaisePropertyChanged(() => IsBoldItalicOrUnderlineOverridden);
      }
    }

    /// <summary>
    /// With a listed font, bold can be toggled only when the family has both a bold and a regular
    /// face. Otherwise the annotation decides.
    /// </summary>
    public bool IsBoldChangeable
    {
      get
      {
        var sfq = SelectedFontQuartet;
        if (sfq != null)
          return sfq.HasBoldFont && sfq.HasRegularFont;
        return Annotation.IsBoldChangeable;
      }
    }
    /// <summary>
    /// Same flow as FontIsBold, but with SetItalicAction and SetTextStringItalic, and with no
    /// changeable check before storing the value.
    /// </summary>
    public bool FontIsItalic
    {
      get { return m_font_is_italic; }
      set
      {
        bool is_cursor_at_end = IsCursorAtEndOfBuffer;
          bool set_italic_requested = SetItalicAction;
        if (SetItalicAction)
        {
          SetItalicAction = false;
        }

        if (value == m_font_is_italic)
          return;

        if (SuppressChangeEvent)
          return;

        m_font_is_italic = value;
        RaisePropertyChanged(() => FontIsItalic);
        if (set_italic_requested)
        {
          bool apply_to_whole_string =
            (RtfFontApplyMode == RtfFontApplyModes.IfSelectionIsEmptyThenApplyToEntireString) ||
            (RtfFontApplyMode == RtfFontApplyModes.IfSelectionIsEmptyThenApplyToEntireStringExceptWhenCaretAtEol && !is_cursor_at_end) ||
            (RtfFontApplyMode == RtfFontApplyModes.IfSelectionIsEmptyThenApplyToWordAtInsertionPoint && !RichTextAreaHasFocus)
              ;

          System.Diagnostics.Debug.WriteLine($"{nameof(RtfFontApplyMode)} is {RtfFontApplyMode}");
          System.Diagnostics.Debug.WriteLine($"Calc'ed value for 'apply_to_whole_string' is {apply_to_whole_string}");

          if (apply_to_whole_string)
          {
            System.Diagnostics.Debug.WriteLine($"{nameof(PlainText)} is " + (string.IsNullOrWhiteSpace(PlainText) ? "empty" : "not empty"));
            System.Diagnostics.Debug.WriteLine($"{nameof(IsCursorAtEndOfBuffer)} is " + (IsCursorAtEndOfBuffer ? "true (at end)" : "false (not at end)"));

            if (!IsWhiteSpace(PlainText) && NoOrAllTextIsSelected)
            {
              UpdatingContext = true;
              Annotation.SetTextStringItalic(value);
              UpdatingContext = false;
              RaisePropertyChanged(() => TextString);
              RaisePropertyChanged(() => SelectedFont);
              RaisePropertyChanged(() => SelectedFontQuartetName);
            }
          }
        }
        RaisePropertyChanged(() => IsStyleOverride);
        RaisePropertyChanged(() => IsBoldItalicOrUnderlineOverridden);
      }
    }

    /// <summary>
    /// With a listed font, italic needs both an italic and a regular face. Otherwise the annotation
    /// decides.
    /// </summary>
    public bool IsItalicChangeable
    {
      get
      {
        var sfq = SelectedFontQuartet;
        if (sfq != null)
          return sfq.HasItalicFont && sfq.HasRegularFont;
        return Annotation.IsItalicChangeable;
      }
    }


    /// <summary>
    /// Same flow as FontIsItalic, but with SetUnderlineAction and SetTextStringUnderline. Underline
    /// does not depend on the faces a font has.
    /// </summary>
    public bool FontIsUnderlined
    {
      get { return m_font_is_underlined; }
      set
      {
        bool is_cursor_at_end = IsCursorAtEndOfBuffer;
          bool set_underline_requested = SetUnderlineAction;
        if (SetUnderlineAction)
        {
          SetUnderlineAction = false;
        }

        if (value == m_font_is_underlined)
          return;

        if (SuppressChangeEvent)
          return;

        m_font_is_underlined = value;
        RaisePropertyChanged(() => FontIsUnderlined);
        if (set_underline_requested)
        {
          bool apply_to_whole_string =
            (RtfFontApplyMode == RtfFontApplyModes.IfSelectionIsEmptyThenApplyToEntireString) ||
            (RtfFontApplyMode == RtfFontApplyModes.IfSelectionIsEmptyThenApplyToEntireStringExceptWhenCaretAtEol && !is_cursor_at_end) ||
            (RtfFontApplyMode == RtfFontApplyModes.IfSelectionIsEmptyThenApplyToWordAtInsertionPoint && !RichTextAreaHasFocus)
              ;

          System.Diagnostics.Debug.WriteLine($"{nameof(RtfFontApplyMode)} is {RtfFontApplyMode}");
          System.Diagnostics.Debug.WriteLine($"Calc'ed value for 'apply_to_whole_string' is {apply_to_whole_string}");

          if (apply_to_whole_string)
          {
            System.Diagnostics.Debug.WriteLine($"{nameof(PlainText)} is " + (string.IsNullOrWhiteSpace(PlainText) ? "empty" : "not empty"));
            System.Diagnostics.Debug.WriteLine($"{nameof(IsCursorAtEndOfBuffer)} is " + (IsCursorAtEndOfBuffer ? "true (at end)" : "false (not at end)"));

            if (!IsWhiteSpace(PlainText) && NoOrAllTextIsSelected)
            {
              UpdatingContext = true;
              Annotation.SetTextStringUnderline(value);
              UpdatingContext = false;
              RaisePropertyChanged(() => TextString);
              RaisePropertyChanged(() => SelectedFont);
              RaisePropertyChanged(() => SelectedFontQuartetName);
            }
          }
        }

        RaisePropertyChanged(() => IsStyleOverride);
        RaisePropertyChanged(() => IsBoldItalicOrUnderlineOverridden);
      }
    }

    public string PlainTextWithFields => Annotation.PlainTextWithFields;

    public string PlainText { get; set; }
    public string SelectedText { get; set; }

    /// <summary>
    /// True when nothing (or only white space) is selected, or when the trimmed selection equals
    /// the trimmed text. For example, PlainText "  Hi " and SelectedText "Hi" count as all
    /// selected.
    /// </summary>
    public bool NoOrAllTextIsSelected => string.IsNullOrWhiteSpace(SelectedText) || SelectedText.Trim() == (PlainText?.Trim() ?? "");

    /// <summary>
    /// Set by the text control. It is read when a font setter starts, to tell whether the caret
    /// sits after the last character.
    /// </summary>
    public bool IsCursorAtEndOfBuffer
    {
      get { return _isCursorAEOB; }
      set
      {
        if (_isCursorAEOB != value)
        {
          _isCursorAEOB = value;
          System.Diagnostics.Debug.WriteLine("Cursor is " + (value ? "at end of text buffer" : "not at end of text buffer"));
        }
      }
    }

    /// <summary>
    /// Written to the debug output only when set to true. It is read by the font name setter's
    /// word-at-insertion-point check.
    /// </summary>
    public bool DidTextAreaHaveFocus
    {
      get { return _didTextAreaHaveFocus; }
      set
      {
        _didTextAreaHaveFocus = value;
        System.Diagnostics.Debug.WriteLineIf(value, "Text area did have focus");
      }
    }
    /// <summary>
    /// Static, so the chosen apply mode is shared by every annotation view model.
    /// </summary>
    public static RtfFontApplyModes RtfFontApplyMode { get; set; }
    #endregion

    /// <summary>
    /// Request flags set by the UI just before it assigns the matching property. The bold, italic
    /// and underline setters clear their own flag, and SetFamilyPlusFaceNameAction is left for the
    /// UI to reset.
    /// </summary>
    public bool SetFamilyPlusFaceNameAction { get; set; }
    public bool SetBoldAction { get; set; }
    public bool SetItalicAction { get; set; }
    public bool SetUnderlineAction { get; set; }

    #region Font overrides

    /// <summary>
    /// Uses the parent style's font, or the document's current style font when there is no parent.
    /// Underline becomes an Eto decoration.
    /// </summary>
    public Font Font
    {
      get
      {
        var font = Annotation.ParentDimensionStyle?.Font ?? Document.DimStyles.Current.Font;
        return
          Functions.FontToEto(font,
                                          font.Underlined ? FontDecoration.Underline : FontDecoration.None);

      }
    }


    public Rhino.DocObjects.Font FirstCharFont => Annotation.FirstCharFont;

    /// <summary>
    /// True for either engraving or single-stroke fonts. The TextString setter handles both the
    /// same way.
    /// </summary>
    public bool FirstCharFontIsEngravingFont => FirstCharFont.IsEngravingFont || FirstCharFont.IsSingleStrokeFont;

    public int TextObjectFont { get; set; }

    #endregion

    #region Style Vs Local Overrides

    #region Text Height

    /// <summary>
    /// Changes within ZeroTolerance are ignored, which also stops an echoed binding value from
    /// raising events again. Zero and negative heights are stored and reported through
    /// IsTextHeightInvalid.
    /// </summary>
    public double TextHeight
    {
      get { return Annotation.TextHeight; }
      set
      {
        if (RhinoMath.EpsilonEquals(value, Annotation.TextHeight, RhinoMath.ZeroTolerance))
          return;

        Annotation.TextHeight = value;
        RaisePropertyChanged(() => TextHeight);
        RaisePropertyChanged(() => IsTextHeightInvalid);
        RaisePropertyChanged(() => IsTextHeightOverridden);
        RaisePropertyChanged(() => IsStyleOverride);
      }
    }

    public bool IsTextHeightInvalid => TextHeight <= 0;

    public bool IsTextHeightOverridden => Annotation.IsFieldOverridden(DimensionStyle.Field.TextHeight);

    #endregion

    #region Scale

    /// <summary>
    /// Same tolerance rule as TextHeight. Non-positive scales are stored and flagged through
    /// IsModelSpaceScaleInvalid.
    /// </summary>
    public double ModelSpaceScale
    {
      get { return Annotation.ModelSpaceScale; }
      set
      {
        if (RhinoMath.EpsilonEquals(value, Annotation.ModelSpaceScale, RhinoMath.ZeroTolerance))
          return;

        Annotation.ModelSpaceScale = value;
        RaisePropertyChanged(() => ModelSpaceScale);
        RaisePropertyChanged(() => IsModelSpaceScaleInvalid);
        RaisePropertyChanged(() => IsModelSpaceScaleOverridden);
        RaisePropertyChanged(() => IsStyleOverride);
      }
    }

    public bool IsModelSpaceScaleInvalid => ModelSpaceScale <= 0;

    public bool IsModelSpaceScaleOverridden => Annotation.IsFieldOverridden(DimensionStyle.Field.ModelSpaceScale);

    #endregion

    #region Mask

    /// <summary>
    /// Margin controls need one mask type shared by all objects that is not None. The color
    /// controls also need it to be Custom.
    /// </summary>
    public bool EnableMarginControls => Annotation.SelectedMaskTypeIndex.HasValue &&
                                        SelectedMaskTypeIndex != (int)DimensionStyleModelFrameTypeAsListItemIndex.None;

    public bool EnableMarginColorControls => Annotation.SelectedMaskTypeIndex.HasValue &&
                                             SelectedMaskTypeIndex ==
                                             (int)DimensionStyleModelFrameTypeAsListItemIndex.Custom;

    /// <summary>
    /// When mask types differ, the varies entry is put first, so the list positions are one greater
    /// than the Names.MaskTypes indices.
    /// </summary>
    public List<string> MaskTypeList
    {
      get
      {
        return Annotation.SelectedMaskTypeIndex.HasValue ? Names.MaskTypes : new List<string> { VariesString }.Concat(Names.MaskTypes).ToList();
      }
    }

    public string SelectedMaskType
    {
      get
      {
        return Annotation.SelectedMaskTypeIndex.HasValue ? Names.MaskTypes[SelectedMaskTypeIndex] : VariesString;
      }
      set
      {
        if (value == VariesString)
          return;
        SelectedMaskTypeIndex = Names.MaskTypes.IndexOf(value);
      }
    }

    /// <summary>
    /// Returns -1 when mask types vary. Only an actual change is written.
    /// </summary>
    public int SelectedMaskTypeIndex
    {
      get { return Annotation.SelectedMaskTypeIndex ?? -1; }
      set
      {
        if (value == SelectedMaskTypeIndex)
          return;


        if (Annotation != null) Annotation.SelectedMaskTypeIndex = value;
        // Leaving Custom puts the style's mask color back. Switching to None also drops an
        // overridden mask offset back to the style's value, so those values no longer count as
        // overrides.
        if (value != (int) DimensionStyleModelFrameTypeAsListItemIndex.Custom && ParentDimensionStyle != null)
        {
          if (value == (int) DimensionStyleModelFrameTypeAsListItemIndex.None && IsMaskOffsetOverridden)
            MaskOffset = ParentDimensionStyle.MaskOffset;
          if (ParentDimensionStyle != null)
            if (EtoMaskColor != Color.FromArgb(ParentDimensionStyle.MaskColor.ToArgb()))
              EtoMaskColor = Color.FromArgb(ParentDimensionStyle.MaskColor.ToArgb());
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


    public Color EtoMaskColor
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
        RaisePropertyChanged(() => IsStyleOverride);
      }
    }

    public bool IsMaskOverriden => Annotation.IsFieldOverridden(DimensionStyle.Field.MaskType) ||
                                   Annotation.IsFieldOverridden(DimensionStyle.Field.MaskColor) ||
                                   Annotation.IsFieldOverridden(DimensionStyle.Field.MaskColorSource);

    /// <summary>
    /// Compares against the parent style's color, so it is false when the annotation has no parent
    /// style.
    /// </summary>
    public bool IsMaskColorOverriden => ParentDimensionStyle != null && EtoMaskColor != Color.FromArgb(ParentDimensionStyle.MaskColor.ToArgb());

    /// <summary>
    /// Only finite, non-negative values that differ by more than 0.0001 are stored. The
    /// notifications are raised anyway, so a rejected entry such as -2 makes the control show the
    /// kept value again.
    /// </summary>
    public double MaskOffset
    {
      get { return Annotation.MaskOffset; }
      set
      {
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

    public bool IsMaskOffsetOverridden => Annotation.IsFieldOverridden(DimensionStyle.Field.MaskOffset);

    public bool IsMaskOffsetInvalid => RhinoMath.EpsilonEquals(Annotation.MaskOffset, -1, RhinoMath.ZeroTolerance);

    #endregion

    #region Usage

    public bool IsMaskFrameOverriden => Annotation.IsFieldOverridden(DimensionStyle.Field.MaskUsesWipeoutRectangle);

    public List<string> MaskFramesList
    {
      get
      {
        return Annotation.SelectedMaskFrame.HasValue
                 ? Names.MaskFramesDescriptions
                 : new List<string> { VariesString }.Concat(Names.MaskFramesDescriptions).ToList();
      }
    }

    /// <summary>
    /// Maps between the annotation's frame key and its description in Names.MaskFrames. The setter
    /// ignores the varies entry and any text that matches no description, since the default pair
    /// has a null Value.
    /// </summary>
    public string SelectedMaskFrame
    {
      get
      {
        return Annotation.SelectedMaskFrame.HasValue
                 ? Names.MaskFrames.SingleOrDefault(kvp => kvp.Key == Annotation.SelectedMaskFrame.Value).Value
                 : VariesString;
      }
      set
      {
        if (value == VariesString)
          return;

        var mask_frame = Names.MaskFrames.SingleOrDefault(mf => mf.Value == value);
        if (mask_frame.Value != null)
        {
          Annotation.SelectedMaskFrame = mask_frame.Key;
          RaisePropertyChanged(() => IsMaskFrameOverriden);
          RaisePropertyChanged(() => IsStyleOverride);
        }
      }
    }

    #endregion

    #region Preview font color

    // preview font color, use local if not null or style
    public Color FontColor
    {
      // SyncPropertiesWithAnnotationStyle resets this to opaque black each time it runs.
      get { return m_font_color; }
      set
      {
        if (value == m_font_color)
          return;

        m_font_color = value;
        RaisePropertyChanged(() => FontColor);
      }
    }

    #endregion

    #endregion
    /// <summary>
    /// Turns the given style into a copy of the annotation's effective style. Overrides are
    /// cleared, it is made top-level, and the selected installed font is applied when one is set.
    /// The style is then written to the document, made the annotation's parent and current, and the
    /// view model resyncs.
    /// </summary>
    public void UpdateStyleToMatch(DimensionStyle styleToChange)
    {
      // With no effective style on the annotation, the target style is left untouched.
      if (Annotation.DimensionStyle == null) return;
      styleToChange.CopyFrom(Annotation.DimensionStyle);
      // The copy already holds the overridden values, so clearing the overrides and the parent id
      // leaves a standalone style without changing how it looks.
      styleToChange.ClearAllFieldOverrides();
      styleToChange.ParentId = Guid.Empty;

      if (!string.IsNullOrEmpty(m_selected_font_quartetname) &&
          string.CompareOrdinal(m_selected_font_quartetname, VariesString) != 0 &&
             ! QuartetNameFontIsNotInstalled)
      {
        var font = Functions.RhinoFont(m_selected_font_quartetname, m_font_is_bold, m_font_is_italic);
        if (font != null)
          styleToChange.Font = font;
      }

      // Modify runs before the style is assigned as the parent, so the annotation points at the
      // stored version of the style.
      Document.DimStyles.Modify(styleToChange, styleToChange.Id, false);
      // update parent dimension style
      Annotation.ParentDimensionStyle = styleToChange;
      RaisePropertyChanged(() => ParentDimensionStyle);
      Document.DimStyles.SetCurrent(styleToChange.Index, false); // resets in commit if necessary 

      SyncPropertiesWithAnnotationStyle();
    }

    public void UpdateStyleToMatch(string styleName)
    {
      UpdateStyleToMatch(Document.DimStyles.FindName(styleName));
    }

    #region IsOverridden

    /// <summary>
    /// Raises every override flag at once. It is virtual so derived view models can add the flags
    /// for their own fields.
    /// </summary>
    protected virtual void RaisePropertyChanged_IsOverridden()
    {
      RaisePropertyChanged(() => IsStyleOverride);
      RaisePropertyChanged(() => IsFontOverridden);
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

    /// <summary>
    /// Order matters. Style overrides are dropped first, then RTF formatting is stripped under
    /// UpdatingContext, then the view model resyncs from the bare annotation, and only then are the
    /// override flags refreshed.
    /// </summary>
    public void DiscardOverrides()
    {
      discardingOverrides = true;
      Annotation.DiscardOverrides();
      UpdatingContext = true;
      Annotation.RemoveRtfFromText();
      UpdatingContext = false;
      SyncPropertiesWithAnnotationStyle();
      discardingOverrides = false;
      RaisePropertyChanged_IsOverridden();
    }

    /// <summary>
    /// Starts the MatchAnnotation command, then gives focus back to the main window so the user can
    /// pick objects.
    /// </summary>
    public void UpdateAnnotationToMatch()
    {
      RhinoApp.RunScript("_MatchAnnotation", true);
      RhinoApp.SetFocusToMainWindow();
    }

    #endregion

    #region length display

    /// <summary>
    /// The argument says whether the objects share one length display. If so, the plain cached list
    /// is returned. Otherwise a list with a varies entry first is returned. Both lists are built
    /// once and then shared across instances.
    /// </summary>
    protected IList<DimensionLengthDisplayInfo> GetDimensionLengthDisplays(bool dimensionLengthDisplay)
    {
      if (m_dimension_length_display_infos == null)
        m_dimension_length_display_infos = Names.DimensionLengthDisplayInfos.ToList();

      if (dimensionLengthDisplay)
        return m_dimension_length_display_infos;

      if (m_dimension_length_display_with_varies == null)
      {
        var null_variation = new DimensionLengthDisplayInfo(DimensionStyle.LengthDisplay.ModelUnits, VariesString, true);
        var varies_list = new DimensionLengthDisplayInfo[] { null_variation };
        m_dimension_length_display_with_varies = varies_list.Concat(m_dimension_length_display_infos).ToList();
      }
      return m_dimension_length_display_with_varies;
    }

    internal IList<DimensionLengthDisplayInfo> DimensionLengthDisplayInfos =>
      GetDimensionLengthDisplays(Annotation?.DimensionLengthDisplay.HasValue ?? false);

    /// <summary>
    /// The getter shows the enum member name, or the varies string when the objects differ.
    /// </summary>
    public virtual string PrimaryDimensionLengthDisplay
    {
      get { return !Annotation.DimensionLengthDisplay.HasValue ? VariesString : Convert.ToString(Annotation.DimensionLengthDisplay); }
      set
      {
        if (value == null || value == VariesString) return;

        // The value is parsed by enum member name, so it must match a LengthDisplay name exactly.
        // Enum.Parse throws ArgumentException for any other string.
        Annotation.DimensionLengthDisplay = (DimensionStyle.LengthDisplay)Enum.Parse(typeof(DimensionStyle.LengthDisplay), value);

        RaisePropertyChanged(() => DimensionLengthDisplayInfos);
        RaisePropertyChanged(() => PrimaryDimensionLengthDisplay);
        RaisePropertyChanged(() => PrimaryDimensionLengthDisplayIsOverridden);
        RaisePropertyChanged(() => IsStyleOverride);
      }
    }

    public bool PrimaryDimensionLengthDisplayIsOverridden => Annotation.IsFieldOverridden(DimensionStyle.Field.PrimaryDimensionLengthDisplay);

    #endregion
    #region Dimension Style Override Methods

    public string UnusedStyleName(string name)
    {
      return Document.DimStyles.GetUnusedStyleName(name);
    }

    /// <summary>
    /// Duplicates the annotation's effective style under a new name and id with no parent, adds it
    /// to the table, and makes it both the parent and the current style.
    /// </summary>
    public void CreateNewStyleFromAnnotationDimensionStyle(string newName)
    {
      // Guid.Empty as the parent id makes the duplicate a top-level style, so it shows up in
      // AnnotationStyleNames.
      var new_style = Annotation.DimensionStyle.Duplicate(newName, Guid.NewGuid(), Guid.Empty);
      int index = Document.DimStyles.Add(new_style, false);
      ParentDimensionStyle = Document.DimStyles.FindIndex(index);
      Document.DimStyles.SetCurrent(index, true);
      SyncPropertiesWithAnnotationStyle();

      // Suppress the next change event for the current dimension style (this function causes dimension style editor code to change the current dimension style)
      insideCreateNewStyleFromAnnotationDimensionStyle = true;
      // The one-shot flag is armed only around these notifications, so a value the UI pushes back
      // in response is dropped. It is reset afterwards in case no setter consumed it.
      RaisePropertyChanged(() => AnnotationStyleNames);
      RaisePropertyChanged(() => ParentDimensionStyle);
      RaisePropertyChanged(() => ParentDimensionStyleName);
      insideCreateNewStyleFromAnnotationDimensionStyle = false;
    }

    #endregion
    /// <summary>
    /// Rebuilds the view model's font state from the annotation's first character and then raises
    /// change events for every bound property. In creation mode an unusable font name is swapped
    /// for the default font, so the combo box can select it. In edit mode a missing font is kept
    /// and marked with the not-installed suffix.
    /// </summary>
    public virtual void SyncPropertiesWithAnnotationStyle()
    {
      // always use local property if not null
      m_selected_font_quartetname = Annotation?.FirstCharQuartetName ?? AnnotationViewModel.VariesString;
      // Returns true when the name is not the varies string, so varies is never marked as not
      // installed.
      Func<string, bool> is_var = qn => String.Compare(qn, VariesString) != 0;
      if (m_cep == Cep.Creation)
      {
        // fix name so that it can be selected with control
        if (!Functions.QuartetNameIsInstalled(m_selected_font_quartetname))
          m_selected_font_quartetname = Functions.DefaultRhinoFont.QuartetName;
      }
      else if (is_var(m_selected_font_quartetname) && ! Functions.QuartetNameIsInstalled(m_selected_font_quartetname))
        m_selected_font_quartetname = m_selected_font_quartetname + " " + NotInstalledString;

      // Each flag falls back to false when there is no annotation.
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
      // In creation mode the height goes through the setter. That setter returns early when the
      // value already matches within tolerance, so it is usually a no-op here.
      if (m_cep == Cep.Creation)
        TextHeight = Annotation?.TextHeight ?? 12.0;
      RaisePropertyChanged(() => TextHeight);
      RaisePropertyChanged(() => ModelSpaceScale);

      FontColor = new Color(0f, 0f, 0f, 1f);
      RaisePropertyChanged(() => IsFontOverridden);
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

    void RaiseIsStyleOverridden()
    {
      RaisePropertyChanged(() => IsTextHeightOverridden);
      RaisePropertyChanged(() => IsModelSpaceScaleOverridden);
      RaisePropertyChanged(() => IsMaskOverriden);
      RaisePropertyChanged(() => IsMaskColorOverriden);
      RaisePropertyChanged(() => IsMaskOffsetOverridden);
    }


    #region IsStyleOverride

    /// <summary>
    /// True when the annotation reports any property override, or when the font, bold, italic or
    /// underline state differs from the style.
    /// </summary>
    public bool IsStyleOverride => Annotation.HasPropertyOverrides || IsFontBoldItalicOrUnderlineOverridden;

    #endregion

    #region Text Fields

    /// <summary>
    /// Opens the text field dialog. It returns the built field format string, or an empty string
    /// when the dialog ends with any result other than Success.
    /// </summary>
    public string ShowTextFieldsForm(object parent)
    {

      var vm = new TextFieldViewModel(Document, true);
      var window = TextFieldPanel.CreateDialog(vm);
      var control = parent as Control;
      var eto_parent_window = control?.ParentWindow;
      var rc = Result.Cancel;
      // If parented to a command dialog, we want to preserve the modal nature of 
      // this dialog, but not modal to the main window.
      if (eto_parent_window != null && eto_parent_window is CommandDialog)
      {
        //Swap out for main window as parent window to create partially
        //modal behavior and push press command button to complete
        //  This forces the dialog to be modal to parent dialog until completed
        EtoExtensions.PushPickButton(eto_parent_window, (s, e) =>
        {
          // show the dialog partially modal in relation to the main window
          rc = window.ShowModal(RhinoEtoApp.MainWindow);
        });
      }
      else
      {
        // show the dialog modal in relation to the calling control
        rc = window.ShowModal(control);
      }
      return rc != Result.Success ? "" : vm.CalculateFinalFormatString();
    }

    #endregion

    #region Import from RTF/Txt File

    /// <summary>
    /// Only picks a file. It returns the chosen path and sets the format flag, and the caller reads
    /// the contents. On cancel it returns null and reports plain text.
    /// </summary>
    public string ImportTextFile(out RichTextAreaFormat richText)
    {
      var dlg = new OpenFileDialog
      {
        Title = Localization.LocalizeString("Select text file to import", 161),
        Filters =
        {
          new FileFilter(Localization.LocalizeString("Supported files (*.rtf;*.txt)", 186), "*.txt", "*.rtf"),
          new FileFilter(Localization.LocalizeString("Text files (*.txt)", 187), "*.txt"),
          new FileFilter(Localization.LocalizeString("Rich Text files (*.rtf)", 188), "*.rtf"),
          new FileFilter(Localization.LocalizeString("All files (*.*)", 189), "*.*")
        }
      };

      if (dlg.ShowDialog(null) != DialogResult.Ok)
      {
        richText = RichTextAreaFormat.PlainText;
        return null;
      }

      var path = dlg.FileName;
      // Filter index 2 (Rich Text files) forces RTF, and index 1 (Text files) forces plain text.
      // With the other filters the extension decides, so "Notes.RTF" under "All files" is read as
      // RTF.
      var is_rtf = dlg.CurrentFilterIndex == 2 || (dlg.CurrentFilterIndex != 1 &&
        path.EndsWith(".rtf", StringComparison.OrdinalIgnoreCase));

      richText = is_rtf ? RichTextAreaFormat.Rtf : RichTextAreaFormat.PlainText;

      return path;
    }

    #endregion

    /// <summary>
    /// These helpers act only on an annotation collection. With a single annotation in creation
    /// they do nothing.
    /// </summary>
    public void CommitTextString()
    {
      (Annotation as AnnotationObjects)?.CommitTextString();
    }

    public void CommitProperty<TAnnotation, T>(Func<TAnnotation, T> propValue, Func<T, T, bool> compare, string actionName) where TAnnotation : AnnotationBase
    {
      (Annotation as AnnotationObjects)?.CommitCollectionProperty(propValue, compare, actionName);
    }

    public void SetPreviewCallbacks(Action<RhinoDoc> doPreview, Action<RhinoDoc> cancelPreview)
    {
      var annotationObjects = Annotation as AnnotationObjects;
      if (annotationObjects != null)
      {
        annotationObjects.DoPreviewAction = doPreview;
        annotationObjects.CancelPreviewAction = cancelPreview;
      }
    }

    /// <summary>
    /// Runs the cancel-preview callback before discarding uncommitted edits, then refreshes the
    /// text so the UI shows the committed string.
    /// </summary>
    public virtual void CancelPreviewAndDiscardUncommittedChanges()
    {
      var annotationObjects = Annotation as AnnotationObjects;
      if (annotationObjects != null)
      {
        annotationObjects.CancelPreviewAction?.Invoke(Document);
        annotationObjects.DiscardUncommittedChanges();
        RaisePropertyChanged(() => TextString);
      }
    }

    internal bool WasCreatedWithTextRuns => Annotation.WasCreatedWithTextRuns;

    internal TextRun[] GetTextRuns()
    {
      return Annotation.GetTextRuns();
    }

    /// <summary>
    /// The setter rejects the varies placeholder, an invalid or missing annotation, identical text,
    /// and empty text during creation. It then stores the text, trimmed of leading and trailing
    /// white space.
    /// </summary>
    public virtual string TextString
    {
      get { return Annotation?.TextString ?? String.Empty; }
      set
      {
        // && binds tighter than ||, so the empty-text test applies only in creation mode, while
        // the other conditions apply in every mode.
        if (m_cep == Cep.Creation && String.IsNullOrWhiteSpace(PlainText) || PlainText == VariesString
            || Annotation == null || !Annotation.IsValid || value == VariesString
            || string.CompareOrdinal(Annotation.TextString, value) == 0)
          return;
        // only send text that with current font selection will be diplayed since not installed fonts are changed to the default one
        // in RTF undisplayable text is converted to "?"
        var parent_style = Annotation.ParentDimensionStyle;
        var rft = Functions.RhinoFont(m_selected_font_quartetname, m_font_is_bold, m_font_is_italic);
        // Engraving and single-stroke fonts get the font set on the annotation and the plain text
        // assigned, not the incoming rich text. In that branch an empty PlainText leaves the
        // annotation unchanged.
        bool replace_whole_text_with_encoded_font_name = rft.IsEngravingFont || rft.IsSingleStrokeFont;
        if (replace_whole_text_with_encoded_font_name)
        {
          if (!string.IsNullOrEmpty(PlainText))
          {
            Annotation.Font = rft;
            Annotation.PlainText = PlainText;
          }
        }
        else Annotation.TextString = value;

        // Trimming removes leading and trailing white space from the stored string. For example,
        // "Label \n" becomes "Label".
        if(!string.IsNullOrEmpty(Annotation.TextString))
          Annotation.TextString = Annotation.TextString.Trim();

        RaisePropertyChanged(() => TextString);
        RaisePropertiesCanBeEdited();
        RaisePropertyChanged(() => TextStringIsNull);
        RaisePropertyChanged(() => TextHasMeasurableTextFields);
      }
    }

    public virtual bool TextStringIsNull => Annotation?.TextString == null;

    public bool TextHasMeasurableTextFields => (Annotation as AnnotationObjects)?.HasMeasurableTextFields ?? false;
    public string TextHeightUnitSystem
    {
      get
      {
        // Text height units follow the active space: page units in a layout, model units
        // otherwise.
        var unit_system = Document.ActiveSpace == ActiveSpace.PageSpace ? Document.PageUnitSystem : Document.ModelUnitSystem;
        return Localization.UnitSystemName(unit_system, false, false, true);
      }
    }

    #region Text Area Wrap Width

    public float TextControlWrapWidth { get; set; }

    /// <summary>
    /// Scales a width from the annotation's text height by the control width over a nominal 12. For
    /// example, TextControlWrapWidth 24 and TextHeight 2.5 give 2.5 × 1.3 × 2 = 6.5. Zero or a
    /// negative control width gives 0.
    /// </summary>
    public double WrapWidth
    {
      get
      {
        var width = 0.0;
        var nominal_font_scale = 12.0;
        var font_scale = TextControlWrapWidth;
        if (font_scale > 0)
        {
          var scale_factor = font_scale / nominal_font_scale;
          width = Annotation.TextHeight * 1.3 * scale_factor;
        }

        return width;
      }
    }

    #endregion

    /// <summary>
    /// Refreshes every CanProperty*BeEdited flag after the text or its format changes.
    /// </summary>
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

    public bool IsBoldOverridden => Annotation.IsBoldOverridden(FontIsBold);

    public bool CanPropertyItalicBeEdited => Annotation != null && Annotation.TextStringCanBeFormatted;

    public bool IsItalicOverridden => Annotation.IsItalicOverridden(FontIsItalic);

    public bool CanPropertyUnderlineBeEdited => Annotation != null && Annotation.TextStringCanBeFormatted;

    public bool IsUnderlineOverridden => Annotation.IsUnderlineOverridden(FontIsUnderlined);

    public bool HasRtfFormatting => Annotation.HasRtfFormatting;

    public bool CanPropertyFontBeEdited => Annotation != null && Annotation.TextStringCanBeFormatted;

    public bool CanPropertyTextStringBeEdited => Annotation != null && Annotation.TextStringCanBeEdited;

    /// <summary>
    /// Capitalisation is also disabled while the objects show different text.
    /// </summary>
    public bool CanCapitalisationBeEdited => Annotation != null && Annotation.TextStringCanBeEdited && TextString !=  VariesString;

    /// <summary>
    /// Only the document's runtime serial number is stored, and the document is looked up again on
    /// each read. Assigning null stores 0.
    /// </summary>
    public RhinoDoc Document
    {
      get { return RhinoDoc.FromRuntimeSerialNumber(m_runtime_serial_number); }
      private set { m_runtime_serial_number = value?.RuntimeSerialNumber ?? 0; }
    }

    #region Deleted Annotations handling

    public HashSet<uint> CullList { get; set; }

    /// <summary>
    /// Null unless the annotation is a collection of objects.
    /// </summary>
    public AnnotationObjectBase[] AnnotationObjectBases => (Annotation as AnnotationObjects)?.AnnotationObjectBases?.ToArray();
    #endregion
    /// <summary>
    /// Localized each time it is read. Every comparison with the varies entry in this class goes
    /// through this value.
    /// </summary>
    public static string VariesString => Localization.LocalizeString("(varies)", 532);
    public static string NotInstalledString => Localization.LocalizeString("(not installed)", 369);
    /// <summary>
    /// Returns the list key of the first item with the given arrow type, or the None item's key
    /// when none matches, including a null type. The list must hold a None item, since First throws
    /// otherwise.
    /// </summary>
    protected static string ArrowTypeAsString(List<ArrowImageListItem> alis, DimensionStyle.ArrowType? at)
    { 
      var selected_row = alis.FirstOrDefault(ali => ali.ArrowType == at)?.Key;
      if (selected_row == null)
      {
        selected_row = alis.First(ali => ali.ArrowType == DimensionStyle.ArrowType.None).Key;
      }
      return selected_row;
    }
  }
}

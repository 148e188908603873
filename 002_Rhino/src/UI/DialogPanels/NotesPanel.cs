/*
 * Hosts the editor for a document's notes, used both as a docked per-document panel and as an
 * options-dialog page. It builds search navigation buttons, a search box with a match counter, a
 * text area and two checkboxes. All of them are bound to one NotesViewModel set as the
 * DataContext. Edits reach the document through the view model when the mouse leaves the text area
 * or the Locked box, and directly from the controls on apply or page hide. Search text goes to the
 * view model, which finds the matches; the buttons and Enter step through them and select each
 * match. The caret position is saved when focus or the mouse leaves, so a later click can put the
 * caret back.
 */
using Font = Eto.Drawing.Font;
#pragma warning disable 618 // for some reason the warning disable pragmas elsewhere don't disable this warning
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Runtime.InteropWrappers;
using Rhino.UI.Internal.OptionsPages;
using Rhino.PlugIns;
using Rhino.UI.Controls;
using Rhino.UI.Forms;

namespace Rhino.UI.DialogPanels
{
  /// <summary>
  /// Id reads this attribute back through typeof(NotesPanel).GUID, so this value is the panel's
  /// identity.
  /// </summary>
  [Guid("1D55D702-028C-4aab-99CC-ACFDD441FE5F")]
  public class NotesPanel : Panel, IPanel, IOptionsPage, IHelp
  {
    public static Guid Id => typeof(NotesPanel).GUID;
    public static void Register()
    {
      // Registers the panel as per-document, with a localized caption and the notes tab icon.
      Core.Register(typeof(NotesPanel), Localization.LocalizeString("Notes", 1123), Rhino.Resources.ResourceIds.Tabs_TabNotesSvg, PanelType.PerDoc);
    }

    private TextArea m_textArea;
    private SearchBox m_searchList;
    private CheckBox m_notesLocked;
    private NotesViewModel VM;

    /// <summary>
    /// Construct this panel
    /// </summary>
    /// <param name="doc">The document this panel is attached to</param>
    public NotesPanel(RhinoDoc doc) : this(doc, null) { }

    /// <summary>
    /// Construct this panel for the options dialog
    /// </summary>
    /// <param name="doc"></param>
    public NotesPanel(RhinoDoc doc, OptionsPageHost host)
    {
      m_doc = doc;
      Host = host;
      // One instance serves as both the binding source and the VM field; the ViewModel property
      // further down reads the same object back through DataContext.
      DataContext = VM = new NotesViewModel(doc);
      LostFocus += NotesPanelOnLostFocus;

      m_notesLocked = new CheckBox { Text = Localization.LocalizeString("Locked", 3233) };
      m_notesLocked.ThreeState = false;
      m_notesLocked.CheckedBinding.BindDataContext<NotesViewModel>((m) => m.NotesLocked);
      // Toggling the box flips the text area's read-only state through EnableDisableNotes.
      m_notesLocked.CheckedChanged += NotesLockedChanged;
      // Leaving the checkbox runs the same save as leaving the text area, so a lock change is
      // written to the document.
      m_notesLocked.MouseLeave += TextAreaOnMouseLeave;

      var restore = new CheckBox { Text = Localization.LocalizeString("Restore cursor position", 3448) };
      restore.CheckedBinding.BindDataContext<NotesViewModel>((m) => m.RestoreCursorPosition);

      m_searchList = new SearchBox { PlaceholderText = VM.LocalizedSearchTerm };
      // Binds the search box text to SearchString; TextChanged below also pushes any non-empty
      // text.
      m_searchList.BindDataContext((SearchBox c) => c.Text, (NotesViewModel m) => m.SearchString);
      m_searchList.TextChanged += OnTextChanged;
      m_searchList.KeyUp += OnKeyUp;

      var backward_button = new ImageButton(Rhino.Resources.ResourceIds.Svg_namedItemUpHotSvg, Rhino.Resources.ResourceIds.Svg_namedItemUpGraySvg);
      // Both step buttons are enabled only while the view model shows a results message.
      backward_button.BindDataContext((ImageButton c) => c.Enabled, (NotesViewModel m) => m.MoveDownEnabled);
      backward_button.Click += OnBackward;

      var forward_button = new ImageButton(Rhino.Resources.ResourceIds.Svg_namedItemDownHotSvg, Rhino.Resources.ResourceIds.Svg_namedItemDownGraySvg);
      forward_button.BindDataContext((ImageButton c) => c.Enabled, (NotesViewModel m) => m.MoveDownEnabled);
      forward_button.MouseDown += OnForward;

      var help_button = new ImageButton(Rhino.Resources.ResourceIds.Svg_namedItemHelpSvg, Localization.LocalizeString("Help", 3449)) { CanFocus = true };
      help_button.Click += (sender, e) => { RhinoHelp.Show(HelpUrl); };

      var label = new Label();
      label.TextBinding.BindDataContext<NotesViewModel>((m) => m.SearchResultsMessage);

      var spaceSize = RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel);
      var padding = RhinoLayout.Padding(RhinoLayout.PaddingType.RhinoPanel);

      var top_layout = new TableLayout
      {
        Spacing = spaceSize,
        Rows =
        {
          new TableRow(new TableLayout
          {
            Rows =
            {
              new TableLayout
              {
                // Zero spacing keeps the icon buttons next to each other.
                Spacing = new Size(0, 0),
                Rows =
                {
                  new TableRow(backward_button, forward_button, help_button, null)
                }
              }
            }
          }),
          new TableRow(new TableLayout
          {
            Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Table),
            Rows =
            {
              new TableRow(new TableCell(m_searchList, true), label)
            }
          })
        }
      };

      // OnThemeChanged reapplies this background whenever the theme changes.
      m_textArea = new TextArea { BackgroundColor = ThemeSettings.Content.List.Enabled.Background };

      m_textArea.TextBinding.BindDataContext<NotesViewModel>((m) => m.Notes);
      m_textArea.MouseLeave += TextAreaOnMouseLeave;
      m_textArea.KeyDown += OnKeyDown;

      // The mouse-down handler is attached on macOS only; there it can swallow the first click
      // after the caret was saved.
      if (Rhino.Runtime.HostUtils.RunningOnOSX)
        m_textArea.MouseDown += TextAreaOnMouseDown;

      // Mouse up is handled on every platform and puts the saved caret back when nothing is
      // selected.
      m_textArea.MouseUp += TextAreaOnMouseUp;

      var layout = new TableLayout
      {
        Padding = padding,
        Spacing = spaceSize,
        Rows =
        {
          new TableRow(top_layout),
          new TableRow(new TableCell(m_textArea, true)) { ScaleHeight = true },
          new TableRow(restore),
          new TableRow(m_notesLocked),
        }
      };
      Content = layout;

      // Cannot use this.HookEvents() because ThemeSettingsChanged only needs to block for as short-lived as it lives for
      // Consider, for example, if pre-populated and then PanelShown/Hidden are called (as it can be)
      // The object is never removed from memory
      // The result is that this object will never get removed from memory, causing leakage each time it is loaded
      LoadComplete += (sender, e) =>
      {
        ThemeSettings.ThemeChanged += OnThemeChanged;
      };
      UnLoad += (sender, e) =>
      {
        ThemeSettings.ThemeChanged -= OnThemeChanged;
      };
    }

    private void OnThemeChanged(object sender, EventArgs e)
    {
      m_textArea.BackgroundColor = ThemeSettings.Content.List.Enabled.Background;
    }

    #region IOptionsPage

    internal static OptionsPageHost NewHost(uint doc_sn)
    {
      // The factory captures only the document serial number and resolves the document when the
      // page is created.
      return new OptionsPageHost(OptionsDialogPage.PageType.Document, LocalizedName, "Notes", Rhino.Resources.ResourceIds.Tabs_TabNotesSvg, false, false,
          (host) => new NotesPanel(RhinoDoc.FromRuntimeSerialNumber(doc_sn), host));
    }

    private OptionsPageHost Host { get; }
    private static string LocalizedName
    {
      get
      {
        var assem = typeof(NotesPanel).Assembly;

        return Localization.LocalizeString("Notes", assem, 1313);
      }
    }

    private RhinoDoc Document
    {
      get
      {
        return m_doc;
      }
    }

    /// <summary>
    /// DOES SAVE CHANGES!!
    /// </summary>
    /// <returns></returns>
    public bool OnApply()
    {
      // Null notes count as empty, so a null document value and an empty text area compare equal
      // and nothing is written. Modified is set only when the text really differs.
      if (!(Document.Notes ?? "").Equals(m_textArea.Text, StringComparison.Ordinal))
      {
        Document.Notes = m_textArea.Text;
        Document.Modified = true;
      }

      // The lock state is written on every apply and does not mark the document modified.
      Document.NotesLocked = (bool)m_notesLocked.Checked;

      // even though we're applying the page, we want to keep showing it
      if (Host != null)
        Host.Modified = false;

      return true;
    }

    public void OnCancel()
    {
      // Restores the text and the lock state captured by the first OnShowPage.
      if (!(Document.Notes ?? "").Equals(_originalNotes, StringComparison.Ordinal))
      {
        Document.Notes = _originalNotes;
      }
      // Restoring the baseline does not set the document's Modified flag.
      if (Document.NotesLocked != _originalNotesLocked)
        Document.NotesLocked = _originalNotesLocked;
      // Clearing the flag lets the next OnShowPage take a fresh snapshot.
      _baselineHeld = false;
    }

    public void OnDefaults()
    {
      // does nothing for now
    }

    public void OnHelp()
    {
    }

    /// <summary>
    /// Hiding the page applies the edits, so switching pages keeps them; OnCancel can still roll
    /// back to the first-show snapshot.
    /// </summary>
    public bool OnHidePage()
    {
      return OnApply();
    }

    private string _originalNotes;
    private bool _originalNotesLocked;
    private bool _baselineHeld;

    /// <summary>
    /// Retrieves data from the RhinoDoc
    /// </summary>
    public bool OnShowPage()
    {
      // Snapshot taken on the first show only, before the controls are filled, so OnCancel has the
      // value the page opened with even after OnHidePage applied edits.
      if (!_baselineHeld)
      {
        _originalNotes = Document.Notes;
        _originalNotesLocked = Document.NotesLocked;
        _baselineHeld = true;
      }
      // The controls are refilled from the document on every show, replacing whatever they held.
      m_textArea.Text = Document.Notes;
      m_notesLocked.Checked = Document.NotesLocked;
      if (Host != null) Host.Modified = false;
      return true;
    }

    public Result RunScript(RhinoDoc doc, RunMode mode)
    {
      // Prints a notice and reports success without changing anything.
      RhinoApp.WriteLine(Localization.LocalizeString("Scripting not supported for the notes page", 1314));
      return Result.Success;
    }
    #endregion

    #region Events
    /// <summary>
    /// Occurs when search box changes.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnTextChanged(object sender, EventArgs e)
    {
      string search_term = m_searchList?.Text;
      // Empty or null text is not forwarded from this handler.
      if (search_term?.Length > 0)
        VM.SearchString = search_term;
    }

    private void OnForward(object sender, EventArgs e)
    {
      // The field is passed by reference so the view model can set its selection and focus.
      VM.Forward(ref m_textArea);
    }

    private void OnBackward(object sender, EventArgs e)
    {
      VM.Backward(ref m_textArea);
    }

    private void OnKeyDown(object sender, KeyEventArgs e)
    {
      // F1 opens the notes help topic and is marked handled.
      if (e.IsKeyDown(Keys.F1))
      {
        e.Handled = true;
        RhinoHelp.Show("DocumentProperties/Notes.htm");
      }
      else if (e.IsKeyDown(Keys.Tab))
      {
        // Cannot use Environment.NewLine because the undo operation is
        // incompatible with the native textarea
        string newline_str = "\t";

        // If enabled, expand the tab to the current tabstop size
        if (UnsafeNativeMethods.CRhAdvancedSettings_GetBool(Rhino.Runtime.AdvancedSetting.ExpandTabKey))
        {
          // Expands the tab into as many spaces as the tabstop size, for example 4 gives four
          // spaces.
          newline_str = "";
          for (int tabstops = UnsafeNativeMethods.CRhAdvancedSettings_GetInt(Rhino.Runtime.AdvancedSetting.TabstopSize), i = 0; tabstops > i; i++)
            newline_str += " ";
        }

        // Eto ranges have an inclusive End, so an empty selection has End below Start and takes
        // the caret-insert branch.
        Range<int> selection = m_textArea.Selection;
        string text = m_textArea.Text;

        // If text is selected, replace just the text within the selection
        if (selection.End >= selection.Start)
        {
          // With characters 5 to 7 selected, End is 7: the text keeps characters before 5, adds
          // the tab string, then keeps everything from 8 on.
          VM.Notes = text.Substring(0, selection.Start) + newline_str + text.Substring(selection.End + 1, text.Length - (selection.End + 1));
          m_textArea.CaretIndex = selection.Start + newline_str.Length;
        }
        else
        {
          int caret_index = m_textArea.CaretIndex;
          VM.Notes = text.Insert(m_textArea.CaretIndex, newline_str);
          m_textArea.CaretIndex = caret_index + newline_str.Length;
        }

        // Marking the key handled keeps the default Tab behavior from also running.
        e.Handled = true;
      }
    }

    private void OnKeyUp(object sender, KeyEventArgs e)
    {
      // Enter released in the search box steps to the next match.
      if (e.IsKeyUp(Keys.Enter))
        VM.Forward(ref m_textArea);
    }

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
      // The subscription lives only between load and unload; SetFont also runs once here so the
      // first display uses the current font.
      Rhino.RhinoApp.AppSettingsChanged += OnAppSettingsChanged;
      SetFont();
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);
      Rhino.RhinoApp.AppSettingsChanged -= OnAppSettingsChanged;
    }

    private void OnAppSettingsChanged(object sender, EventArgs e)
    {
      SetFont();
    }

    private void SetFont()
    {
      if (Rhino.Runtime.HostUtils.RunningOnWindows)
      {
        using (var sh = new StringHolder())
        {
          UnsafeNativeMethods.CRhinoAppearanceSettings_GetNormalFontName(sh.NonConstPointer());
          string win_font = sh.ToString();
          // The setting is divided by ten with integer division; 100 gives size 10 and 105 also
          // gives 10.
          int font_size = ApplicationSettings.AppearanceSettings.CommandPromptFontSize / 10;
          // A new font is created only when none is set or when the name or size differs.
          if (m_textArea.Font == null || !m_textArea.Font.Typeface.Name.Equals(win_font) || m_textArea.Font.Size != font_size)
            m_textArea.Font = new Font(win_font, font_size);
        }
      }
    }
    #endregion

    #region IPanel
    public void PanelShown(uint documentSerialNumber, ShowPanelReason reason)
    {
      // HookEvents guards against double subscription, so repeated shows are harmless;
      // RefreshNotes then pulls in changes made while the panel was hidden.
      ViewModel.HookEvents();
      ViewModel.RefreshNotes();
    }

    public void PanelHidden(uint documentSerialNumber, ShowPanelReason reason) => ViewModel.UnHookEvents();

    public void PanelClosing(uint documentSerialNumber, bool onCloseDocument) => ViewModel.UnHookEvents();

    #endregion

    #region NotesPanelFunctionality
    private void NotesLockedChanged(object sender, EventArgs e)
    {
      EnableDisableNotes();
    }

    private void EnableDisableNotes()
    {
      // Read-only follows the checkbox: locked notes cannot be edited.
      if ((bool)m_notesLocked.Checked)
      {
        if (m_textArea != null)
          m_textArea.ReadOnly = true;
      }
      else
      {
        if (m_textArea != null)
          m_textArea.ReadOnly = false;
      }
    }

    bool m_restore = false;
    int m_caret;
    RhinoDoc m_doc;
    private void NotesPanelOnLostFocus(object sender, EventArgs e)
    {
      // Arms caret restore, remembers the caret and clears the search.
      m_restore = true;
      m_caret = m_textArea.CaretIndex;
      VM.SearchString = "";
    }

    void TextAreaOnMouseDown(object sender, MouseEventArgs e)
    {
      // When restore is armed and the setting is on, the first click after focus loss is swallowed
      // so the caret stays where it was. Otherwise the click position is recorded.
      if (m_restore && ViewModel.RestoreCursorPosition)
      {
        e.Handled = true;
        m_restore = false;
        return;
      }

      VM.CurrentCaretIndex = m_caret = m_textArea.CaretIndex;
    }

    void TextAreaOnMouseLeave(object sender, MouseEventArgs e)
    {
      // Writes the current text and lock state to the document whenever the mouse leaves.
      ViewModel.SaveNotesToDocument( );
      ViewModel.SaveNotesLockedToDocument( );

      string search_term = m_searchList?.Text;
      if (search_term?.Length > 0)
      {
        // ForceUpdate makes the view model rescan even though the search string is unchanged, so
        // match offsets follow the edited text.
        VM.ForceUpdate = true;
        VM.SearchString = search_term;
      }

      // Arms restore and records the caret; the view model recomputes which matches lie on each
      // side of it.
      m_restore = true;
      VM.CurrentCaretIndex = m_caret = m_textArea.CaretIndex;
    }

    void TextAreaOnMouseUp(object sender, MouseEventArgs e)
    {
      if (m_restore && ViewModel.RestoreCursorPosition)
      {
        m_restore = false;

        // Unlike down, up only restores if nothing is selected
        // This is in case D&D or something else selects more than that and an overwrite is planned
        if (m_textArea.SelectedText.Length == 0)
          m_textArea.CaretIndex = m_caret;
      }

      // Every mouse up updates the recorded caret, so the next search step starts from the click
      // position.
      VM.CurrentCaretIndex = m_caret = m_textArea.CaretIndex;
    }

    /// <summary>
    /// Casts DataContext back to the view model; this is the same instance as VM.
    /// </summary>
    NotesViewModel ViewModel => DataContext as NotesViewModel;
    #endregion

    #region IHelp
    /// <summary>
    /// F1 in the text area opens this same topic.
    /// </summary>
    public string HelpUrl => "DocumentProperties/Notes.htm";
    #endregion
  }
}

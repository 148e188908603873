/*
 * Holds the notes text, the lock flag and the search state behind the notes panel, raising a
 * change notification through SetProperty when a value is set. Setting SearchString scans the
 * notes without regard to case and records the start offset of every match. Forward and Backward
 * move a current index through those offsets with wraparound, update an "n/total" message and
 * select the match in the text area. CurrentCaretIndex records which two matches surround the
 * caret, so the first step goes to the match nearest the caret. Document events, subscribed
 * through HookEvents, reload the notes on new, open and close and push them to the document on
 * save; on macOS only events for the tracked document are acted on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using Rhino;
using Rhino.UI.Forms;
using Rhino.UI;
using Eto.Drawing;

namespace Rhino.UI.DialogPanels
{
  internal class NotesViewModel : ViewModel
  {
    /// <summary>
    /// Match start offsets into m_notes, in ascending order.
    /// </summary>
    private List<int> m_locations = new List<int>();
    static private Eto.Drawing.Size m_button_size = new Eto.Drawing.Size() { Width = 16, Height = 16 };
    private RhinoDoc m_doc;
    private bool _eventsHooked;
    /// <summary>
    /// -1 means no match is current or no match lies on that side of the caret.
    /// </summary>
    private int m_cur_index = -1, m_next_index = -1, m_prev_index = -1, m_currentcaret;
    private string m_notes, m_searchstring = "", m_searchresultsmessage = "";
    private bool m_notes_locked;
    /// <summary>
    /// Holds the document seen at the start of an open, so the macOS end-open check can still match
    /// it while m_doc is null.
    /// </summary>
    private RhinoDoc m_opening_doc;

    public NotesViewModel(RhinoDoc doc)
    {
      m_doc = doc;

      // With no document, Notes stays null and NotesLocked stays false.
      if (m_doc != null)
      {
        Notes = m_doc.Notes;
        NotesLocked = m_doc.NotesLocked;
      }
    }

    public RhinoDoc Document => m_doc;

    public void RefreshNotes()
    {
      if (m_doc == null)
        return;

      // Values are assigned only when they differ, so no change notification is raised needlessly.
      if (Notes != m_doc.Notes)
        Notes = m_doc.Notes;

      if (NotesLocked != m_doc.NotesLocked)
        NotesLocked = m_doc.NotesLocked;
    }


    internal void HookEvents()
    {
      // The flag keeps repeated calls from adding the handlers twice.
      if (_eventsHooked)
        return;

      RhinoDoc.NewDocument += OnNewDocument;
      RhinoDoc.CloseDocument += OnCloseDocument;
      // A property change reloads the notes through the same handler as a new document.
      RhinoDoc.DocumentPropertiesChanged += OnNewDocument;

      RhinoDoc.BeginSaveDocument += OnBeginSaveDocument;
      RhinoDoc.BeginOpenDocument += OnBeginOpenDocument;
      RhinoDoc.EndOpenDocument += OnEndOpenDocument;

      _eventsHooked = true;
    }

    internal void UnHookEvents()
    {
      if (!_eventsHooked)
        return;

      RhinoDoc.NewDocument -= OnNewDocument;
      RhinoDoc.CloseDocument -= OnCloseDocument;

      RhinoDoc.DocumentPropertiesChanged -= OnNewDocument;

      RhinoDoc.BeginSaveDocument -= OnBeginSaveDocument;
      RhinoDoc.BeginOpenDocument -= OnBeginOpenDocument;
      RhinoDoc.EndOpenDocument -= OnEndOpenDocument;

      _eventsHooked = false;
    }

    public string Notes
    {
      get
      {
        return m_notes;
      }
      set
      {
        SetProperty(value, ref m_notes);
      }
    }

    public bool ForceUpdate { get; set; }

    private Image SvgImageFromResource(string resource)
    {
      return Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(resource, m_button_size);
    }

    public Image MoveUpImage => SvgImageFromResource(Rhino.Resources.ResourceIds.Svg_namedItemUpHotSvg);
    public Image MoveUpDisabledImage => SvgImageFromResource(Rhino.Resources.ResourceIds.Svg_namedItemUpGraySvg);

    public Image MoveDownImage => SvgImageFromResource(Rhino.Resources.ResourceIds.Svg_namedItemDownHotSvg);
    public Image MoveDownDisabledImage => SvgImageFromResource(Rhino.Resources.ResourceIds.Svg_namedItemDownGraySvg);

    public bool MoveDownEnabled => !string.IsNullOrEmpty(SearchResultsMessage);

    public string SearchString
    {
      get
      {
        return m_searchstring;
      }
      set
      {
        // A rescan happens when the value changes, or once when ForceUpdate was set.
        if (SetProperty(value, ref m_searchstring) || ForceUpdate)
        {
          ForceUpdate = false;

          // Clear out before pumping new values in
          m_locations.Clear();
          m_cur_index = -1;

          // Find _all_ valid locations
          int index = 0;
          while (-1 != index && !string.IsNullOrEmpty(m_notes) && !string.IsNullOrEmpty(m_searchstring))
          {
            // The scan resumes one past each hit, so overlapping matches count: "abab" with "ab"
            // gives 0 and 2, and "aaa" with "aa" gives 0 and 1.
            index = m_notes.IndexOf(m_searchstring, index, StringComparison.OrdinalIgnoreCase);
            if (-1 != index)
              m_locations.Add(index++);
          }

          // The message starts at "0/N" because no match is current yet. It is empty for an empty
          // search or for the placeholder word itself.
          if (!string.IsNullOrEmpty(m_searchstring) && 0 != string.Compare(m_searchstring, LocalizedSearchTerm))
            SearchResultsMessage = string.Format($"{m_cur_index + 1}/{m_locations.Count()}");
          else
            SearchResultsMessage = "";
        }
      }
    }

    public int CurrentCaretIndex
    {
      get 
      {
        return m_currentcaret;
      }
      set
      {
        if (m_currentcaret != value)
        {
          m_currentcaret = value;
          // A caret move drops the current match, so the next step starts from the caret.
          m_cur_index = m_next_index = m_prev_index = -1;

          int count, i;
          // The loop does not break, so the last enclosing pair wins. With matches at 0, 10 and
          // 20, caret 15 gives prev 1 and next 2, and caret 10 also ends with 1 and 2. A caret
          // before the first or after the last match leaves both at -1.
          for (count = m_locations.Count, i = 0; count - 1 > i; i++)
          {
            if (m_locations[i] <= m_currentcaret && m_locations[i + 1] >= m_currentcaret)
            {
              m_prev_index = i;
              m_next_index = i + 1;
            }
          }
        }
      }
    }

    public string LocalizedSearchTerm => Localization.LocalizeString("Search", 3450);

    private void SelectText(ref TextArea textArea)
    {
      if (0 > m_cur_index || m_locations.Count <= m_cur_index)
        return;
      if (string.IsNullOrEmpty(SearchString))
        return;
      // Skips the selection when the match would run past the end of the notes, as can happen
      // after the text is edited.
      if (m_notes.Length < m_locations[m_cur_index] + SearchString.Length)
        return;

      // The range End is inclusive, hence start + length - 1.
      Eto.Forms.Range<int> selection = new Eto.Forms.Range<int>(m_locations[m_cur_index], m_locations[m_cur_index] + SearchString.Length - 1);
      textArea.Selection = selection;
      textArea.Focus();
    }

    public void Forward(ref TextArea textArea)
    {
      if (0 == m_locations.Count || string.IsNullOrEmpty(SearchString))
        return;

      // From no current match, goes to the match after the caret if one is known, otherwise to the
      // first match; stepping past the last wraps to 0.
      if (-1 == m_cur_index)
      {
        if (-1 != m_next_index)
        {
          m_cur_index = m_next_index;
          m_next_index = m_prev_index = -1;
        }
        else
          m_cur_index = 0;
      }
      else
        m_cur_index++;

      if (m_locations.Count <= m_cur_index)
        m_cur_index = 0;

      SearchResultsMessage = string.Format($"{m_cur_index + 1}/{m_locations.Count()}");

      SelectText(ref textArea);
    }

    public void Backward(ref TextArea textArea)
    {
      if (0 == m_locations.Count || string.IsNullOrEmpty(SearchString))
        return;

      // From no current match and no earlier match, the decrement gives -2, which wraps to the
      // last match.
      if (-1 == m_cur_index && -1 != m_prev_index)
      {
        m_cur_index = m_prev_index;
        m_next_index = m_prev_index = -1;
      }
      else
        m_cur_index--;

      if (0 > m_cur_index)
        m_cur_index = m_locations.Count - 1;

      SearchResultsMessage = string.Format($"{m_cur_index + 1}/{m_locations.Count()}");

      SelectText(ref textArea);
    }

    public string SearchResultsMessage
    {
      get
      {
        return m_searchresultsmessage;
      }
      private set
      {
        // MoveDownEnabled is derived from this message, so its change is raised too.
        if (SetProperty(value, ref m_searchresultsmessage))
          RaisePropertyChanged(nameof(MoveDownEnabled));
      }
    }
     public bool NotesLocked
    {
      get
      {
        return m_notes_locked;
      }
      set
      {
        SetProperty(value, ref m_notes_locked);
      }
    }

    public bool RestoreCursorPosition
    {
      get
      {
        // Stored in application settings rather than in the document, so it applies to every
        // document.
        return UI.Runtime.Settings.NotesRestoreCursorPosition;
      }
      set
      {
        if (UI.Runtime.Settings.NotesRestoreCursorPosition != value)
        {
          UI.Runtime.Settings.NotesRestoreCursorPosition = value;
          RaisePropertyChanged(nameof(RestoreCursorPosition));
        }
      }
    }

    public void SaveNotesLockedToDocument()
    {
      if (m_doc != null && NotesLocked != m_doc.NotesLocked)
      {
        m_doc.NotesLocked = NotesLocked;
        m_doc.Modified = true;
      }
    }

    public void SaveNotesToDocument()
    {
      // CompareOrdinal accepts nulls, so a null and a non-null value count as different and
      // trigger a write.
      if (m_doc != null && 0 != string.CompareOrdinal(m_doc.Notes, Notes))
      {
        m_doc.Notes = Notes;
        m_doc.Modified = true;
      }
    }

    void OnBeginSaveDocument(object sender, Rhino.DocumentSaveEventArgs args)
    {

      // Off macOS, any document's save writes these notes into this view model's own document.
      if (Rhino.Runtime.HostUtils.RunningOnOSX)
      {
        if (args.Document != m_doc)
          return;
      }

      // Write notes data to doc

      SaveNotesToDocument();
    }

    void OnEndOpenDocument(object sender, Rhino.DocumentOpenEventArgs args)
    {
      if (Rhino.Runtime.HostUtils.RunningOnOSX)
      {
        if (args.Document != (m_doc ?? m_opening_doc))
          return;
      }

      // Merges and reference imports keep the current notes.
      if (args.Merge || args.Reference)
        return;

      m_doc = args.Document;
      Notes = m_doc?.Notes;
      if (m_doc != null)
        NotesLocked = m_doc.NotesLocked;
    }

    public void OnBeginOpenDocument(object sender, Rhino.DocumentOpenEventArgs args)
    {
      if (Rhino.Runtime.HostUtils.RunningOnOSX)
      {
        if (args.Document != m_doc)
          return;
      }

      if (args.Merge || args.Reference)
        return;

      // Detaches from the document and blanks the notes until EndOpen delivers the opened one.
      m_opening_doc = m_doc;
      m_doc = null;
      Notes = "";
    }

    public void OnNewDocument(object sender, Rhino.DocumentEventArgs args)
    {
      // Events raised off the main thread are ignored.
      if (!Rhino.RhinoApp.IsOnMainThread)
        return;

      if (Rhino.Runtime.HostUtils.RunningOnOSX)
      {
        if (args.Document != m_doc)
          return;
      }

      m_doc = args.Document;
      Notes = m_doc?.Notes;
      if (m_doc != null)
        NotesLocked = m_doc.NotesLocked;
    }

    public void OnCloseDocument(object sender, Rhino.DocumentEventArgs args)
    {
      if (Rhino.Runtime.HostUtils.RunningOnOSX)
      {
        if (args.Document != m_doc)
          return;
      }

      // After close no document is tracked, so SaveNotesToDocument and SaveNotesLockedToDocument
      // do nothing until a new document arrives.
      m_doc = null;
      Notes = "";
    }
  }
}

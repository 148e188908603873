/*
 * Shows and edits the active document's notes and their lock flag as a page of an options dialog.
 * The constructor builds a lock checkbox and a rich text area and records a first baseline.
 * OnShowPage takes a fresh baseline only when none is held, then loads the document's text and
 * lock state into the controls. OnApply, which also runs when the page is hidden, writes the text
 * back only when it differs and always sets the lock flag. OnCancel restores the baseline and
 * releases it, and any text edit marks the host as modified.
 */
using System;
using System.Reflection;
using Rhino.Commands;
using Rhino.UI.Controls;
using Rhino.UI.Internal.OptionsPages;
using SD = System.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal.DocumentProperties
{
    class NotesPage : Panel, IOptionsPage
    {
        private string _originalNotes;
        private bool _originalNotesLocked;
        /// <summary>
        /// Set by the first OnShowPage and cleared by OnCancel, so later shows keep the baseline
        /// taken at the first show.
        /// </summary>
        private bool _baselineHeld;
        private CheckBox m_notesLocked = new CheckBox();

        public static OptionsPageHost NewHost()
        {
            return new OptionsPageHost(OptionsDialogPage.PageType.Dialog, LocalizedName, "Notes", Rhino.Resources.ResourceIds.Tabs_TabNotesSvg, false, false, h=>new NotesPage(h));
        }

        static string LocalizedName
        {
          get
          {
            var assembly = typeof(Rhino.UI.DialogPanels.NotesPanel).Assembly;
            return Localization.LocalizeString("Notes", assembly, 1313);
          }
        }

        NotesPage(OptionsPageHost host)
        {
          m_notesLocked.Text = Localization.LocalizeString("Locked", 3233);
          m_notesLocked.ThreeState = false;
          m_notesLocked.CheckedChanged += NotesLockedChanged;

          Host = host;
          TextArea = new RichTextArea();
          // OnShowPage sets Modified back to false after it loads the text, so only edits made
          // after the load stay flagged.
          TextArea.TextChanged += (s, e) => Host.Modified = true;

          var layout = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog) { Padding = 0 };
          layout.Rows.Add(new TableRow(m_notesLocked));
          layout.Rows.Add(new TableRow(new TableCell(new LabelSeparator { Text = LocalizedName }, true)));
          layout.Rows.Add(new TableRow(new TableCell(TextArea, true)) { ScaleHeight  =true});
          this.Content = layout;

          // This baseline is read again on the first page show, so Cancel restores the notes as they
          // were before the page was first shown.
          _originalNotes = this.Document.Notes;
          _originalNotesLocked = this.Document.NotesLocked;
          m_notesLocked.Checked = this.Document.NotesLocked;
        }

        OptionsPageHost Host { get; }
        RichTextArea TextArea { get; }

        /// <summary>
        /// Read from ActiveDoc on every access rather than stored, so each read and write goes to
        /// whichever document is active at that moment.
        /// </summary>
        RhinoDoc Document => RhinoDoc.ActiveDoc;

        ///<summary>
        /// Checks current setting for locked notes
        ///</summary>
        private void GetNotesLocked()
        {
          // Setting Checked may raise CheckedChanged, but if the value does not change nothing is
          // raised, so the explicit call below keeps ReadOnly in step either way.
          m_notesLocked.Checked = this.Document.NotesLocked;
          EnableDisableNotes();
        }

        private void NotesLockedChanged(object sender, EventArgs e)
        {
          EnableDisableNotes();
        }

        /// <summary>
        /// Enables or disables the notes text box
        /// </summary>
        private void EnableDisableNotes()
        {
          // ThreeState is false and the constructor assigns Checked, so the box holds true or
          // false here.
          if(m_notesLocked.Checked.Value)
          {
            TextArea.ReadOnly = true;
          }
          else
          {
            TextArea.ReadOnly = false;
          }
        }

        #region OptionsPage Implementation

        public bool OnApply()
        {
            // A null note counts as empty, so a null document note and an empty text area compare
            // equal and Document.Modified stays untouched.
            var str = this.Document.Notes ?? "";
            if (!str.Equals(TextArea.Text, StringComparison.Ordinal))
            {
                Document.Notes = TextArea.Text;
                Document.Modified = true;
            }
          // The lock flag is written on every apply, changed or not, and it does not set
          // Document.Modified.
          this.Document.NotesLocked = (bool)m_notesLocked.Checked;
          Host.Modified = false;
          return true;
        }

        public void OnCancel()
        {
            var str = this.Document.Notes ?? "";
            // With a null baseline the ordinal comparison is false for any current value, so null
            // is written back.
            if (!str.Equals(_originalNotes, StringComparison.Ordinal))
            {
                Document.Notes = _originalNotes;
            }
            if (this.Document.NotesLocked != _originalNotesLocked)
                this.Document.NotesLocked = _originalNotesLocked;
            // Releasing the baseline makes the next OnShowPage record a new one from the document
            // as it then stands.
            _baselineHeld = false;
        }

        public void OnDefaults() { }

        public void OnHelp() { }

        public bool OnHidePage()
        {
          // Hiding the page commits like Apply, so switching pages keeps the edits, and a later
          // Cancel still reverts to the baseline.
          return OnApply();
        }

        public bool OnShowPage()
        {
          // save original notes incase the user presses cancel
          if (!_baselineHeld)
          {
            _originalNotes = this.Document.Notes;
            _originalNotesLocked = this.Document.NotesLocked;
            _baselineHeld = true;
          }
          TextArea.Text = this.Document.Notes;
          GetNotesLocked();
          Host.Modified = false;
          return true;
        }

        public Result RunScript(RhinoDoc doc, RunMode mode)
        {
          // The page has no scripted form, so it prints a message and still reports Success.
          RhinoApp.WriteLine( Localization.LocalizeString("Scripting not supported for the notes page", 1314));
          return Result.Success;
        }

        private void NoteChanged(object s, EventArgs e) => Host.Modified = true;
        #endregion

    }
}

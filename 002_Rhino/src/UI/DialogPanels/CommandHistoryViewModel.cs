/*
 * Holds command history text for display, guarded by a lock on the instance, and batches change
 * notifications onto the UI thread. On Windows, Get returns one shared model for every document.
 * Elsewhere, each document gets its own model stored in its runtime data, and text written before
 * any document exists goes to a startup model that the first document's model absorbs. Once the
 * buffer passes 65000 characters it is cut to its last 100 lines and then, if still too long, to
 * its last 65000 characters.
 */
using System.Text;
using Eto.Forms;
using Rhino.Runtime;

namespace Rhino.UI.DialogPanels
{
  class CommandHistoryViewModel : ViewModel
  {
    readonly StringBuilder _commandText = new StringBuilder();
    /// <summary>
    /// True when the last added text ended in a newline that has not been written yet.
    /// </summary>
    bool _needsNewLine;
    readonly object _invokingLock = new object();
    readonly uint _documentRuntimeSerialNumber;
    static CommandHistoryViewModel _windowsHistoryViewModel;
    static CommandHistoryViewModel _startupHistoryViewModel;
    bool _invoking;
    static int MAX_LINE_COUNT = 100;
    static int MAX_LENGTH = 65000;

    public CommandHistoryViewModel(uint documentRuntimeSerialNumber)
    {
      _documentRuntimeSerialNumber = documentRuntimeSerialNumber;
    }

    public RhinoDoc Document => RhinoDoc.FromRuntimeSerialNumber(_documentRuntimeSerialNumber) ?? RhinoDoc.ActiveDoc;

    public static CommandHistoryViewModel Get(uint runtimeSerialNumber)
    {
      return Get(RhinoDoc.FromRuntimeSerialNumber(runtimeSerialNumber));
    }

    public static CommandHistoryViewModel Get(RhinoDoc doc)
    {
      if (HostUtils.RunningOnWindows)
        return _windowsHistoryViewModel ?? (_windowsHistoryViewModel = new CommandHistoryViewModel(doc?.RuntimeSerialNumber ?? 0));

      // mac can have tear off views since it has a single command list for all documents,
      // so make this static for commands run before any document is active (similar as this
      // panel did in the past)
      if (doc is null)
        return _startupHistoryViewModel ?? (_startupHistoryViewModel = new CommandHistoryViewModel(0));

      // Create a new command history view model for each document when it is requested, since
      // it is stored in the document instance
      return doc.RuntimeData.GetValue(typeof(CommandHistoryViewModel), CreateForDocument);
    }

    private static CommandHistoryViewModel CreateForDocument(RhinoDoc doc)
    {
      var newModel = new CommandHistoryViewModel(doc?.RuntimeSerialNumber ?? 0);
      var startupHistory = _startupHistoryViewModel;
      if (startupHistory != null)
      {
        // Transfer any command history show before the first document was created to the new document.
        _startupHistoryViewModel = null;
        // Moves the startup text, including any pending newline, into the new model and clears the
        // startup model, so the text lands in one document only.
        newModel.AddText(startupHistory.TakeText());
      }

      return newModel;
    }

    private string TakeText()
    {
      lock (this)
      {
        var text = _commandText.ToString();
        if (_needsNewLine)
          text += '\n';
        _commandText.Clear();
        _needsNewLine = false;
        return text;
      }
    }

    public string CommandText
    {
      get
      {
        lock (this)
        {
          return _commandText.ToString();
        }
      }
    }

    public void Clear()
    {
      lock (this)
      {
        _commandText.Clear();
        _needsNewLine = false;
      }

      NotifyTextChanged();
    }

    public void AddText(string text)
    {
      if (string.IsNullOrEmpty(text))
        return;
      lock (this)
      {
        if (_needsNewLine)
        {
          _commandText.Append('\n');
          _needsNewLine = false;
        }

        // A trailing newline is held back until more text arrives. For example, AddText("a\n")
        // followed by AddText("b") stores a\nb, and CommandText after the first call shows just a.
        if (text.EndsWith("\n"))
        {
          _needsNewLine = true;
          _commandText.Append(text, 0, text.Length - 1);
        }
        else
        {
          _commandText.Append(text);
        }

        if (_commandText.Length > MAX_LENGTH)
          TrimInternal();
        if (_commandText.Length > MAX_LENGTH)
          _commandText.Remove(0, _commandText.Length - MAX_LENGTH);
      }

      NotifyTextChanged();
    }

    /// <summary>
    /// Posts at most one pending UI-thread notification. Calls made while it waits are folded into
    /// it, and listeners read the latest CommandText when it runs.
    /// </summary>
    void NotifyTextChanged()
    {
      lock (_invokingLock)
      {
        if (_invoking)
          return;
        _invoking = true;
        Application.Instance.AsyncInvoke(() =>
        {
          lock (_invokingLock)
          {
            RaisePropertyChanged(nameof(CommandText));
            _invoking = false;
          }
        });
      }
    }

    public void Trim()
    {
      lock (this)
      {
        TrimInternal();
      }

      NotifyTextChanged();
    }

    /// <summary>
    /// Counts newlines from the end and removes everything up to and including the 100th one,
    /// keeping the last 100 lines; text with fewer newlines is left as it is.
    /// </summary>
    private void TrimInternal()
    {
      int nLines = 0;
      for (int i = _commandText.Length - 1; i >= 0; i--)
      {
        if (_commandText[i] == '\n')
          nLines++;
        if (nLines >= MAX_LINE_COUNT)
        {
          _commandText.Remove(0, i + 1);
          return;
        }
      }
    }
  }
}

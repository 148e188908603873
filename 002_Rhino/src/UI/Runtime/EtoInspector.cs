/*
 * Debug-time helper that lets a developer click any Eto control in the running application with
 * the primary button while holding Alt, and jump to that control's source file in an editor.
 * Enable hooks every control through a global style. On a qualifying click, EnableAltFileEdit asks
 * TryGetClassInfo for the file and line: it walks the current stack trace for the control's
 * OnMouseDown frame and falls back to searching the source tree by class name. OpenControlInEditor
 * then launches VS Code on macOS or Visual Studio elsewhere. A single running flag, shared by all
 * controls, stops overlapping lookups.
 */
using Eto;
using Eto.Forms;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using static Rhino.PersistentSettings;

namespace Rhino.UI.Runtime
{

  internal class EtoInspector
  {
    public static void Enable()
    {
      // Both gates are checked once, when Enable runs, so if either fails then no control gets the
      // click hook for the rest of the session.
      if (!RhinoApp.AreTelteRaOnlyFeaturesEnabled)
        return;

      if (!Debugger.IsAttached)
        return;

      // Captured by every handler created below, so only one lookup runs at a time across all
      // controls.
      var running = false;

      // The mouse handler is attached on LoadComplete rather than here, and the disposed checks
      // skip controls torn down before or during loading.
      Style.Add<Control>(null, c => {
        if (c.IsDisposed)
          return;

        c.LoadComplete += (sender, e) => {
          if (c.IsDisposed)
            return;

          try
          {
            if (c.IsDisposed)
              return;

            c.MouseDown += async (s, a) => {

              // Both checks use exact equality, so Alt combined with another modifier such as
              // Shift does not trigger a lookup.
              if (a.Buttons != MouseButtons.Primary)
                return;
              if (a.Modifiers != Keys.Alt)
                return;

              // Read on every click, so changing the EtoInspector setting takes effect on the next
              // click.
              RhinoAppSettings.TryGetBool("EtoInspector", out bool showTools);

              if (!showTools)
                return;

              try
              {
                if (running)
                  return;

                running = true;

                EnableAltFileEdit(c);
              }
              catch { }
              finally
              {
                // The delay keeps running true for 500 ms even after a failure, so a burst of
                // clicks opens the editor only once.
                await Task.Delay(500);
                running = false;
              }
            };
          }
          catch { }

        };
      });
    }

    private static void EnableAltFileEdit(Control control)
    {
      // OnMouseDown is the frame searched for because this handler runs inside the control's
      // MouseDown event, which places that method on the call stack.
      if (!TryGetClassInfo(control, out var filePath, out var lineNo, out var colNo, out var className, "OnMouseDown"))
        return;

      OpenControlInEditor(filePath, lineNo, colNo);
    }

    public static void OpenControlInEditor(string filePath, int lineNumber = 1, int characterNumber = 0)
    {
      try
      {
        // A launch failure, such as the editor not being found, is written to the command line
        // instead of being thrown.
        if (Rhino.Runtime.HostUtils.RunningOnOSX)
          OpenInVsCode(filePath, lineNumber, characterNumber);
        else
          OpenInVisualStudio(filePath, lineNumber, characterNumber);
      }
      catch (Exception e)
      {
        RhinoApp.WriteLine("Failed to open " + Path.GetFileName(filePath) + " : " + e.Message);
      }
    }

    private static void OpenInVisualStudio(string filePath, int lineNumber, int characterNumber)
    {
      if (string.IsNullOrEmpty(filePath))
        return;

      lineNumber = 1;
      characterNumber = 0;

      // Double quotes are stripped so the path stays a single quoted argument.
      var args = string.Format("\"{0}\" /Edit", filePath.Replace("\"", string.Empty));

      var startInfo = new ProcessStartInfo()
      {
        Arguments = args,
        FileName = "devenv",
        UseShellExecute = true,
        CreateNoWindow = true,
        WindowStyle = ProcessWindowStyle.Hidden
      };

      Process.Start(startInfo);

      RhinoApp.WriteLine(string.Format("Opening {0} @ line {1} in Visual Studio", Path.GetFileName(filePath), lineNumber));
    }

    private static void OpenInVsCode(string filePath, int lineNumber, int characterNumber)
    {
      if (string.IsNullOrEmpty(filePath))
        return;

      // https://code.visualstudio.com/docs/editor/command-line#_opening-vs-code-with-urls

      var args = string.Format("--reuse-window --goto \"{0}:{1}:{2}\"", filePath.Replace("\"", string.Empty), lineNumber, characterNumber);

      // The --goto argument joins path, line and column, for example Panel.cs:42:5, and
      // --reuse-window opens the file in an existing window.
      var startInfo = new ProcessStartInfo()
      {
        Arguments = args,
        FileName = "code",
        CreateNoWindow = true,
        UseShellExecute = true,
        WindowStyle = ProcessWindowStyle.Hidden
      };

      Process.Start(startInfo);
      RhinoApp.WriteLine(string.Format("Opening {0} @ line {1} in vscode", Path.GetFileName(filePath), lineNumber));
    }

    /// <summary>
    /// Returns true only when a non-empty path was found; lineNumber falls back to 1 and
    /// columnNumber to 0. Any exception is written to the command line and yields false.
    /// </summary>
    public static bool TryGetClassInfo(Control control, out string filePath, out int lineNumber, out int columnNumber, out string className, string methodName)
    {
      filePath = string.Empty;
      lineNumber = 1;
      columnNumber = 0;
      className = "";

      try
      {
        var type = control.GetType();
        className = type.Name;

        var method = type.GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public);

        var st = new StackTrace(true);
        var frames = st.GetFrames();

        var stackTrace = frames
          .Select(f => f.GetMethod())
          .ToArray();

        // An exact match on the reflected method comes first; the fallback compares names
        // case-insensitively and parameter counts, so it can pick a same-named frame from another
        // type.
        var methodStackFrame = frames.FirstOrDefault(f => f.GetMethod() == method);

        if (methodStackFrame == null)
        {
          methodStackFrame = frames.FirstOrDefault(f => 
              f.GetMethod().Name.Equals(method.Name, StringComparison.InvariantCultureIgnoreCase)
              && f.GetMethod().GetParameters().Length == method.GetParameters().Length);

          if (methodStackFrame is null)
            return false;
        }

        var fileName = string.Empty;
        string controlLocation = methodStackFrame.GetFileName();

        // A frame with no file name has no source info, so the source root is rebuilt by splitting
        // the assembly folder on src4, and the tree is searched for the class instead.
        if (string.IsNullOrEmpty(controlLocation))
        {
          var rhinoDirs = Path.GetDirectoryName(typeof(EtoInspector).Assembly.Location).Split(new string[] { "src4" }, StringSplitOptions.RemoveEmptyEntries);
          controlLocation = Path.Combine(rhinoDirs.FirstOrDefault(), "src4", "DotNetSDK", "Rhino.UI", "Internal", "Control.cs");

          if (!TryGetFileFromPath(type, controlLocation, out fileName))
            return false;
        }
        else if (Path.GetFileName(controlLocation).Equals("Control.cs")) // Adhoc from EtoAdHocExtensions.cs
        {
          // The frame points at the shared Control.cs rather than the control's own class, so the
          // real file is searched for by type name.
          var actualFileLocation = methodStackFrame.GetFileName();

          if (!TryGetFileFromPath(type, actualFileLocation, out fileName))
            return false;
        }
        else
        {
            fileName = methodStackFrame.GetFileName();
        }

        // The line of the class declaration is preferred over the line executing in the frame, so
        // the editor opens at the top of the class.
        if (!TryGetClassDeclaration(fileName, className, out lineNumber))
          lineNumber = methodStackFrame.GetFileLineNumber();

        columnNumber = methodStackFrame.GetFileColumnNumber();

        filePath = fileName;
        return !string.IsNullOrEmpty(filePath);
      }
      catch (Exception e)
      {
        RhinoApp.WriteLine(e.Message);
      }

      return false;
    }

    private static bool TryGetFileFromPath(Type type, string path, out string fileName)
    {
      // The first piece before DotNetSDK is taken as the root; for
      // X\DotNetSDK\Rhino.UI\Internal\Control.cs, both X\DotNetSDK\Rhino.UI and X\DotNetSDK\Eto
      // are scanned recursively.
      var dotNetDirs = path.Split(new string[] { "DotNetSDK" }, StringSplitOptions.RemoveEmptyEntries);
      var rhinoUIProjectFilesPath = Path.Combine(dotNetDirs[0], "DotNetSDK", "Rhino.UI");
      var etoProjectFilesPath = Path.Combine(dotNetDirs[0], "DotNetSDK", "Eto");

      var allProjectFiles = Directory.EnumerateFiles(rhinoUIProjectFilesPath, "*.cs", SearchOption.AllDirectories).ToList();
      allProjectFiles.AddRange(Directory.EnumerateFiles(etoProjectFilesPath, "*.cs", SearchOption.AllDirectories));

      // A file named after the type wins, for example MyPanel.cs for MyPanel; otherwise every file
      // is scanned for a class declaration.
      fileName = allProjectFiles.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f).Equals(type.Name, StringComparison.OrdinalIgnoreCase));

      if (string.IsNullOrEmpty(fileName))
        TryExhausiveFileFind(allProjectFiles, type.Name, out fileName);

      if (string.IsNullOrEmpty(fileName))
        return false;

      return true;
    }

    private static bool TryExhausiveFileFind(IEnumerable<string> files, string className, out string fileName)
    {
      string foundFileName = fileName = null;

      // Stop after the first file is found
      CancellationTokenSource cts;
      try
      {
        // The first match cancels the rest of the loop, which makes Parallel.ForEach throw
        // OperationCanceledException; the empty catch absorbs it. If two files match at once, the
        // last write to foundFileName wins.
        cts = new CancellationTokenSource();
        CancellationToken ct = cts.Token;

        var parallelOptions = new ParallelOptions { CancellationToken = ct };

        Parallel.ForEach(
          files, parallelOptions,
          file =>
          {
            if (cts.IsCancellationRequested)
              return;

          if (TryGetClassDeclaration(file, className, out var lineNo))
            {
              foundFileName = file;
              cts.Cancel();
            }
          });
      }
      catch { }
      

      fileName = foundFileName;
      return fileName != null;
    }

    private static bool TryGetClassDeclaration(string fileName, string className, out int lineNumber)
    {
      lineNumber = 1;

      try
      {
        var allLines = File.ReadAllLines(fileName).ToArray();

        for (int i = 0; i < allLines.Length; i++)
        {
          // The pattern needs a space after the name: "public class MyPanel : Panel" on index i
          // matches and returns i + 1, while "class MyPanel" at line end or "class MyPanel<T>"
          // does not.
          var m = System.Text.RegularExpressions.Regex.Match(allLines[i], "class " + className + " ");
          if (m != null && m.Length > 0)
          {
            lineNumber = i + 1;
            return true;
          }
        }
      }
      catch { }

      // An unreadable file also lands here and returns false.
      return false;
    }
  }
}

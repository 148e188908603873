/*
 * Loads xeto markup into panels and supports live editing of it. A static constructor indexes the
 * embedded resources by the lower-cased segment before their last dot, and LoadXeto picks the
 * resource whose key equals the panel's lower-cased class name. AddHotReload adds an Edit menu
 * entry that calls the panel's OnEdit, which in turn calls Edit. Edit finds the panel's source
 * file from stack-frame file info, swaps .cs for .xeto, opens the file in Visual Studio when a
 * devenv process is running and in VS Code otherwise, then watches that folder so a saved xeto
 * file reloads the panel on the UI thread. Load failures become a wrapped error label.
 */
using Eto.Drawing;
using Eto.Forms;
using Eto.Serialization.Xaml;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace XEto;

public static class XEtoExtensions
{
    /// <summary>
    /// Key in the control's Properties that marks its watcher as created, so repeated edits do not
    /// stack up watchers.
    /// </summary>
    private const string XETO_WATCHER_KEY = "xeto-watcher";

    /// <summary>
    /// The command only forwards to OnEdit, so the stack walk in TryGetCurrentFile can find an
    /// OnEdit frame.
    /// </summary>
    private static Command EditCommand<TPanel>(TPanel thisControl) where TPanel : Panel, IXEtoControl => new Command((e, s) =>
    {
        thisControl.OnEdit();
    })
    {
        MenuText = "Edit"
    };

    public static void AddHotReload<TPanel>(this TPanel thisControl) where TPanel : Panel, IXEtoControl
    {
        if (thisControl is null)
        {
            return;
        }

        // An existing context menu is reused; each call adds another Edit item.
        thisControl.ContextMenu ??= new ContextMenu();
        thisControl.ContextMenu.Items.Add(EditCommand(thisControl));
    }

    /// <summary>
    /// Launches appropriate editor.
    /// and launches file watcher
    /// </summary>
    public static void Edit<TPanel>(TPanel thisControl)
        where TPanel : Panel, IXEtoControl
    {
        if (thisControl is null)
        {
            return;
        }

        if(!TryGetCurrentFile(thisControl, out var fileToWatch))
        {
            return;
        }

        // If the process lookup fails, Visual Studio is treated as not running and VS Code is
        // used.
        var isVsOpen = false;
        try
        {
            isVsOpen = Process.GetProcessesByName("devenv").Length != 0;
        }
        catch { }

        if (isVsOpen)
        {
            OpenInVisualStudio(fileToWatch);
        }
        else
        {
            OpenInVsCode(fileToWatch);
        }

        CreateFileWatcher(thisControl, fileToWatch, out var watcher);
    }

    private static void CreateFileWatcher<TPanel>(TPanel thisControl, string fileToWatch, out FileSystemWatcher? watcher)
        where TPanel : Panel, IXEtoControl
    {
        watcher = null;
        var directoryName = Path.GetDirectoryName(fileToWatch);
        if(string.IsNullOrEmpty(directoryName))
        {
            return;
        }

        // One watcher per control: later edits keep the first watcher and the file path it was
        // given.
        if(thisControl.Properties.ContainsKey(XETO_WATCHER_KEY))
        {
            return;
        }

        // Watches the whole directory tree for created and written *.xeto files, so saving any
        // xeto file there, not only this panel's, reloads the panel from fileToWatch.
        watcher = new FileSystemWatcher
        {
            Path = directoryName,
            Filter = "*.xeto",
            IncludeSubdirectories = true,
            NotifyFilter = NotifyFilters.FileName | NotifyFilters.Size | NotifyFilters.LastWrite
        };

        watcher.Created += OnChanged;
        watcher.Changed += OnChanged;
        watcher.EnableRaisingEvents = true;
        thisControl.Properties.Add(XETO_WATCHER_KEY, watcher);

        // FileSystemWatcher raises its events off the UI thread, so the reload is posted to the UI
        // thread. A single save can raise several events, and each one reloads. A locked or
        // half-written file ends up in the error label.
        void OnChanged(object? sender, FileSystemEventArgs _) => Application.Instance.AsyncInvoke(() =>
        {
            try
            {
                using TextReader textReader = new StreamReader(fileToWatch);
                thisControl.LoadXeto(textReader);
            }
            catch(Exception ex)
            {
                thisControl.HandleXetoError(ex);
            }
        });
    }

    /// <summary>
    /// Walks the current stack, which carries file names only when debug symbols are present, to
    /// the first frame whose method is named OnEdit, and maps its source path to the markup path;
    /// for example IconContainer.cs becomes IconContainer.xeto. Every ".cs" in the path is
    /// replaced, not only the extension. No match, or any exception, returns false with an empty
    /// path.
    /// </summary>
    private static bool TryGetCurrentFile(object thing, out string xetoFilePath)
    {
        xetoFilePath = string.Empty;
        try
        {            
            var type = thing.GetType();
            // The object's type must have a public instance OnEdit method, otherwise the result is
            // false.
            var method = type.GetMethod("OnEdit", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            if (type is null || method is null)
            {
                return false;
            }

            var stackTrace = new StackTrace(true);
            var frames = stackTrace.GetFrames();

            foreach (var frame in frames)
            {
                if (frame is null)
                {
                    continue;
                }

                var name = frame?.GetMethod()?.Name;

                if (!string.Equals(name, "OnEdit"))
                {
                    continue;
                }

                var path = frame.GetFileName();
                if (string.IsNullOrEmpty(path))
                {
                    continue;
                }

                xetoFilePath = path?.Replace(".cs", ".xeto") ?? string.Empty;
                   
                if(string.IsNullOrEmpty(xetoFilePath))
                {
                    continue;
                }

                return true;
            }

        }
        catch
        {
            
        }

        return false;
    }

    private static void OpenInVsCode(string filePath)
    {
        if (string.IsNullOrEmpty(filePath))
        {
            return;
        }

        // The path is quoted so spaces survive; --reuse-window uses an open VS Code window and
        // --goto opens the file in it.
        var args = "--reuse-window --goto \"" + filePath + "\"";
        ProcessStartInfo item = new ProcessStartInfo
        {
            Arguments = args,
            FileName = "code",
            CreateNoWindow = true,
            UseShellExecute = true,
            WindowStyle = ProcessWindowStyle.Hidden
        };
        Process.Start(item);
    }
    
    private static void OpenInVisualStudio(string filePath)
    {
        if (string.IsNullOrEmpty(filePath))
        {
            return;
        }

        // The path is quoted so spaces survive; /Edit opens the file in a running Visual Studio
        // instance.
        var args = "\"" + filePath + "\" /Edit";
        ProcessStartInfo item = new ProcessStartInfo
        {
            Arguments = args,
            FileName = "devenv",
            UseShellExecute = true,
            CreateNoWindow = true,
            WindowStyle = ProcessWindowStyle.Hidden
        };
        Process.Start(item);
    }   

    /// <summary>
    /// Maps Panel name (lower) to full resource name
    /// </summary>
    private static Dictionary<string, string> XetoResourceNames { get; }

    /// <summary>
    /// Initialized <see cref="XetoResourceNames"/>
    /// </summary>
    static XEtoExtensions()
    {
        XetoResourceNames = new Dictionary<string, string>();
        var resources = typeof(XEtoExtensions).Assembly.GetManifestResourceNames();
        foreach(var resource in resources)
        {            
            var split = resource.Split('.');            
            if (split.Length < 2)
            {
                continue;
            }

            // The segment before the last dot is the base name; for example a resource ending in
            // ".RuiExplorer.xeto" is keyed "ruiexplorer". Names with no dot are skipped, and on
            // duplicate keys the first resource wins.
            var name = split[^2].ToLowerInvariant();
            if (!XetoResourceNames.ContainsKey(name)) XetoResourceNames.Add(name, resource);
        }
    }

    /// <summary>
    /// Panel extension method to load its corresponding xeto markup
    /// </summary>
    public static void LoadXeto<TType>(this TType panel)
        where TType : Panel
    {
        // Matching uses only the class name, without the namespace. A missing resource shows a
        // label instead of throwing.
        var name = panel.GetType().Name.ToLowerInvariant();
        if (!XetoResourceNames.TryGetValue(name, out var resource) || string.IsNullOrEmpty(resource))
        {
            panel.Content = new Label
            {
                Text = $"Cannot load xeto for {panel.GetType().Name}"
            };
            return;
        }

        XamlReader.Load(panel, resource);
    }

    /// <summary>
    /// Even though the markup comes from the reader, the panel must still have an embedded
    /// resource; without one it shows the label and ignores the reader.
    /// </summary>
    public static void LoadXeto<TType>(this TType panel, TextReader reader)
        where TType : Panel
    {
        var name = panel.GetType().Name.ToLowerInvariant();
        if (!XetoResourceNames.TryGetValue(name, out var resource) || string.IsNullOrEmpty(resource))
        {
            panel.Content = new Label
            {
                Text = $"Cannot load xeto for {panel.GetType().Name}"
            };
            return;
        }

        XamlReader.Load(reader, panel);
    }

    public static void HandleXetoError(this Panel panel, Exception ex)
    {
        // The inner exception's message is appended straight after the outer one, with no
        // separator.
        var message = $"XETO : [{panel.GetType().Name}.xeto] : {ex.Message}{ex.InnerException?.Message}";
        // Inserts a line break every 100 characters of the growing string; a 250-character message
        // gets breaks at positions 100 and 200, while messages of 100 characters or fewer stay
        // unchanged.
        var index = 100;
        while(index < message.Length && message.Length > 100)
        {
            message = message.Insert(index, "\n");
            index += 100;
        }
        panel.Content = new Label
        {
            Text = message
        };

        // The same text is also written to the console.
        Console.WriteLine(message);
    }
}

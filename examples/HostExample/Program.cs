/*
 * Arguments are read in two passes: the first applies --new-layouts and --data and collects
 * everything else, so the setting and the data folder are set before the library initializes; the
 * second splits the collected words into commands. Between the passes it installs the styles,
 * creates the headless application, sets the platform service and creates one document, then calls
 * Initialize and prints what was registered. Every command then works on that one document, and
 * Options and Properties pages are found by calling a native page hook with a fresh collection
 * handle and reading back what was added under it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Eto.Forms;
using Rhino;
using Rhino.Runtime;
using Rhino.Runtime.InteropWrappers;
using Rhino.UI;

// The host of the UI library: it creates a document, brings the library up with
// Rhino.UI.Runtime.Initialization.Initialize() (once, as the host does, by name: the class is
// internal), lists what the library registered, then opens what its command line names the way the
// host would: a panel from the panel registry, a named callback, an Options or Properties page
// through the page hooks kept by the native core, or another hook kept there.
static class Program
{
  /// <summary>
  /// Printed for --help or -h, which returns at once, though a --new-layouts or --data seen earlier
  /// has already been applied.
  /// </summary>
  const string Usage = @"HostExample.exe [--new-layouts] [--data <folder>] [command ...]
  --new-layouts                       the persistent setting that picks the new window layouts
  --data <folder>                     the host's data folder (its UI/ folder holds *.rui, *.rhw)
commands:
  panel <caption>                     open a registered panel, e.g. panel Layers
  callback <name> [name[:type]=value ...]  run a named callback; type: text (default), int, uint,
                                      bool, guid, strings (a,b,c), guids
  options <page title>                an Options page (application, then document pages)
  properties <page title>             a page of the Properties panel
  rui-open <file.rui>                 the toolbar system's RUI open hook (RUI id from path)
  log <category> <action> <label> <value>   the usage-event logging callback";

  static void Main(string[] args)
  {
    // The queue lets --data take the next argument as its value; a trailing --data with nothing
    // after it fails that test and is kept as a command word, which the second pass echoes and
    // ignores.
    var queue = new Queue<string>(args);
    var commands = new List<string>();
    while (queue.Count > 0)
    {
      var arg = queue.Dequeue();
      // Written before Initialize runs; the read-back after it prints which layout is in effect,
      // false unless this flag was given.
      if (arg == "--new-layouts")
        PersistentSettings.RhinoAppSettings.SetBool("Rhino.Options.TabPanels.UseNewWindowLayouts", true);
      else if (arg == "--data" && queue.Count > 0)
        Rhino.ApplicationSettings.FileSettings.DataFolder = queue.Dequeue();
      else if (arg == "--help" || arg == "-h")
      {
        Console.WriteLine(Usage);
        return;
      }
      else
        commands.Add(arg);
    }

    var platform = new Eto.Headless.Platform();
    // the host's platform layer installs the library's Eto styles and handlers before it creates
    // the application (by name: the class is internal)
    System.Reflection.Assembly.Load("Rhino.UI").GetType("Rhino.UI.Runtime.EtoStyles", true).GetMethod("Apply").Invoke(null, new object[] { platform });
    new Application(platform);
    // the host hands the library its platform layer
    Rhino.UI.Runtime.PlatformServiceProvider.Service = new Rhino.HostPlatform.HeadlessPlatformService();
    // Created before Initialize; its RuntimeSerialNumber is what the page hooks receive in
    // OpenPage, and OpenPanel fetches panels for this document.
    var doc = RhinoDoc.Create(null);
    Console.WriteLine($"document {doc.RuntimeSerialNumber} created");

    // With throwOnError true, GetType throws when the class is absent; Initialize is then invoked
    // as a static method with no arguments.
    var initialization = System.Reflection.Assembly.Load("Rhino.UI").GetType("Rhino.UI.Runtime.Initialization", true);
    initialization.GetMethod("Initialize").Invoke(null, null);
    var newLayouts = PersistentSettings.RhinoAppSettings.GetBool("Rhino.Options.TabPanels.UseNewWindowLayouts", false);
    Console.WriteLine($"initialized ({(newLayouts ? "new" : "old")} window layouts)");
    ListRegistered();

    // Each command word takes every following word up to the next command word, e.g. panel Layers
    // callback Foo a=1 gives panel [Layers] and callback [Foo, a=1].
    queue = new Queue<string>(commands);
    while (queue.Count > 0)
    {
      var command = queue.Dequeue();
      var rest = new List<string>();
      while (queue.Count > 0 && !IsCommand(queue.Peek()))
        rest.Add(queue.Dequeue());
      Console.WriteLine();
      Console.WriteLine($"> {command} {string.Join(" ", rest)}");
      // An unrecognized first word is only echoed. callback, rui-open and log index rest directly,
      // so their arguments must be present (log needs four, the last a uint).
      switch (command)
      {
        case "panel": OpenPanel(string.Join(" ", rest), doc); break;
        case "callback": RunCallback(rest[0], rest.Skip(1)); break;
        case "options": OpenPage(string.Join(" ", rest), doc, properties: false); break;
        case "properties": OpenPage(string.Join(" ", rest), doc, properties: true); break;
        case "rui-open": OpenRui(rest[0]); break;
        case "log": LogEvent(rest[0], rest[1], rest[2], uint.Parse(rest[3])); break;
      }
    }
  }

  /// <summary>
  /// Exact, case-sensitive matches, so a caption word written log starts a new command while Log
  /// does not.
  /// </summary>
  static bool IsCommand(string arg) => arg == "panel" || arg == "callback" || arg == "options" || arg == "properties" || arg == "rui-open" || arg == "log";

  static void ListRegistered()
  {
    var names = HostUtils.NamedCallbackNames.ToArray();
    Console.WriteLine($"named callbacks: {names.Length} ({HostUtils.NamedCallbackRegistrationCount} registrations)");
    foreach (var name in names)
      Console.WriteLine("  " + name);
    // Hooks are walked by index from 0 to the count, their names read as ANSI strings, and only
    // names whose lookup gives a non-zero pointer are listed.
    var hooks = Enumerable.Range(0, Core.RhcStandIn_HookCount())
      .Select(i => Marshal.PtrToStringAnsi(Core.RhcStandIn_HookName(i)))
      .Where(name => Core.RhcStandIn_GetHook(name) != IntPtr.Zero).ToArray();
    Console.WriteLine($"native hooks: {hooks.Length}");
    foreach (var hook in hooks)
      Console.WriteLine("  " + hook);
    Console.WriteLine($"panels: {PanelSystem.Definitions.Count}");
    foreach (var panel in PanelSystem.Definitions)
      Console.WriteLine($"  {panel.EnglishCaption} ({panel.Kind})");
  }

  static void OpenPanel(string caption, RhinoDoc doc)
  {
    // Captions match case-insensitively and the first match wins.
    var definition = PanelSystem.Definitions.FirstOrDefault(d => string.Equals(d.EnglishCaption, caption, StringComparison.OrdinalIgnoreCase));
    if (definition == null)
    {
      Console.WriteLine($"no panel \"{caption}\" is registered");
      return;
    }
    // Opened by id, then fetched for this document; Show prints nothing to show when the result is
    // null.
    Panels.OpenPanel(definition.Id);
    Show(Panels.GetPanel(definition.Id, doc));
  }

  static void RunCallback(string name, IEnumerable<string> arguments)
  {
    using (var e = new NamedParametersEventArgs())
    {
      foreach (var argument in arguments)
      {
        // Each argument must contain '=': otherwise IndexOf gives -1 and Substring throws. The
        // split is at the first '=', so a value may contain more; e.g. count:int=3 gives key
        // count:int and value 3, then type int and key count.
        var split = argument.IndexOf('=');
        var key = argument.Substring(0, split);
        var value = argument.Substring(split + 1);
        var type = key.Contains(':') ? key.Substring(key.IndexOf(':') + 1) : "text";
        key = key.Contains(':') ? key.Substring(0, key.IndexOf(':')) : key;
        switch (type)
        {
          case "int": e.Set(key, int.Parse(value)); break;
          case "uint": e.Set(key, uint.Parse(value)); break;
          case "bool": e.Set(key, bool.Parse(value)); break;
          case "guid": e.Set(key, Guid.Parse(value)); break;
          // e.g. names:strings=a,b,c stores a three-element array, which Format prints as a, b, c.
          case "strings": e.Set(key, value.Split(',')); break;
          case "guids": e.Set(key, value.Split(',').Select(Guid.Parse)); break;
          default: e.Set(key, value); break;
        }
      }
      // False when no callback has this name; e.Values is printed either way, showing the parsed
      // arguments plus whatever the callback left in them.
      var executed = HostUtils.ExecuteNamedCallback(name, e);
      Console.WriteLine(executed ? "executed" : $"no callback \"{name}\" is registered");
      foreach (var pair in e.Values)
        Console.WriteLine($"  {pair.Key} = {Format(pair.Value)}");
    }
    // The open RUI count follows every callback, so a callback that changes the open toolbar files
    // shows here.
    ListRuiFiles();
  }

  static void OpenPage(string title, RhinoDoc doc, bool properties)
  {
    var pages = new List<object>();
    // Options hooks are called for kinds 0 and 1 (application, then document pages), Properties
    // hooks for 0, 1 and 2; pages of all kinds are pooled before the title lookup.
    for (var kind = 0; kind < (properties ? 3 : 2); kind++)
    {
      // A counter value, not an allocation: each hook call gets a new non-zero handle (1, 2, ...)
      // that PagesInCollection then reads back.
      var collection = new IntPtr(++g_page_collections);
      var called = properties
        ? Core.RhcStandIn_CallAddSystemPropertiesPanelPagesHook(collection, kind, doc.RuntimeSerialNumber)
        : Core.RhcStandIn_CallAddSystemOptionsPagesHook(collection, kind, doc.RuntimeSerialNumber);
      // Zero means no hook was called; the lookup stops even if an earlier kind already gave
      // pages.
      if (called == 0)
      {
        Console.WriteLine("the library handed over no page hook");
        return;
      }
      pages.AddRange(RhinoPageHooks.PagesInCollection(collection));
    }
    Console.WriteLine($"pages: {string.Join(", ", pages.Select(Title))}");
    // First match wins, so an application page beats a document page of the same title.
    var page = pages.FirstOrDefault(p => string.Equals(Title(p), title, StringComparison.OrdinalIgnoreCase));
    // Options pages are activated before their control is shown; properties pages are shown as
    // they are.
    if (page is StackedDialogPage options)
    {
      options.OnActivate(true);
      Show(options.PageControl);
    }
    else if (page is ObjectPropertiesPage propertiesPage)
      Show(propertiesPage.PageControl);
    else
      Console.WriteLine($"no page \"{title}\"");
  }

  /// <summary>
  /// Static, so handles keep rising across every OpenPage call in one run.
  /// </summary>
  static int g_page_collections;
  static string Title(object page) => page is StackedDialogPage options ? options.EnglishPageTitle : ((ObjectPropertiesPage)page).EnglishPageTitle;

  static void OpenRui(string path)
  {
    // The full path goes over as a native string; the wrapper is disposed when the hook returns,
    // so the pointer lives only for that call.
    using (var file = new StringWrapper(System.IO.Path.GetFullPath(path)))
    {
      // Only the path is used here; the three Guids and the int go as empty and zero. An empty
      // Guid back is read as not opened.
      var id = Core.RhcStandIn_CallRuiGuidHook((int)UnsafeNativeMethods.RuiFileFunctionConsts.RuiIdFromPath, file.ConstPointer, Guid.Empty, Guid.Empty, Guid.Empty, 0);
      Console.WriteLine(id == Guid.Empty ? "not opened" : $"opened: RUI file {id}");
    }
    ListRuiFiles();
  }

  static void ListRuiFiles()
  {
    // The hook's int result is the count; no Guids or string are needed.
    var count = Core.RhcStandIn_CallRuiIntHook((int)UnsafeNativeMethods.RuiFileFunctionConsts.RuiCount, Guid.Empty, Guid.Empty, IntPtr.Zero, 0);
    Console.WriteLine($"RUI files open: {count}");
  }

  static void LogEvent(string category, string action, string label, uint value)
  {
    using (var c = new StringWrapper(category))
    using (var a = new StringWrapper(action))
    using (var l = new StringWrapper(label))
    {
      // Three readings: negative means no callback, non-zero forwarded, zero not forwarded.
      var result = Core.RhcStandIn_CallEventLoggingCallback(c.ConstPointer, a.ConstPointer, l.ConstPointer, value);
      Console.WriteLine(result < 0 ? "no logging callback" : result != 0 ? "event forwarded" : "event not forwarded (no internet access or usage statistics off)");
    }
  }

  static void Show(object shown)
  {
    // Controls get the headless platform's description; other objects get only their type name,
    // and null prints nothing to show.
    if (shown is Control control)
      Console.Write(Eto.Headless.Platform.Describe(control));
    else
      Console.WriteLine(shown == null ? "nothing to show" : $"shown: {shown.GetType().FullName}");
  }

  /// <summary>
  /// Arrays are joined with ", "; anything else goes through Convert.ToString, which gives an empty
  /// string for null.
  /// </summary>
  static string Format(object value) => value is Array array ? string.Join(", ", array.Cast<object>()) : Convert.ToString(value);

  /// <summary>The host's native core (its stand-in, stubs/Native): the hooks the library handed it.</summary>
  static class Core
  {
    /// <summary>
    /// Cdecl entry points: hooks are counted and named by index, looked up by name, and called with
    /// RUI command ids, collection handles, document serial numbers and native string pointers.
    /// </summary>
    [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)] internal static extern int RhcStandIn_HookCount();
    [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr RhcStandIn_HookName(int index);
    [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr RhcStandIn_GetHook(string name);
    [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)] internal static extern Guid RhcStandIn_CallRuiGuidHook(int commandId, IntPtr stringPointer, Guid uuid1, Guid uuid2, Guid uuid3, int i);
    [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)] internal static extern int RhcStandIn_CallRuiIntHook(int commandId, Guid uuid1, Guid uuid2, IntPtr stringPointer, int i);
    [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)] internal static extern int RhcStandIn_CallAddSystemOptionsPagesHook(IntPtr collection, int isDocPropPage, uint rhinoDocRuntimeSerialNumber);
    [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)] internal static extern int RhcStandIn_CallAddSystemPropertiesPanelPagesHook(IntPtr collection, int defaultPage, uint rhinoDocRuntimeSerialNumber);
    [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)] internal static extern int RhcStandIn_CallEventLoggingCallback(IntPtr category, IntPtr action, IntPtr label, uint value);
  }
}

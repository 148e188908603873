// Stand-in for an Eto platform (no Eto platform package is served): a headless platform. Every Eto
// widget gets a handler that holds its properties; showing a window raises its events and writes the
// window's title and control tree to Output; Invoke/AsyncInvoke and UITimer work runs on the UI queue;
// drawing is accepted and draws nothing.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Eto.Forms;
using Eto.Headless.Handlers;

namespace Eto.Headless
{
  public class Platform : Eto.Platform
  {
    public Platform()
    {
      var eto = typeof(Eto.Platform).Assembly;
      var handlerTypes = eto.GetTypes()
        .Where(t => t.IsInterface && (t.IsPublic || t.IsNestedPublic) && t.Name.EndsWith("Handler", StringComparison.Ordinal))
        .Concat(eto.GetTypes().Select(t => t.GetCustomAttributes(typeof(HandlerAttribute), false).OfType<HandlerAttribute>().FirstOrDefault()?.Type)
          .Where(t => t != null && t.IsInterface))
        .Distinct();
      // Eto casts some instantiators to Func<THandler>, so each is made with its own type
      var add = typeof(Platform).GetMethod(nameof(AddHandler), BindingFlags.NonPublic | BindingFlags.Instance);
      foreach (var type in handlerTypes)
        add.MakeGenericMethod(type).Invoke(this, null);
    }

    private void AddHandler<T>() where T : class => Add<T>(() => (T)HandlerFactory.Create(typeof(T)));

    public override string ID => "Headless";

    public override bool IsDesktop => true;

    private static TextWriter output;

    /// <summary>Where shown windows, message boxes and dialogs are written: standard output unless set
    /// (TextWriter.Null writes nothing).</summary>
    public static TextWriter Output
    {
      get => output ?? Console.Out;
      set => output = value;
    }

    /// <summary>File names that the next open/save file dialogs answer with (Ok), one per dialog, in
    /// order; with none queued a file dialog answers Cancel. Set by whoever plays the user.</summary>
    public static System.Collections.Generic.Queue<string> FileDialogAnswers { get; } = new System.Collections.Generic.Queue<string>();

    /// <summary>Texts of the items that the next shown context menus pick (clicked after the menu is
    /// written), one per menu, in order; with none queued a context menu picks nothing.</summary>
    public static System.Collections.Generic.Queue<string> ContextMenuAnswers { get; } = new System.Collections.Generic.Queue<string>();

    /// <summary>The title and control tree of a window (or any control), as it is written when shown.</summary>
    public static string Describe(Control control) => ScreenWriter.Describe(control);
  }
}

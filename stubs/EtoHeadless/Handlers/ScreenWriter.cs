// Stand-in for an Eto platform (no Eto platform package is served): writes what a shown window would
// put on the screen: its title, menu bar, toolbar and control tree (type and text of each control,
// indented), read through Eto's public API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Eto.Forms;

namespace Eto.Headless.Handlers
{
  internal static class ScreenWriter
  {
    private static readonly object sync = new object();

    public static void WriteLine(string line)
    {
      var output = Eto.Headless.Platform.Output;
      if (output == null)
        return;
      lock (sync)
      {
        output.WriteLine(line);
        output.Flush();
      }
    }

    public static void Write(Widget widget)
    {
      var output = Eto.Headless.Platform.Output;
      if (output == null)
        return;
      var text = widget is ContextMenu menu ? DescribeMenu(menu) : Describe((Control)widget);
      lock (sync)
      {
        output.Write(text);
        output.Flush();
      }
    }

    public static string Describe(Control control)
    {
      var sb = new StringBuilder();
      if (control is Window window)
      {
        var size = window.Size;
        sb.Append("[Window] ").Append(TypeName(window)).Append(' ').Append(Quote(window.Title));
        if (size.Width > 0 || size.Height > 0)
          sb.Append(' ').Append(size.Width).Append('x').Append(size.Height);
        sb.AppendLine();
        if (window.Menu != null)
        {
          Line(sb, 1, "MenuBar");
          MenuItems(sb, 2, window.Menu.Items);
        }
        if (window.ToolBar != null)
        {
          Line(sb, 1, "ToolBar");
          foreach (var item in window.ToolBar.Items)
            Line(sb, 2, item is SeparatorToolItem ? "----" : TypeName(item) + Text(item) + Flags(item.Visible, item.Enabled));
        }
        if (window.Content != null)
          Tree(sb, 1, window.Content);
        if (window is Dialog dialog && dialog.PositiveButtons.Count + dialog.NegativeButtons.Count > 0)
        {
          Line(sb, 1, "DialogButtons");
          foreach (var button in dialog.PositiveButtons.Concat(dialog.NegativeButtons))
            Line(sb, 2, Label(button) + (button == dialog.DefaultButton ? " (default)" : "") + (button == dialog.AbortButton ? " (abort)" : ""));
        }
      }
      else if (control != null)
      {
        Tree(sb, 0, control);
      }
      return sb.ToString();
    }

    private static string DescribeMenu(ContextMenu menu)
    {
      var sb = new StringBuilder();
      sb.AppendLine("[ContextMenu]");
      MenuItems(sb, 1, menu.Items);
      return sb.ToString();
    }

    private static void Line(StringBuilder sb, int depth, string text) => sb.Append(' ', depth * 2).AppendLine(text);

    private static void MenuItems(StringBuilder sb, int depth, IEnumerable<MenuItem> items)
    {
      foreach (var item in items)
      {
        if (item is SeparatorMenuItem)
        {
          Line(sb, depth, "----");
          continue;
        }
        var text = TypeName(item) + Text(item);
        if (item is CheckMenuItem check)
          text += check.Checked ? " [x]" : " [ ]";
        if (item is RadioMenuItem radio)
          text += radio.Checked ? " (o)" : " ( )";
        if (item.Shortcut != Keys.None)
          text += " <" + item.Shortcut.ToShortcutString() + ">";
        Line(sb, depth, text + Flags(item.Visible, item.Enabled));
        if (item is ISubmenu submenu)
          MenuItems(sb, depth + 1, submenu.Items);
      }
    }

    private static void Tree(StringBuilder sb, int depth, Control control)
    {
      Line(sb, depth, Label(control));
      if (!(control is Container container))
        return;
      List<Control> children;
      try
      {
        children = container.Controls.Where(c => c != null).ToList();
      }
      catch (Exception)
      {
        return;
      }
      foreach (var child in children)
        Tree(sb, depth + 1, child);
    }

    private static string Label(Control control)
    {
      var sb = new StringBuilder(TypeName(control));
      if (!string.IsNullOrEmpty(control.ID))
        sb.Append(" #").Append(control.ID);
      sb.Append(Text(control));
      switch (control)
      {
        case CheckBox check:
          sb.Append(check.Checked == true ? " [x]" : check.Checked == false ? " [ ]" : " [-]");
          break;
        case RadioButton radio:
          sb.Append(radio.Checked ? " (o)" : " ( )");
          break;
        case ListControl list:
          var items = list.DataStore?.ToList() ?? new List<object>();
          sb.Append(" (").Append(items.Count).Append(" items");
          if (list.SelectedIndex >= 0 && list.SelectedIndex < items.Count)
            sb.Append(", selected ").Append(Quote(list.ItemTextBinding?.GetValue(items[list.SelectedIndex]) ?? items[list.SelectedIndex]?.ToString()));
          sb.Append(')');
          break;
        case Grid grid:
          sb.Append(" (columns: ").Append(string.Join(", ", grid.Columns.Select(c => Quote(c.HeaderText))));
          if (grid is GridView gridView)
            sb.Append("; ").Append(gridView.DataStore?.Count() ?? 0).Append(" rows");
          sb.Append(')');
          break;
        default:
          var value = Property(control, "Value");
          if (value != null && (value.GetType().IsPrimitive || value is decimal || value is DateTime))
            sb.Append(" = ").Append(value);
          break;
      }
      sb.Append(Flags(control.Visible, control.Enabled));
      return sb.ToString();
    }

    private static string Flags(bool visible, bool enabled) => (visible ? "" : " (hidden)") + (enabled ? "" : " (disabled)");

    private static object Property(object target, string name)
    {
      try
      {
        var property = target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
          .FirstOrDefault(p => p.Name == name && p.CanRead && p.GetIndexParameters().Length == 0);
        return property?.GetValue(target);
      }
      catch (Exception)
      {
        return null;
      }
    }

    private static string Text(object target)
    {
      var text = Property(target, "Text") as string;
      return string.IsNullOrEmpty(text) ? "" : " " + Quote(text);
    }

    private static string Quote(string text) => "\"" + (text ?? "").Replace("\r", "\\r").Replace("\n", "\\n") + "\"";

    /// <summary>The widget's type name; for a type of the program, with the Eto type it derives from.</summary>
    public static string TypeName(object widget)
    {
      var type = widget.GetType();
      var name = Plain(type);
      if (type.Assembly == typeof(Widget).Assembly)
        return name;
      var eto = type.BaseType;
      while (eto != null && eto.Assembly != typeof(Widget).Assembly)
        eto = eto.BaseType;
      return eto == null ? name : name + " : " + Plain(eto);
    }

    private static string Plain(Type type)
    {
      var name = type.Name;
      var tick = name.IndexOf('`');
      return tick < 0 ? name : name.Substring(0, tick);
    }
  }
}

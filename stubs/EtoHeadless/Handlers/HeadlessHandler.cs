// Stand-in for an Eto platform (no Eto platform package is served): the base of every headless handler.
// It keeps the handler's properties in memory, returns defaults for the rest and raises the widget's
// "<Property>Changed" callback when a property changes, as a real platform control would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Eto.Drawing;
using Eto.Forms;

namespace Eto.Headless.Handlers
{
  public class HeadlessHandler : IControlObjectSource, IDisposable
  {
    private readonly Dictionary<string, object> values = new Dictionary<string, object>();

    private static readonly Dictionary<string, object> Defaults = new Dictionary<string, object>
    {
      ["Visible"] = true,
      ["Enabled"] = true,
      ["RecurseToChildren"] = true,
      ["Resizable"] = true,
      ["Maximizable"] = true,
      ["Minimizable"] = true,
      ["Closeable"] = true,
      ["ShowInTaskbar"] = true,
      ["Opacity"] = 1.0,
      ["LogicalPixelSize"] = 1f,
      ["Scale"] = 1f,
      ["RealScale"] = 1f,
      ["PointsPerPixel"] = 1f,
      ["SelectedIndex"] = -1,
      ["Text"] = "",
      ["Title"] = "",
      ["Checked"] = false,
      ["Interval"] = 1.0,
      ["Zoom"] = 1f,
      ["TabStop"] = true,
      ["ShowBorder"] = true,
      ["ShowHeader"] = true,
      ["AllowEmptySelection"] = true,
      ["Increment"] = 1.0,
      ["QuitIsSupported"] = true,
      ["IsActive"] = true,
      ["CommonModifier"] = Keys.Control,
      ["AlternateModifier"] = Keys.Alt,
      ["BitsPerPixel"] = 32,
      ["IsPrimary"] = true,
      ["RowHeight"] = 20,
      ["SplitterWidth"] = 5,
      ["AntiAlias"] = true,
    };

    private static readonly Dictionary<Tuple<Type, string>, object> attributeDefaults = new Dictionary<Tuple<Type, string>, object>();

    private static readonly Dictionary<Tuple<Type, string>, MethodInfo> changedCallbacks = new Dictionary<Tuple<Type, string>, MethodInfo>();

    private static readonly object NoDefault = new object();

    public Widget Widget { get; set; }

    /// <summary>
    /// Always zero, where a real Eto platform gives the native window or control handle.
    /// </summary>
    public IntPtr NativeHandle => IntPtr.Zero;

    /// <summary>
    /// The handler itself stands in for the control object, where a real Eto platform returns its
    /// native control.
    /// </summary>
    public object ControlObject => this;

    public virtual void Initialize()
    {
    }

    /// <summary>
    /// Does nothing, so a widget's events that a real Eto platform wires to native events here
    /// (mouse, key, focus and similar) never fire. Only the "&lt;Property&gt;Changed" callbacks
    /// raised by SetValue reach the widget.
    /// </summary>
    public void HandleEvent(string id, bool defaultEvent)
    {
    }

    public void UnhandleEvent(string id)
    {
    }

    public virtual void Dispose()
    {
    }

    /// <summary>The widget's callback object (it implements the widget's ICallback interfaces).</summary>
    protected internal object Callback => (Widget as ICallbackSource)?.Callback;

    protected internal T Get<T>(string name) => Cast<T>(GetValue(name, typeof(T)));

    protected internal void Set<T>(string name, T value) => SetValue(name, value, true);

    protected internal bool Has(string name) => values.ContainsKey(name);

    protected internal object GetValue(string name, Type type)
    {
      if (values.TryGetValue(name, out var value))
        return value;
      value = DefaultValue(name, type);
      if (value != null && !type.IsValueType && !(value is string))
        values[name] = value;
      return value;
    }

    protected internal void SetValue(string name, object value, bool raiseChanged)
    {
      object old;
      if (!values.TryGetValue(name, out old))
        old = NoDefault;
      values[name] = value;
      if (!raiseChanged || Widget == null)
        return;
      if (ReferenceEquals(old, NoDefault))
      {
        var type = value?.GetType() ?? typeof(object);
        old = DefaultValue(name, type);
      }
      if (!Equals(old, value))
        RaiseChanged(name);
    }

    /// <summary>Calls the widget's callback On{name}Changed(widget, EventArgs) when it has one.</summary>
    protected internal void RaiseChanged(string name)
    {
      var callback = Callback;
      if (callback == null || Widget == null)
        return;
      var key = Tuple.Create(callback.GetType(), name);
      MethodInfo method;
      lock (changedCallbacks)
      {
        if (!changedCallbacks.TryGetValue(key, out method))
        {
          method = callback.GetType().GetInterfaces()
            .SelectMany(i => i.GetMethods())
            .FirstOrDefault(m => m.Name == "On" + name + "Changed"
              && m.GetParameters().Length == 2
              && m.GetParameters()[0].ParameterType.IsInstanceOfType(Widget)
              && m.GetParameters()[1].ParameterType == typeof(EventArgs));
          changedCallbacks[key] = method;
        }
      }
      if (method == null)
        return;
      try
      {
        method.Invoke(callback, new object[] { Widget, EventArgs.Empty });
      }
      catch (TargetInvocationException ex) when (ex.InnerException != null)
      {
        ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
      }
    }

    /// <summary>The value a property has before anything sets it.</summary>
    protected internal object DefaultValue(string name, Type type)
    {
      if (Defaults.TryGetValue(name, out var value) && TryConvert(value, type, out var converted))
        return converted;
      if (Widget != null && TryConvert(AttributeDefault(Widget.GetType(), name), type, out converted))
        return converted;
      if (type == typeof(Font))
        return SystemFonts.Default();
      return DefaultOfType(type);
    }

    internal static object DefaultOfType(Type type)
    {
      if (type == typeof(void))
        return null;
      if (type.IsValueType)
        return Activator.CreateInstance(type);
      if (type.IsArray)
        return Array.CreateInstance(type.GetElementType(), 0);
      if (type.IsInterface && type.IsGenericType && typeof(IEnumerable).IsAssignableFrom(type))
      {
        var empty = Array.CreateInstance(type.GetGenericArguments()[0], 0);
        if (type.IsInstanceOfType(empty))
          return empty;
      }
      if (type == typeof(IEnumerable))
        return new object[0];
      return null;
    }

    private static object AttributeDefault(Type widgetType, string name)
    {
      var key = Tuple.Create(widgetType, name);
      lock (attributeDefaults)
      {
        if (!attributeDefaults.TryGetValue(key, out var value))
        {
          value = NoDefault;
          for (var t = widgetType; t != null && value == NoDefault; t = t.BaseType)
          {
            var property = t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).FirstOrDefault(p => p.Name == name);
            var attribute = property?.GetCustomAttribute<DefaultValueAttribute>();
            if (attribute != null)
              value = attribute.Value;
          }
          attributeDefaults[key] = value;
        }
        return value;
      }
    }

    private static bool TryConvert(object value, Type type, out object result)
    {
      result = null;
      if (value == NoDefault)
        return false;
      var target = Nullable.GetUnderlyingType(type) ?? type;
      if (value == null)
        return !type.IsValueType || target != type;
      if (target.IsInstanceOfType(value))
      {
        result = value;
        return true;
      }
      if (target.IsPrimitive && value is IConvertible)
      {
        try
        {
          result = Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
          return true;
        }
        catch (Exception)
        {
          return false;
        }
      }
      return false;
    }

    protected static T Cast<T>(object value) => value is T t ? t : default(T);

    /// <summary>Runs every interface member that the handler's class does not implement itself.</summary>
    protected object Dispatch(int index, object[] args)
    {
      var method = HandlerFactory.Method(index);
      var name = method.Name;
      var parameters = method.GetParameters();
      if (name.StartsWith("get_", StringComparison.Ordinal) && parameters.Length == 0)
        return GetValue(name.Substring(4), method.ReturnType);
      if (name.StartsWith("set_", StringComparison.Ordinal) && parameters.Length == 1)
      {
        SetValue(name.Substring(4), args[0], true);
        return null;
      }
      if (name.StartsWith("add_", StringComparison.Ordinal) || name.StartsWith("remove_", StringComparison.Ordinal))
        return null;
      if (name == "Create" && method.ReturnType == typeof(object))
        return new PropertyBag(parameters, args);
      if (name == "Create" && method.ReturnType == typeof(void))
      {
        for (int i = 0; i < parameters.Length; i++)
          values[char.ToUpperInvariant(parameters[i].Name[0]) + parameters[i].Name.Substring(1)] = args[i];
        return null;
      }
      // shared handlers (Pen, brushes, icon frames) keep each object's values in its control object
      if (parameters.Length >= 1 && args[0] is IControlObjectSource source && source.ControlObject is PropertyBag bag)
      {
        if (name.StartsWith("Get", StringComparison.Ordinal) && parameters.Length == 1)
          return bag.Get(name.Substring(3), method.ReturnType);
        if (name.StartsWith("Set", StringComparison.Ordinal) && parameters.Length == 2)
        {
          bag.Set(name.Substring(3), args[1]);
          return null;
        }
      }
      return DefaultOfType(method.ReturnType);
    }
  }

  /// <summary>The control object of a shared handler's object (pen, brush ...): its values by name.</summary>
  public sealed class PropertyBag
  {
    private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

    public PropertyBag(ParameterInfo[] parameters, object[] args)
    {
      for (int i = 0; i < parameters.Length; i++)
        values[parameters[i].Name] = args[i];
    }

    internal object Get(string name, Type type) => values.TryGetValue(name, out var value) ? value : HeadlessHandler.DefaultOfType(type);

    internal void Set(string name, object value) => values[name] = value;
  }
}

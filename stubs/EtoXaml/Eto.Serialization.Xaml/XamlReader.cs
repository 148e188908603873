// Stand-in for Eto.Serialization.Xaml's XamlReader (not served by NuGet): reads a .xeto view (XML) into
// an existing panel. Element names are Eto types (or types of an xmlns "clr-namespace:NS;assembly=ASM"),
// attributes set properties or wire events to the panel's methods, child elements go into the type's
// content property, and x:Name'd objects are assigned to the panel's fields/properties of that name.
// Markup extensions: {Binding Path, Mode=, Converter=, ConverterParameter=}, {x:Null}, {x:Static},
// {x:Type} and {StaticResource Key} (objects declared with x:Key).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Eto.Forms;

namespace Eto.Serialization.Xaml
{
  /// <summary>
  /// Reads XAML markup into an existing widget: the Load overloads go from embedded resource to
  /// stream to text, parse it with line info kept, and hand the root element to a fresh Reader
  /// bound to the instance. The Reader checks that the root element's type fits the instance, then
  /// fills it recursively: attributes become members, property elements and child content are
  /// created, converted and assigned, and names are mapped back onto the root. Each load has its
  /// own resource table, filled as keyed objects finish, so a StaticResource finds only objects
  /// whose element ended earlier in the markup. Failures are raised as XmlException carrying the
  /// line and column of the offending node where known.
  /// </summary>
  public static class XamlReader
  {
    const string EtoNamespace = "http://schema.picoe.ca/eto.forms";
    const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";
    const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>Loads the named embedded resource of the instance type's assembly into the instance.</summary>
    public static void Load<T>(T instance, string resourceName)
      where T : Widget
    {
      var assembly = instance.GetType().Assembly;
      using (var stream = assembly.GetManifestResourceStream(resourceName))
      {
        if (stream == null)
          throw new InvalidOperationException($"Embedded resource '{resourceName}' not found in assembly '{assembly.GetName().Name}'");
        Load(stream, instance);
      }
    }

    public static void Load<T>(Stream stream, T instance)
      where T : Widget
    {
      using (var reader = new StreamReader(stream))
        Load(reader, instance);
    }

    public static void Load<T>(TextReader reader, T instance)
      where T : Widget
    {
      var document = XDocument.Load(reader, LoadOptions.SetLineInfo);
      new Reader(instance).LoadRoot(document.Root);
    }

    sealed class Reader
    {
      readonly object root;
      readonly Dictionary<string, object> resources = new Dictionary<string, object>();

      public Reader(object root)
      {
        this.root = root;
      }

      public void LoadRoot(XElement element)
      {
        var type = ResolveType(element.Name, element);
        if (!type.IsInstanceOfType(root))
          throw Error(element, $"The markup is for '{type.FullName}', not for '{root.GetType().FullName}'");
        Fill(root, element);
      }

      object Create(XElement element)
      {
        var type = ResolveType(element.Name, element);
        object obj;
        try
        {
          obj = Activator.CreateInstance(type, true);
        }
        catch (Exception ex)
        {
          var cause = (ex as TargetInvocationException)?.InnerException ?? ex;
          throw Error(element, $"Cannot create '{type.FullName}': {cause.Message}", cause);
        }
        Fill(obj, element);
        var key = element.Attribute(XName.Get("Key", XamlNamespace));
        if (key != null)
          resources[key.Value] = obj;
        return obj;
      }

      /// <summary>Sets the attributes and children of the element on the object, between BeginInit and EndInit.</summary>
      void Fill(object obj, XElement element)
      {
        var initialize = obj as System.ComponentModel.ISupportInitialize;
        initialize?.BeginInit();

        foreach (var attribute in element.Attributes())
        {
          if (attribute.IsNamespaceDeclaration)
            continue;
          var name = attribute.Name;
          if (name.NamespaceName == XamlNamespace)
          {
            if (name.LocalName == "Name")
              SetName(obj, attribute.Value);
            continue;
          }
          if (name.NamespaceName.Length > 0)
            continue;
          var memberName = MemberName(obj, name.LocalName, attribute);
          if (memberName == "ID" && obj is Widget)
            SetName(obj, attribute.Value);
          SetMember(obj, memberName, attribute.Value, attribute);
        }

        var content = new List<object>();
        foreach (var node in element.Nodes())
        {
          if (node is XElement child)
          {
            if (child.Name.LocalName.Contains("."))
            {
              var memberName = MemberName(obj, child.Name.LocalName, child);
              var values = child.Nodes().Select(Value).Where(v => v != null).ToList();
              SetValues(obj, memberName, values, child);
            }
            else
              content.Add(Create(child));
          }
          else if (node is XText text && !string.IsNullOrWhiteSpace(text.Value))
            content.Add(text.Value.Trim());
        }
        if (content.Count > 0)
        {
          var contentProperty = ContentPropertyName(obj.GetType());
          if (contentProperty != null)
            SetValues(obj, contentProperty, content, element);
          else if (obj is IList list)
          {
            // a collection (e.g. DynamicRow) takes its children as items
            var itemType = CollectionItemType(obj.GetType());
            foreach (var item in content)
              list.Add(Convert(item, itemType, element));
          }
          else
            throw Error(element, $"'{obj.GetType().Name}' takes no content");
        }

        initialize?.EndInit();
      }

      object Value(XNode node)
      {
        if (node is XElement element)
          return Create(element);
        if (node is XText text && !string.IsNullOrWhiteSpace(text.Value))
          return text.Value.Trim();
        return null;
      }

      /// <summary>"Type.Member" names a member of the object when it is of that type.</summary>
      string MemberName(object obj, string name, XObject where)
      {
        int dot = name.LastIndexOf('.');
        if (dot < 0)
          return name;
        var owner = name.Substring(0, dot);
        for (var type = obj.GetType(); type != null; type = type.BaseType)
        {
          if (type.Name == owner)
            return name.Substring(dot + 1);
        }
        throw Error(where, $"'{name}' is not a member of '{obj.GetType().Name}'");
      }

      /// <summary>Gives the object its name: the Widget ID, and the root's field or property of that name.</summary>
      void SetName(object obj, string name)
      {
        if (obj is Widget widget && string.IsNullOrEmpty(widget.ID))
          widget.ID = name;
        if (ReferenceEquals(obj, root))
          return;
        for (var type = root.GetType(); type != null; type = type.BaseType)
        {
          var field = type.GetField(name, InstanceMembers | BindingFlags.DeclaredOnly);
          if (field != null && field.FieldType.IsInstanceOfType(obj))
          {
            field.SetValue(root, obj);
            return;
          }
          var property = type.GetProperty(name, InstanceMembers | BindingFlags.DeclaredOnly);
          var setter = property?.GetSetMethod(true);
          if (setter != null && property.GetIndexParameters().Length == 0 && property.PropertyType.IsInstanceOfType(obj))
          {
            property.SetValue(root, obj);
            return;
          }
        }
      }

      /// <summary>Sets a property from an attribute value, or wires an event to the root's method of that name.</summary>
      void SetMember(object obj, string name, string value, XObject where)
      {
        var type = obj.GetType();
        var eventInfo = type.GetEvent(name, InstanceMembers);
        if (eventInfo != null)
        {
          eventInfo.AddEventHandler(obj, Handler(eventInfo.EventHandlerType, value, where));
          return;
        }

        var property = FindProperty(type, name, where);
        if (IsMarkupExtension(value))
        {
          var extension = Parse(value, where);
          if (extension.Name == "Binding")
          {
            Bind(obj, property, extension, where);
            return;
          }
          SetValues(obj, name, new List<object> { Provide(extension, where) }, where);
          return;
        }
        if (value.StartsWith("{}", StringComparison.Ordinal))
          value = value.Substring(2);
        SetValues(obj, name, new List<object> { value }, where);
      }

      Delegate Handler(Type delegateType, string methodName, XObject where)
      {
        for (var type = root.GetType(); type != null; type = type.BaseType)
        {
          foreach (var method in type.GetMethods(InstanceMembers | BindingFlags.DeclaredOnly).Where(m => m.Name == methodName))
          {
            var handler = Delegate.CreateDelegate(delegateType, root, method, false);
            if (handler != null)
              return handler;
          }
        }
        throw Error(where, $"No method '{methodName}' on '{root.GetType().Name}' fits the event");
      }

      static PropertyInfo FindProperty(Type type, string name, XObject where)
      {
        // the most derived declaration wins when a property is hidden with "new"
        for (var t = type; t != null; t = t.BaseType)
        {
          var property = t.GetProperty(name, InstanceMembers | BindingFlags.DeclaredOnly);
          if (property != null && property.GetIndexParameters().Length == 0)
            return property;
        }
        throw Error(where, $"'{type.Name}' has no property '{name}'");
      }

      /// <summary>
      /// Puts the values into the property: added one by one to a collection property, or set when the
      /// property holds a single value.
      /// </summary>
      void SetValues(object obj, string name, List<object> values, XObject where)
      {
        var property = FindProperty(obj.GetType(), name, where);
        var propertyType = property.PropertyType;
        var setter = property.GetSetMethod(true);

        if (setter == null && property.GetValue(obj, null) is IDictionary dictionary)
        {
          // e.g. <Panel.Properties>: objects declared with x:Key, kept under their key
          foreach (var value in values)
          {
            var key = resources.FirstOrDefault(r => ReferenceEquals(r.Value, value)).Key;
            if (key == null)
              throw Error(where, $"'{obj.GetType().Name}.{name}' needs x:Key on its items");
            dictionary[key] = value;
          }
          return;
        }

        var itemType = CollectionItemType(propertyType);
        bool asCollection = itemType != null && propertyType != typeof(string)
          && (setter == null || values.Count > 1 || values.Count == 1 && !propertyType.IsInstanceOfType(values[0]));
        if (asCollection)
        {
          var list = property.GetValue(obj, null) as IList;
          if (list == null)
          {
            if (setter == null)
              throw Error(where, $"'{obj.GetType().Name}.{name}' is empty and cannot be set");
            list = (IList)Activator.CreateInstance(propertyType, true);
            property.SetValue(obj, list, null);
          }
          foreach (var value in values)
            list.Add(Convert(value, itemType, where));
          return;
        }

        if (values.Count != 1)
          throw Error(where, $"'{obj.GetType().Name}.{name}' takes one value, not {values.Count}");
        if (setter == null)
          throw Error(where, $"'{obj.GetType().Name}.{name}' is read-only");
        property.SetValue(obj, Convert(values[0], propertyType, where), null);
      }

      static Type CollectionItemType(Type type)
      {
        if (!typeof(IList).IsAssignableFrom(type))
          return null;
        var generic = type.GetInterfaces().Concat(new[] { type })
          .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IList<>));
        return generic?.GetGenericArguments()[0] ?? typeof(object);
      }

      /// <summary>
      /// Converts a value (a string from the markup, or a created object) to the type: by the type's
      /// TypeConverter (Eto's Size, Padding, Color, Font, TableCell ... have one), enums, primitives or an
      /// implicit operator.
      /// </summary>
      object Convert(object value, Type type, XObject where)
      {
        if (value == null || type.IsInstanceOfType(value))
          return value;
        var underlying = Nullable.GetUnderlyingType(type) ?? type;
        try
        {
          if (value is string text)
          {
            if (underlying.IsEnum)
              return Enum.Parse(underlying, text.Replace('|', ','), true);
            if (underlying == typeof(Type))
              return ResolveTypeName(text, where);
          }
          if (underlying.IsEnum && value is IConvertible && !(value is string))
            return Enum.ToObject(underlying, value);
          if ((underlying.IsPrimitive || underlying == typeof(decimal) || underlying == typeof(string)) && value is IConvertible)
            return System.Convert.ChangeType(value, underlying, CultureInfo.InvariantCulture);
          var converter = System.ComponentModel.TypeDescriptor.GetConverter(underlying);
          if (converter != null && converter.CanConvertFrom(value.GetType()))
            return converter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
          var implicitOperator = ImplicitOperator(underlying, value.GetType(), underlying) ?? ImplicitOperator(value.GetType(), value.GetType(), underlying);
          if (implicitOperator != null)
            return implicitOperator.Invoke(null, new[] { value });
          var valueConverter = System.ComponentModel.TypeDescriptor.GetConverter(value.GetType());
          if (valueConverter != null && valueConverter.CanConvertTo(underlying))
            return valueConverter.ConvertTo(null, CultureInfo.InvariantCulture, value, underlying);
        }
        catch (Exception ex) when (!(ex is XmlException))
        {
          throw Error(where, $"Cannot convert '{value}' to '{type.Name}': {ex.Message}", ex);
        }
        throw Error(where, $"Cannot convert '{value}' to '{type.Name}'");
      }

      static MethodInfo ImplicitOperator(Type declaringType, Type from, Type to)
      {
        return declaringType.GetMethods(BindingFlags.Public | BindingFlags.Static)
          .FirstOrDefault(m => m.Name == "op_Implicit"
            && m.GetParameters()[0].ParameterType.IsAssignableFrom(from)
            && to.IsAssignableFrom(m.ReturnType));
      }

      static bool IsMarkupExtension(string value) => value.StartsWith("{", StringComparison.Ordinal) && !value.StartsWith("{}", StringComparison.Ordinal);

      sealed class Extension
      {
        public string Name;
        public List<string> Positional = new List<string>();
        public Dictionary<string, string> Named = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string Get(string name, int position)
        {
          if (Named.TryGetValue(name, out var value))
            return value;
          return position >= 0 && position < Positional.Count ? Positional[position] : null;
        }
      }

      /// <summary>Splits "{Name a, Key=b, Key2={Inner c}}" into its name and arguments.</summary>
      static Extension Parse(string text, XObject where)
      {
        text = text.Trim();
        if (!text.EndsWith("}", StringComparison.Ordinal))
          throw Error(where, $"Markup extension '{text}' is not closed");
        var body = text.Substring(1, text.Length - 2).Trim();
        int space = body.IndexOfAny(new[] { ' ', '\t', '\r', '\n' });
        var extension = new Extension { Name = space < 0 ? body : body.Substring(0, space) };
        var rest = space < 0 ? string.Empty : body.Substring(space + 1);
        var parts = new List<string>();
        int depth = 0, start = 0;
        for (int i = 0; i < rest.Length; i++)
        {
          if (rest[i] == '{') depth++;
          else if (rest[i] == '}') depth--;
          else if (rest[i] == ',' && depth == 0)
          {
            parts.Add(rest.Substring(start, i - start));
            start = i + 1;
          }
        }
        parts.Add(rest.Substring(start));
        foreach (var part in parts.Select(p => p.Trim()).Where(p => p.Length > 0))
        {
          int equals = part.IndexOf('=');
          int brace = part.IndexOf('{');
          if (equals > 0 && (brace < 0 || equals < brace))
            extension.Named[part.Substring(0, equals).Trim()] = part.Substring(equals + 1).Trim();
          else
            extension.Positional.Add(part);
        }
        return extension;
      }

      object Provide(Extension extension, XObject where)
      {
        switch (extension.Name)
        {
          case "x:Null":
            return null;
          case "x:Type":
            return ResolveTypeName(extension.Get("TypeName", 0), where);
          case "x:Static":
            {
              var member = extension.Get("Member", 0) ?? string.Empty;
              int dot = member.LastIndexOf('.');
              if (dot < 0)
                throw Error(where, $"x:Static needs Type.Member, not '{member}'");
              var type = ResolveTypeName(member.Substring(0, dot), where);
              var name = member.Substring(dot + 1);
              const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
              var field = type.GetField(name, flags);
              if (field != null)
                return field.GetValue(null);
              var property = type.GetProperty(name, flags);
              if (property != null)
                return property.GetValue(null, null);
              throw Error(where, $"'{type.Name}' has no static member '{name}'");
            }
          case "StaticResource":
            {
              var key = extension.Get("ResourceKey", 0);
              if (key != null && resources.TryGetValue(key, out var resource))
                return resource;
              throw Error(where, $"No object with x:Key '{key}' is declared before its use");
            }
          default:
            // Any markup extension other than the ones listed above fails here, including XAML
            // language ones such as x:Array and x:Reference; the public reader, built on a full
            // XAML stack, accepts those.
            throw Error(where, $"Markup extension '{extension.Name}' is not supported");
        }
      }

      object ProvideArgument(string value, XObject where)
      {
        if (value != null && IsMarkupExtension(value))
          return Provide(Parse(value, where), where);
        return value;
      }

      /// <summary>{Binding Path}: binds the property to the path on the control's DataContext.</summary>
      void Bind(object obj, PropertyInfo property, Extension extension, XObject where)
      {
        if (!(obj is IBindable bindable))
          throw Error(where, $"'{obj.GetType().Name}' cannot be bound");
        var path = extension.Get("Path", 0);
        var modeText = extension.Get("Mode", -1);
        var mode = modeText == null ? DualBindingMode.TwoWay : (DualBindingMode)Enum.Parse(typeof(DualBindingMode), modeText, true);
        var converter = ProvideArgument(extension.Get("Converter", -1), where) as IValueConverter;
        var parameter = ProvideArgument(extension.Get("ConverterParameter", -1), where);

        IndirectBinding<object> source = string.IsNullOrEmpty(path) || path == "."
          ? Binding.Delegate<object, object>(context => context)
          : Binding.Property<object>(path);
        if (converter != null)
          source = source.Convert(converter, property.PropertyType, parameter, CultureInfo.CurrentCulture);
        var propertyType = property.PropertyType;
        source = source.Convert(value => ConvertBound(value, propertyType), value => value);
        bindable.BindDataContext(Binding.Property<object>(property.Name), source, mode, null, null);
      }

      object ConvertBound(object value, Type type)
      {
        if (value == null)
          return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
        return Convert(value, type, null);
      }

      Type ResolveTypeName(string qualifiedName, XObject where)
      {
        var element = where as XElement ?? where?.Parent;
        int colon = qualifiedName.IndexOf(':');
        XNamespace ns = colon < 0
          ? element?.GetDefaultNamespace() ?? XNamespace.None
          : element?.GetNamespaceOfPrefix(qualifiedName.Substring(0, colon));
        if (ns == null)
          throw Error(where, $"Unknown prefix in '{qualifiedName}'");
        return ResolveType(ns + qualifiedName.Substring(colon + 1), where);
      }

      Type ResolveType(XName name, XObject where)
      {
        var ns = name.NamespaceName;
        var local = name.LocalName;
        Type type = null;
        if (ns.StartsWith("clr-namespace:", StringComparison.Ordinal))
        {
          var parts = ns.Substring("clr-namespace:".Length).Split(';');
          var assemblyName = parts.Skip(1).Select(p => p.Trim())
            .Where(p => p.StartsWith("assembly=", StringComparison.Ordinal))
            .Select(p => p.Substring("assembly=".Length)).FirstOrDefault();
          var assembly = string.IsNullOrEmpty(assemblyName) ? root.GetType().Assembly : FindAssembly(assemblyName);
          type = assembly?.GetType(parts[0] + "." + local);
        }
        else if (ns == EtoNamespace || ns.Length == 0)
        {
          var eto = typeof(Control).Assembly;
          type = eto.GetType("Eto.Forms." + local) ?? eto.GetType("Eto.Drawing." + local) ?? eto.GetType("Eto." + local);
        }
        if (type == null)
          throw Error(where, $"Type '{local}' not found in '{ns}'");
        return type;
      }

      static Assembly FindAssembly(string name)
      {
        return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name)
          ?? Assembly.Load(new AssemblyName(name));
      }

      static string ContentPropertyName(Type type)
      {
        // the content property declared closest to the type wins (derived layouts redirect it)
        for (var t = type; t != null; t = t.BaseType)
        {
          foreach (var attribute in t.GetCustomAttributes(false))
          {
            var attributeType = attribute.GetType();
            if (attributeType.Name == "ContentPropertyAttribute")
              return attributeType.GetProperty("Name")?.GetValue(attribute, null) as string;
          }
        }
        return null;
      }

      static Exception Error(XObject where, string message, Exception inner = null)
      {
        var info = where as IXmlLineInfo;
        if (info != null && info.HasLineInfo())
          return new XmlException(message, inner, info.LineNumber, info.LinePosition);
        return new XmlException(message, inner);
      }
    }
  }
}

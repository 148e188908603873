using System.Reflection;

namespace Rhino.UI
{
  /// <summary>
  /// Base class for all the attributes used in this assembly.
  /// </summary>
  [System.AttributeUsage(System.AttributeTargets.Property, Inherited = true,
            AllowMultiple = false)]
  public abstract class RhinoAttribute : System.Attribute
  {
    /// <summary>
    /// Protected constructor.
    /// </summary>
    /// <param name="position">The position in a list hosting this attribute.</param>
    protected RhinoAttribute(int position)
    {
      Position = position;
    }

    /// <summary>
    /// The position of the associated property in a list displaying the view model.
    /// </summary>
    public int Position { get; private set; }

    /// <summary>
    /// The name used to display the view model property associated with
    /// this attribute.  If not set, the property name is diasplayed.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Name of a view model property whose string value overrides Name. See GetName for the order
    /// of precedence.
    /// </summary>
    public string NameProperty { get; set; }

    /// <summary>
    /// Return the name of the attribute to be displayed in a list of
    /// properties.  If the NameProperty is set and returns an actual
    /// name fromthe view model then that takes precedence over this
    /// attribute's static 'Name' property.
    /// </summary>
    /// <param name="vm">The view model.</param>
    /// <param name="propertyInfo">Its property.</param>
    /// <returns>A name that should describe the property in a list of properties.</returns>
    internal string GetName(ViewModel vm, PropertyInfo propertyInfo)
    {
      if (vm == null)
        throw new System.ArgumentNullException("vm");
      if (propertyInfo == null)
        throw new System.ArgumentNullException("propertyInfo");

      // Precedence: a non-empty string from NameProperty, then Name, then the C# property name. A
      // NameProperty that is missing, unreadable, non-string or empty falls through.
      if (!string.IsNullOrEmpty(NameProperty))
      {
        var propInfo = vm.GetType().GetProperty(NameProperty);
        if (propInfo != null && propInfo.CanRead)
        {
          var name = propInfo.GetValue(vm) as string;
          if (!string.IsNullOrEmpty(name))
            return name;
        }
      }

      if (!string.IsNullOrEmpty(Name))
        return Name;

      return propertyInfo.Name;
    }

    /// <summary>
    /// Get a value of the specified reference type from the view model via reflection.
    /// </summary>
    /// <typeparam name="T">View model property type.</typeparam>
    /// <param name="vm">View model object.</param>
    /// <param name="propertyInfo">Type should be T.</param>
    /// <param name="value">The property's value (!= null only if method returns true).</param>
    /// <returns>True for successful conversion, false otherwise.</returns>
    internal protected bool GetValue<T>(ViewModel vm, PropertyInfo propertyInfo, out T value)
    {
      if (vm == null)
        throw new System.ArgumentNullException("vm");
      if (null == propertyInfo)
        throw new System.ArgumentNullException("propertyInfo");

      // True whenever the property type can be assigned to T, even if the current value is null.
      // For T = object every property qualifies.
      if (typeof(T).IsAssignableFrom(propertyInfo.PropertyType))
      {
        var val = propertyInfo.GetValue(vm);
        // A null value fails the type test and yields default(T) while still returning true.
        if (val is T)
        {
          var t = (T)val;
          value = t;
        }
        else
          value = default(T);
        return true;
      }
      value = default(T);
      return false;
    }

    /// <summary>
    /// Read a value type (non-nullable) property and return it.
    /// </summary>
    /// <typeparam name="T">View model property type.</typeparam>
    /// <param name="vm">View model object.</param>
    /// <param name="propertyInfo">Type should be T.</param>
    /// <param name="value">The property's value (only useful if method returns true).</param>
    /// <returns>True for successful conversion, false otherwise.</returns>
    internal bool GetValueTypeValue<T>(ViewModel vm, PropertyInfo propertyInfo, out T value) where T : struct
    {
      if (vm == null)
        throw new System.ArgumentNullException("vm");
      if (propertyInfo == null)
        throw new System.ArgumentNullException("propertyInfo");

      // Accepts either T or Nullable<T>. For T = int, a property of type int or int? works, and a
      // property of type long throws below.
      var nullableType = typeof(T?);

      if (propertyInfo.PropertyType == nullableType)
      {
        var n = (T?)propertyInfo.GetValue(vm);
        if (n.HasValue)
        {
          value = n.Value;
          return true;
        }
        // A null nullable value asserts in debug builds and returns false with default(T), so
        // callers must check the result.
        System.Diagnostics.Debug.Assert(false, "Value type is null.");
        value = default(T);
        return false;
      }
      else if (propertyInfo.PropertyType == typeof(T))
      {
        value = (T)propertyInfo.GetValue(vm);
        return true;
      }
      else
      {
        throw new System.ArgumentException("Expected " + typeof(T).Name + " or nullable " + typeof(T).Name +" on property "+propertyInfo.Name+".");
      }
    }
  }

  /// <summary>
  /// Adds a command-line prompt, static or taken from the view model, to the base attribute.
  /// </summary>
  public abstract class RhinoPromptedAttribute : RhinoAttribute
  {
    protected RhinoPromptedAttribute(int position) : base(position) { }

    /// <summary>
    /// Command line prompt used when changing these values.
    /// </summary>
    public string Prompt { get; set; }

    /// <summary>
    /// Name of the property or method to invoke on the view model that
    /// contains a dynamically-generated 'Prompt'.
    /// </summary>
    public string PromptProperty { get; set; }

    /// <summary>
    /// Retrieve a dynamically-generated prompt string from the view model.
    /// Can return null if this property string is not set or returns null
    /// from the view model.
    /// </summary>
    /// <param name="vm">Instance of view model.</param>
    /// <param name="propertyInfo">The property underlying the the view model.</param>
    /// <returns>A string.</returns>
    internal string GetPrompt(ViewModel vm, PropertyInfo propertyInfo)
    {
      if (vm == null)
        throw new System.ArgumentNullException("vm");
      if (null == propertyInfo)
        throw new System.ArgumentNullException("propertyInfo");

      // PromptProperty must name a property on the view model's type, because GetValue throws when
      // given no property. A null or empty value falls back to Prompt, and then to null.
      if (!string.IsNullOrEmpty(PromptProperty))
      {
        var propInfo = vm.GetType().GetProperty(PromptProperty);
        string result;
        if (GetValue(vm, propInfo, out result))
        {
          if (!string.IsNullOrEmpty(result))
            return result;
        }
      }

      if (!string.IsNullOrEmpty(Prompt))
        return Prompt;

      return null;
    }
  }

  /// <summary>
  /// Decorator for twiddling a bool on the registered view model.
  /// </summary>
  public sealed class RhinoToggleAttribute : RhinoAttribute
  {
    public RhinoToggleAttribute(int position) : base(position) { }

    /// <summary>
    /// Claim that a boolean property of a view model is allowed to be
    /// decorated with this attribute.  The default string that appears
    /// in this case is 'Off' or 'False'.  If this property string is set
    /// then the Off decorator effectively becomes dynamic.
    /// </summary>
    public string Off { get; set; } = Localization.LocalizeString("Off", 195);

    /// <summary>
    /// Dynamic Off.  An alternate to being fixed at a specific string.
    /// </summary>
    public string OffProperty { get; set; }

    /// <summary>
    /// Claim that a boolean property on a given view model is allowed to be
    /// decorated with this attribute.  The default string that appears
    /// in this case is 'On' or 'True'.  If this static property is set
    /// then the On decorator effectively becomes dynamic.
    /// </summary>
    public string On { get; set; } = Localization.LocalizeString("On", 418);

    /// <summary>
    /// Dynamic On.  An alternate to being fixed at a specific string.
    /// </summary>
    public string OnProperty { get; set; }

    /// <summary>
    /// Return a suitable name for the 'On' property.
    /// </summary>
    /// <param name="vm">View model containing property.</param>
    /// <param name="propertyInfo">Evaluate the dynamic OnProperty on this propertyInfo.</param>
    /// <returns>Name for the ON or TRUE case.</returns>
    internal string GetOnString(ViewModel vm, PropertyInfo propertyInfo)
    {
      if (vm == null)
        throw new System.ArgumentNullException("vm");
      if (null == propertyInfo)
        throw new System.ArgumentNullException("propertyInfo");

      // A non-empty string from OnProperty wins over On. Missing, unreadable or non-string
      // properties fall through.
      if (!string.IsNullOrEmpty(OnProperty))
      {
        var pInfo = vm.GetType().GetProperty(OnProperty);
        if (null != pInfo && pInfo.CanRead)
        {
          var val = pInfo.GetValue(vm) as string;
          if (!string.IsNullOrEmpty(val))
            return val;
        }
      }
      // fall through to static On value in the attribute
      if (!string.IsNullOrEmpty(On))
        return On;
      // Reached only when both the dynamic and the static On strings are null or empty.
      throw new System.ArgumentException("Unable to get 'On' string for " + propertyInfo.Name);
    }

    /// <summary>
    /// Return a suitable name for the 'Off' property.
    /// </summary>
    /// <param name="vm">View model containing property.</param>
    /// <param name="propertyInfo">Evaluate the dynamic OffProperty on this propertyInfo.</param>
    /// <returns>Name for the OFF or FALSE case.</returns>
    internal string GetOffString(ViewModel vm, PropertyInfo propertyInfo)
    {
      if (vm == null)
        throw new System.ArgumentNullException("vm");
      if (null == propertyInfo)
        throw new System.ArgumentNullException("propertyInfo");

      if (!string.IsNullOrEmpty(OffProperty))
      {
        var pInfo = vm.GetType().GetProperty(OffProperty);
        if (null != pInfo && pInfo.CanRead)
        {
          var val = pInfo.GetValue(vm) as string;
          if (!string.IsNullOrEmpty(val))
            return val;
        }
      }
      // Same precedence as GetOnString: OffProperty, then Off, else throw.
      if (!string.IsNullOrEmpty(Off))
        return Off;
      throw new System.ArgumentException("Unable to get 'Off' string for " + propertyInfo.Name);
    }
  }
  /// <summary>
  /// Integer decorator that claims the registered view model's integer
  /// property as an editable data item.  A command line prompt and range
  /// of editable values are given.
  /// </summary>
  public sealed class RhinoIntegerAttribute : RhinoPromptedAttribute
  {
    /// <summary>
    /// Without explicit bounds the whole int range is allowed.
    /// </summary>
    public int MinValue { get; set; } = int.MinValue;
    public int MaxValue { get; set; } = int.MaxValue;
    public RhinoIntegerAttribute(int position) : base(position) { }
  }

  /// <summary>
  /// Number decorator that claims the registered view model's floating point
  /// property as an editable data item.  A command line prompt and range
  /// of editable values are given.
  /// </summary>
  public sealed class RhinoNumberAttribute : RhinoPromptedAttribute
  {
    /// <summary>
    /// double.MinValue is the most negative finite double, so the default range spans all finite
    /// values.
    /// </summary>
    public double MinValue { get; set; } = double.MinValue;
    public double MaxValue { get; set; } = double.MaxValue;
    public RhinoNumberAttribute(int position) : base(position) { }
  }

  /// <summary>
  /// Enumerated list decorator for a specified enumeration type.
  /// Has functionality to retrieve a list of data values and
  /// a list of presentation names.  Uses the command line prompt
  /// too.
  /// </summary>
  public sealed class RhinoEnumAttribute : RhinoPromptedAttribute
  {
    /// <summary>
    /// Unique constructor.
    /// </summary>
    /// <param name="position">Where in the pecking order this list item gets called out.</param>
    /// <param name="enumType">The enumeration type that this attribute will decorate.</param>
    public RhinoEnumAttribute(int position, System.Type enumType) : base(position)
    {
      // EnumType must be an enum type. GetEnumStrings passes it to Enum.GetNames and
      // Enum.GetValues, which reject other types.
      EnumType = enumType;
    }

    /// <summary>
    /// The name of a view model property that takes priority over the EnumType.
    /// The property will return a list of data that will ultimately be used
    /// to set the value of the enum type in the view model.  For instance, a strategy
    /// or a utility might be chosen from a list.
    /// </summary>
    public string ChoicesProperty { get; set; }

    /// <summary>
    /// The name of the view model property that takes priority over the Choices,
    /// which in turn takes priority over the EnumType.  This method will return
    /// a list of strings which correspond to each ChoicesProperty item.  For
    /// instance, a string strategies or a string utilities for the Choices above.
    /// </summary>
    public string ChoicesNamesProperty { get; set; }

    /// <summary>
    /// Set only by the constructor. It supplies the default names and values when the view model
    /// properties give none.
    /// </summary>
    internal System.Type EnumType { get; }

    /// <summary>
    /// Collects the selectable values and their display names, either from the
    /// enum type or from the view model properties named by ChoicesProperty and
    /// ChoicesNamesProperty, which take priority.
    /// </summary>
    /// <param name="vm">view model.</param>
    /// <param name="propertyInfo">view model's property info.</param>
    /// <param name="choices">This list will have all the values that are specified from the enum type or from a ChoicesProperty.</param>
    /// <param name="choicesNames">The list that is created out of the ChoicesNamesProperty, or from the enum type.</param>
    /// <returns>Flag whether choices and choicesNames have data with which to proceed.</returns>
    internal bool GetEnumStrings(ViewModel vm, PropertyInfo propertyInfo, out System.Collections.IList choices, out System.Collections.Generic.IList<string> choicesNames)
    {
      if (vm == null)
        throw new System.ArgumentNullException("vm");
      if (null == propertyInfo)
        throw new System.ArgumentNullException("propertyInfo");

      // Names and values are resolved independently. Either one can come from the enum while the
      // other comes from the view model.
      var vmType = vm.GetType();

      // First set up the names associated with the selectable possibilities.
      choicesNames = System.Enum.GetNames(EnumType);

      // Override these names if there is an available property in the view model
      if (!string.IsNullOrWhiteSpace(ChoicesNamesProperty))
      {
        var pinfoChoicesNames = vmType.GetProperty(ChoicesNamesProperty);
        if (null != pinfoChoicesNames)
        {
          var choicesNamesPropValue = pinfoChoicesNames.GetValue(vm) as System.Collections.Generic.IList<string>;
          if (choicesNamesPropValue != null)
            choicesNames = choicesNamesPropValue;
        }
      }

      // Now set up the values of the names above
      choices = System.Enum.GetValues(EnumType);

      // The view model property will be used preferentially
      if (!string.IsNullOrWhiteSpace(ChoicesProperty))
      {
        var pinfoChoices = vmType.GetProperty(ChoicesProperty);
        if (null != pinfoChoices)
        {
          var choicesPropValue = pinfoChoices.GetValue(vm) as System.Collections.IList;
          if (choicesPropValue != null)
            choices = choicesPropValue;
        }
      }
      // False when names and values differ in count, so callers must not pair them by index.
      // Example: a three-member enum supplies the names while ChoicesProperty returns five items,
      // giving 3 against 5.
      return (choices.Count == choicesNames.Count);
    }
  }

  /// <summary>
  /// Property decorator that exposes a string property in a view model as
  /// a command-line prompted, editable string.
  /// </summary>
  public sealed class RhinoStringAttribute : RhinoPromptedAttribute
  {
    /// <summary>
    /// Shortcut constructor that claims a string as editable.
    /// </summary>
    /// <param name="position">position in list.</param>
    /// <param name="allowEmpty">user is allowed to enter a '' string if true, false otherwise.</param>
    public RhinoStringAttribute(int position, bool allowEmpty=false) : base(position)
    {
      AllowEmpty = allowEmpty;
    }

    /// <summary>
    /// True if the user is allowed to enter an empty string.
    /// </summary>
    public bool AllowEmpty {get;}
  }

  /// <summary>
  /// Method decorator that exposes a no-param, no-result method in a view model
  /// as something that can be invoked in the Click event of a list item.
  /// </summary>
  public sealed class RhinoActionAttribute : RhinoAttribute
  {
    /// <summary>
    /// Derives from RhinoAttribute, so the AttributeUsage declared there applies here as well.
    /// </summary>
    public RhinoActionAttribute(int position) : base(position) { }
    /// <summary>
    /// An optional view model property that can be passed into the decorated method.
    /// Does not apply to a button click, but does apply to state change in a button.
    /// </summary>
    public string ActionArgumentProperty { get; set; }

    /// <summary>
    /// Passback a view model property value to the view model's event handler.
    /// </summary>
    /// <param name="vm">View model.</param>
    /// <param name="propertyInfo">Its property associated with the event.</param>
    /// <returns>The required property value or null if no required property is associated.</returns>
    internal object GetActionArgument(ViewModel vm, PropertyInfo propertyInfo)
    {
      if (vm == null)
        throw new System.ArgumentNullException("vm");
      if (null == propertyInfo)
        throw new System.ArgumentNullException("propertyInfo");

      if (!string.IsNullOrEmpty(ActionArgumentProperty))
      {
        var propInfo = vm.GetType().GetProperty(ActionArgumentProperty);
        object result;
        // The property type can always be assigned to object, so any named property found on the
        // view model is returned, even when its value is null.
        if (propInfo != null && GetValue(vm, propInfo, out result))
          return result;
      }
      return null;
    }
  }

  /// <summary>
  /// Property decorator that exposes a child (dependent) property in a view model as
  /// a command-line prompted, editable string.
  /// </summary>
  public sealed class RhinoChildAttribute : RhinoPromptedAttribute
  {
    /// <param name="position">position in list.</param>
    public RhinoChildAttribute(int position) : base(position) { }
  }

  /// <summary>
  /// Property decorator for an integer index that tracks a selection
  /// from a list of strings.
  /// </summary>
  public sealed class RhinoStringListAttribute : RhinoAttribute
  { 
    /// <summary>
    /// selectedIndexProperty is stored as given. GetSelectedIndex resolves it by name on each call.
    /// </summary>
    public RhinoStringListAttribute(int position, string selectedIndexProperty) : base(position)
    {
      SelectedIndexProperty = selectedIndexProperty;
    }

    /// <summary>
    /// Name of the property in the decorated view model that will validate
    /// the 'int' property type and provide internal data for tracking
    /// the current selection in the accompanying string list.
    /// </summary>
    public string SelectedIndexProperty { get;}

    /// <summary>
    /// This integer-based method provides a way to link the selection currently
    /// made into the view model.  It ensures that validation has been performed so
    /// that a properly tracked integer is the selected one.  We don't want the master
    /// value to become ill-defined for the view model workspace.
    /// </summary>
    /// <param name="vm">View model for display.</param>
    /// <param name="propertyInfo">View model's property info for the list in question.</param>
    /// <returns>Successful selection within the string list.</returns>
    internal int GetSelectedIndex(ViewModel vm, PropertyInfo propertyInfo)
    {
      if (vm == null)
        throw new System.ArgumentNullException("vm");
      if (null == propertyInfo)
        throw new System.ArgumentNullException("propertyInfo");

      // SelectedIndexProperty must name an int or int? property of the view model.
      // GetValueTypeValue throws when the property is absent or of another type.
      var pinfo = vm.GetType().GetProperty(SelectedIndexProperty);

      // Default to -1 if the value can't be retrieved.  No selection made.
      int ndx;
      // The -1 fallback applies when the int? property holds null.
      if (!GetValueTypeValue(vm, pinfo, out ndx))
        ndx = -1;

      return ndx;
    }
  }
}

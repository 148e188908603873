namespace Rhino.UI
{
  using System;
  using System.Collections.Generic;
  using System.Reflection;
  using System.Windows.Input;
  using Rhino.Commands;
  using Rhino.DocObjects;
  using Rhino.Input;
  using Rhino.Input.Custom;

  /// <summary>
  /// Attribute-driven UI that can display a view model in Rhino's command line.
  /// </summary>
  public class CommandLineView
  {
    /// <summary>
    /// Maps the index returned by each opt.Add* call to its property, so UpdateViewModel can tell
    /// which property the chosen option belongs to. Rebuilt on every BuildCommandLine call.
    /// </summary>
    private readonly Dictionary<int, PropertyInfo> propertyMap = new Dictionary<int, PropertyInfo>();
    private readonly Dictionary<int, RhinoAttribute> attributeMap = new Dictionary<int, RhinoAttribute>();
    /// <summary>
    /// Holds the OptionToggle/OptionInteger/OptionDouble/OptionString objects added by reference to
    /// the get, so they stay referenced until UpdateViewModel has read the result; cleared at the
    /// start of each build and after each update.
    /// </summary>
    private readonly List<IDisposable> keepAlive = new List<IDisposable>();

    /// <summary>
    /// Constructor configures view with a view model object.
    /// </summary>
    /// <param name="viewModel">The view model object.</param>
    /// <exception cref="ArgumentNullException">Raised when the view model object is null.</exception>
    public CommandLineView(ViewModel viewModel)
    {
      ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
    }

    /// <summary>
    /// The view model for the view.
    /// </summary>
    public ViewModel ViewModel { get; }

    /// <summary>
    /// Builds the command line to reflect the UI elements of the view-model.
    /// Call this method to build the options list.
    /// </summary>
    /// <param name="opt">A command line get option.</param>
    public void BuildCommandLine(GetBaseClass opt)
    {
      var cls = ViewModel.GetType();
      // Options, both maps and keepAlive are reset together so indices from an earlier build never
      // point at a stale property; Run calls this on every loop pass.
      opt.ClearCommandOptions();
      this.attributeMap.Clear();
      this.propertyMap.Clear();
      keepAlive.Clear();

      PropertyInfo[] properties = cls.GetProperties();
      // Process in order of position
      var orderer = new SortedDictionary<int, PropertyInfo>();
      foreach (var p in properties)
      {
        var attribute = p.GetCustomAttribute(typeof(RhinoAttribute), true) as RhinoAttribute;
        if (attribute != null)
        {
          // SortedDictionary.Add throws ArgumentException when two properties share a Position, so
          // each RhinoAttribute position must be unique within the view model.
          orderer.Add(attribute.Position, p);
        }
      }
      foreach (var p in orderer.Values)
      {
        var attribute = p.GetCustomAttribute(typeof(RhinoAttribute), true) as RhinoAttribute;
        if (attribute == null)
        {
          continue;
        }

        // Stays -1 when the property type does not match its attribute or its value cannot be
        // read; such properties get no option and no map entry.
        int index = -1;
        string name = attribute.GetName(ViewModel, p);
        string prompt = string.Empty;
        // Let the RhinoPromptedAttribute add a prompt to a command
        if (attribute is RhinoPromptedAttribute promptedAttribute)
        {
          prompt = promptedAttribute.GetPrompt(ViewModel, p);
        }

        // Handle OptionToggle
        if (attribute is RhinoToggleAttribute toggleAttribute)
        {
          if ((p.PropertyType == typeof(bool) || p.PropertyType == typeof(bool?)) &&
              toggleAttribute.GetValueTypeValue(ViewModel, p, out bool boolValue))
          {
            string onString = toggleAttribute.GetOnString(ViewModel, p);
            string offString = toggleAttribute.GetOffString(ViewModel, p);
            // OptionToggle takes the off string before the on string, the reverse of the order
            // they are read here.
            var cmd = new OptionToggle(boolValue, offString, onString);
            index = opt.AddOptionToggle(name, ref cmd);
            keepAlive.Add(cmd);
          }
        }
        else if (attribute is RhinoIntegerAttribute intAttribute)
        {
          // Handle OptionInteger
          if ((p.PropertyType == typeof(int) || p.PropertyType == typeof(int?)) &&
              intAttribute.GetValueTypeValue(ViewModel, p, out int intValue))
          {
            var cmd = new OptionInteger(intValue, intAttribute.MinValue, intAttribute.MaxValue);
            index = opt.AddOptionInteger(name, ref cmd, prompt);
            keepAlive.Add(cmd);
          }
        }
        else if (attribute is RhinoNumberAttribute numberAttribute)
        {
          // Handle OptionDouble
          if ((p.PropertyType == typeof(double) || p.PropertyType == typeof(double?)) &&
              numberAttribute.GetValueTypeValue(ViewModel, p, out double doubleValue))
          {
            var cmd = new OptionDouble(doubleValue, numberAttribute.MinValue, numberAttribute.MaxValue);
            index = opt.AddOptionDouble(name, ref cmd, prompt);
            keepAlive.Add(cmd);
          }
        }
        else if (attribute is RhinoEnumAttribute enumAttribute)
        {
          // Handle OptionList showing a list of enum values to pick from
          if (p.PropertyType == enumAttribute.EnumType)
          {
            if (!enumAttribute.GetEnumStrings(ViewModel, p, out System.Collections.IList values, out IList<string> strings))
            {
              throw new ArgumentException("Number of choice names does not match number of choices.");
            }

            var value = p.GetValue(ViewModel);
            // IndexOf gives -1 when the current value is not among the enum values; that -1 is
            // passed on as the list's current index.
            int listValue = values.IndexOf(value);
            index = opt.AddOptionList(name, strings, listValue);
          }
        }
        else if (attribute is RhinoStringAttribute stringAttribute)
        {
          // Handle OptionString
          if (p.PropertyType == typeof(string) && stringAttribute.GetValue(ViewModel, p, out string stringValue))
          {
            var cmd = new OptionString(stringValue, stringAttribute.AllowEmpty);
            index = opt.AddOptionString(name, ref cmd, prompt);
            keepAlive.Add(cmd);
          }
        }
        else if (attribute is RhinoActionAttribute actionAttribute)
        {
          // Handle OptionActionList
          if (typeof(ICommand).IsAssignableFrom(p.PropertyType))
          {
            var actionArgument = actionAttribute.GetActionArgument(ViewModel, p);
            if (actionAttribute.GetValue(ViewModel, p, out ICommand command))
            {
              // Actions whose command is null or cannot execute with the argument are left off the
              // command line entirely.
              if (command != null && command.CanExecute(actionArgument))
              {
                index = opt.AddOption(name);
              }
            }
          }
        }
        else if (attribute is RhinoChildAttribute childAttribute)
        {
          // Handle Child
          if (typeof(ViewModel).IsAssignableFrom(p.PropertyType) &&
              childAttribute.GetValue(ViewModel, p, out ViewModel _))
          {
            index = opt.AddOption(name);
          }
        }
        else if (attribute is RhinoStringListAttribute stringListAttribute)
        {
          // Handle OptionList
          if (typeof(IList<string>).IsAssignableFrom(p.PropertyType) &&
              stringListAttribute.GetValue(ViewModel, p, out IList<string> stringList))
          {
            int selectedIndex = stringListAttribute.GetSelectedIndex(ViewModel, p);
            // A negative selected index means nothing is selected, and the list is then not shown.
            if (selectedIndex >= 0)
            {
              index = opt.AddOptionList(name, stringList, selectedIndex);
            }
          }
        }

        // Only options that were actually added are mapped, so a failed add never leaves a -1 key.
        if (index >= 0)
        {
          // Save the map of index (returned from opt) to property and attribute.
          propertyMap.Add(index, p);
          attributeMap.Add(index, attribute);
        }
      }
    }

    /// <summary>
    /// Processes the user input and updates the view model. For ActionList properties,
    /// called when the LastResult is an "option". After updating the view-model (via
    /// the basic command and/or action), typically you should recreate the command line
    /// and try again to reflect the changes in the update (numbers clamped, etc.).
    /// </summary>
    /// <param name="opt">The command line option</param>
    public Result UpdateViewModel(GetBaseClass opt)
    {
      var cls = ViewModel.GetType();

      try
      {
        // Figure out what option "won", and read it either from the parent class or the UI.
        // based on the attribute, call the setter or a method on the parent class.
        //
        var index = opt.OptionIndex();
        // When the chosen option is not mapped, for example after a rebuild, nothing is updated
        // and the method still returns Success.
        if (propertyMap.TryGetValue(index, out PropertyInfo p) &&
            attributeMap.TryGetValue(index, out RhinoAttribute attribute))
        {
          // Handle enum-based OptionList
          if (attribute is RhinoEnumAttribute enumAttribute)
          {
            var current = opt.Option();
            if (current == null)
            {
              return Result.Failure;
            }

            // Get all enum values.
            if (!enumAttribute.GetEnumStrings(ViewModel, p, out System.Collections.IList values, out IList<string> _))
            {
              throw new ArgumentException("Number of choice names does not match number of choices.");
            }

            // Get index of chosen item
            var listIndex = current.CurrentListOptionIndex;
            // Guards against a list index beyond the values count when the enum strings changed
            // between build and update.
            if (listIndex < 0 || listIndex >= values.Count)
            {
              return Result.Failure;
            }

            // Assign the new value to the corresponding property
            p.SetValue(ViewModel, values[listIndex]);
          }

          // Handle custom string list
          else if (attribute is RhinoStringListAttribute stringListAttribute)
          {
            // Get the index and assign the property
            var current = opt.Option();
            if (current == null)
            {
              return Result.Failure;
            }

            // Writes the new index to the property named by SelectedIndexProperty; when no such
            // property exists, the choice is dropped.
            var selectedIndexProperty = cls.GetProperty(stringListAttribute.SelectedIndexProperty);
            selectedIndexProperty?.SetValue(ViewModel, opt.Option().CurrentListOptionIndex);
          }
          // Number
          else if (p.PropertyType == typeof(int) || p.PropertyType == typeof(int?))
          {
            // The numeric value is a double and is truncated toward zero, so 3.9 becomes 3.
            var value = (int)opt.Option().CurrentNumericValue;
            p.SetValue(ViewModel, value);
          }
          else if (p.PropertyType == typeof(double) || p.PropertyType == typeof(double?))
          {
            var value = opt.Option().CurrentNumericValue;
            p.SetValue(ViewModel, value);
          }
          // Toggle
          else if ((p.PropertyType == typeof(bool) || p.PropertyType == typeof(bool?)))
          {
            var value = opt.Option().CurrentToggleValue;
            // A null toggle value leaves the property unchanged.
            if (value.HasValue)
            {
              p.SetValue(ViewModel, value.Value);
            }
          }
          // String
          else if (p.PropertyType == typeof(string))
          {
            // For string input
            var value = opt.Option().StringOptionValue;
            p.SetValue(ViewModel, value);
          }
          // Actions
          else if (attribute is RhinoActionAttribute actionAttribute)
          {
            // Execute an action, passing an optional value from the attribute type that determines
            // the action value.
            var actionArgument = actionAttribute.GetActionArgument(ViewModel, p);
            if (actionAttribute.GetValue(ViewModel, p, out ICommand command))
            {
              if (command != null && command.CanExecute(actionArgument))
              {
                // CanExecute is checked again because the view model may have changed since the
                // command line was built.
                command?.Execute(actionArgument);
              }
            }
          }
          // Child ViewModel
          else if (attribute is RhinoChildAttribute childAttribute &&
                   childAttribute.GetValue(ViewModel, p, out ViewModel childModel))
          {
            var prompt = childAttribute.Prompt;
            if (!string.IsNullOrEmpty(childAttribute.PromptProperty))
            {
              var promptProperty = childModel.GetType().GetProperty(childAttribute.PromptProperty);
              if (null != promptProperty)
              {
                prompt = promptProperty.GetValue(childModel) as string;
              }
            }
            if (string.IsNullOrEmpty(prompt))
            {
              prompt = Localization.LocalizeString("Set options. Press Enter to go back", 4332);
            }

            // Create a sub-command with the view-model bound to it
            var getOpt = new GetOption();
            getOpt.SetCommandPrompt(prompt);
            // The child gets its own view and a nested Run loop; Enter there returns control to
            // this prompt.
            var childView = new CommandLineView(childModel);
            childView.Run(getOpt);
          }
        }
      }
      finally
      {
        // Clears the option objects even when a setter or action throws, because the next build
        // creates new ones.
        keepAlive.Clear();
      }

      return Result.Success;
    }

    /// <summary>
    /// Accept simple command-line input that would be valid for all non-action
    /// ("value") part of the view model. To restrict input, use GetOption and its
    /// subclasses, then call the UpdateViewModel method when opt.Get() returns
    /// GetResult.Option.
    /// This is an alternative to calling the BuildCommandLine and UpdateViewModel
    /// methods directly.
    /// </summary>
    /// <param name="opt">The command option</param>
    /// <returns>Success on success.</returns>
    public Result Run(GetOption opt)
    {
      // Accepting nothing lets Enter end the loop with Success instead of asking for an option.
      opt.AcceptNothing(true);

      if (ViewModel?.GetType() == null)
      {
        return Result.Failure;
      }

      while (true)
      {
        // Rebuilt each pass so clamped values, changed lists and action availability show up after
        // every update.
        BuildCommandLine(opt);
        var rc = opt.Get();
        if (rc == GetResult.Cancel)
        {
          return Result.Cancel;
        }

        // Enter completes the command.
        if (rc == GetResult.Nothing)
        {
          return Result.Success;
        }

        if (rc == GetResult.Option)
        {
          var res = UpdateViewModel(opt);
          // A failed update, such as a list index out of range, ends the loop and returns that
          // result.
          if (res != Result.Success)
          {
            return res;
          }
        }
      }
    }

    /// <summary>
    /// Runs a command-line with picking, with a specified get method. Useful to create
    /// commands that operate on selected inputs like objects and points with a common
    /// set of options. To use, do something like this:
    /// <code>
    /// <![CDATA[
    ///  var view = new CommandLineView(settings);
    ///  using (GetObject go = new GetObject())
    ///  {
    ///    go.SetCommandPrompt("Select polylines");
    ///    go.GeometryFilter = Rhino.DocObjects.ObjectType.Curve;
    ///    go.GeometryAttributeFilter = GeometryAttributeFilter.PolyCurve;
    ///    var result = view.Run(go, (v)=>go.GetMultiple(3, 0), out var objRefs);
    ///    if (result != Result.Success)
    ///      return result;
    ///  }]]></code>
    /// </summary>
    /// <param name="go">The GetObject instance.</param>
    /// <param name="get">The method to call when Get is called on the GetObject.</param>
    /// <param name="objects">The selected objects.</param>
    public Result Run(GetObject go, Func<GetObject, GetResult> get, out IList<ObjRef> objects)
    {
      objects = new List<ObjRef>();

      // We need to put the call to go.Get() inside a method to be able to use
      // returns and ref parameters.
      while (true)
      {
        BuildCommandLine(go);
        var rc = get(go);
        if (rc == GetResult.Cancel)
        {
          return Result.Cancel;
        }

        if (rc == GetResult.Option)
        {
          // The update result is ignored here, so a failed option update simply re-prompts.
          UpdateViewModel(go);
          continue;
        }

        // Other results, such as Nothing or Point, repeat the prompt; only Cancel or Object leave
        // the loop.
        if (rc == GetResult.Object)
        {
          break;
        }
      }

      // Collect objects
      for (int i = 0; i < go.ObjectCount; i++)
        objects.Add(go.Object(i));

      return Result.Success;
    }
  }
}

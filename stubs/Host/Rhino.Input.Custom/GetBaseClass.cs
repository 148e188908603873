// Stand-in for the CAD host's base of the command-line getters.
namespace Rhino.Input.Custom
{
  public class GetBaseClass : System.IDisposable
  {
    /// <summary>Headless host: no command line, so every get ends with the result set by SetResult (Cancel by default).</summary>
    protected Rhino.Input.GetResult m_result = Rhino.Input.GetResult.Cancel;
    readonly System.Collections.Generic.List<string> m_options = new System.Collections.Generic.List<string>();
    public string CommandPrompt { get; private set; }
    public void SetCommandPrompt(string prompt) { CommandPrompt = prompt; }
    /// <summary>
    /// These Accept methods are empty here. In RhinoCommon they choose which inputs, such as Enter,
    /// a number, a string or a colour, can end a get.
    /// </summary>
    public void AcceptNothing(bool enable) { }
    public void AcceptEnterWhenDone(bool enable) { }
    public void AcceptNumber(bool enable, bool acceptZero) { }
    public void AcceptString(bool enable) { }
    public void AcceptColor(bool enable) { }
    public void SetDefaultString(string defaultValue) { m_string = defaultValue; }
    public void SetDefaultNumber(double defaultNumber) { m_number = defaultNumber; }
    public void SetDefaultColor(System.Drawing.Color defaultColor) { m_color = defaultColor; }
    string m_string;
    double m_number;
    System.Drawing.Color m_color;
    public void ClearCommandOptions() { m_options.Clear(); m_toggles.Clear(); }
    public int AddOption(Rhino.UI.LocalizeStringPair optionName) { m_options.Add(optionName.English); return m_options.Count; }
    public int AddOption(string englishOption) { m_options.Add(englishOption); return m_options.Count; }
    /// <summary>
    /// The OptionDouble is not kept, so unlike in RhinoCommon its CurrentValue never changes during
    /// a get. Only toggles are stored and flipped.
    /// </summary>
    public int AddOptionDouble(Rhino.UI.LocalizeStringPair optionName, ref OptionDouble numberValue) { m_options.Add(optionName.English); return m_options.Count; }
    public int AddOptionDouble(Rhino.UI.LocalizeStringPair optionName, ref OptionDouble numberValue, string prompt) { m_options.Add(optionName.English); return m_options.Count; }
    public int AddOptionInteger(Rhino.UI.LocalizeStringPair optionName, ref OptionInteger intValue, string prompt) { m_options.Add(optionName.English); return m_options.Count; }
    public int AddOptionInteger(Rhino.UI.LocalizeStringPair optionName, ref OptionInteger intValue) => AddOptionInteger(optionName, ref intValue, null);
    public int AddOptionToggle(Rhino.UI.LocalizeStringPair optionName, ref OptionToggle toggleValue) { m_options.Add(optionName.English); m_toggles[m_options.Count] = toggleValue; return m_options.Count; }
    public int AddOptionColor(Rhino.UI.LocalizeStringPair optionName, ref OptionColor colorValue, string prompt) { m_options.Add(optionName.English); return m_options.Count; }
    public int AddOptionColor(Rhino.UI.LocalizeStringPair optionName, ref OptionColor colorValue) { m_options.Add(optionName.English); return m_options.Count; }
    public void SetCommandPromptDefault(string defaultValue) { }
    public int AddOptionList(Rhino.UI.LocalizeStringPair optionName, System.Collections.Generic.IEnumerable<Rhino.UI.LocalizeStringPair> listValues, int listCurrentIndex) { m_options.Add(optionName.English); return m_options.Count; }
    public int AddOptionList(Rhino.UI.LocalizeStringPair optionName, System.Collections.Generic.IEnumerable<string> listValues, int listCurrentIndex) { m_options.Add(optionName.English); return m_options.Count; }
    public int OptionIndex() => m_option == null ? -1 : m_option.Index;
    CommandLineOption m_option;
    public CommandLineOption Option() => m_option;
    public double Number() => m_number;
    public System.Drawing.Color Color() => m_color;
    public string StringResult() => m_string;
    public Rhino.Input.GetResult Result() => m_result;
    public Rhino.Commands.Result CommandResult() => m_result == Rhino.Input.GetResult.Cancel ? Rhino.Commands.Result.Cancel : Rhino.Commands.Result.Success;
    public int AddOption(string englishOption, string englishOptionValue) { m_options.Add(englishOption); return m_options.Count; }
    public int AddOption(Rhino.UI.LocalizeStringPair optionName, string optionValue) { m_options.Add(optionName.English); return m_options.Count; }
    public int AddOption(Rhino.UI.LocalizeStringPair optionName, string optionValue, bool hiddenOption) => AddOption(optionName, optionValue);
    public int AddOption(Rhino.UI.LocalizeStringPair optionName, bool addToLocalizationTable) => AddOption(optionName);
    public int AddOptionToggle(string englishName, ref OptionToggle toggleValue) { m_options.Add(englishName); m_toggles[m_options.Count] = toggleValue; return m_options.Count; }
    public int AddOptionDouble(string englishName, ref OptionDouble numberValue) { m_options.Add(englishName); return m_options.Count; }
    public int AddOptionDouble(string englishName, ref OptionDouble numberValue, string prompt) { m_options.Add(englishName); return m_options.Count; }
    public int AddOptionInteger(string englishName, ref OptionInteger intValue, string prompt) { m_options.Add(englishName); return m_options.Count; }
    public int AddOptionString(string englishName, ref OptionString stringValue, string prompt) { m_options.Add(englishName); return m_options.Count; }
    public int AddOptionList(string englishOptionName, System.Collections.Generic.IEnumerable<string> listValues, int listCurrentIndex) { m_options.Add(englishOptionName); return m_options.Count; }
    public void SetCommandPrompt(Rhino.UI.LocalizeStringPair prompt) { CommandPrompt = prompt?.Local; }
    /// <summary>
    /// Empty here, where RhinoCommon frees the native getter.
    /// </summary>
    public void Dispose() { }
    /// <summary>What the user types at the next option gets, one per get: an option's English name picks
    /// it (a toggle flips), "" presses Enter. Set by whoever plays the user; with none queued a get cancels.</summary>
    public static System.Collections.Generic.Queue<string> ScriptedOptions { get; } = new System.Collections.Generic.Queue<string>();
    readonly System.Collections.Generic.Dictionary<int, OptionToggle> m_toggles = new System.Collections.Generic.Dictionary<int, OptionToggle>();
    protected Rhino.Input.GetResult TakeScriptedOption()
    {
      m_option = null;
      if (ScriptedOptions.Count == 0) return Rhino.Input.GetResult.Cancel;
      var name = ScriptedOptions.Dequeue();
      if (name.Length == 0) return Rhino.Input.GetResult.Nothing;
      // A scripted name that is not among the added options gives Index 0, because IndexOf returns
      // -1 and one is added. RhinoCommon reports only real options, which start at 1.
      m_option = new CommandLineOption(m_options.IndexOf(name) + 1, name);
      if (m_toggles.TryGetValue(m_option.Index, out var toggle)) m_option.CurrentToggleValue = toggle.CurrentValue = !toggle.CurrentValue;
      return Rhino.Input.GetResult.Option;
    }
  }
}

/*
 * Backs the command-alias options page and its command-line versions. Alias rows sit in a
 * filterable grid collection, and setting FilterText narrows it to rows whose macro contains that
 * text, ignoring case. The Script methods prompt on the command line and read or change the
 * application-wide alias list directly. Import and export share one text format: "alias macro"
 * lines, followed by bare alias names that mark instant aliases. ScriptList matches a regular
 * expression against each macro.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Rhino.UI.Internal.OptionsPages
{
  class AliasViewModel : ViewModel
  {
    /// <summary>
    /// Grid rows shown on the page; FilterAliases may replace this with a new collection when
    /// filtering fails.
    /// </summary>
    Eto.Forms.FilterCollection<AliasGridItem> m_alias_collection = new Eto.Forms.FilterCollection<AliasGridItem>();
    public Eto.Forms.FilterCollection<AliasGridItem> AliasCollection
    {
      get => m_alias_collection;
      set => SetProperty(value, ref m_alias_collection);
    }

    /// <summary>
    /// Clears the filter so ToList sees every row, then reapplies the current filter text; the
    /// returned list is a new list, so rows added or removed later don't appear in it.
    /// </summary>
    public List<AliasGridItem> AliasCollectionUnfiltered()
    {
      m_alias_collection.Filter = null;
      var list = m_alias_collection.ToList();
      FilterAliases();
      return list;
    }

    string m_filter_text;

    public string FilterText
    {
      get => m_filter_text;
      set
      {
        // Refiltering is skipped when SetProperty reports that the value did not change.
        if (!SetProperty(value, ref m_filter_text))
          return;
        FilterAliases();
      }
    }

    int m_delay_input_value;
    public int DelayInputValue
    {
      get => m_delay_input_value;
      set => SetProperty(value, ref m_delay_input_value);
    }

    void FilterAliases()
    {
      try
      {
        // While FilterText is still null, ToLower throws and the catch path runs instead.
        var lower_case_filter_text = FilterText.ToLower(CultureInfo.CurrentCulture);
        // Both sides are lowered, so filter text "line" matches macro "_Line"; null rows give
        // null, which fails the == true test and hides them.
        this.AliasCollection.Filter = (AliasGridItem filter) => filter?.Macro.ToLower(CultureInfo.CurrentCulture).Contains(lower_case_filter_text) == true;
      }
      catch
      {
        // Fallback: a new FilterCollection built from the current rows with no filter set, so
        // every row shows.
        this.AliasCollection = new Eto.Forms.FilterCollection<AliasGridItem>(m_alias_collection);
      }
      // Refresh makes the view reflect the filter that was just set or cleared.
      this.AliasCollection.Refresh();
    }


    /// <summary>
    /// Reads a text file line by line and passes all parsed aliases to the alias list in a single
    /// Update call. It returns true even when no file name was given.
    /// </summary>
    public bool ScriptImport()
    {

      string filename = Input.RhinoGet.GetFileNameScripted(Input.Custom.GetFileNameMode.OpenTextFile, null);
      if (!string.IsNullOrWhiteSpace(filename))
      {
        string[] lines = System.IO.File.ReadAllLines(filename);
        List<ApplicationSettings.CommandAlias> aliases = new List<ApplicationSettings.CommandAlias>();
        for (int i = 0; i < lines.Length; i++)
        {
          string line = lines[i].Trim();
          if (!string.IsNullOrWhiteSpace(line))
          {
            // Only the first space separates the two parts: "L _Line" gives alias "L" and macro
            // "_Line", and "M ! _Move" gives macro "! _Move". A line with a tab but no space falls
            // through to the instant-marker branch.
            int pos = line.IndexOf(' ');
            if (pos >= 0)
            {
              string alias = line.Substring(0, pos).Trim();
              string macro = line.Substring(pos + 1).Trim();
              var cmd = new ApplicationSettings.CommandAlias(alias, macro, false);
              aliases.Add(cmd);
            }
            else
            {
              // A bare name marks an alias already read from this file as instant, using a
              // case-sensitive comparison; names not defined earlier in the file are ignored, so
              // markers must follow their definitions.
              ApplicationSettings.CommandAlias cmd = aliases.Find(ca => ca.Alias.Equals(line));
              if (null != cmd)
                cmd.Instant = true;
            }
          }
        }
        ApplicationSettings.CommandAliasList.Update(aliases, false);
      }
      return true;
    }

    /// <summary>
    /// Writes one "alias macro" line per alias and then lists every instant alias name at the end.
    /// This ordering is what ScriptImport needs to reattach the instant flags.
    /// </summary>
    public bool ScriptExport()
    {
      string filename = Input.RhinoGet.GetFileNameScripted(Input.Custom.GetFileNameMode.SaveTextFile, null);
      if (!string.IsNullOrWhiteSpace(filename))
      {
        List<string> strings = new List<string>();
        List<string> instantAliases = new List<string>();
        int i, aliasCount = ApplicationSettings.CommandAliasList.Count;
        for (i = 0; i < aliasCount; i++)
        {
          ApplicationSettings.CommandAlias alias = ApplicationSettings.CommandAliasList.GetAlias(i);
          if (null != alias)
          {
            string s = alias.Alias + " " + alias.Macro;
            strings.Add(s);
            if (alias.Instant)
              instantAliases.Add(alias.Alias);
          }
        }
        foreach (string instantAlias in instantAliases)
        {
          strings.Add(instantAlias);
        }
        // With no aliases nothing is written, so an existing file at that path is left as it was.
        if (strings.Count > 0)
        {
          System.IO.File.WriteAllLines(filename, strings);
        }

      }
      return true;
    }

    /// <summary>
    /// The pattern is a regular expression matched against the macro, not the alias name; "*" or an
    /// empty entry is mapped to ".*" to list everything. An invalid pattern is matched as literal
    /// text.
    /// </summary>
    public bool ScriptList()
    {
      Input.Custom.GetString gs = new Input.Custom.GetString();
      gs.SetCommandPrompt(Localization.LocalizeString("Aliases to list", 3758));
      gs.AcceptNothing(true);
      gs.AcceptString(true);
      gs.SetDefaultString("*");
      string aliasExpression = "";
      // A get result other than a string, Enter or cancel also ends the command with false.
      switch (gs.Get())
      {
        case Input.GetResult.Cancel:
          return false;
        case Input.GetResult.String:
          aliasExpression = gs.StringResult();
          break;
        case Input.GetResult.Nothing:
          break;
        default:
          return false;
      }
      aliasExpression = aliasExpression.Trim();
      if (String.IsNullOrWhiteSpace(aliasExpression) || aliasExpression == "*")
        aliasExpression = ".*";
      try
      {
        // The Regex is built only to test the pattern; an invalid one such as "(" is escaped to
        // "\(" and then matches that literal text.
        new Regex(aliasExpression);
      }
      catch (ArgumentException)
      {
        aliasExpression = Regex.Escape(aliasExpression);
      }

      RhinoApp.WriteLine("=====================================================");
      RhinoApp.WriteLine(Localization.LocalizeString("Alias\t\t Macro", 3759));
      RhinoApp.WriteLine("=====================================================");
      int aliasCount = ApplicationSettings.CommandAliasList.Count;
      for (int i = 0; i < aliasCount; i++)
      {
        var alias = ApplicationSettings.CommandAliasList.GetAlias(i);
        // Entries whose alias or macro is blank are skipped and never listed.
        if (null != alias && !string.IsNullOrWhiteSpace(alias.Alias) && !string.IsNullOrWhiteSpace(alias.Macro))
        {
          // The match is unanchored and case-sensitive, so "Line" matches any macro containing
          // "Line" anywhere, but it does not match "line".
          if (System.Text.RegularExpressions.Regex.Match(alias.Macro, aliasExpression).Success)
          {
            RhinoApp.WriteLine(alias.Alias + "\t\t" + alias.Macro);
          }
        }
      }
      RhinoApp.WriteLine("=====================================================");
      return true;
    }

    /// <summary>
    /// Asks for a name, then a macro, and re-prompts at each step until the input is valid.
    /// Pressing Enter at either prompt ends with true and adds nothing; cancelling returns false.
    /// </summary>
    public bool ScriptAdd()
    {
      Input.Custom.GetString gs = new Rhino.Input.Custom.GetString();
      gs.SetCommandPrompt(Localization.LocalizeString("Alias to add", 3760));
      gs.AcceptNothing(true);
      gs.AcceptString(true);
      string aliasName = "";
      string aliasMacro = "";
      bool repeat = true;
      while (repeat)
      {
        repeat = false;
        switch (gs.Get())
        {
          case Input.GetResult.Cancel:
            return false;
          case Input.GetResult.String:
            break;
          case Input.GetResult.Nothing:
            return true; // user pressed enter
          default:
            repeat = true;
            RhinoApp.WriteLine(Localization.LocalizeString("Invalid get string response", 3761));
            continue;
        }
        aliasName = gs.StringResult().Trim();
        if (String.IsNullOrWhiteSpace(aliasName))
        {
          repeat = true;
          RhinoApp.WriteLine(Localization.LocalizeString("Alias can not be blank", 3762));
          continue;
        }
        // The name must also pass the command-name check, and the next test rejects names already
        // used as aliases.
        if (!Commands.Command.IsValidCommandName(aliasName))
        {
          repeat = true;
          RhinoApp.WriteLine(Localization.LocalizeString("Invalid alias name", 3763));
          continue;
        }
        if (ApplicationSettings.CommandAliasList.IsAlias(aliasName))
        {
          repeat = true;
          RhinoApp.WriteLine(Localization.LocalizeString("Alias name already in use, try another", 3764));
          continue;
        }
      }

      // A fresh getter is created so the macro prompt does not inherit state from the name prompt.
      gs = new Rhino.Input.Custom.GetString();
      gs.SetCommandPrompt(Localization.LocalizeString("Command macro", 3765));
      gs.AcceptNothing(true);
      gs.AcceptString(true);
      repeat = true;
      while (repeat)
      {
        repeat = false;
        switch (gs.Get())
        {
          case Input.GetResult.Cancel:
            return false;
          case Input.GetResult.String:
            break;
          case Input.GetResult.Nothing:
            return true; // user pressed enter
          default:
            repeat = true;
            RhinoApp.WriteLine(Localization.LocalizeString("Invalid get string response", 3766));
            continue;
        }
        aliasMacro = gs.StringResult().Trim();
        if (String.IsNullOrWhiteSpace(aliasMacro))
        {
          repeat = true;
          RhinoApp.WriteLine(Localization.LocalizeString("Macro can not be blank", 3767));
          continue;
        }
      }

      ApplicationSettings.CommandAliasList.Add(aliasName, aliasMacro);
      return true;
    }

    /// <summary>
    /// Looks up an existing alias by name, asks for its new macro and hands the changed alias to
    /// Update. A blank or missing name lets the user try again, and Enter or a blank name ends with
    /// true and changes nothing.
    /// </summary>
    public bool ScriptEdit()
    {
      Input.Custom.GetString gs = new Rhino.Input.Custom.GetString();
      gs.SetCommandPrompt(Localization.LocalizeString("Alias to modify", 3768));
      gs.AcceptNothing(true);
      gs.AcceptString(true);
      var aliasName = "";
      var aliasMacro = "";
      ApplicationSettings.CommandAlias alias = null;

      bool repeat = true;
      while (repeat)
      {
        repeat = false;
        switch (gs.Get())
        {
          case Input.GetResult.Cancel:
            return false;
          case Input.GetResult.String:
            break;
          case Input.GetResult.Nothing:
            return true; // user pressed enter
          default:
            repeat = true;
            RhinoApp.WriteLine(Localization.LocalizeString("Invalid get string response", 3769));
            continue;
        }
        aliasName = gs.StringResult().Trim();
        if (String.IsNullOrWhiteSpace(aliasName))
        {
          // A blank name ends the command with no change, unlike ScriptAdd, which asks again.
          return true;
        }

        alias = ApplicationSettings.CommandAliasList.FindAlias(aliasName);
        if (null == alias)
        {
          repeat = true;
          RhinoApp.WriteLine(Localization.LocalizeString("Could not find alias name, try another", 3770));
          continue;
        }
      }
      // The loop can only exit with an alias found, so this branch is a guard.
      if (null == alias)
      {
        RhinoApp.WriteLine(Localization.LocalizeString("Error locating alias", 3771));
        return true;
      }

      gs = new Rhino.Input.Custom.GetString();
      gs.SetCommandPrompt(Localization.LocalizeString("Macro to add", 3772));
      gs.AcceptNothing(true);
      gs.AcceptString(true);
      // The current macro is offered as the default value.
      gs.SetDefaultString(alias.Macro);
      repeat = true;
      while (repeat)
      {
        repeat = false;
        switch (gs.Get())
        {
          case Input.GetResult.Cancel:
            return false;
          case Input.GetResult.String:
            break;
          case Input.GetResult.Nothing:
            return true; // user pressed enter
          default:
            repeat = true;
            RhinoApp.WriteLine(Localization.LocalizeString("Invalid get string response", 3773));
            continue;
        }
        aliasMacro = gs.StringResult().Trim();
        if (String.IsNullOrWhiteSpace(aliasMacro))
        {
          repeat = true;
          RhinoApp.WriteLine(Localization.LocalizeString("Macro can not be blank", 3774));
          continue;
        }
      }

      alias.Macro = aliasMacro;
      ApplicationSettings.CommandAliasList.Update(new ApplicationSettings.CommandAlias[] { alias }, false);
      return true;
    }

    /// <summary>
    /// Unlike Add and Edit, an unknown name prints a message and ends the command instead of asking
    /// again. The loop only repeats on an unexpected get result.
    /// </summary>
    public bool ScriptDelete()
    {
      Input.Custom.GetString gs = new Input.Custom.GetString();
      gs.SetCommandPrompt(Localization.LocalizeString("Alias to delete", 3775));
      gs.AcceptNothing(true);
      gs.AcceptString(true);
      var aliasName = "";
      bool repeat = true;
      while (repeat)
      {
        repeat = false;
        switch (gs.Get())
        {
          case Input.GetResult.Cancel:
            return false;
          case Input.GetResult.String:
            break;
          case Input.GetResult.Nothing:
            return true; // user pressed enter
          default:
            repeat = true;
            RhinoApp.WriteLine(Localization.LocalizeString("Invalid get string response", 3776));
            continue;
        }
        aliasName = gs.StringResult().Trim();
        if (String.IsNullOrWhiteSpace(aliasName))
        {
          return true;
        }
        if (!ApplicationSettings.CommandAliasList.IsAlias(aliasName))
        {
          RhinoApp.WriteLine(Localization.LocalizeString("Alias does not exist", 3777));
          return true;
        }
      }

      ApplicationSettings.CommandAliasList.Delete(aliasName);
      return true;
    }

    /// <summary>
    /// Resets the whole alias list through one native call, with no prompt to confirm.
    /// </summary>
    public bool ScriptRestoreDefaults()
    {
      UnsafeNativeMethods.CRhinoAppAliasList_SetToDefaults();
      return true;
    }
  }
}

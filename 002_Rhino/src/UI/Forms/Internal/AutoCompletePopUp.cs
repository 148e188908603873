using System;
using System.Collections.Generic;
using System.Globalization;

using Eto.Drawing;
using Eto.Forms;

using Rhino.ApplicationSettings;
using Rhino.Commands;
using Rhino.UI.DialogPanels;

namespace Rhino.UI.Forms.Internal
{
  /// <summary>
  /// Borderless list under the command text box that proposes command names for partial input.
  /// </summary>
  class AutoCompletePopUp : FloatingForm
  {
    readonly CompareInfo m_compareinfo;
    readonly CompareOptions m_options;

    public AutoCompletePopUp(CommandHelpPanel panel)
    {
      Panel = panel;

      Owner = Panel?.ParentWindow ?? RhinoEtoApp.MainWindow;

      WindowStyle = WindowStyle.None;
      ShowInTaskbar = false;
      // The pop-up does not take activation when shown.
      ShowActivated = false;
      CommandNames = Rhino.Commands.Command.GetCommandNames(false, false);
      // Sorted so that prefix matches appear alphabetically.
      Array.Sort(CommandNames);
      m_compareinfo = new CultureInfo(Panel.GetLanguageString(AppearanceSettings.LanguageIdentifier)).CompareInfo;
      m_options = CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace | CompareOptions.IgnoreKanaType;
      Resizable = false;
      Content = List = new ListBox();
      MinimumSize = new Size(100, 200);

      EtoExtensions.UseRhinoStyle(this);
    }

    public CommandHelpPanel Panel { get; }
    public ListBox List { get; }
    public string[] CommandNames { get; }

    // True if exact match found.
    public bool FindMatch(string partialCommandName) 
    {
      // Returns ture if exact match found.
      var listItemCollection = new ListItemCollection();
      int i;
      var indices = new List<int>();

      var nSize = CommandNames.Length;
      var bExactMatch = false;

      // This first loop evaluates the case where the first part of the command name matches
      // the user's text.  This could be the whole command name or just the first part of the
      // word.  e.g. if they type "ex" then it's possible that all the commands that start
      // with "ex" get put into the list.
      for (i = 0; i < nSize; i++)
      {
        // Empty input adds no prefix matches, but it can still set the exact-match flag.
        if (0 < partialCommandName.Length)
        {
          if ((0 == string.Compare(CommandNames[i], 0, partialCommandName, 0, partialCommandName.Length, true))
            || (0 == string.Compare(CommandNames[i], 0, partialCommandName, 0, partialCommandName.Length,
            StringComparison.OrdinalIgnoreCase)))
          {
            indices.Add(i);
          }
        }

        // See if this matches an entire command name
        if ((0 == string.Compare(CommandNames[i], partialCommandName, true)) ||
          (string.Equals(CommandNames[i], partialCommandName, StringComparison.OrdinalIgnoreCase)))
        {
          bExactMatch = true;
        }
      }

      var nFoundIndices = 0;
      var lweightedSort = new SortedDictionary<float, List<int>>();
      for (i = 0; i < nSize; i++)
      {
        // Lower scores rank first and negative scores are excluded. Substitution and deletion cost
        // 11 and insertion costs 1, with insertion and deletion swapped inside when the input is
        // the shorter string.
        var lFWeightedLevenshtein = RhWeightedLevenshtein(partialCommandName, CommandNames[i], 11.0f, 1.0f, 11.0f);
        if (0 <= lFWeightedLevenshtein)
        {
          nFoundIndices++;
          // Add found entry to weighted sorted map
          if (lweightedSort.TryGetValue(lFWeightedLevenshtein, out var values))
          {
            lweightedSort[lFWeightedLevenshtein].Add(i);
          }
          else
          {
            values = new List<int>();
            values.Add(i);
            lweightedSort.Add(lFWeightedLevenshtein, values);
          }
        }
      }

      var nSorteIndices = lweightedSort.Count;
      // With no prefix and no fuzzy hits, the pop-up is hidden and emptied.
      if ((1 > indices.Count) && (1 > nSorteIndices))
      {
        // Nothing found
        Visible = false;
        List.Items.Clear();
        return false;
      }

      // Limit SortedListSize to be smaller than 10 in total.
      var nFIndeces2Add = 10;
      foreach (var lweightedSortIt in lweightedSort)
      {
        if (1 > nFIndeces2Add)
        {
          break;
        }
        // Check to ensure the non-weighted based indeces and
        // the weighted indeces and not the same, then add.
        foreach(var n in lweightedSortIt.Value)
        {
          var bunique = true;
          var numUniqueIndices = indices.Count;
          // Skips names already added, so each command appears once.
          for (i = 0; bunique && i < numUniqueIndices; ++i)
          {
            if (indices[i] == n)
              bunique = false;
          }
          if (bunique && 0 < nFIndeces2Add)
          {
            indices.Add(n);
            nFIndeces2Add--;
          }
        }
      }

      // Take resulting list of indeces and create commandname string list:
      nSize = indices.Count;
      if (0 < nSize)
      {
        for (i = 0; i < nSize; i++)
        {
          listItemCollection.Add(CommandNames[indices[i]]);
        }
      }
      List.Items.Clear();
      List.Items.AddRange(listItemCollection);

      // The list is filled even when no exact match exists.
      return bExactMatch;
    }

    // Moves and resizes the window to fit in a specified visible location
    // and makes it visible.
    public void Display()
    {
      // An empty list never shows the pop-up.
      if (1 > List.Items.Count)
      {
        return;
      }

      // Move the window just below the command line text box
      var offset = new PointF(0, 0);
      offset.Y += Panel.TextBox.Height;
      Location = (Point)Panel.TextBox.PointToScreen(offset);
      var screen = Screen;
      var available = SizeF.PositiveInfinity;
      // Height is capped to the screen space below the text box; width gets 15 extra units.
      if (screen != null)
        available.Height = screen.WorkingArea.Bottom - Location.Y;
      // Fit the list to its contents, but keep it on the visible screen
      var size = List.GetPreferredSize(available);
      size.Height = Math.Min(size.Height, available.Height);
      size.Width += 15f;
      Size = Size.Truncate(size);
      // The first call must Show the form; later calls only toggle Visible.
      if (!Loaded)
      {
        Show();
        return;
      }
      Visible = true;
    }

    // returns true if all chars of the first string are found in the second string
    bool ContainsAllChars(string s1, string s2)
    {
      var lenS1 = s1.Length;
      var lenS2 = s2.Length;

      // keep track which char was already checked; true, if already checked
      var check = new List<bool>(lenS1);
      int i;
      for (i = 0; i < lenS1; i++)
      {
        check.Add(false);
      }

      for (var j = 0; j < lenS2; j++) // outer loop
      {
        for (i = 0; i < lenS1; i++) // inner loop
        {
          if (!check[i])
          {
            // this char is not already found
            if (0 == m_compareinfo.Compare(s1, i, 1, s2, j, 1, m_options))
            {
              // found char from 's1' in 's2'
              check[i] = true;
              break;
            }
          }
        }
        // found no match for this char, result is false
        if (i == lenS1)
        {
          return false;
        }
      }
      return true;
    }


    /// <summary>
    /// Returns -1 when the shorter string has fewer than 2 chars; otherwise, smaller means closer.
    /// </summary>
    float RhWeightedLevenshtein(string s1, string s2, float fWSubst, float fWIns, float fWDel)
    {
      // A single row of 65 slots holds the distance row, which is why len2 is capped at 64.
      var row1 = new float[65]; // DUnicode capable

      if (s1 == null || s2 == null)
        return 0.0f;

      int i, j, k;
      var len1 = s1.Length;
      var len2 = s2.Length;
      if (len1 <= 0)
        return (len2 * fWIns);
      if (len2 <= 0)
        return (len1 * fWDel);
      var col = 0;

      float ltemp;
      float ldist;
      var swap = false;
      // Ensures s1 is the longer string. The insert and delete weights swap with it, so the costs
      // still refer to the caller's order.
      if (len1 < len2)
      {
        var temp = s1;
        s1 = s2;
        s2 = temp;
        i = len1;
        len1 = len2;
        len2 = i;
        ldist = fWIns;
        fWIns = fWDel;
        fWDel = ldist;
        swap = true;
      }

      if (len2 < 2) // no match found, since we only check for >= 2 character matches
        return -1.0f;

      // When the shorter string is contained in the longer one, it returns a tiny score by length
      // gap: lengths 7 and 2 give 0.05.
      if (swap) // when working on tails reverse, we save a branch
          if (s1.Contains(s2)) // check if whole tails are already identical
        // if so assign higher ranking value the more difference the number in length is
        return ((len1 - len2) * 0.01f);

      if (len2 > 64)
        len2 = 64; // restrict search to DU
      // initialize the vector
      ldist = 0;
      col = 0;
      i = len2 + 1;
      // Row 0 is 0, fWIns, 2*fWIns, and so on, up to len2.
      while (--i >= 0)
      {
        row1[col++] = ldist;
        ldist += fWIns;
      }
      var s1tmp = s1;
      var s2tmp = s2;
      j = 0;
      i = 0;
      while (i < len1)
      {
        col = 0;
        ldist = (++j) * fWDel;
        for (k = 0; k < len2; k++)
        {
          ltemp = row1[col];
          row1[col++] = ldist;
          // Character equality uses the UI culture with case, diacritics and kana type ignored.
          if (0 != m_compareinfo.Compare(s1, i, 1, s2, k, 1, m_options))
            ltemp += fWSubst;

          ldist += fWIns;
          if (ltemp < ldist)
            ldist = ltemp;

          ltemp = row1[col] + fWDel;
          if (ltemp < ldist)
            ldist = ltemp;
        }
        row1[col] = ldist;
        i++;
      }
      // Halving lets anagram-like matches rank ahead of other fuzzy matches.
      if (swap || (len2 == len1))
      {
        // Handling neck and tails: In case the tails are identical,
        // we assign a higher ranking value to it, so it will be listed
        // before unique neck-only matches.
        if (ContainsAllChars(s1tmp, s2tmp)) // check if whole tails are already identical and in different order
          ldist *= 0.50f;
      }

      return ldist;
    }
  };
}

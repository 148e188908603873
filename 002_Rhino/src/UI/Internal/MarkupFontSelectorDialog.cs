/*
 * Lets the user pick a markup font from a FontDropDown, preselecting the current one where
 * possible. When fonts vary across the selection, or the named font is not installed, a
 * placeholder quartet is added at index 0 and selected. SelectedFontName returns null for the
 * placeholder or for no selection, so a caller can tell "left unchanged" apart from a real choice.
 * The dialog is centred on the given point once loading completes.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using Rhino.UI.Annotations;
using Rhino.UI.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable 1591

namespace Rhino.UI.Internal
{
  internal class MarkupFontSelectorDialog : CommandDialog
  {
    private readonly FontDropDown _fontDropDown;
    /// <summary>
    /// Compared by reference in SelectedFontName; it stays null when no placeholder is needed.
    /// </summary>
    private readonly FontQuartet _placeholder;

    public MarkupFontSelectorDialog(string selectedFontName, bool fontVaries, System.Drawing.Point point)
    {
      Title = Localization.LocalizeString("Markup Font", 4888);
      Resizable = false;
      ShowInTaskbar = false;
      Maximizable = false;
      Minimizable = false;
      Size = new Size(325, 150);

      _fontDropDown = new FontDropDown();

      string placeholderText = null;

      // "Varies" takes priority over "not installed"; for example, a missing font with fontVaries
      // true still shows only the varies text.
      if (fontVaries)
      {
        placeholderText = AnnotationViewModel.VariesString;
      }
      else if (!string.IsNullOrEmpty(selectedFontName) &&
               !Functions.QuartetNameIsInstalled(selectedFontName))
      {
        placeholderText = $"{selectedFontName} {AnnotationViewModel.NotInstalledString}";
      }

      if (placeholderText != null)
      {
        _placeholder = new FontQuartet(placeholderText, false, false, false, false);
        // Replaces the drop-down's list with the placeholder followed by every entry from
        // Functions.FontQuartets.
        _fontDropDown.DataStore = new[] { _placeholder }.Concat(Functions.FontQuartets).ToList();
        _fontDropDown.SelectedIndex = 0;
      }
      else if (!string.IsNullOrEmpty(selectedFontName) &&
               _fontDropDown.DataStore is IEnumerable<object> dataStore &&
               dataStore is IList list)
      {
        // Linear search for an exact, case-sensitive ToString match; if nothing matches, the
        // drop-down keeps its default selection.
        int selectedIndex = -1;

        for (int i = 0; i < list.Count; i++)
        {
          if (list[i]?.ToString() == selectedFontName)
          {
            selectedIndex = i;
            break;
          }
        }

        if (selectedIndex >= 0)
        {
          _fontDropDown.SelectedIndex = selectedIndex;
        }
      }

      var label = new Label
      {
        Text = Localization.LocalizeString("Select font for markup text.", 4889),
        TextAlignment = TextAlignment.Left,
        VerticalAlignment = VerticalAlignment.Top
      };

      var table = new TableLayout { Spacing = new Size(4, 4) };
      table.Rows.Add(new TableRow(label) { ScaleHeight = false });
      table.Rows.Add(new TableRow(_fontDropDown) { ScaleHeight = false });
      table.Rows.Add(null);

      Content = table;

      LoadComplete += (sender, e) => MarkupDialogPlacement.CenterOn(this, point);
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      _fontDropDown.Focus();
    }

    public string SelectedFontName
    {
      get
      {
        var selectedValue = _fontDropDown.SelectedValue;

        // Reference equality ensures that a real font whose name happens to equal the placeholder
        // text is still returned.
        if (selectedValue != null && !ReferenceEquals(selectedValue, _placeholder))
        {
          return selectedValue.ToString();
        }

        return null;
      }
    }
  }
}

/*
 * Shows a distance as text in the status bar and gives a context menu that reports the document's
 * model and page units. SetDistance formats the value from the current document, and UpdateUI
 * clears it whenever the document is not in a point pick. The two unit menu items are disabled
 * labels whose text is rebuilt each time the menu opens.
 */
using Eto.Forms;
using System;
using Rhino.DocObjects;

#pragma warning disable 1591

namespace Rhino.UI.Internal.TabPanels.Controls
{
  partial class DistancePane : StatusBarPane
  {
    /// <summary>
    /// These keep the arguments of the last SetDistance call. _previous_input_units and
    /// _input_units_string cache the unit display name so it is looked up again only when the model
    /// units change.
    /// </summary>
    private bool _autoFormatDistancePane;
    private double _distance;
    private LengthUnit _previous_input_units;
    private string _input_units_string;

    public DistancePane(StatusBar statusBar, int fixedWidth)
      : base(statusBar, "", fixedWidth)
    {
      _autoFormatDistancePane = true;
      _distance = RhinoMath.UnsetValue;
      _previous_input_units = LengthUnit.Unset;
      _input_units_string = "";

      IsToggleButton = false;
      // The unit items are created with no text; OnContextMenuOpening fills it in so it matches
      // the units at the time the menu opens.
      ContextMenu = new ContextMenu
      {
        Items =
        {
          (ModelUnitsMenuItem = new ButtonMenuItem { Enabled = false }),
          (PageUnitsMenuItem = new ButtonMenuItem { Enabled = false }),

          new SeparatorMenuItem(),
          new ButtonMenuItem
          {
            Text = Localization.LocalizeString("Unit Settings...", 1955),
            Command = new Command((s, e) => RhinoApp.RunScript("! _DocumentPropertiesPage _Units", Text, false))
          },
        },
      };
      ContextMenu.Opening += OnContextMenuOpening;
    }

    void OnContextMenuOpening(object sender, EventArgs e)
    {
      ModelUnitsMenuItem.Text = ModelUnitsMenuItemText;
      PageUnitsMenuItem.Text = PageUnitsMenuItemText;
    }

    ButtonMenuItem ModelUnitsMenuItem { get; }
    ButtonMenuItem PageUnitsMenuItem { get; }

    string ModelUnitsMenuItemText
    {
      get
      {
        var fmt = Localization.LocalizeString("Model Units = {0}", this, 1956);
        // With no document the text falls back to millimeters.
        var unit = Document?.ModelUnits ?? LengthUnit.Millimeters;
        return string.Format(fmt, unit.DisplayName);
      }
    }

    string PageUnitsMenuItemText
    {
      get
      {
        var fmt = Localization.LocalizeString("Page Units = {0}", this, 1957);
        var unit = Document?.PageUnits ?? LengthUnit.Millimeters;
        return string.Format(fmt, unit.DisplayName);
      }
    }

    /// <summary>
    /// Shows a distance; RhinoMath.UnsetValue clears the pane. With autoFormat the number is
    /// written the document's way, with its unit; otherwise with the unit name kept from the last
    /// change of model units.
    /// </summary>
    internal void SetDistance(double distance, bool autoFormat)
    {
      _distance = distance;
      _autoFormatDistancePane = autoFormat;
      var doc = Document;
      // An unset or non-finite distance, or no document, leaves the pane blank.
      if (!RhinoMath.IsValidDouble(_distance) || doc == null)
      {
        Text = "";
        return;
      }
      if (doc.ModelUnits != _previous_input_units)
      {
        _previous_input_units = doc.ModelUnits;
        _input_units_string = doc.ModelUnits.DisplayName;
      }
      Text = _autoFormatDistancePane ? doc.FormatNumber(_distance, true, true) : $"{doc.FormatNumber(_distance)} {_input_units_string}";
    }

    public override void UpdateUI()
    {
      var doc = Document;
      // Outside a point pick the pane is cleared, so a distance shows only while a GetPoint is
      // running.
      if (doc != null && doc.InGetPoint == false)
        SetDistance(RhinoMath.UnsetValue, true);
    }
  }
}
#pragma warning restore 1591

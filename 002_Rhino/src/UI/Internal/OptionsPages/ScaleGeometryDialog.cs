/*
 * Asks how a change of model, layout or block definition units should be handled: change only the
 * unit system, or change it and scale objects so their sizes are kept. The constructor builds the
 * title and message lines from the two unit systems, the scale factor and the UnitMode. It then
 * lays out two grouped radio buttons whose descriptions are separate, clickable labels.
 * ScaleGeometry starts false and, after any radio change, mirrors whether the second button is
 * checked.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Geometry;
using Rhino.UI.Controls;
using Rhino.UI.Forms;

namespace Rhino.UI.Internal.OptionsPages
{
  class ScaleGeometryDialog : CommandDialog
  {
    /// <summary>
    /// Picks the title and first message line; any value other than Block or Layout gets the model
    /// text through the default case.
    /// </summary>
    public enum UnitMode { Model = 0, Layout = 1, Block = 2 }

    private readonly RadioButton m_radio0;
    private readonly RadioButton m_radio1;

    public bool ScaleGeometry { get; private set; }

    public ScaleGeometryDialog(UnitSystem usFrom , string strFrom ,
                               UnitSystem usTo   , string strTo   ,
                               double scale,
                               UnitMode unitMode)
    {
      Resizable = false;
      SavePosition = false;

      Title = (unitMode == UnitMode.Block) ?
        string.Format(Localization.LocalizeString("Rhino {0} Scale Block Definition", 3021), RhinoApp.Version.Major) :
        string.Format(Localization.LocalizeString("Rhino {0} Options", 2232), RhinoApp.Version.Major);

      // Custom units have no built-in name, so the caller's string is used. Otherwise the unit
      // name is built with the first flag set, unlike the names used in the box examples below.
      string from = ((UnitSystem.CustomUnits == usFrom) ? strFrom : Localization.UnitSystemName(usFrom, true, false, false));
      string to = ((UnitSystem.CustomUnits == usTo) ? strTo : Localization.UnitSystemName(usTo, true, false, false));

      string strLine0;
      switch (unitMode)
      {
        case UnitMode.Block:
          strLine0 = string.Format(Localization.LocalizeString("Block definition units change from {0} to {1}.", 3022), from, to);
          break;

        case UnitMode.Layout:
          strLine0 = string.Format(Localization.LocalizeString("Layout units change from {0} to {1}.", 2653), from, to);
          break;

        default:
        case UnitMode.Model:
          strLine0 = string.Format(Localization.LocalizeString("Model units change from {0} to {1}.", 2233), from, to);
          break;
      }

      string strLine2 = Localization.LocalizeString("Change unit system only.", 2654);
      // Names are rebuilt with the second flag instead of the first for the "1 {0} box" sentences;
      // custom-unit strings are reused unchanged.
      from = ((UnitSystem.CustomUnits == usFrom) ? strFrom : Localization.UnitSystemName(usFrom, false, true, false));
      to = ((UnitSystem.CustomUnits == usTo) ? strTo : Localization.UnitSystemName(usTo, false, true, false));
      string strLine3 = string.Format(Localization.LocalizeString("(A 1 {0} box becomes a 1 {1} box.)", 2662), from, to);
      string strLine4 = Localization.LocalizeString("Change unit system and maintain object sizes.", 2265);
      string strScale = Localization.FormatNumber(scale);
      // With a scale of 25.4 this reads "A 1 {from} box becomes a 25.4 {to} box", with the number
      // formatted by Localization.FormatNumber.
      string strLine5 = string.Format(Localization.LocalizeString("(A 1 {0} box becomes a {1} {2} box.)", 2986), from, strScale, to);
      string strLine6 = Localization.LocalizeString("This will break history on annotations and other geometry.", 2987);

      Label label0   = new Label { Text = strLine0, TextAlignment = TextAlignment.Left };
      Label label2   = new Label { Text = strLine2, TextAlignment = TextAlignment.Left };
      // Clicking a description selects its option: labels 2 and 3 pick m_radio0, and labels 4 to 6
      // pick m_radio1. The lambdas read the fields only when clicked, so the radios can be
      // assigned after this point.
      label2.MouseDown += (sender, e) => m_radio0.Checked = true;
      Label label3 = new Label { Text = strLine3, TextAlignment = TextAlignment.Left };
      label3.MouseDown += (sender, e) => m_radio0.Checked = true;
      Label label4 = new Label { Text = strLine4, TextAlignment = TextAlignment.Left };
      label4.MouseDown += (sender, e) => m_radio1.Checked = true;
      Label label5 = new Label { Text = strLine5, TextAlignment = TextAlignment.Left };
      label5.MouseDown += (sender, e) => m_radio1.Checked = true;
      Label label6 = new Label { Text = strLine6, TextAlignment = TextAlignment.Left };
      label6.MouseDown += (sender, e) => m_radio1.Checked = true;
      
      // The radios have empty text because the labels beside them carry the wording. m_radio0
      // starts checked, which matches ScaleGeometry's initial false.
      m_radio0 = new RadioButton { Text = "", Checked = true};
      m_radio0.CheckedChanged += OnRadioCheckedChanged;
      // Passing m_radio0 puts both buttons in one group, so checking one unchecks the other.
      m_radio1 = new RadioButton (m_radio0) { Text = "" };
      m_radio1.CheckedChanged += OnRadioCheckedChanged;

      TableLayout tl   = new RhinoDialogTableLayout(false);
      tl.Rows.Add(label0);
      tl.Rows.Add(null);

      TableLayout tl0  = new TableLayout { Padding = new Padding(5), Spacing=new Size(0, 2) };
      tl0.Rows.Add(new TableRow(
        new TableCell(m_radio0, false),
        new TableCell(label2, true)));
      // The empty Label fills the radio column, so the example line sits under the option text
      // rather than under the button.
      tl0.Rows.Add(new TableRow(
        new TableCell(new Label(), false),
        new TableCell(label3, false)));
      tl.Rows.Add(tl0);

      TableLayout tl1 = new TableLayout { Padding = new Padding(5), Spacing = new Size(0, 2) };
      tl1.Rows.Add(new TableRow(
        new TableCell(m_radio1, false),
        new TableCell(label4, true)));
      tl1.Rows.Add(new TableRow(
        new TableCell(new Label(), false),
        new TableCell(label5, false)));
      tl1.Rows.Add(new TableRow(
        new TableCell(new Label(), false),
        new TableCell(label6, false)));
      tl.Rows.Add(tl1);

      Content = tl;
    }

    void OnRadioCheckedChanged(object sender, EventArgs e)
    {
      // Both radios report here. The value is always read from m_radio1, so it stays correct
      // whichever button fired.
      ScaleGeometry = m_radio1.Checked;
    }
  }
}

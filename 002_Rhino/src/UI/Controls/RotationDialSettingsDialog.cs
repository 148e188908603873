/*
 * Modal dialog with two integer spinners for the rotation dial's decimals and precision, the
 * latter exposed as Increment. The public fields start at the constructor values and follow the
 * spinners as they change. The result is true only from the OK/Apply button, and RotationDial
 * reads the fields only then. The change handlers pull precision down to at most 4 and never above
 * decimals.
 */
using System;

using Rhino.Runtime;
using Rhino.UI.Internal.TabPanels;

using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  class RotationDialSettingsDialog : Dialog<bool>
  {
    public int Increment;
    public int Decimals;

    NumericUpDownWithUnitParsing m_increment_ud;
    NumericUpDownWithUnitParsing m_decimals_ud;

    public RotationDialSettingsDialog(int decimals, int increment)
    {
      Title = Localization.LocalizeString("Dial settings", 571);

      Topmost = true;
      Size = new Size(250, 200);
      Resizable = true;

      if (Rhino.Runtime.HostUtils.RunningOnWindows)
        BackgroundColor = TabPanelColors.BackgroundColor;

      this.UseRhinoStyle();

      // An increment of -1 means the precision starts equal to decimals.
      int current_precision = decimals;
      if (increment != -1)
        current_precision = increment;

      // Both spinners take whole numbers only, have no stepper arrows, and cannot go below 0.
      m_increment_ud = new NumericUpDownWithUnitParsing(true);
      m_increment_ud.DecimalPlaces = 0;
      m_increment_ud.Value = current_precision;
      m_increment_ud.ShowStepper = false;
      m_increment_ud.MinValue = 0.0;

      m_decimals_ud = new NumericUpDownWithUnitParsing(true);
      m_decimals_ud.DecimalPlaces = 0;
      m_decimals_ud.Value = decimals;
      m_decimals_ud.ShowStepper = false;
      m_decimals_ud.MinValue = 0.0;

      // On Windows the default button is "OK" and comes before Cancel; elsewhere it is "Apply" and
      // comes after Cancel. A stretching empty cell pushes both buttons to the right.
      DefaultButton = new Button() { Text = Rhino.Runtime.HostUtils.RunningOnWindows ? Localization.LocalizeString("OK", 2728) : Localization.LocalizeString("Apply", 2729) };
      AbortButton = new Button() { Text = Localization.LocalizeString("Cancel", 2730) };

      TableLayout buttons = new TableLayout { Spacing = new Size(5, 5) };

      if(Rhino.Runtime.HostUtils.RunningOnWindows)
        buttons.Rows.Add(new TableRow(new TableCell(null, true), DefaultButton, AbortButton));
      else
        buttons.Rows.Add(new TableRow(new TableCell(null, true), AbortButton, DefaultButton));

      TableLayout content = new TableLayout() { Padding = new Padding(10, 10, 10, 10), Spacing = new Size(5, 5) };
      content.Rows.Add(new TableRow(GetValues()));
      // An empty row that takes the spare height keeps the buttons at the bottom when the dialog
      // is resized.
      content.Rows.Add(new TableRow((TableCell)" ") { ScaleHeight = true });
      content.Rows.Add(new TableRow(buttons));

      Content = content;

      AbortButton.Click += OnCancelClick;
      DefaultButton.Click += OnOkClick;
      m_increment_ud.ValueChanged += OnIncrementChanged;
      m_decimals_ud.ValueChanged += OnDecimalsChanged;

      // The fields start at the initial values, so they are valid even if the spinners are never
      // touched.
      Increment = current_precision;
      Decimals = decimals;
    }

    private void OnOkClick(object sender, EventArgs e)
    {
      Close(true);
    }

    private void OnCancelClick(object sender, EventArgs e)
    {
      Close(false);
    }

    private void OnDecimalsChanged(object sender, EventArgs e)
    {
      Decimals = (int)m_decimals_ud.Value;

      // Lowering decimals below the precision lowers the precision too; for example, decimals 1
      // with precision 2 gives precision 1, and OnIncrementChanged then updates Increment.
      if((int)m_increment_ud.Value > (int)m_decimals_ud.Value)
      {
        m_increment_ud.Value = m_decimals_ud.Value;
      }
    }

    private void OnIncrementChanged(object sender, EventArgs e)
    {
      // The handler unhooks itself while it rewrites the spinner, so its own corrections do not
      // call it again; it rehooks at the end.
      m_increment_ud.ValueChanged -= OnIncrementChanged;
      if (4 < (int)m_increment_ud.Value || (int)m_increment_ud.Value > (int)m_decimals_ud.Value)
      {
        // Clamps to 4 first and then to decimals. With decimals 2 and a typed 5, the value goes 5
        // → 4 → 2, Increment becomes 2 and the message is shown.
        if (4 < (int)m_increment_ud.Value)
        {
          m_increment_ud.Value = 4;
          m_increment_ud.Text = "4";
        }
        if ((int)m_increment_ud.Value > (int)m_decimals_ud.Value)
        {
          m_increment_ud.Value = (int)m_decimals_ud.Value;
          m_increment_ud.Text = ((int)m_decimals_ud.Value).ToString();
        }

        Increment = (int)m_increment_ud.Value;
        MessageBox.Show(Localization.LocalizeString("The precision cannot be greater than 4 or greater than the decimal number.", 2769), MessageBoxType.Information);
      }
      else
      {
        Increment = (int)m_increment_ud.Value;
      }

      m_increment_ud.ValueChanged += OnIncrementChanged;
    }

    private TableLayout GetValues()
    {
      TableLayout layout = new TableLayout() { Spacing = new Size(5, 5) };

      layout.Rows.Add(new TableRow(Localization.LocalizeString("Precision", 2726), m_increment_ud));
      layout.Rows.Add(new TableRow(Localization.LocalizeString("Decimals", 2727), m_decimals_ud));

      return layout;
    }

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
    }

    protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
    {
      base.OnClosing(e);
    }
  }
}

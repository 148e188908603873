/*
 * Shows a floating dialog for the Bridge command's settings: segment count, join, crease and
 * straightness. The constructor reads the starting values from the named-parameter arguments into
 * the controls. Only after that does it attach the change handlers. Each edit writes its own key
 * back into those arguments, then pushes all four current control values to the native side
 * through RhBridgeCommandParametersUpdate. OK reports code 0, and Cancel or Escape report code 1,
 * through RhBridgeCommandDialogClose. A close by any other route is reported as 1 from the Closing
 * handler.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino;
using Rhino.Commands;
using Rhino.Input;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Panel = Eto.Forms.Panel;
using Slider = Rhino.UI.Controls.Slider;

namespace Rhino.UI.DialogPanels
{
  sealed class BridgeCommandDialog : FloatingForm
  {
    private NumericUpDownWithUnitParsing m_segments_ud;
    private Label m_segments_lb;

    private CheckBox m_join_cb;
    private CheckBox m_crease_cb;

    private Label m_straightness_lb;
    private Slider m_straightness_slider;

    // actual value
    private int m_segments_initial;
    private bool m_join_initial;
    private bool m_crease_initial;
    /// <summary>
    /// Straightness is kept as a double here, but the slider holds it scaled by 100 as an integer.
    /// </summary>
    private double m_straightness_initial;

    // args
    private NamedParametersEventArgs m_bridgeArgs;

    // bool flag, the value of DialogView is initially Cancel
    private bool m_ret_value_set = false;

    /// <summary>
    /// The order of steps matters. CreateUi builds the controls that SetInitialValues fills.
    /// RegisterControls runs last, so filling in the starting values does not trigger the handlers
    /// or send an update to the native side.
    /// </summary>
    public BridgeCommandDialog(uint documentSerialNumber, NamedParametersEventArgs bridgeArgs)
    {
      EtoExtensions.UseRhinoStyle(this);
      
      Width = 300;
      Height = 250;

      Resizable = true;

      if (HostUtils.RunningOnWindows)
      {
        this.MinimumSize = new Eto.Drawing.Size(300, 220);
      }
      if (HostUtils.RunningOnOSX)
      {
        this.MinimumSize = new Eto.Drawing.Size(300, 200);
      }

      Title = Localization.LocalizeString("Bridge", 409);

      m_bridgeArgs = bridgeArgs;

      CreateUi();

      Closing += BridgeCommandDialog_Closing;

      SetInitialValues();
      RegisterControls();

      // If the serial number does not resolve to a document, the active document is used. Redraw
      // is then turned on and the views are redrawn.
      var doc = RhinoDoc.FromRuntimeSerialNumber(documentSerialNumber) ?? RhinoDoc.ActiveDoc;
      doc.Views.RedrawEnabled = true;
      doc.Views.Redraw();
    }

    // Restores the dialog panel position
    public void RestorePosition()
    {
      EtoExtensions.RestorePosition(this, null);
    }

    void BridgeCommandDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // Saves the dialog panel window position
      EtoExtensions.SavePosition(this, null);

      // The flag is set only by OK, Cancel and Escape. A close from any other route, such as the
      // window's close box, still reports code 1 to the native side. In that case "result_code" is
      // not written into the arguments.
      if (m_ret_value_set == false)
      {
        UnsafeNativeMethods.RhBridgeCommandDialogClose(1);
      }
    }

    string OKButtonText
    {
      get
      {
        // On the Mac the confirming button reads "Apply" instead of "OK".
        if (Platform.IsMac)
          return Localization.LocalizeString("Apply", 410);

        return Localization.LocalizeString("O&K", 411);
      }
    }

    private void CreateUi()
    {
      // Segments NumericUpDown
      m_segments_ud = new NumericUpDownWithUnitParsing(true);
      m_segments_ud.DecimalPlaces = 0;
      // With zero decimal places, a minimum of 1 and a step of 1, the control yields whole segment
      // counts of at least one.
      m_segments_ud.MinValue = 1;
      m_segments_ud.Increment = 1;
      m_segments_ud.Width = 55;

      m_segments_lb = new Label();
      m_segments_lb.Text = Localization.LocalizeString("Segments:", 412);

      // Join CheckBox
      m_join_cb = new CheckBox();
      m_join_cb.Text = Localization.LocalizeString("Join", 413);
      m_join_cb.ThreeState = false;

      // Crease CheckBox
      m_crease_cb = new CheckBox();
      m_crease_cb.Text = Localization.LocalizeString("Crease", 414);
      m_crease_cb.ThreeState = false;

      // Straightness slider
      m_straightness_lb = new Label();
      m_straightness_lb.Text = Localization.LocalizeString("Straightness:", 415);
      m_straightness_slider = new Slider(this, true);

      // Buttons
      var OK = new Button { Text = OKButtonText };
      OK.Click += (sender, e) =>
      {
        // OK writes code 0 to the arguments and to the native close call. The flag is set before
        // Close(), so the Closing handler does not send a second close.
        m_bridgeArgs.Set("result_code", 0);
        UnsafeNativeMethods.RhBridgeCommandDialogClose(0);
        m_ret_value_set = true;
        this.Close();
      };


      var Cancel = new Button { Text = Localization.LocalizeString("C&ancel", 180) };
      Cancel.Click += (sender, e) =>
      {
        m_bridgeArgs.Set("result_code", 1);
        UnsafeNativeMethods.RhBridgeCommandDialogClose(1);
        m_ret_value_set = true;
        this.Close();
      };

      // F1 opens the help page only on Windows; the Help button below opens it on every platform.
      if(HostUtils.RunningOnWindows)
      {
        KeyDown += (sender, e) =>
        {
          if (e.KeyData == Keys.F1)
          {
            RhinoHelp.Show("commands/bridge.htm");
          }
        };
      }


      var HelpButton = new Button { Text = Localization.LocalizeString("Help", 181) };
      if (Rhino.Runtime.HostUtils.RunningOnOSX)
        HelpButton.Style = "mac-help";

      OK.Focus();

      HelpButton.Click += (object sender, EventArgs args) =>
      {
        RhinoHelp.Show("commands/bridge.htm");
      };


      var segmentsTableLayout = new Eto.Forms.TableLayout()
      {
        Spacing = new Eto.Drawing.Size(5, 5),
        Rows =
        {
          new TableRow(m_segments_lb, m_segments_ud, ""),
          null
        }
      };

      // Content layout
      var contentLayout = new TableLayout()
      {
        Padding = new Padding(10),
        Spacing = new Size(5, 5),
        Rows =
        {
          new TableRow(segmentsTableLayout),
          new TableRow(m_join_cb),
          new TableRow(m_crease_cb),
          new TableRow(m_straightness_lb),
          new TableRow(m_straightness_slider),
          null
        }
      };

      var scaleWidthCell = new TableCell()
      {
        ScaleWidth = true
      };

      // Surround layout
      var surroundLayout = new TableLayout
      {
        Rows =
        {
          // Rhino mac layout
          Platform.IsMac
            ? new TableRow(HelpButton, null, Cancel, OK)
            : new TableRow(scaleWidthCell, OK, Cancel, HelpButton)
        },
        Spacing = new Size(5, 5)
      };

      // Main layout
      var mainLayout = new TableRow()
      {
        ScaleHeight = true,
        Cells =
        {
          { contentLayout }
        }
      };

      Content = new TableLayout()
      {
        Padding = new Padding(10),
        Spacing = new Size(10, 10),
        Rows = { mainLayout, surroundLayout }
      };
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);
      // Escape takes the same path as the Cancel button: code 1 in the arguments, code 1 to the
      // native side, then the flag, then Close().
      if (e.Key == Keys.Escape) // Cancel
      {
        m_bridgeArgs.Set("result_code", 1);
        UnsafeNativeMethods.RhBridgeCommandDialogClose(1);
        m_ret_value_set = true;
        this.Close();
      }
    }

    private void SetInitialValues()
    {
      // The TryGet return values are ignored, so a missing key leaves whatever the call writes to
      // the out field.
      m_bridgeArgs.TryGetInt("segments_value", out m_segments_initial);
      m_bridgeArgs.TryGetBool("join_value", out m_join_initial);
      m_bridgeArgs.TryGetBool("crease_value", out m_crease_initial);
      m_bridgeArgs.TryGetDouble("straightness_value", out m_straightness_initial);

      m_segments_ud.Value = m_segments_initial;

      m_join_cb.Checked = m_join_initial;

      m_crease_cb.Checked = m_crease_initial;

      // The fraction is scaled to the slider's integer range and truncated, so 0.257 becomes 25.
      m_straightness_slider.Value1 = (int)(100 * m_straightness_initial);
    }

    private void RegisterControls()
    {
      m_segments_ud.ValueChanged += OnSegmentsChanged;
      m_join_cb.CheckedChanged += OnJoinChanged;
      m_crease_cb.CheckedChanged += OnCreaseChanged;
      m_straightness_slider.PropertyChanged += OnStraightnessChanged;
    }

    private void OnSegmentsChanged(object sender, EventArgs e)
    {
      var value = (int)m_segments_ud.Value;
      m_bridgeArgs.Set("segments_value", value);

      UpdateAllValuesToBridgeCommand();
    }

    private void OnJoinChanged(object sender, EventArgs e)
    {
      var value = m_join_cb.Checked.Value;
      m_bridgeArgs.Set("join_value", value);

      UpdateAllValuesToBridgeCommand();
    }

    private void OnCreaseChanged(object sender, EventArgs e)
    {
      var value = m_crease_cb.Checked.Value;
      m_bridgeArgs.Set("crease_value", value);

      UpdateAllValuesToBridgeCommand();
    }

    private void OnStraightnessChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      // Only changes to Value1 are forwarded, and the integer is turned back into a fraction, so
      // 35 becomes 0.35.
      if (e.PropertyName.Equals("Value1"))
      {
        var value = (double)m_straightness_slider.Value1 / 100;
        m_bridgeArgs.Set("straightness_value", value);

        UpdateAllValuesToBridgeCommand();
      }
    }

    /// <summary>
    /// All four values are read fresh from the controls, not from the arguments. The native side
    /// therefore always gets a complete, consistent set, whichever control changed.
    /// </summary>
    private void UpdateAllValuesToBridgeCommand()
    {
      var segments_value = (int)m_segments_ud.Value;
      var join_value = (bool)m_join_cb.Checked;
      var crease_value = (bool)m_crease_cb.Checked;
      var straightness_value = (double)m_straightness_slider.Value1 / 100;
      UnsafeNativeMethods.RhBridgeCommandParametersUpdate(join_value, crease_value, segments_value, straightness_value);
    }
  }
}

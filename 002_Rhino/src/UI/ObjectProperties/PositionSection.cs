/*
 * Shows a texture mapping's position as three numeric boxes, one per axis, in a collapsible
 * section, and writes edits back to the view model. The constructor builds the boxes and then the
 * table. DisplayData pulls the point from the view model into the boxes. Once RegisterControls has
 * hooked the ValueChanged events, any edit rebuilds the whole point from all three boxes and
 * passes it to SetXyzPos. On each axis, RhinoMath.UnsetValue is shown by turning on the box's
 * alternate text and is read back from that flag, so an unset axis stays unset when another axis
 * is edited.
 */
using Eto.Forms;
using Rhino.UI.Controls;
using Rhino.UI.ViewModels;

namespace Rhino.UI.ObjectProperties
{
  internal class PositionSection : EtoCollapsibleSection3
  {
    /// <summary>
    /// The same view model is handed to the header button handler, so both read and write the one
    /// mapping.
    /// </summary>
    TextureMappingViewModel m_vm;

    NumericUpDownWithUnitParsing m_x_pos_updown;
    NumericUpDownWithUnitParsing m_y_pos_updown;
    NumericUpDownWithUnitParsing m_z_pos_updown;
    readonly TextureMappingPropertiesPage m_page;
    /// <summary>
    /// Created once in the constructor, so NewHeaderButtonHandler returns this same instance on
    /// every call.
    /// </summary>
    PoistionHeaderButtonHandler m_bh;

    public override LocalizeStringPair Caption
    {
      get
      {
        return new LocalizeStringPair(
          "Position",
          Localization.LocalizeString("Position", 2482));
      }
    }

    public override bool InitiallyExpanded => base.InitiallyExpanded;

    /// <summary>
    /// Falls back to 100 only while Content is null; after InitializeLayout it reports the table's
    /// actual height.
    /// </summary>
    public override int SectionHeight => Content == null ? 100 : Content.Height;

    public override IHeaderButtonHandler NewHeaderButtonHandler()
    {
      return m_bh;
    }

    public PositionSection(TextureMappingViewModel ViewModel, TextureMappingPropertiesPage page)
    {
      m_vm = ViewModel;
      m_page = page;
      m_bh = new PoistionHeaderButtonHandler(m_vm, m_page);

      // The boxes must exist before InitializeLayout places them in table cells, so this order
      // matters.
      InitializeControls();
      InitializeLayout();
    }

    public void InitializeControls()
    {
      // The three boxes are configured identically, with three decimal places, a 0.1 step and Esc
      // not clearing the value.
      m_x_pos_updown = new NumericUpDownWithUnitParsing(true)
      {
        AlternateText = "",
        HideAlternateTextWhenValueChanges = true,
        DecimalPlaces = 3,
        Increment = 0.1,
        TextAlignment = TextAlignment.Left,
        EscKeyDeletesValue = false,
      };

      m_y_pos_updown = new NumericUpDownWithUnitParsing(true)
      {
        AlternateText = "",
        HideAlternateTextWhenValueChanges = true,
        DecimalPlaces = 3,
        Increment = 0.1,
        TextAlignment = TextAlignment.Left,
        EscKeyDeletesValue = false,
      };

      m_z_pos_updown = new NumericUpDownWithUnitParsing(true)
      {
        AlternateText = "",
        HideAlternateTextWhenValueChanges = true,
        DecimalPlaces = 3,
        Increment = 0.1,
        TextAlignment = TextAlignment.Left,
        EscKeyDeletesValue = false,
      };
    }

    public void InitializeLayout()
    {
      var x_label = RhinoLayout.NewLabel(Localization.LocalizeString("X", 2177));
      var y_label = RhinoLayout.NewLabel(Localization.LocalizeString("Y", 2178));
      var z_label = RhinoLayout.NewLabel(Localization.LocalizeString("Z", 2179));

      TableLayout layout = new TableLayout
      {
        Padding = new Eto.Drawing.Padding(0, 0, 0, 0),
        Spacing = new Eto.Drawing.Size(5, 5),
        Rows =
        {
          new TableRow(
            new TableCell(x_label),
            new TableCell(m_x_pos_updown, true)),
          new TableRow(
            new TableCell(y_label),
            new TableCell(m_y_pos_updown, true)),
          new TableRow(
            new TableCell(z_label),
            new TableCell(m_z_pos_updown, true)),
          null,
        }
      };

      Content = layout;
    }

    public void DisplayData()
    {
      Rhino.Geometry.Point3d pos = new Rhino.Geometry.Point3d();
      // The view model fills pos in place, and any axis it leaves at UnsetValue is displayed as
      // unset.
      m_vm.GetXyzPos(ref pos);

      // For an unset axis, alternate text marks it and Value is parked at 0. GetXYZPos reads the
      // flag, not the 0. Example: (Unset, 2, 3) shows X as alternate text with Value 0, Y as 2 and
      // Z as 3.
      if (pos.X.Equals(RhinoMath.UnsetValue))
      {
        m_x_pos_updown.IsAlternateTextVisible = true;
        m_x_pos_updown.Value = 0;
      }
      else
      {
        m_x_pos_updown.IsAlternateTextVisible = false;
        m_x_pos_updown.Value = pos.X;
      }

      if (pos.Y.Equals(RhinoMath.UnsetValue))
      {
        m_y_pos_updown.IsAlternateTextVisible = true;
        m_y_pos_updown.Value = 0;
      }
      else
      {
        m_y_pos_updown.IsAlternateTextVisible = false;
        m_y_pos_updown.Value = pos.Y;
      }

      if (pos.Z.Equals(RhinoMath.UnsetValue))
      {
        m_z_pos_updown.IsAlternateTextVisible = true;
        m_z_pos_updown.Value = 0;
      }
      else
      {
        m_z_pos_updown.IsAlternateTextVisible = false;
        m_z_pos_updown.Value = pos.Z;
      }
    }

    public void MasterEnable(bool masterEnable)
    {
      m_x_pos_updown.Enabled = masterEnable;
      m_y_pos_updown.Enabled = masterEnable;
      m_z_pos_updown.Enabled = masterEnable;
    }

    /// <summary>
    /// This is kept apart from the constructor so the caller decides when edits start reaching the
    /// view model. Each call adds another subscription, so pair it with UnRegisterControls.
    /// </summary>
    public void RegisterControls()
    {
      m_x_pos_updown.ValueChanged += OnXPosChanged;
      m_y_pos_updown.ValueChanged += OnYPosChanged;
      m_z_pos_updown.ValueChanged += OnZPosChanged;
    }

    public void UnRegisterControls()
    {
      m_x_pos_updown.ValueChanged -= OnXPosChanged;
      m_y_pos_updown.ValueChanged -= OnYPosChanged;
      m_z_pos_updown.ValueChanged -= OnZPosChanged;
    }

    /// <summary>
    /// All three handlers send the full point, not just the changed axis, so SetXyzPos receives
    /// every component together.
    /// </summary>
    void OnXPosChanged(object sender, System.EventArgs e)
    {
      Rhino.Geometry.Point3d p = GetXYZPos();
      m_vm.SetXyzPos(p);
    }

    void OnYPosChanged(object sender, System.EventArgs e)
    {
      Rhino.Geometry.Point3d p = GetXYZPos();
      m_vm.SetXyzPos(p);
    }

    void OnZPosChanged(object sender, System.EventArgs e)
    {
      Rhino.Geometry.Point3d p = GetXYZPos();
      m_vm.SetXyzPos(p);
    }

    /// <summary>
    /// This is the inverse of DisplayData: a box showing alternate text yields UnsetValue instead
    /// of its Value. Example: after showing (Unset, 2, 3), changing Y to 5 sends (Unset, 5, 3), so
    /// X stays unset.
    /// </summary>
    Rhino.Geometry.Point3d GetXYZPos()
    {
      Rhino.Geometry.Point3d pos = new Rhino.Geometry.Point3d();
      if (m_x_pos_updown.IsAlternateTextVisible)
        pos.X = RhinoMath.UnsetValue;
      else
        pos.X = m_x_pos_updown.Value;

      if (m_y_pos_updown.IsAlternateTextVisible)
        pos.Y = RhinoMath.UnsetValue;
      else
        pos.Y = m_y_pos_updown.Value;

      if (m_z_pos_updown.IsAlternateTextVisible)
        pos.Z = RhinoMath.UnsetValue;
      else
        pos.Z = m_z_pos_updown.Value;

      return pos;
    }
  }
}

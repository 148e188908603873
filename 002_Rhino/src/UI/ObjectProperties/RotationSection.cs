/*
 * Shows a texture mapping's rotation as three RotationDial controls, one per axis, in a
 * collapsible section that rearranges them to fit its width. OnSizeChanged filters out small size
 * changes and calls ChangeLayout. ChangeLayout picks one of three table arrangements from the
 * width and rebuilds Content only when the arrangement changes; three flags record which one is
 * current. DisplayData loads the angles from the view model and decides whether the section is
 * hidden. After RegisterControls, turning any dial sends all three angles, plus the event
 * arguments, to SetXyzRot.
 */
using System;
using Eto.Forms;
using Rhino.UI.Controls;
using Rhino.UI.ViewModels;

namespace Rhino.UI.ObjectProperties
{
  internal class RotationSection : EtoCollapsibleSection3
  {
    /// <summary>
    /// This is the minimum change in pixels, in width or in height, that counts as a real resize.
    /// </summary>
    const int SIZE_CHANGE_THRESHOLD = 2;

    /// <summary>
    /// These start at -1, so the first positive size differs by at least 2 and always reaches
    /// ChangeLayout.
    /// </summary>
    int last_width = -1;
    int last_height = -1;
    /// <summary>
    /// Exactly one flag is true at a time. big_layout starts true because InitializeLayout already
    /// builds the three-column arrangement, so a first wide resize does not rebuild it.
    /// </summary>
    bool big_layout = true;
    bool medium_layout;
    bool small_layout;

    TextureMappingViewModel m_vm;

    RotationDial m_x_rot_updown;
    RotationDial m_y_rot_updown;
    RotationDial m_z_rot_updown;
    /// <summary>
    /// This backs Hidden and is set only by DisplayData, so it reflects the mapping type as of the
    /// last DisplayData call.
    /// </summary>
    bool m_hidden;

    Label x_label2;
    Label y_label2;
    Label z_label2;

    public override LocalizeStringPair Caption
    {
      get
      {
        return new LocalizeStringPair("Rotation",
          Localization.LocalizeString("Rotation", 2483));
      }
    }

    public override bool InitiallyExpanded => base.InitiallyExpanded;

    public override bool Hidden => m_hidden;

    public override int SectionHeight => Content == null ? 100 : Content.Height;

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      // Without this skip, a zero width would fall into the narrow branch of ChangeLayout and
      // switch to the one-column arrangement.
      if (Width <= 0 || Height <= 0) return;
      // A change is ignored only when both dimensions moved less than 2 pixels. Example: from
      // 200x300, a size of 201x300 returns early, while 202x300 goes on to the layout step.
      if (Math.Abs(Width - last_width) < SIZE_CHANGE_THRESHOLD && Math.Abs(Height - last_height) < SIZE_CHANGE_THRESHOLD)
        return;       // Dragging gets us here a lot. This stops multiple redraws.

      // The last size is recorded only after passing the filter, so 1-pixel steps accumulate. For
      // example, 200 to 201 to 202 triggers at 202.
      last_width = Width;
      last_height = Height;
      ChangeLayout();
    }

    void ChangeLayout()
    {
      // The width bands are: above 210, three columns; 120 to 210 inclusive, X and Y side by side
      // with Z centred below; under 120, one column of label/dial pairs. Example: a width of 150
      // picks the middle band. Each branch rebuilds only when its flag is not already set, moving
      // the same labels and dials into a new table.
      if (Width > 210)
      {
        //layout =  1 2 3
        if (!big_layout)
        {
          var layout = new TableLayout(
          new TableRow(
            new TableCell(x_label2, true),
            new TableCell(y_label2, true),
            new TableCell(z_label2, true)),
          new TableRow(
            new TableCell(m_x_rot_updown, true),
            new TableCell(m_y_rot_updown, true),
            new TableCell(m_z_rot_updown, true)),
          null
          );

          Content = layout;

          medium_layout = false;
          small_layout = false;
          big_layout = true;
        }
      }
      else if (Width <= 210 && Width >= 120)
      {
        //layout =  4 5
        //          _ 6
        if (!medium_layout)
        {
          // Z sits between two empty stretching cells, which keeps it centred under the X and Y
          // pair.
          var top_grid = new TableLayout(
          new TableRow(
            new TableCell("", true),
            new TableCell(z_label2),
            new TableCell("", true)),
          new TableRow(
            new TableCell("", true),
            new TableCell(m_z_rot_updown),
            new TableCell("", true)),
          null
          );

          var bottom_grid = new TableLayout(
          new TableRow(
            new TableCell(x_label2, true),
            new TableCell(y_label2, true)),
          new TableRow(
            new TableCell(m_x_rot_updown, true),
            new TableCell(m_y_rot_updown, true)),
          null
            );

          // bottom_grid, holding X and Y, goes in the first row, and top_grid, holding Z, goes in
          // the second.
          var layout = new TableLayout(
          new TableRow(new TableCell(bottom_grid)),
          new TableRow(new TableCell(top_grid)),
          null
              );

          Content = layout;

          medium_layout = true;
          small_layout = false;
          big_layout = false;
        }
      }
      else if (Width < 120)
      {
        // layout =  1
        //           2
        //           3 
        //           4
        //           5
        //           6

        if (!small_layout)
        {
          var layout = new TableLayout(
            new TableRow(new TableCell(x_label2, true)),
            new TableRow(new TableCell(m_x_rot_updown, true)),
            new TableRow(new TableCell(y_label2, true)),
            new TableRow(new TableCell(m_y_rot_updown, true)),
            new TableRow(new TableCell(z_label2, true)),
            new TableRow(new TableCell(m_z_rot_updown, true)),
            null
            );

          Content = layout;

          medium_layout = false;
          small_layout = true;
          big_layout = false;
        }
      }
    }

    public RotationSection(TextureMappingViewModel ViewModel)
    {
      m_vm = ViewModel;

      InitializeControls();
      InitializeLayout();
    }

    public void InitializeControls()
    {
      m_x_rot_updown = new RotationDial { DrawValue = true };
      m_y_rot_updown = new RotationDial { DrawValue = true };
      m_z_rot_updown = new RotationDial { DrawValue = true };
    }

    public void InitializeLayout()
    {
      x_label2 = new Label { TextAlignment = TextAlignment.Center, Text = Localization.LocalizeString("X", 1286) };
      y_label2 = new Label { TextAlignment = TextAlignment.Center, Text = Localization.LocalizeString("Y", 1291) };
      z_label2 = new Label { TextAlignment = TextAlignment.Center, Text = Localization.LocalizeString("Z", 1292) };

      TableLayout layout = new TableLayout(
        new TableRow(
        new TableCell(x_label2, true),
        new TableCell(y_label2, true),
        new TableCell(z_label2, true)),

        new TableRow(
        new TableCell(m_x_rot_updown, true),
        new TableCell(m_y_rot_updown, true),
        new TableCell(m_z_rot_updown, true)),
        null
      );

      Content = layout;
    }

    public void DisplayData()
    {
      Rhino.Geometry.Point3d rot = new Rhino.Geometry.Point3d();
      // Unset components show as angle 0 with no marker. GetXYZRot returns the dials' angles, so
      // after this an unset axis is sent as 0 once any dial turns. Set angles are narrowed from
      // double to float.
      m_vm.GetXyzRot(ref rot);

      if (rot.X.Equals(RhinoMath.UnsetValue))
        m_x_rot_updown.Angle = 0;
      else
        m_x_rot_updown.Angle = (float)rot.X;

      if (rot.Y.Equals(RhinoMath.UnsetValue))
        m_y_rot_updown.Angle = 0;
      else
        m_y_rot_updown.Angle = (float)rot.Y;

      if (rot.Z.Equals(RhinoMath.UnsetValue))
        m_z_rot_updown.Angle = 0;
      else
        m_z_rot_updown.Angle = (float)rot.Z;

      // hide this section if we're doing planar mapping
      if (m_vm.TextureMappingType == Rhino.Render.DataSources.TextureMapping_Types.PLANE)
        m_hidden = true;
      else
        m_hidden = false;
    }

    public void MasterEnable(bool masterEnable)
    {
      m_x_rot_updown.Enabled = masterEnable;
      m_y_rot_updown.Enabled = masterEnable;
      m_z_rot_updown.Enabled = masterEnable;
    }

    /// <summary>
    /// Each call adds another subscription, so pair it with UnRegisterControls.
    /// </summary>
    public void RegisterControls()
    {
      m_x_rot_updown.AngleChanged += OnXRotChanged;
      m_y_rot_updown.AngleChanged += OnYRotChanged;
      m_z_rot_updown.AngleChanged += OnZRotChanged;
    }

    public void UnRegisterControls()
    {
      m_x_rot_updown.AngleChanged -= OnXRotChanged;
      m_y_rot_updown.AngleChanged -= OnYRotChanged;
      m_z_rot_updown.AngleChanged -= OnZRotChanged;
    }

    /// <summary>
    /// The dial's event arguments pass unchanged to SetXyzRot alongside the full three-angle point.
    /// </summary>
    void OnXRotChanged(object sender, AngleChangedEvent e)
    {
      Rhino.Geometry.Point3d p = GetXYZRot();
      m_vm.SetXyzRot(p, e);
    }

    void OnYRotChanged(object sender, AngleChangedEvent e)
    {
      Rhino.Geometry.Point3d p = GetXYZRot();
      m_vm.SetXyzRot(p, e);
    }

    void OnZRotChanged(object sender, AngleChangedEvent e)
    {
      Rhino.Geometry.Point3d p = GetXYZRot();
      m_vm.SetXyzRot(p, e);
    }

    /// <summary>
    /// Reads all three dials as they stand; the float angles widen to double, and no UnsetValue is
    /// ever produced.
    /// </summary>
    Rhino.Geometry.Point3d GetXYZRot()
    {
      Rhino.Geometry.Point3d rot = new Rhino.Geometry.Point3d();
      rot.X = m_x_rot_updown.Angle;
      rot.Y = m_y_rot_updown.Angle;
      rot.Z = m_z_rot_updown.Angle;

      return rot;
    }
  }
}

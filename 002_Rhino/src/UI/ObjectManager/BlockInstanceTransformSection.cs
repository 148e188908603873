/*
 * Shows and edits the position, rotation and scale of the selected block instances in an Eto panel
 * with nine numeric boxes and a pick-location button. UpdateSection stores the objects and the
 * document serial number, then DisplayData splits each InstanceXform with TransformHelper. A box
 * shows a value where every selected instance agrees within 1e-6 and switches to its alternate
 * text otherwise. An edit fires OnValueChanged, which changes only the component tied to the
 * edited box on each instance, inside one undo record. Handlers are detached whenever the code
 * itself writes box values, so those writes never reach OnValueChanged.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Geometry;
using Rhino.PlugIns;
using Rhino.Render;
using Rhino.UI.Controls;
using Rhino.UI.ViewModels;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Runtime;
using Rhino.Runtime.InteropWrappers;
using Rhino.UI.Forms;
using Rhino.UI.Internal.OptionsPages;
using Panel = Eto.Forms.Panel;

namespace Rhino.UI.ObjectManager
{
  class BlockInstanceTransformSection : BlockInstancePropertiesSectionBase
  {
    BlockNumericUpDown m_position_x, m_position_y, m_position_z;
    BlockNumericUpDown m_rotation_x, m_rotation_y, m_rotation_z;
    BlockNumericUpDown m_scaling_x, m_scaling_y, m_scaling_z;
    ImageButton m_pick_location;
    /// <summary>
    /// Tracks whether the handlers are attached, so RegisterEvents never attaches them twice and
    /// UnregisterEvents only detaches attached ones.
    /// </summary>
    bool m_events_enabled = false;
    
    public BlockInstanceTransformSection()
      : base()
    {
      // The controls must exist before layout and event wiring, because both dereference the
      // fields.
      InitializeComponents();
      InitializeLayout();
      RegisterEvents();
    }

    public override LocalizeStringPair Caption => new LocalizeStringPair("Transform", Localization.LocalizeString("Transform", 2874));

    public override int SectionHeight
    {
      get
      {
        return Content.Height + 2;
      }
    }

    void InitializeComponents()
    {
      m_pick_location = new ImageButton { ToolTip = Localization.LocalizeString("Select location", 2875) };
      m_pick_location.Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_pickSvg, new Size(24, 24));
      m_position_x = new BlockNumericUpDown();
      m_position_y = new BlockNumericUpDown();
      m_position_z = new BlockNumericUpDown();
      // Rotation and scale boxes hold angles and factors, not lengths, so distance display is
      // turned off; scale also steps by 0.1.
      m_rotation_x = new BlockNumericUpDown { UseDistanceDisplayMode = false };
      m_rotation_y = new BlockNumericUpDown { UseDistanceDisplayMode = false };
      m_rotation_z = new BlockNumericUpDown { UseDistanceDisplayMode = false };
      m_scaling_x = new BlockNumericUpDown { Increment = 0.1, UseDistanceDisplayMode = false };
      m_scaling_y = new BlockNumericUpDown { Increment = 0.1, UseDistanceDisplayMode = false };
      m_scaling_z = new BlockNumericUpDown { Increment = 0.1, UseDistanceDisplayMode = false };
    }

    void InitializeLayout()
    {
      var layout = new TableLayout();
      layout.Spacing = new Size(2, 2);
      layout.Rows.Add(new TableRow(new TableCell(new Label { Text = "" }), new TableCell(new Label { Text = Localization.LocalizeString("Position", 2876) }), new TableCell(new Label { Text = Localization.LocalizeString("Rotation", 2877) }), new TableCell(new Label { Text = Localization.LocalizeString("Scale", 2878) })));
      layout.Rows.Add(new TableRow(new TableCell(new Label { Text = Localization.LocalizeString("X:", 2879) }), new TableCell(m_position_x), new TableCell(m_rotation_x), new TableCell(m_scaling_x)));
      layout.Rows.Add(new TableRow(new TableCell(new Label { Text = Localization.LocalizeString("Y:", 2880) }), new TableCell(m_position_y), new TableCell(m_rotation_y), new TableCell(m_scaling_y)));
      layout.Rows.Add(new TableRow(new TableCell(new Label { Text = Localization.LocalizeString("Z:", 2881) }), new TableCell(m_position_z), new TableCell(m_rotation_z), new TableCell(m_scaling_z)));
      // Places the pick button under the Position column, since a picked point sets all three
      // position boxes.
      layout.Rows.Add(new TableRow(new TableCell(new Label { Text = "" }), new TableCell(m_pick_location), null));
      // An Eto null row takes up the spare height and keeps the grid at the top.
      layout.Rows.Add(null);
      Content = layout;
    }

    void RegisterEvents()
    {
      if (m_events_enabled)
        return;

      m_position_x.ValueChanged += OnValueChanged;
      m_position_y.ValueChanged += OnValueChanged;
      m_position_z.ValueChanged += OnValueChanged;
      m_rotation_x.ValueChanged += OnValueChanged;
      m_rotation_y.ValueChanged += OnValueChanged;
      m_rotation_z.ValueChanged += OnValueChanged;
      m_scaling_x.ValueChanged += OnValueChanged;
      m_scaling_y.ValueChanged += OnValueChanged;
      m_scaling_z.ValueChanged += OnValueChanged;
      m_pick_location.Click += OnPickLocationClick;

      m_events_enabled = true;
    }

    void UnregisterEvents()
    {
      if (!m_events_enabled)
        return;
      m_position_x.ValueChanged -= OnValueChanged;
      m_position_y.ValueChanged -= OnValueChanged;
      m_position_z.ValueChanged -= OnValueChanged;
      m_rotation_x.ValueChanged -= OnValueChanged;
      m_rotation_y.ValueChanged -= OnValueChanged;
      m_rotation_z.ValueChanged -= OnValueChanged;
      m_scaling_x.ValueChanged -= OnValueChanged;
      m_scaling_y.ValueChanged -= OnValueChanged;
      m_scaling_z.ValueChanged -= OnValueChanged;
      m_pick_location.Click -= OnPickLocationClick;

      m_events_enabled = false;
    }

    /// <summary>
    /// Appends one entry per InstanceObject to each of the three lists, so index i refers to the
    /// same instance in all of them; other object types are skipped and the lists may stay empty.
    /// </summary>
    internal void GetTransform(ref List<Vector3d> position_out, ref List<Vector3d> rotation_out, ref List<Vector3d> scale_out)
    {
      foreach (RhinoObject ro in Objects)
      {
        if (ro is InstanceObject io)
        {
          TransformHelper th = new TransformHelper(io.InstanceXform);
          position_out.Add(th.TranslationVector());
          rotation_out.Add(th.RotationVector(false));
          scale_out.Add(th.ScaleVector());
        }
      }
    }

    public override void UpdateSection(RhinoDoc doc, RhinoObject[] objects)
    {
      Objects = objects;
      Document = doc.RuntimeSerialNumber;
      DisplayData();
    }

    /// <summary>
    /// GetHashCode returns 0 for every value, so Distinct keeps all values in one bucket and
    /// decides by Equals alone. The tolerance is not transitive. For 0, 0.8e-6 and 1.6e-6, the
    /// second value matches 0 and is dropped, but the third is kept, so the count is 2.
    /// </summary>
    class DoubleComparerWithThreshold : IEqualityComparer<double>
    {
      private readonly double m_tolerance;

      public DoubleComparerWithThreshold(double threshold = 1E-06)
      {
        m_tolerance = threshold;
      }

      public bool Equals(double x, double y)
      {
        return Math.Abs(x - y) < m_tolerance;
      }

      public int GetHashCode(double d)
      {
        return 0;
      }
    }

    /// <summary>
    /// Returns true when all vectors agree on component index (0 = X, 1 = Y, 2 = Z) within 1e-6. An
    /// index outside 0..2 or an empty list gives false, and a single vector gives true. X values of
    /// 1.0 and 1.0000005 count as one distinct value, so the result is true.
    /// </summary>
    bool CompareValues(List<Vector3d> values, int index)
    {
      if (index < 0 || index > 2 || values.Count() < 1)
        return false;
      else if (values.Count() == 1)
        return true;
        
      var compare_values = values.Select(x => x[index]).ToList();
      return 1 == compare_values.Distinct(new DoubleComparerWithThreshold()).Count();
    }

    void DisplayData()
    {
      // Detaching first keeps the Value writes below from firing OnValueChanged and writing back
      // into the document.
      UnregisterEvents();

      List<Vector3d> position = new List<Vector3d>();
      List<Vector3d> rotation = new List<Vector3d>();
      List<Vector3d> scale = new List<Vector3d>();
      GetTransform(ref position, ref rotation, ref scale);

      // The three lists always have equal counts, so the three Enabled branches always agree.
      if (position.Count == 0)
        this.Enabled = false;
      else
      {
        this.Enabled = true;
        // On a mismatch the box keeps its old Value and shows alternate text; only on agreement is
        // the first instance's value written.
        m_position_x.IsAlternateTextVisible = !CompareValues(position, 0);
        if(!m_position_x.IsAlternateTextVisible)
          m_position_x.Value = position[0].X;
        m_position_y.IsAlternateTextVisible = !CompareValues(position, 1);
        if(!m_position_y.IsAlternateTextVisible)
          m_position_y.Value = position[0].Y;
        m_position_z.IsAlternateTextVisible = !CompareValues(position, 2);
        if(!m_position_z.IsAlternateTextVisible)
          m_position_z.Value = position[0].Z;
      }

      if (rotation.Count == 0)
        this.Enabled = false;
      else
      {
        this.Enabled = true;
        m_rotation_x.IsAlternateTextVisible = !CompareValues(rotation, 0);
        if(!m_rotation_x.IsAlternateTextVisible)
          m_rotation_x.Value = rotation[0].X;
        m_rotation_y.IsAlternateTextVisible = !CompareValues(rotation, 1);
        if(!m_rotation_y.IsAlternateTextVisible)
          m_rotation_y.Value = rotation[0].Y;
        m_rotation_z.IsAlternateTextVisible = !CompareValues(rotation, 2);
        if(!m_rotation_z.IsAlternateTextVisible)
          m_rotation_z.Value = rotation[0].Z;
      }
      
      if (scale.Count == 0)
        this.Enabled = false;
      else
      {
        this.Enabled = true;
        m_scaling_x.IsAlternateTextVisible = !CompareValues(scale, 0);
        if(!m_scaling_x.IsAlternateTextVisible)
          m_scaling_x.Value = scale[0].X;
        m_scaling_y.IsAlternateTextVisible = !CompareValues(scale, 1);
        if(!m_scaling_y.IsAlternateTextVisible)
          m_scaling_y.Value = scale[0].Y;
        m_scaling_z.IsAlternateTextVisible = !CompareValues(scale, 2);
        if(!m_scaling_z.IsAlternateTextVisible)
          m_scaling_z.Value = scale[0].Z;
      }
      
      RegisterEvents();
    }

    void OnValueChanged(object sender, EventArgs e)
    {
      // Document holds a runtime serial number. If that document is gone, the boxes are refreshed
      // and nothing is applied.
      RhinoDoc doc = RhinoDoc.FromRuntimeSerialNumber(Document);
      if (null == doc)
      {
        DisplayData();
        return;
      }

      // All nine boxes are read, but only the components chosen by sender are applied below.
      Vector3d position = new Vector3d(m_position_x.Value, m_position_y.Value, m_position_z.Value);
      Vector3d rotation = new Vector3d(m_rotation_x.Value, m_rotation_y.Value, m_rotation_z.Value);
      Vector3d scale = new Vector3d(m_scaling_x.Value, m_scaling_y.Value, m_scaling_z.Value);
      bool changed = false;
      double tolerance = 1E-06;
      var objects = Objects;
      // One undo record wraps the changes to every instance, so a single undo reverts the whole
      // edit.
      using (new RhinoDocUndoRecord(Document, Localization.LocalizeString("Block instance transform changed", 2882)))
      {
        foreach (var ro in objects)
        {
          if (ro is InstanceObject io)
          {
            // OnPickLocationClick passes the button as sender, which moves all three axes at once.
            bool picked_location = (sender == m_pick_location);
            if (picked_location || sender == m_position_x || sender == m_position_y || sender == m_position_z)
            {
              var xform = io.InstanceXform;
              // With the X box at 10 and an instance translation M03 of 4, the delta is (6,0,0). Y
              // and Z stay 0, so each instance keeps its own Y and Z.
              Vector3d move_delta = new Vector3d((picked_location || sender == m_position_x) ? position.X - xform.M03 : 0.0,
                                                  (picked_location || sender == m_position_y) ? position.Y - xform.M13 : 0.0,
                                                  (picked_location || sender == m_position_z) ? position.Z - xform.M23 : 0.0);
              if (!move_delta.IsZero)
              {
                doc.Objects.Transform(ro, Transform.Translation(move_delta), true);
                changed = true;
              }
            }
            else
            {
              // Rebuilds the instance transform with only the edited angle or scale factor
              // replaced; every other component keeps the instance's own value.
              TransformHelper th = new TransformHelper(io.InstanceXform);
              if (sender == m_rotation_x) th.RotationXDegrees = rotation.X;
              if (sender == m_rotation_y) th.RotationYDegrees = rotation.Y;
              if (sender == m_rotation_z) th.RotationZDegrees = rotation.Z;
              double scale_x = (sender == m_scaling_x) ? scale.X : th.ScaleX;
              double scale_y = (sender == m_scaling_y) ? scale.Y : th.ScaleY;
              double scale_z = (sender == m_scaling_z) ? scale.Z : th.ScaleZ;
              // If any factor's magnitude is below 1e-6, the instance is left unchanged.
              if (Math.Abs(scale_x) >= tolerance && Math.Abs(scale_y) >= tolerance && Math.Abs(scale_z) >= tolerance)
              {
                th.SetScaleX(scale_x);
                th.SetScaleY(scale_y);
                th.SetScaleZ(scale_z);
                // An invalid helper state is converted through GetUpdatedInvalidTransform instead
                // of ToTransform.
                var new_xform = th.IsValid ? th.ToTransform() : th.GetUpdatedInvalidTransform();
                if (new_xform.IsValid && !new_xform.IsZero)
                {
                  var cmp = new_xform.CompareTo(io.InstanceXform);
                  if (cmp != 0)
                  {
                    var inv_xform = Transform.Identity;
                    if (io.InstanceXform.TryGetInverse(out inv_xform))
                    {
                      // Objects.Transform applies a relative transform. Because new = move × old,
                      // move = new × old⁻¹. An instance whose transform cannot be inverted is not
                      // changed.
                      var move_xform = new_xform * inv_xform;
                      doc.Objects.Transform(ro, move_xform, true);
                      changed = true;
                    }
                  }
                }
              }
            }
          }
        }
      }
      doc.Views.Redraw();
      // When no instance changed, for example on a zero delta or a near-zero scale, the boxes are
      // reset from the instances so a rejected value does not stay shown.
      if (!changed)
        DisplayData();
    }

    /// <summary>
    /// Asks for a point in the viewport; any result other than a point does nothing.
    /// </summary>
    void OnPickLocationClick(object sender, EventArgs e)
    {
      var gp = new GetPoint();
      gp.SetCommandPrompt(Localization.LocalizeString("Location", 2883));
      gp.ClearCommandOptions();
      var rc = gp.Get();
      if (GetResult.Point == rc)
      {
        Point3d location = gp.Point();
        // The boxes are written with handlers detached, so the three writes do not cause three
        // separate moves. A single OnValueChanged with the button as sender then moves every axis
        // together.
        UnregisterEvents();
        m_position_x.Value = location.X;
        m_position_y.Value = location.Y;
        m_position_z.Value = location.Z;
        RegisterEvents();
        OnValueChanged(sender, e);
      }
    }
  }
}

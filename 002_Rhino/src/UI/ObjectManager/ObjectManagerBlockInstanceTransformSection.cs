/*
 * Shows and edits the position, rotation in degrees and scale of the selected block instances in a
 * three-by-three grid of numeric fields, plus a point-pick button. DisplayData reads each selected
 * node's "block-ref-transform" parameter and splits every matrix into nine numbers with
 * DeconstructXformBongo. It then fills each group of fields, or marks the group "Varies" when the
 * instances differ. Editing any field, or picking a point, rebuilds one matrix from all nine
 * fields with ConstructXformBongo and writes it to every selected node. Field events are detached
 * whenever the code sets field values itself, so refreshing the display never writes back to the
 * document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Geometry;
using Rhino.ObjectManager;
using Rhino.Render;
using Rhino.UI.Controls;

namespace Rhino.UI.ObjectManager
{
  [System.Runtime.InteropServices.Guid("5420A723-5B47-42D2-AA21-752F4D12E95A")]
  class ObjectManagerBlockInstanceTransformSection : ObjectManagerSectionExtended
  {
    /// <summary>
    /// Translation fields, left in the distance display mode that BlockNumericUpDown turns on.
    /// </summary>
    private BlockNumericUpDown m_position_x;
    private BlockNumericUpDown m_position_y;
    private BlockNumericUpDown m_position_z;

    /// <summary>
    /// Euler angles in degrees about the world X, Y and Z axes.
    /// </summary>
    private BlockNumericUpDown m_rotation_x;
    private BlockNumericUpDown m_rotation_y;
    private BlockNumericUpDown m_rotation_z;

    /// <summary>
    /// Per-axis scale factors, kept at or above 0.000001 by InitializeComponents.
    /// </summary>
    private BlockNumericUpDown m_scaling_x;
    private BlockNumericUpDown m_scaling_y;
    private BlockNumericUpDown m_scaling_z;

    private ImageButton m_pick_location;
    
    /// <summary>
    /// Tracks whether handlers are attached, so repeated RegisterEvents or UnregisterEvents calls
    /// neither attach twice nor detach what is not attached; it starts false so the constructor's
    /// call attaches them.
    /// </summary>
    private bool m_events_enabled = false;

    /// <summary>
    /// Order matters: the controls must exist before InitializeLayout places them and before
    /// RegisterEvents subscribes to them.
    /// </summary>
    public ObjectManagerBlockInstanceTransformSection():base()
    {
      InitializeComponents();
      InitializeLayout();
      RegisterEvents();
    }

    public override LocalizeStringPair Caption
    {
      get
      {
        return new LocalizeStringPair("Transform", Localization.LocalizeString("Transform", 2802));
      }
    }

    public override int SectionHeight
    {
      get
      {
        return Content.Height + 2;
      }
    }


    private void InitializeComponents()
    {
      // Registers block instance nodes as the only supported type, so the base class's
      // AcceptableNodes is true only when every selected node is a block instance.
      SupportedNodeTypes.Add(global::UnsafeNativeMethods.RhinoObjectManager_GetNodeId(global::UnsafeNativeMethods.ObjectManager_NodeIds.BlockInstanceNode), true);
      m_pick_location = new ImageButton()
      {
        ToolTip = Localization.LocalizeString("Select location", 2803)
      };
      m_pick_location.Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_pickSvg, new Size(24, 24));

      

      m_position_x = new BlockNumericUpDown();
      m_position_y = new BlockNumericUpDown();
      m_position_z = new BlockNumericUpDown();

      m_rotation_x = new BlockNumericUpDown();
      // Rotation and scale are plain numbers, not lengths, so distance display mode is turned off
      // for them.
      m_rotation_x.UseDistanceDisplayMode = false;
      m_rotation_y = new BlockNumericUpDown();
      m_rotation_y.UseDistanceDisplayMode = false;
      m_rotation_z = new BlockNumericUpDown();
      m_rotation_z.UseDistanceDisplayMode = false;

      m_scaling_x = new BlockNumericUpDown();
      // The minimum keeps every scale factor strictly positive, so the fields can never feed a
      // zero or negative scale to ConstructXformBongo.
      m_scaling_x.MinValue = 0.000001;
      m_scaling_x.Increment = 0.1;
      m_scaling_x.UseDistanceDisplayMode = false;
      m_scaling_y = new BlockNumericUpDown();
      m_scaling_y.MinValue = 0.000001;
      m_scaling_y.Increment = 0.1;
      m_scaling_y.UseDistanceDisplayMode = false;
      m_scaling_z = new BlockNumericUpDown();
      m_scaling_z.MinValue = 0.000001;
      m_scaling_z.Increment = 0.1;
      m_scaling_z.UseDistanceDisplayMode = false;
    }

    private void InitializeLayout()
    {
      // Columns are axis label, position, rotation and scale; there is one row per axis, then a
      // row with the pick button under the position column, then a final null row.
      var layout = new TableLayout();
      layout.Spacing = new Size(2, 2);
      layout.Rows.Add(
        new TableRow()
        {
          Cells =
          {
            new TableCell(new Label{Text=""}, false),
            new TableCell(new Label{Text=Localization.LocalizeString("Position", 2804)},true),
            new TableCell(new Label{Text=Localization.LocalizeString("Rotation", 2805)},true),
            new TableCell(new Label{Text=Localization.LocalizeString("Scale", 2806)},true)
          }
        }
        );
      layout.Rows.Add(
        new TableRow()
        {
          Cells =
          {
            new TableCell(new Label{Text=Localization.LocalizeString("X:", 2807)},false),
            new TableCell(m_position_x,true),
            new TableCell(m_rotation_x,true),
            new TableCell(m_scaling_x,true)
          }
        }
        );
      layout.Rows.Add(
        new TableRow()
        {
          Cells =
          {
            new TableCell(new Label{Text=Localization.LocalizeString("Y:", 2808)},false),
            new TableCell(m_position_y,true),
            new TableCell(m_rotation_y,true),
            new TableCell(m_scaling_y,true)
          }
        }
        );
      layout.Rows.Add(
        new TableRow()
        {
          Cells =
          {
            new TableCell(new Label{Text=Localization.LocalizeString("Z:", 2809)},false),
            new TableCell(m_position_z,true),
            new TableCell(m_rotation_z,true),
            new TableCell(m_scaling_z,true)
          }
        }
        );
      layout.Rows.Add(
        new TableRow()
        {
          Cells =
          {
            new TableCell(new Label{Text=""},false),
            new TableCell(m_pick_location,true),
            null
          }
        }
        );
      // In Eto a null row is an empty row that takes up spare height, keeping the fields packed at
      // the top.
      layout.Rows.Add(null);

      Content = layout;

    }

    private void RegisterEvents()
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

    private void UnregisterEvents()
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
    /// Also hidden when nothing is selected, or when any selected node lacks a true
    /// "block-ref-supports-ui" parameter; one such instance hides the section for the whole
    /// selection.
    /// </summary>
    public override bool Hidden
    {
      get
      {
        if (base.Hidden)
          return true;

        var nodes = NodeAccess?.SelectedNodes;
        if (nodes == null)
          return true;

        if (nodes.Count() == 0)
          return true;

        foreach (var node in nodes)
        {
          var transform_support = node.GetParameter("block-ref-supports-ui");
          if (transform_support == null)
            return true;

          var variant = new Variant(transform_support);
          if (variant == null)
            return true;
          if (!variant.ToBoolean(null))
            return true;
        }

        return false;
      }
    }

    /// <summary>
    /// Appends one position, rotation and scale for each selected node that has a
    /// "block-ref-transform" parameter, so the three lists grow together. Nodes without the
    /// parameter are skipped, and the lists are not cleared first.
    /// </summary>
    internal void GetTransform(ref List<Vector3d> position_out,
      ref List<Vector3d> rotation_out,
      ref List<Vector3d> scale_out)
    {
      foreach (var node in NodeAccess.SelectedNodes)
      {
        var transform = node.GetParameter("block-ref-transform");
        if (transform != null)
        {
          // Reuses the parameter when it already is a Variant; otherwise it is wrapped so that
          // ToTransform can be called.
          var variant = transform as Variant;
          variant = variant ?? new Variant(transform);

          Vector3d position = new Vector3d();
          Vector3d angle = new Vector3d();
          Vector3d scale = new Vector3d();

          var variant_as_transform = variant.ToTransform();
          // The vectors' fields are passed by ref, so the decomposition writes straight into the
          // three local vectors.
          DeconstructXformBongo(variant_as_transform, 
                                ref scale.m_x, ref scale.m_y, ref scale.m_z,
                                ref angle.m_x, ref angle.m_y, ref angle.m_z,
                                ref position.m_x, ref position.m_y, ref position.m_z);

          position_out.Add(position);
          rotation_out.Add(angle);
          scale_out.Add(scale);
        }
      }
    }

    /// <summary>
    /// Populate the client fields.
    /// </summary>
    public override void DisplayData()
    {
      // With any non-block-instance node selected, the section is disabled and the fields keep
      // their previous values.
      if (!AcceptableNodes)
      {
        Enabled = false;
        return;
      }


      // Detached first, because assigning Value below would otherwise fire OnValueChanged and
      // write the displayed values back to every selected node.
      UnregisterEvents();

      bool position_varies = false;
      bool rotation_varies = false;
      bool scale_varies = false;

      List<Vector3d> positions = new List<Vector3d>();
      List<Vector3d> rotations = new List<Vector3d>();
      List<Vector3d> scales = new List<Vector3d>();
      GetTransform(ref positions, ref rotations, ref scales);

      // Only the position count decides Enabled; GetTransform fills all three lists together, so
      // the rotation and scale lists are empty exactly when this one is.
      if (positions.Count == 0)
      {
        Enabled = false;
      }
      else
      {
        // Distinct compares whole vectors. Instances at (0,0,0) and (0,0,5) give two distinct
        // values, so position_varies is set and the fields keep their old values behind the
        // alternate text.
        if (1 == positions.Distinct().Count())
        {
          Enabled = true;
          var pos = positions[0];
          m_position_x.Value = pos.X;
          m_position_y.Value = pos.Y;
          m_position_z.Value = pos.Z;
        }
        else
        {
          Enabled = true;
          position_varies = true;
        }
      }

      if (rotations.Count != 0)
      {
        if (1 == rotations.Distinct().Count())
        {
          var rot = rotations[0];
          m_rotation_x.Value = rot.X;
          m_rotation_y.Value = rot.Y;
          m_rotation_z.Value = rot.Z;
        }
        else
        {
          rotation_varies = true;
        }
      }

      if (scales.Count != 0)
      {
        if (1 == scales.Distinct().Count())
        {
          var scale = scales[0];
          m_scaling_x.Value = scale.X;
          m_scaling_y.Value = scale.Y;
          m_scaling_z.Value = scale.Z;
        }
        else
        {
          scale_varies = true;
        }
      }

      // Each group toggles its alternate text as a unit, so shared positions can show while
      // rotation reads as varying.
      m_position_x.IsAlternateTextVisible = position_varies;
      m_position_y.IsAlternateTextVisible = position_varies;
      m_position_z.IsAlternateTextVisible = position_varies;

      m_rotation_x.IsAlternateTextVisible = rotation_varies;
      m_rotation_y.IsAlternateTextVisible = rotation_varies;
      m_rotation_z.IsAlternateTextVisible = rotation_varies;

      m_scaling_x.IsAlternateTextVisible = scale_varies;
      m_scaling_y.IsAlternateTextVisible = scale_varies;
      m_scaling_z.IsAlternateTextVisible = scale_varies;

      RegisterEvents();
    }

    /// <summary>
    /// Does nothing; this section sets Enabled in DisplayData instead.
    /// </summary>
    public override void EnableDisableControls()
    {
    }

    /// <summary>
    /// Splits a translation-rotation-scale matrix into nine numbers: translation from the last
    /// column, scale from the column lengths, and X, Y, Z angles in degrees in the order
    /// ConstructXformBongo uses. Transform is a struct, so zeroing the translation below changes
    /// only the local copy.
    /// </summary>
    private void DeconstructXformBongo(Transform xformIn,
      ref double scaling_x, ref double scaling_y, ref double scaling_z,
      ref double rotation_x, ref double rotation_y, ref double rotation_z,
      ref double position_x, ref double position_y, ref double position_z)
    {
      var xform = xformIn;
      // Translation sits in column 3 of rows 0 to 2.
      position_x = xform[0, 3];
      position_y = xform[1, 3];
      position_z = xform[2, 3];
      // Zeroing it leaves only the rotation and scale part for the steps below.
      xform[0, 3] = 0.0;
      xform[1, 3] = 0.0;
      xform[2, 3] = 0.0;

      // since we only have the x4x4 xform, we can't compute the original, non-uniform scaling.
      // All we can do is just extract some numbers that
      // (a) aren't insane
      // (b) won't cause the parser unnecessary amount of work
      // So, we take the transpose which allows us to get the scaling along the
      // three axes without taking sqrt and thus getting this nice
      // approximation in a matrix multiply (translations are ignored)

      var xform_transpose = xform.Transpose();
      // For M equal to R times a diagonal S, M^T*M equals S squared. A scale of (2, 3, 1)
      // therefore gives a diagonal of (4, 9, 1) and zero off-diagonal entries.
      xform_transpose *= xform;
      // if we were given a rotation we expect to produce the identity matrix.  If we don't
      // consider this a pure rotation, because we sqrt the scale below, rendering it bogus,
      // but better than a million percent

      if (2.3283064365386963e-10 <= Math.Abs(xform_transpose[0, 1]) + Math.Abs(xform_transpose[0, 2])
        + Math.Abs(xform_transpose[1, 0]) + Math.Abs(xform_transpose[1, 2])
        + Math.Abs(xform_transpose[2, 0]) + Math.Abs(xform_transpose[2, 1])
        )
      {
        rotation_x = rotation_y = rotation_z = 0.0;
        scaling_x = scaling_y = scaling_z = 1.0;
        return;
      }
      // Square roots of the diagonal give the column lengths, so scales are never negative; the
      // example's (4, 9, 1) gives (2, 3, 1).
      scaling_x = Math.Sqrt(xform_transpose[0, 0]);
      scaling_y = Math.Sqrt(xform_transpose[1, 1]);
      scaling_z = Math.Sqrt(xform_transpose[2, 2]);

      var inverse_xform_transpose = Transform.Identity;
      // The inversion result is ignored; for a diagonal with positive entries it succeeds.
      // The diagonal is set to the scale factors, so multiplying by its inverse divides each
      // column by its scale once and leaves a pure rotation.
      xform_transpose[0, 0] = scaling_x;
      xform_transpose[1, 1] = scaling_y;
      xform_transpose[2, 2] = scaling_z;
      var inverse_result = xform_transpose.TryGetInverse(out inverse_xform_transpose);

      // unscale the xform to produce one that contains pure rotation
      var unscaled_xform_as_identity = xform * inverse_xform_transpose;
      // compute angles for rotations around the axies using the pre-scaled and pre-boosted transform
      // zero x-dir rotation if possible (and we check below) and compute y-dir rotation
      var y_dir_rotation_value = Math.Min(1.0, Math.Max(-1.0, -unscaled_xform_as_identity[2, 0]));
      // This is cos(Y), which is never negative, so the Y angle stays within -90 to 90 degrees.
      var y_dir_residue = Math.Sqrt(1.0 - y_dir_rotation_value * y_dir_rotation_value);
      if (y_dir_residue < 0.0)
        y_dir_residue = (-y_dir_residue);

      double x_dir_cos;
      double x_dir_sin;
      double z_dir_cos;
      double z_dir_sin;
      // When cos(Y) is nearly zero, Y is near plus or minus 90 degrees and X and Z turn about the
      // same axis, so Z is fixed at 0 and the combined turn is read from row 1 into X.
      if (y_dir_residue < (1.0e-6))
      {
        x_dir_cos = (-unscaled_xform_as_identity[1, 2]);
        x_dir_sin = unscaled_xform_as_identity[1, 1];
        z_dir_sin = 0.0;
        z_dir_cos = 1.0;
      }
      else
      {
        // Row 2 and column 0 hold the X and Z sines and cosines times cos(Y), so dividing recovers
        // them. For example, a 90-degree Z turn gives [0,0]=0, [1,0]=1, [2,0]=0, [2,1]=0, [2,2]=1,
        // hence X=0, Y=0, Z=90.
        x_dir_cos = unscaled_xform_as_identity[2, 1] / y_dir_residue;
        x_dir_sin = unscaled_xform_as_identity[2, 2] / y_dir_residue;
        z_dir_sin = unscaled_xform_as_identity[1, 0] / y_dir_residue;
        z_dir_cos = unscaled_xform_as_identity[0, 0] / y_dir_residue;
      }
      // Atan2 keeps X and Z within -180 to 180 degrees.
      rotation_x = RhinoMath.ToDegrees(Math.Atan2(x_dir_cos, x_dir_sin));
      rotation_y = RhinoMath.ToDegrees(Math.Atan2(y_dir_rotation_value, y_dir_residue));
      rotation_z = RhinoMath.ToDegrees(Math.Atan2(z_dir_sin, z_dir_cos));
    }

    /// <summary>
    /// Builds translation*Rz*Ry*Rx*scale. Scale (2,1,1), angles (0,0,90) and translation (10,0,0)
    /// send (1,0,0) to (2,0,0), then to (0,2,0), then to (10,2,0); the passed xform is overwritten.
    /// </summary>
    private void ConstructXformBongo(double dScaleX, double dScaleY, double dScaleZ,
      double dAngleX, double dAngleY, double dAngleZ,
      double dTransX, double dTransY, double dTransZ, ref Transform xform)
    {
      // translation
      Transform translation = Transform.Translation(dTransX, dTransY, dTransZ);

      // rotation
      Transform r1 = Transform.Rotation(RhinoMath.ToRadians(dAngleX), Vector3d.XAxis, Point3d.Origin);
      Transform r2 = Transform.Rotation(RhinoMath.ToRadians(dAngleY), Vector3d.YAxis, Point3d.Origin);
      Transform r3 = Transform.Rotation(RhinoMath.ToRadians(dAngleZ), Vector3d.ZAxis, Point3d.Origin);

      // This order is the one DeconstructXformBongo assumes when it reads the angles back.
      Transform rotation = r3 * r2 * r1;

      // scaling
      Plane scale_plane = new Plane(Point3d.Origin, new Vector3d(1, 0, 0), new Vector3d(0, 1, 0));
      Transform s = Transform.Scale(scale_plane, dScaleX, dScaleY, dScaleZ);

      xform = translation * rotation * s;
    }


    /// <summary>
    /// Rebuilds the matrix from all nine fields, not just the edited one, and writes that same
    /// matrix to every selected instance. A mixed selection therefore ends up identical, taking
    /// whatever values the "Varies" fields held.
    /// </summary>
    private void OnValueChanged(object sender, EventArgs e)
    {
      Vector3d position = new Vector3d();
      position.X = m_position_x.Value;
      position.Y = m_position_y.Value;
      position.Z = m_position_z.Value;

      Vector3d rotation = new Vector3d();
      rotation.X = m_rotation_x.Value;
      rotation.Y = m_rotation_y.Value;
      rotation.Z = m_rotation_z.Value;

      Vector3d scale = new Vector3d();
      scale.X = m_scaling_x.Value;
      scale.Y = m_scaling_y.Value;
      scale.Z = m_scaling_z.Value;

      Transform transform = Transform.Identity;
      ConstructXformBongo(scale.X, scale.Y, scale.Z,
        rotation.X, rotation.Y, rotation.Z,
        position.X, position.Y, position.Z, ref transform);


      // On failure the fields are reloaded from the document so they show what is actually stored.
      var success = SetParameterAndCommit("block-ref-transform", transform);
      if( !success)
      {
        DisplayData();
        EnableDisableControls();
      }
    }


    /// <summary>
    /// Any result other than a picked point, such as a cancel, leaves both the fields and the
    /// document unchanged.
    /// </summary>
    private void OnPickLocationClick(object sender, EventArgs e)
    {
      var get_point = new Rhino.Input.Custom.GetPoint();
      get_point.SetCommandPrompt(Localization.LocalizeString("Location", 2810));
      get_point.ClearCommandOptions();
      var result = get_point.Get();
      if( result == Rhino.Input.GetResult.Point)
      {
        var point = get_point.Point();
        // Handlers are detached while the three fields are set, so the document gets a single
        // commit from the explicit OnValueChanged call below.
        UnregisterEvents();
        m_position_x.Value = point.X;
        m_position_y.Value = point.Y;
        m_position_z.Value = point.Z;
        RegisterEvents();

        OnValueChanged(sender, e);
      }
    }
  }
}

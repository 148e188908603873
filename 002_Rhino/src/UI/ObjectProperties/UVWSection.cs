/*
 * Shows and edits a texture mapping's UVW offset, repeat and rotation as nine sliders in a
 * collapsible property section, with a lock button over the repeat column. DisplayData pulls each
 * triple from the view model and shows a slider as varying when its component is
 * RhinoMath.UnsetValue. The change handlers read the whole triple back, using UnsetValue for
 * varying sliders, and send it to the matching view model setter. An interactive drag is wrapped
 * in an undo record that is opened on begin-change and disposed on end-change. When repeat is
 * locked, moving one repeat slider rescales or shifts the other two through SetLockedValue before
 * the triple is sent.
 */
using System;
using System.Drawing;
using Eto.Forms;
using Eto.Drawing;
using Rhino;
using Rhino.UI;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI.Controls;
using Rhino.Input.Custom;
using Rhino.UI.ObjectProperties;
using Rhino.UI.ViewModels;

namespace Rhino.UI.ObjectProperties
{
  /// <summary>
  /// The constructor builds the controls and layout but attaches no handlers, so RegisterControls
  /// must be called before user edits reach the view model.
  /// </summary>
  internal class UVWSection : EtoCollapsibleSection3
  {
    // Details controls
    private SliderLocked m_u_offset_updown;
    /// <summary>
    /// Offset and rotation sliders span 0 to 1 and the repeat sliders span 0 to 2, each with three
    /// decimals, as set in InitializeControls.
    /// </summary>
    private SliderLocked m_v_offset_updown;
    private SliderLocked m_w_offset_updown;
    /// <summary>
    /// Its Locked state is toggled by hand in OnUvwRepeatLockedChanged and copied to all three
    /// repeat sliders through SetLock.
    /// </summary>
    private TwoLockButton m_uvw_repeat_lock_cb;
    private SliderLocked m_u_repeat_updown;
    private SliderLocked m_v_repeat_updown;
    private SliderLocked m_w_repeat_updown;
    private SliderLocked m_u_rot_updown;
    private SliderLocked m_v_rot_updown;
    private SliderLocked m_w_rot_updown;

    /// <summary>
    /// Source of every value shown by DisplayData and target of every setter call made by the
    /// change handlers.
    /// </summary>
    private TextureMappingViewModel m_vm;
    /// <summary>
    /// Returned by Hidden and changed only through SetHidden; nothing in this class sets it on its
    /// own.
    /// </summary>
    private bool m_hidden;     // True if hidden due to no details
    /// <summary>
    /// A counter rather than a flag, so DisplayData stays silent until every increment has been
    /// matched by its decrement.
    /// </summary>
    private int m_internal_call;     // Bump up to make DisplayData calls ignored

    // For supporting undo/redo of UVW changes
    private InternalRdkViewModel.NewUndoRecord m_repeat_undo;
    private InternalRdkViewModel.NewUndoRecord m_rotation_undo;

    private InternalRdkViewModel.NewUndoRecord m_offset_undo;

    public override LocalizeStringPair Caption
    {
      get { return new LocalizeStringPair("UVW", Localization.LocalizeString("UVW", 2485)); }
    }

    public override bool InitiallyExpanded
    {
      get { return base.InitiallyExpanded; }
    }

    public override bool Hidden { get { return m_hidden; } }

    /// <summary>
    /// Reports the laid-out height of the content, and falls back to 100 only while Content is
    /// still null.
    /// </summary>
    public override int SectionHeight
    {
      get
      {
        if (Content != null)
          return Content.Height;

        return 100;
      }
    }

    /// <summary>
    /// InitializeControls must run before InitializeLayout, because the layout places the slider
    /// and button fields, which are null until then.
    /// </summary>
    public UVWSection(TextureMappingViewModel ViewModel)
    {
      m_vm = ViewModel;
      InitializeControls();
      InitializeLayout();
    }

    /// <summary>
    /// Only stores the flag that Hidden returns; it does not touch the controls.
    /// </summary>
    public void SetHidden(bool hidden)
    {
      m_hidden = hidden;
    }

    /// <summary>
    /// Each slider is given a name string and this section as its owner; only the ranges differ
    /// between the groups: 0 to 2 for repeat, 0 to 1 for offset and rotation.
    /// </summary>
    public void InitializeControls()
    {
      m_u_offset_updown = new SliderLocked("ObjPropTextureMappingUOffsetSlider", this);
      m_u_offset_updown.SetMinMax(0.0, 1.0);
      m_u_offset_updown.AllowValuesToCrossRange = true;
      m_u_offset_updown.Decimals = 3;

      m_v_offset_updown = new SliderLocked("ObjPropTextureMappingVOffsetSlider", this);
      m_v_offset_updown.SetMinMax(0.0, 1.0);
      m_v_offset_updown.AllowValuesToCrossRange = true;
      m_v_offset_updown.Decimals = 3;

      m_w_offset_updown = new SliderLocked("ObjPropTextureMappingWOffsetSlider", this);
      m_w_offset_updown.SetMinMax(0.0, 1.0);
      m_w_offset_updown.AllowValuesToCrossRange = true;
      m_w_offset_updown.Decimals = 3;

      // Constructed with no initial lock state; DisplayData sets Locked once the view model
      // reports a value.
      m_uvw_repeat_lock_cb = new TwoLockButton();
      m_uvw_repeat_lock_cb.ToolTip = Localization.LocalizeString("Lock UVW repeat", 2486);

      m_u_repeat_updown = new SliderLocked("ObjPropTextureMappingURepeatSlider", this);
      m_u_repeat_updown.SetMinMax(0.0, 2.0);
      m_u_repeat_updown.AllowValuesToCrossRange = true;
      m_u_repeat_updown.Decimals = 3;

      m_v_repeat_updown = new SliderLocked("ObjPropTextureMappingVRepeatSlider", this);
      m_v_repeat_updown.SetMinMax(0.0, 2.0);
      m_v_repeat_updown.AllowValuesToCrossRange = true;
      m_v_repeat_updown.Decimals = 3;

      m_w_repeat_updown = new SliderLocked("ObjPropTextureMappingWRepeatSlider", this);
      m_w_repeat_updown.SetMinMax(0.0, 2.0);
      m_w_repeat_updown.AllowValuesToCrossRange = true;
      m_w_repeat_updown.Decimals = 3;

      m_u_rot_updown = new SliderLocked("ObjPropTextureMappingURotationSlider", this);
      m_u_rot_updown.SetMinMax(0.0, 1.0);
      m_u_rot_updown.AllowValuesToCrossRange = true;
      m_u_rot_updown.Decimals = 3;

      m_v_rot_updown = new SliderLocked("ObjPropTextureMappingVRotationSlider", this);
      m_v_rot_updown.SetMinMax(0.0, 1.0);
      m_v_rot_updown.AllowValuesToCrossRange = true;
      m_v_rot_updown.Decimals = 3;

      m_w_rot_updown = new SliderLocked("ObjPropTextureMappingWRotationSlider", this);
      m_w_rot_updown.SetMinMax(0.0, 1.0);
      m_w_rot_updown.AllowValuesToCrossRange = true;
      m_w_rot_updown.Decimals = 3;
    }

    /// <summary>
    /// Builds three columns (offset, repeat, rotation), each a stack of U, V and W rows. The
    /// trailing null row that Eto adds to each table absorbs spare height, so the sliders stay
    /// packed at the top.
    /// </summary>
    public void InitializeLayout()
    {
      TableLayout offset_lay = new TableLayout { Spacing = new Eto.Drawing.Size(2, 2) };
      offset_lay.Rows.Add(new TableRow(m_u_offset_updown));
      offset_lay.Rows.Add(new TableRow(m_v_offset_updown));
      offset_lay.Rows.Add(new TableRow(m_w_offset_updown));
      offset_lay.Rows.Add(null);

      TableLayout repeat_lay = new TableLayout { Spacing = new Eto.Drawing.Size(2, 2) };
      repeat_lay.Rows.Add(new TableRow(m_u_repeat_updown));
      repeat_lay.Rows.Add(new TableRow(m_v_repeat_updown));
      repeat_lay.Rows.Add(new TableRow(m_w_repeat_updown));
      repeat_lay.Rows.Add(null);

      TableLayout rot_lay = new TableLayout { Spacing = new Eto.Drawing.Size(2, 2) };
      rot_lay.Rows.Add(new TableRow(m_u_rot_updown));
      rot_lay.Rows.Add(new TableRow(m_v_rot_updown));
      rot_lay.Rows.Add(new TableRow(m_w_rot_updown));
      rot_lay.Rows.Add(null);

      var off_label = new LabelSeparator
      {
        Text = Localization.LocalizeString("Offset", 2487),
      };
      var rep_label = new LabelSeparator
      {
        Text = Localization.LocalizeString("Repeat", 2488),
      };
      var rot_label = new LabelSeparator
      {
        Text = Localization.LocalizeString("Rotation", 2489),
      };

      // The repeat header puts the lock button next to a label cell that scales, so the button
      // keeps its natural size and sits to the right of the label.
      TableLayout repeat_lay_label = new TableLayout { Spacing = new Eto.Drawing.Size(4, 0) };
      repeat_lay_label.Rows.Add(new TableRow(new TableCell(rep_label, true), m_uvw_repeat_lock_cb));
      repeat_lay_label.Rows.Add(null);

      // Row one holds the three headers and row two the three slider stacks; every cell scales its
      // width, so the columns share the width equally.
      TableLayout x_lay = new TableLayout { Padding = new Eto.Drawing.Padding(0, 0, 0, 2), Spacing = new Eto.Drawing.Size(4, 4) };
      x_lay.Rows.Add(new TableRow(new TableCell(off_label, true), new TableCell(repeat_lay_label, true), new TableCell(rot_label, true)));
      x_lay.Rows.Add(new TableRow(new TableCell(offset_lay, true), new TableCell(repeat_lay, true), new TableCell(rot_lay, true)));
      x_lay.Rows.Add(null);

      // From here on, SectionHeight reports this table's height instead of the fallback.
      Content = x_lay;
    }

    //
    // Name: DisplayData()
    //
    // Action: Updates all values shown for the Properties Display Panel
    //         based on values of the object
    //
    public void DisplayData()
    {
      // if in the middle of changing a value, don't update
      if (m_internal_call > 0)
        return;

      // The same pattern repeats for the offset, repeat and rotation groups. An UnsetValue
      // component marks its slider as varying and leaves Value1 as it was. Any other value clears
      // varies and writes the number.
      Point3d offsetPoint;

      offsetPoint = new Point3d();
      m_vm.GetUvwOffset(ref offsetPoint);

      if (offsetPoint.X.Equals(RhinoMath.UnsetValue))
      {
        m_u_offset_updown.SetVaries(true);
      }
      else
      {
        m_u_offset_updown.SetVaries(false);
        m_u_offset_updown.Value1 = offsetPoint.X;
      }

      if (offsetPoint.Y.Equals(RhinoMath.UnsetValue))
      {
        m_v_offset_updown.SetVaries(true);
      }
      else
      {
        m_v_offset_updown.SetVaries(false);
        m_v_offset_updown.Value1 = offsetPoint.Y;
      }

      if (offsetPoint.Z.Equals(RhinoMath.UnsetValue))
      {
        m_w_offset_updown.SetVaries(true);
      }
      else
      {
        m_w_offset_updown.SetVaries(false);
        m_w_offset_updown.Value1 = offsetPoint.Z;
      }

      Point3d repeatPoint;

      repeatPoint = new Point3d();
      m_vm.GetUvwRepeat(ref repeatPoint);

      if (repeatPoint.X.Equals(RhinoMath.UnsetValue))
      {
        m_u_repeat_updown.SetVaries(true);
      }
      else
      {
        m_u_repeat_updown.SetVaries(false);
        m_u_repeat_updown.Value1 = repeatPoint.X;
      }

      if (repeatPoint.Y.Equals(RhinoMath.UnsetValue))
      {
        m_v_repeat_updown.SetVaries(true);
      }
      else
      {
        m_v_repeat_updown.SetVaries(false);
        m_v_repeat_updown.Value1 = repeatPoint.Y;
      }

      if (repeatPoint.Z.Equals(RhinoMath.UnsetValue))
      {
        m_w_repeat_updown.SetVaries(true);
      }
      else
      {
        m_w_repeat_updown.SetVaries(false);
        m_w_repeat_updown.Value1 = repeatPoint.Z;
      }
      // see if the repeat locks should be on or not
      bool? lockRepeatValue = m_vm.LockUvwRepeatOn();

      if (lockRepeatValue.HasValue)
        m_uvw_repeat_lock_cb.Locked = lockRepeatValue.Value;

      if (!lockRepeatValue.HasValue)
      {
        m_u_repeat_updown.Enabled = false;
        m_v_repeat_updown.Enabled = false;
        m_w_repeat_updown.Enabled = false;
      }
      else
      {
        m_u_repeat_updown.Enabled = true;
        m_v_repeat_updown.Enabled = true;
        m_w_repeat_updown.Enabled = true;
        m_u_repeat_updown.SetLock(lockRepeatValue.Value);
        m_v_repeat_updown.SetLock(lockRepeatValue.Value);
        m_w_repeat_updown.SetLock(lockRepeatValue.Value);
      }

      Point3d rotationPoint;

      rotationPoint = new Point3d();
      // Rotation has no lock, so it only needs the varies-or-value pattern.
      m_vm.GetUvwRotation(ref rotationPoint);

      if (rotationPoint.X.Equals(RhinoMath.UnsetValue))
      {
        m_u_rot_updown.SetVaries(true);
      }
      else
      {
        m_u_rot_updown.SetVaries(false);
        m_u_rot_updown.Value1 = rotationPoint.X;
      }

      if (rotationPoint.Y.Equals(RhinoMath.UnsetValue))
      {
        m_v_rot_updown.SetVaries(true);
      }
      else
      {
        m_v_rot_updown.SetVaries(false);
        m_v_rot_updown.Value1 = rotationPoint.Y;
      }

      if (rotationPoint.Z.Equals(RhinoMath.UnsetValue))
      {
        m_w_rot_updown.SetVaries(true);
      }
      else
      {
        m_w_rot_updown.SetVaries(false);
        m_w_rot_updown.Value1 = rotationPoint.Z;
      }

    }
    //
    // Name: MasterEnable()
    //
    // Action: Enables or disables all UVW controls based on incoming argument
    //
    public void MasterEnable(bool masterEnable)
    {
      // Covers all ten controls, but a later DisplayData can enable or disable the three repeat
      // sliders again on its own, so the final state of those sliders depends on the order of the
      // calls.
      m_u_offset_updown.Enabled = masterEnable;
      m_v_offset_updown.Enabled = masterEnable;
      m_w_offset_updown.Enabled = masterEnable;
      m_uvw_repeat_lock_cb.Enabled = masterEnable;
      m_u_repeat_updown.Enabled = masterEnable;
      m_v_repeat_updown.Enabled = masterEnable;
      m_w_repeat_updown.Enabled = masterEnable;
      m_u_rot_updown.Enabled = masterEnable;
      m_v_rot_updown.Enabled = masterEnable;
      m_w_rot_updown.Enabled = masterEnable;
    }

    //
    // Name: RegisterControls()
    // Action: Register events with the controls.
    //         This will allow the display links to respond to change events
    //
    public void RegisterControls()
    {
      // The lock button is hooked to MouseDown rather than a value-changed event, so each press
      // toggles the lock. SetLockedValue and the repeat end-change paths detach and re-attach
      // every handler, so each call here needs to stay paired with a call to UnRegisterControls.
      m_u_offset_updown.PropertyChanged += OnUOffsetChanged;
      m_v_offset_updown.PropertyChanged += OnVOffsetChanged;
      m_w_offset_updown.PropertyChanged += OnWOffsetChanged;
      m_uvw_repeat_lock_cb.MouseDown += OnUvwRepeatLockedChanged;
      m_u_repeat_updown.PropertyChanged += OnURepeatChanged;
      m_v_repeat_updown.PropertyChanged += OnVRepeatChanged;
      m_w_repeat_updown.PropertyChanged += OnWRepeatChanged;
      m_u_rot_updown.PropertyChanged += OnURotationChanged;
      m_v_rot_updown.PropertyChanged += OnVRotationChanged;
      m_w_rot_updown.PropertyChanged += OnWRotationChanged;
    }

    public void UnRegisterControls()
    {
      m_u_offset_updown.PropertyChanged -= OnUOffsetChanged;
      m_v_offset_updown.PropertyChanged -= OnVOffsetChanged;
      m_w_offset_updown.PropertyChanged -= OnWOffsetChanged;
      m_uvw_repeat_lock_cb.MouseDown -= OnUvwRepeatLockedChanged;
      m_u_repeat_updown.PropertyChanged -= OnURepeatChanged;
      m_v_repeat_updown.PropertyChanged -= OnVRepeatChanged;
      m_w_repeat_updown.PropertyChanged -= OnWRepeatChanged;
      m_u_rot_updown.PropertyChanged -= OnURotationChanged;
      m_v_rot_updown.PropertyChanged -= OnVRotationChanged;
      m_w_rot_updown.PropertyChanged -= OnWRotationChanged;
    }

    /// <summary>
    /// MouseDown carries no new state, so the handler flips Locked itself and pushes the result to
    /// the sliders and the view model. The counter silences any DisplayData call made during
    /// SetLockUvwRepeatOn.
    /// </summary>
    private void OnUvwRepeatLockedChanged(object sender, EventArgs e)
    {
      // UVW Repeat locked/unlocked changed
      m_uvw_repeat_lock_cb.Locked = !m_uvw_repeat_lock_cb.Locked;
      bool lock_changed = m_uvw_repeat_lock_cb.Locked;
      m_u_repeat_updown.SetLock(lock_changed);
      m_v_repeat_updown.SetLock(lock_changed);
      m_w_repeat_updown.SetLock(lock_changed);

      m_internal_call++;
      m_vm.SetLockUvwRepeatOn(lock_changed);
      m_internal_call--;
    }

    /// <summary>
    /// Example of how lock/unlock works.  This handler is the same for both
    /// U,V and W. It handles the event it gets, and then takes the 
    /// incoming value and appropriately sets the other two controls 
    /// based on whether they are or are not locked.
    /// </summary>
    private void OnURepeatChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      // On a value change while locked, V and W are updated from U before the triple is read, so
      // the view model receives all three new repeat values in a single SetUvwRepeat call.
      if (e.PropertyName.CompareTo(nameof(SliderLocked.Value1)) == 0)
      {
        if (m_u_repeat_updown.IsLocked)
        {
          // Keep V checked for sanity
          SetLockedValue(m_u_repeat_updown, m_v_repeat_updown);
          // Keep W checked for sanity
          SetLockedValue(m_u_repeat_updown, m_w_repeat_updown);
        }

        Point3d repeat = GetUVWRepeat();
        // Any DisplayData call made while the view model applies this triple returns at once, so
        // the sliders being dragged are not overwritten.
        m_internal_call++;
        m_vm.SetUvwRepeat(repeat);
        m_internal_call--;
      }

      // Opens the shared repeat undo record when a drag starts; the end-change branch below
      // disposes it.
      if (e.PropertyName.Equals(nameof(ChangeInteractive<double>.OnBeginChange)))
      {
        m_repeat_undo = new InternalRdkViewModel.NewUndoRecord(Localization.LocalizeString("Set Uvw Repeat", 2894), m_vm);
      }

      if (e.PropertyName.Equals(nameof(ChangeInteractive<double>.OnEndChanged)))
      {
        // On end-change the locked values are worked out again from U's final value. V and W are
        // range-checked against their current values, then the computed values are written a
        // second time with UpdateRange off.
        if (m_u_repeat_updown.IsLocked)
        {
          // Final OnValueChanged may have bypassed the locked adjustment, so
          // do it again if locked before ending the change

          // Keep V checked for sanity
          double val2 = SetLockedValue(m_u_repeat_updown, m_v_repeat_updown);
          // Keep W checked for sanity
          double val3 = SetLockedValue(m_u_repeat_updown, m_w_repeat_updown);
          m_v_repeat_updown.CheckMinMaxRangesAndAdjust(m_v_repeat_updown.Value1);
          m_w_repeat_updown.CheckMinMaxRangesAndAdjust(m_w_repeat_updown.Value1);

          // Handlers are detached so that writing V and W does not fire their own repeat handlers,
          // which would propagate the change back to U while locked.
          UnRegisterControls();

          m_v_repeat_updown.UpdateRange = false;
          m_v_repeat_updown.Value1 = val2;
          m_v_repeat_updown.UpdateRange = true;

          m_w_repeat_updown.UpdateRange = false;
          m_w_repeat_updown.Value1 = val3;
          m_w_repeat_updown.UpdateRange = true;

          RegisterControls();
        }

        if (m_repeat_undo != null)
          m_repeat_undo.Dispose();
      }
    }


    /// <summary>
    /// Same flow as the U handler, with V as the source and U and W as followers.
    /// </summary>
    private void OnVRepeatChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (e.PropertyName.CompareTo(nameof(SliderLocked.Value1)) == 0)
      {
        if (m_v_repeat_updown.IsLocked)
        {
          // Keep U checked for sanity
          SetLockedValue(m_v_repeat_updown, m_u_repeat_updown);
          // Keep W checked for sanity
          SetLockedValue(m_v_repeat_updown, m_w_repeat_updown);
        }

        Point3d repeat = GetUVWRepeat();
        m_internal_call++;
        m_vm.SetUvwRepeat(repeat);
        m_internal_call--;
      }

      // Each axis passes its own localization id for the same "Set Uvw Repeat" undo caption.
      if (e.PropertyName.Equals(nameof(ChangeInteractive<double>.OnBeginChange)))
      {
        m_repeat_undo = new InternalRdkViewModel.NewUndoRecord(Localization.LocalizeString("Set Uvw Repeat", 2895), m_vm);
      }

      if (e.PropertyName.Equals(nameof(ChangeInteractive<double>.OnEndChanged)))
      {
        if (m_v_repeat_updown.IsLocked)
        {
          // Final OnValueChanged may have bypassed the locked adjustment, so
          // do it again if locked before ending the change

          // Keep U checked for sanity
          double val1 = SetLockedValue(m_v_repeat_updown, m_u_repeat_updown);
          // Keep W checked for sanity
          double val3 = SetLockedValue(m_v_repeat_updown, m_w_repeat_updown);
          m_u_repeat_updown.CheckMinMaxRangesAndAdjust(m_u_repeat_updown.Value1);
          m_w_repeat_updown.CheckMinMaxRangesAndAdjust(m_w_repeat_updown.Value1);

          UnRegisterControls();

          m_u_repeat_updown.UpdateRange = false;
          m_u_repeat_updown.Value1 = val1;
          m_u_repeat_updown.UpdateRange = true;

          m_w_repeat_updown.UpdateRange = false;
          m_w_repeat_updown.Value1 = val3;
          m_w_repeat_updown.UpdateRange = true;

          RegisterControls();
        }

        if (m_repeat_undo != null)
          m_repeat_undo.Dispose();
      }
    }


    /// <summary>
    /// Same flow as the U handler, with W as the source and U and V as followers.
    /// </summary>
    private void OnWRepeatChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (e.PropertyName.CompareTo(nameof(SliderLocked.Value1)) == 0)
      {
        if (m_w_repeat_updown.IsLocked)
        {
          // Keep U checked for sanity
          SetLockedValue(m_w_repeat_updown, m_u_repeat_updown);
          // Keep V checked for sanity
          SetLockedValue(m_w_repeat_updown, m_v_repeat_updown);
        }

        Point3d repeat = GetUVWRepeat();
        m_internal_call++;
        m_vm.SetUvwRepeat(repeat);
        m_internal_call--;
      }

      if (e.PropertyName.Equals(nameof(ChangeInteractive<double>.OnBeginChange)))
      {
        m_repeat_undo = new InternalRdkViewModel.NewUndoRecord(Localization.LocalizeString("Set Uvw Repeat", 2896), m_vm);
      }

      if (e.PropertyName.Equals(nameof(ChangeInteractive<double>.OnEndChanged)))
      {
        if (m_w_repeat_updown.IsLocked)
        {
          // Final OnValueChanged may have bypassed the locked adjustment, so
          // do it again if locked before ending the change

          // Keep U checked for sanity
          double val1 = SetLockedValue(m_w_repeat_updown, m_u_repeat_updown);
          // Keep V checked for sanity
          double val2 = SetLockedValue(m_w_repeat_updown, m_v_repeat_updown);
          m_u_repeat_updown.CheckMinMaxRangesAndAdjust(m_u_repeat_updown.Value1);
          m_v_repeat_updown.CheckMinMaxRangesAndAdjust(m_v_repeat_updown.Value1);

          UnRegisterControls();

          m_u_repeat_updown.UpdateRange = false;
          m_u_repeat_updown.Value1 = val1;
          m_u_repeat_updown.UpdateRange = true;

          m_v_repeat_updown.UpdateRange = false;
          m_v_repeat_updown.Value1 = val2;
          m_v_repeat_updown.UpdateRange = true;

          RegisterControls();
        }

        if (m_repeat_undo != null)
          m_repeat_undo.Dispose();
      }
    }

    /// <summary>
    /// Sets `to` so that it follows the change in `from` relative to both sliders' LockedValue, and
    /// returns the value written, or 0.0 when from.Value1 is null and `to` is left alone. If to's
    /// base is exactly 0, the raw difference is used: from base 1.0 moved to 1.2 gives 0.2. If
    /// from's base is below ZeroTolerance, the difference is added to to's base: 0 to 0.25 with to
    /// base 2 gives 2.25. Otherwise the ratio is applied: 0.5 to 0.75 with to base 1.0 gives 1.5.
    /// </summary>
    private double SetLockedValue(SliderLocked from, SliderLocked to)
    {
      // Writing to.Value1 would otherwise fire the target's handler, which while locked would call
      // SetLockedValue again in the opposite direction.
      UnRegisterControls();

      double to_start_val = to.LockedValue;

      double result_val = 0.0;

      if (from.Value1 != null)
      {
        double val = (double)from.Value1;

        // Exact comparison with zero: a `to` base that is tiny but not zero still takes the ratio
        // path below.
        if (0.0 != to_start_val)
        {
          double from_start_val = from.LockedValue;

          // Can't use start value that is (nearly) 0.0 
          if (System.Math.Abs(from_start_val) < Rhino.RhinoMath.ZeroTolerance)
          {
            // No good base start value, so use the delta from to start value to compute change
            val = to.LockedValue + ((double)from.Value1 - from.LockedValue);
          }
          else
          {
            double ratio = (double)from.Value1 / from_start_val;

            val = ratio * to_start_val;
          }
        }
        else
        {
          // if f val 1 > 1, then how to we set f val 2 < -1?  Add/subtract the difference
          val = (double)from.Value1 - from.LockedValue;  // We will get the equalivent change
        }

        // The write happens with UpdateRange off, and the flag is restored straight after, before
        // the handlers are re-attached.
        to.UpdateRange = false;
        to.Value1 = val;
        result_val = val;

        to.UpdateRange = true;
      }

      RegisterControls();
      return result_val;
    }

    /// <summary>
    /// The inverse of the offset part of DisplayData: a varying slider becomes UnsetValue, and
    /// every other slider contributes its Value1 cast to double.
    /// </summary>
    private Point3d GetUVWOffset()
    {
      Point3d result = new Point3d();

      // U
      if (m_u_offset_updown.Varies)
        result.X = RhinoMath.UnsetValue;
      else
        result.X = (double)m_u_offset_updown.Value1;

      // V
      if (m_v_offset_updown.Varies)
        result.Y = RhinoMath.UnsetValue;
      else
        result.Y = (double)m_v_offset_updown.Value1;

      // W
      if (m_w_offset_updown.Varies)
        result.Z = RhinoMath.UnsetValue;
      else
        result.Z = (double)m_w_offset_updown.Value1;

      return result;
    }

    /// <summary>
    /// Read by the three repeat handlers after any locked propagation, so the triple reflects the
    /// follower sliders' new values.
    /// </summary>
    private Point3d GetUVWRepeat()
    {
      Point3d result = new Point3d();

      // U
      if (m_u_repeat_updown.Varies)
        result.X = RhinoMath.UnsetValue;
      else
        result.X = (double)m_u_repeat_updown.Value1;

      // V
      if (m_v_repeat_updown.Varies)
        result.Y = RhinoMath.UnsetValue;
      else
        result.Y = (double)m_v_repeat_updown.Value1;

      // W
      if (m_w_repeat_updown.Varies)
        result.Z = RhinoMath.UnsetValue;
      else
        result.Z = (double)m_w_repeat_updown.Value1;

      return result;
    }

    /// <summary>
    /// Builds the rotation triple with the same varying-to-UnsetValue rule as the offset and repeat
    /// getters.
    /// </summary>
    private Point3d GetUVWRotation()
    {
      Point3d result = new Point3d();

      // U
      if (m_u_rot_updown.Varies)
        result.X = RhinoMath.UnsetValue;
      else
        result.X = (double)m_u_rot_updown.Value1;

      // V
      if (m_v_rot_updown.Varies)
        result.Y = RhinoMath.UnsetValue;
      else
        result.Y = (double)m_v_rot_updown.Value1;

      // W
      if (m_w_rot_updown.Varies)
        result.Z = RhinoMath.UnsetValue;
      else
        result.Z = (double)m_w_rot_updown.Value1;

      return result;
    }

    /// <summary>
    /// Rotation has no lock, so each value change simply sends the full rotation triple built from
    /// all three sliders.
    /// </summary>
    private void OnURotationChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (e.PropertyName.CompareTo(nameof(SliderLocked.Value1)) == 0)
      {
        Point3d rotation = GetUVWRotation();
        m_vm.SetUvwRotation(rotation);
      }

      // The begin-change of any rotation slider replaces the shared rotation record, and the
      // end-change of any rotation slider disposes it.
      if (e.PropertyName.Equals(nameof(ChangeInteractive<double>.OnBeginChange)))
      {
        m_rotation_undo = new InternalRdkViewModel.NewUndoRecord(Localization.LocalizeString("Set Uvw Rotation", 2897), m_vm);
      }

      if (e.PropertyName.Equals(nameof(ChangeInteractive<double>.OnEndChanged)))
      {
        if (m_rotation_undo != null)
          m_rotation_undo.Dispose();
      }
    }

    /// <summary>
    /// Same as the U rotation handler; only the localization id of the undo caption differs.
    /// </summary>
    private void OnVRotationChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (e.PropertyName.CompareTo(nameof(SliderLocked.Value1)) == 0)
      {
        Point3d rotation = GetUVWRotation();
        m_vm.SetUvwRotation(rotation);
      }

      if (e.PropertyName.Equals(nameof(ChangeInteractive<double>.OnBeginChange)))
      {
        m_rotation_undo = new InternalRdkViewModel.NewUndoRecord(Localization.LocalizeString("Set Uvw Rotation", 2898), m_vm);
      }

      if (e.PropertyName.Equals(nameof(ChangeInteractive<double>.OnEndChanged)))
      {
        if (m_rotation_undo != null)
          m_rotation_undo.Dispose();
      }
    }

    /// <summary>
    /// Same as the U rotation handler; only the localization id of the undo caption differs.
    /// </summary>
    private void OnWRotationChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (e.PropertyName.CompareTo(nameof(SliderLocked.Value1)) == 0)
      {
        Point3d rotation = GetUVWRotation();
        m_vm.SetUvwRotation(rotation);
      }

      if (e.PropertyName.Equals(nameof(ChangeInteractive<double>.OnBeginChange)))
      {
        m_rotation_undo = new InternalRdkViewModel.NewUndoRecord(Localization.LocalizeString("Set Uvw Rotation", 2899), m_vm);
      }

      if (e.PropertyName.Equals(nameof(ChangeInteractive<double>.OnEndChanged)))
      {
        if (m_rotation_undo != null)
          m_rotation_undo.Dispose();
      }
    }

    /// <summary>
    /// Offset handlers follow the rotation pattern: the whole offset triple goes to SetUvwOffset on
    /// each value change, and the offset undo record brackets each drag.
    /// </summary>
    private void OnUOffsetChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (e.PropertyName.CompareTo(nameof(SliderLocked.Value1)) == 0)
      {
        Point3d offset = GetUVWOffset();
        m_vm.SetUvwOffset(offset);
      }

      if (e.PropertyName.Equals(nameof(ChangeInteractive<double>.OnBeginChange)))
      {
        m_offset_undo = new InternalRdkViewModel.NewUndoRecord(Localization.LocalizeString("Set Uvw Offset", 2900), m_vm);
      }

      if (e.PropertyName.Equals(nameof(ChangeInteractive<double>.OnEndChanged)))
      {
        if (m_offset_undo != null)
          m_offset_undo.Dispose();
      }
    }

    /// <summary>
    /// Same as the U offset handler; only the localization id of the undo caption differs.
    /// </summary>
    private void OnVOffsetChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (e.PropertyName.CompareTo(nameof(SliderLocked.Value1)) == 0)
      {
        Point3d offset = GetUVWOffset();
        m_vm.SetUvwOffset(offset);
      }

      if (e.PropertyName.Equals(nameof(ChangeInteractive<double>.OnBeginChange)))
      {
        m_offset_undo = new InternalRdkViewModel.NewUndoRecord(Localization.LocalizeString("Set Uvw Offset", 2901), m_vm);
      }

      if (e.PropertyName.Equals(nameof(ChangeInteractive<double>.OnEndChanged)))
      {
        if (m_offset_undo != null)
          m_offset_undo.Dispose();
      }
    }

    /// <summary>
    /// Same as the U offset handler; only the localization id of the undo caption differs.
    /// </summary>
    private void OnWOffsetChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (e.PropertyName.CompareTo(nameof(SliderLocked.Value1)) == 0)
      {
        Point3d offset = GetUVWOffset();
        m_vm.SetUvwOffset(offset);
      }

      if (e.PropertyName.Equals(nameof(ChangeInteractive<double>.OnBeginChange)))
      {
        m_offset_undo = new InternalRdkViewModel.NewUndoRecord(Localization.LocalizeString("Set Uvw Offset", 2902), m_vm);
      }

      if (e.PropertyName.Equals(nameof(ChangeInteractive<double>.OnEndChanged)))
      {
        if (m_offset_undo != null)
          m_offset_undo.Dispose();
      }
    }
  }
}

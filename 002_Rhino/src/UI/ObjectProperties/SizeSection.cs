/*
 * Shows and edits the X, Y and Z size of a texture mapping as a collapsible section, reading from
 * and writing to a TextureMappingViewModel. The constructor builds the controls and layout, but
 * handlers are attached only when a caller runs RegisterControls. DisplayData copies the size and
 * lock state from the view model into three sliders. The slider handlers send edits back through
 * SetXyzSize, with m_internal_call blocking DisplayData while that call runs. When the lock is on,
 * moving one slider carries the other two along through SetLockedValue, and each drag is wrapped
 * in an undo record.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Geometry;
using Rhino.Render.DataSources;
using Rhino.UI.Controls;
using Rhino.UI.ViewModels;
using System;
using System.Collections.Generic;

namespace Rhino.UI.ObjectProperties
{
  class SizeSection : EtoCollapsibleSection3
  {
    /// <summary>
    /// Returned by Hidden. SetHidden assigns it, and both SetHidden and DisplayData force it to
    /// true when the mapping type is NONE.
    /// </summary>
    bool m_hidden;
    TextureMappingViewModel m_vm;

    TextureMappingSection m_tms;
    TwoLockButton m_size_lock_cb;

    SliderLocked m_x_size_updown;
    SliderLocked m_y_size_updown;
    SliderLocked m_z_size_updown;

    ImageButton m_one_to_one_btn;
    ImageButton m_equals_btn;
    ImageButton m_strange_btn;
    ImageButton m_size_to_image_aspect_btn;

    Label m_x_lb;
    Label m_y_lb;
    Label m_z_lb;

    /// <summary>
    /// Nesting counter around SetXyzSize calls. DisplayData returns at once while it is above zero,
    /// so slider values are not rewritten from the view model during the user's own edit.
    /// </summary>
    int m_internal_call = 0;

    /// <summary>
    /// Undo record opened on a slider's OnBeginChange and disposed on its OnEndChanged, so it spans
    /// every SetXyzSize call made during one drag.
    /// </summary>
    InternalRdkViewModel.NewUndoRecord m_size_undo = null;

    public override LocalizeStringPair Caption
    {
      get { return new LocalizeStringPair("Size XYZ", Localization.LocalizeString("Size XYZ", 1293)); }
    }

    public override bool InitiallyExpanded
    {
      get { return base.InitiallyExpanded; }
    }

    public override bool Hidden
    {
      get { return m_hidden; }
    }

    /// <summary>
    /// Falls back to 100 only while Content is null. The constructor assigns Content through
    /// InitializeLayout, so after construction the layout's own height is used.
    /// </summary>
    public override int SectionHeight
    {
      get
      {
        if (Content is not null)
          return Content.Height;
        return 100;
      }
    }

    /// <summary>
    /// Order matters: InitializeLayout places the controls that InitializeControls creates. No
    /// handlers are attached here.
    /// </summary>
    public SizeSection(TextureMappingViewModel ViewModel, TextureMappingSection tms)
    {
      m_vm = ViewModel;
      m_tms = tms;
      InitializeControls();
      InitializeLayout();
    }

    public void InitializeControls()
    {
      m_size_lock_cb = new TwoLockButton();
      m_size_lock_cb.ToolTip = Localization.LocalizeString("Lock Size", 2484);

      m_x_size_updown = new SliderLocked("ObjPropTextureMappingXSizeSlider", this);
      // Each axis slider starts at a 0 to 10 range with three decimals. AllowValuesToCrossRange
      // lets typed values fall outside that range.
      m_x_size_updown.SetMinMax(0, 10);
      m_x_size_updown.AllowValuesToCrossRange = true;
      m_x_size_updown.Decimals = 3;

      m_y_size_updown = new SliderLocked("ObjPropTextureMappingYSizeSlider", this);
      m_y_size_updown.SetMinMax(0, 10);
      m_y_size_updown.AllowValuesToCrossRange = true;
      m_y_size_updown.Decimals = 3;

      m_z_size_updown = new SliderLocked("ObjPropTextureMappingZSizeSlider", this);
      m_z_size_updown.SetMinMax(0, 10);
      m_z_size_updown.AllowValuesToCrossRange = true;
      m_z_size_updown.Decimals = 3;

      m_one_to_one_btn = new ImageButton() { 
        ToolTip = Localization.LocalizeString("Set size to one in all directions", 2323),
        Image = MappingIcons.Get(Rhino.Resources.ResourceIds.Svg_TextureMappingSetTextureSizeToOneInAllDirectionsSvg, 24),
        MaskImageWithBackgroundColorWhenDisabled = true
      };
      m_equals_btn = new ImageButton() { 
        ToolTip = Localization.LocalizeString("Set size to equal in all directions", 2324),
        Image = MappingIcons.Get(Rhino.Resources.ResourceIds.Svg_TextureMappingSetSizeToBeEqualInAllDirectionsSvg, 24),
        MaskImageWithBackgroundColorWhenDisabled = true
      };
      m_strange_btn = new ImageButton() { 
        ToolTip = Localization.LocalizeString("Fit to object by original mapping", 2325),
        Image = MappingIcons.Get(Rhino.Resources.ResourceIds.Svg_TextureMappingFitToObjectByOriginalMappingSvg, 24),
        MaskImageWithBackgroundColorWhenDisabled = true
      };
      m_size_to_image_aspect_btn = new ImageButton() { 
        ToolTip = Localization.LocalizeString("Set size to aspect ratio of image", 2326),
        Image = MappingIcons.Get(Rhino.Resources.ResourceIds.Svg_TextureMappingSetSizeToAspectRatioOfImageSvg, 24),
        MaskImageWithBackgroundColorWhenDisabled = true
      };

      // The same 24-pixel icons used above are passed again as ApplyTheme callbacks, one per
      // button.
      this.ApplyTheme(m_one_to_one_btn, c => c.Image = MappingIcons.Get(Rhino.Resources.ResourceIds.Svg_TextureMappingSetTextureSizeToOneInAllDirectionsSvg, 24));
      this.ApplyTheme(m_equals_btn, c => c.Image = MappingIcons.Get(Rhino.Resources.ResourceIds.Svg_TextureMappingSetSizeToBeEqualInAllDirectionsSvg, 24));
      this.ApplyTheme(m_strange_btn, c => c.Image = MappingIcons.Get(Rhino.Resources.ResourceIds.Svg_TextureMappingFitToObjectByOriginalMappingSvg, 24));
      this.ApplyTheme(m_size_to_image_aspect_btn, c => c.Image = MappingIcons.Get(Rhino.Resources.ResourceIds.Svg_TextureMappingSetSizeToAspectRatioOfImageSvg, 24));


      m_x_lb = RhinoLayout.NewLabel(Localization.LocalizeString("X", 2177));
      m_y_lb = RhinoLayout.NewLabel(Localization.LocalizeString("Y", 2178));
      m_z_lb = RhinoLayout.NewLabel(Localization.LocalizeString("Z", 2179));
    }

    public void InitializeLayout()
    {
      var xcomp = new TableLayout()
      {
        Padding = new Padding(0, 0, 0, 0),
        Rows = {
          null,
          new TableRow(m_x_size_updown),
          null
        }
      };

      var ycomp = new TableLayout()
      {
        Padding = new Padding(0, 0, 0, 0),
        Rows = {
          null,
          new TableRow(m_y_size_updown),
          null
        }
      };

      var zcomp = new TableLayout()
      {
        Padding = new Padding(0, 0, 0, 0),
        Rows = {
          null,
          new TableRow(m_z_size_updown),
          null
        }
      };

      var lock_cb = new TableLayout()
      {
        Rows = {
        null,
        m_size_lock_cb,
        null
        }
      };

      // The empty-string cell is the only cell that scales in width, so the lock stays at the left
      // and the four action buttons sit together at the right.
      var buttons = new TableLayout()
      {
        Padding = new Padding(0, 0, 0, 0),
        Rows = {
          null,
          new TableRow(new TableCell(lock_cb, false), new TableCell("", true), new TableCell(m_one_to_one_btn,false), new TableCell(m_equals_btn, false), new TableCell(m_strange_btn, false), new TableCell(m_size_to_image_aspect_btn, false)),
          null
        }
      };

      // Each axis label sits in a panel with 2 pixels of top padding, which shifts it down next to
      // its slider.
      var xLabelPanel = new Panel() { Content = m_x_lb, Padding = new Padding(0,2,0,0) };
      var yLabelPanel = new Panel() { Content = m_y_lb, Padding = new Padding(0,2,0,0) };
      var zLabelPanel = new Panel() { Content = m_z_lb, Padding = new Padding(0,2,0,0) };

      var trans = new TableLayout()
      {
        Padding = new Padding(0, 0, 0, 0),
        Spacing = new Size(2, 2),
        Rows = {
          new TableRow(new TableCell(xLabelPanel, false), new TableCell(xcomp, true)),
          new TableRow(new TableCell(yLabelPanel, false), new TableCell(ycomp, true)),
          new TableRow(new TableCell(zLabelPanel, false), new TableCell(zcomp, true))
        }
      };

      var lay = new TableLayout()
      {
        Spacing = new Size(2, 2),
        Rows = {
          new TableRow(buttons),
          new TableRow(trans)
        }
      };

      Content = lay;
    }

    /// <summary>
    /// Pulls the current size and lock state from the view model into the controls. Returns early
    /// while a slider handler is inside SetXyzSize, so the view model's values cannot override the
    /// slider being dragged.
    /// </summary>
    public void DisplayData()
    {
      if (m_internal_call > 0)
      {
        return;
      }

      // GetXyzSize fills the point by ref. A component equal to RhinoMath.UnsetValue marks that
      // axis as varying, and the slider shows its varies state instead of a number.
      Point3d xyz_size = new();
      m_vm.GetXyzSize(ref xyz_size);

      // The buttons start disabled and are enabled once any axis has a value. The lock branch
      // below then sets them again in both of its cases, so that branch decides their final state.
      m_one_to_one_btn.Enabled = false;
      m_equals_btn.Enabled = false;
      m_strange_btn.Enabled = false;

      if (xyz_size.X.Equals(RhinoMath.UnsetValue))
      {
        m_x_size_updown.SetVaries(true);
      }
      else
      {
        m_x_size_updown.SetVaries(false);
        m_x_size_updown.Value1 = (double)xyz_size.X;
        m_one_to_one_btn.Enabled = true;
        m_equals_btn.Enabled = true;
        m_strange_btn.Enabled = true;
      }

      if (xyz_size.Y.Equals(RhinoMath.UnsetValue))
      {
        m_y_size_updown.SetVaries(true);
      }
      else
      {
        m_y_size_updown.SetVaries(false);
        m_y_size_updown.Value1 = (double)xyz_size.Y;
        m_one_to_one_btn.Enabled = true;
        m_equals_btn.Enabled = true;
        m_strange_btn.Enabled = true;
      }

      if (xyz_size.Z.Equals(RhinoMath.UnsetValue))
      {
        m_z_size_updown.SetVaries(true);
      }
      else
      {
        m_z_size_updown.SetVaries(false);
        m_z_size_updown.Value1 = (double)xyz_size.Z;
        m_one_to_one_btn.Enabled = true;
        m_equals_btn.Enabled = true;
        m_strange_btn.Enabled = true;
      }

      // A null lock state disables the buttons and sliders. Otherwise the lock button and all
      // three sliders take the same locked flag, and everything is enabled.
      bool? locked = m_vm.LockXyzSizeOn();
      if (!locked.HasValue)
      {
        m_one_to_one_btn.Enabled = false;
        m_equals_btn.Enabled = false;
        m_strange_btn.Enabled = false;
        m_x_size_updown.Enabled = false;
        m_y_size_updown.Enabled = false;
        m_z_size_updown.Enabled = false;
      }
      else
      {
        m_size_lock_cb.Locked = locked.Value;
        m_x_size_updown.SetLock(locked.Value);
        m_y_size_updown.SetLock(locked.Value);
        m_z_size_updown.SetLock(locked.Value);
        m_one_to_one_btn.Enabled = true;
        m_equals_btn.Enabled = true;
        m_strange_btn.Enabled = true;
        m_x_size_updown.Enabled = true;
        m_y_size_updown.Enabled = true;
        m_z_size_updown.Enabled = true;
      }

      // A NONE mapping hides the section. Any other type asks the owning TextureMappingSection to
      // refresh its controls' enabled state.
      if (m_vm.TextureMappingType == TextureMapping_Types.NONE)
      {
        m_hidden = true;
      }
      else
      {
        m_tms.EnableDisableControls();
      }
    }

    /// <summary>
    /// Sets every control in the section to masterEnable, including the lock, the sliders, the four
    /// buttons and the labels. The aspect button ends equal to masterEnable, because its last
    /// assignment comes after the CanSizeToImageAspect result.
    /// </summary>
    public void MasterEnable(bool masterEnable)
    {
      m_size_to_image_aspect_btn.Enabled = m_vm.CanSizeToImageAspect();
      m_size_lock_cb.Enabled = masterEnable;
      m_x_size_updown.Enabled = masterEnable;
      m_y_size_updown.Enabled = masterEnable;
      m_z_size_updown.Enabled = masterEnable;
      m_one_to_one_btn.Enabled = masterEnable;
      m_equals_btn.Enabled = masterEnable;
      m_strange_btn.Enabled = masterEnable;
      m_size_to_image_aspect_btn.Enabled = masterEnable;
      m_x_lb.Enabled = masterEnable;
      m_y_lb.Enabled = masterEnable;
      m_z_lb.Enabled = masterEnable;
    }

    /// <summary>
    /// Attaches every handler. SetLockedValue and the OnEndChanged branches also call this to
    /// re-attach after detaching, so calls must stay paired with UnRegisterControls.
    /// </summary>
    public void RegisterControls()
    {
      m_size_lock_cb.MouseDown += OnSizeLockedChanged;

      m_x_size_updown.PropertyChanged += OnXSizeChanged;
      m_y_size_updown.PropertyChanged += OnYSizeChanged;
      m_z_size_updown.PropertyChanged += OnZSizeChanged;

      m_one_to_one_btn.Click += OnOneToOneClick;
      m_equals_btn.Click += OnEqualsClick;
      m_strange_btn.Click += OnStrangeClick;
      m_size_to_image_aspect_btn.Click += OnsizeToImageAspectClick;
    }

    /// <summary>
    /// Detaches every handler, so Value1 can be set from code without re-entering the size
    /// handlers.
    /// </summary>
    public void UnRegisterControls()
    {
      m_size_lock_cb.MouseDown -= OnSizeLockedChanged;

      m_x_size_updown.PropertyChanged -= OnXSizeChanged;
      m_y_size_updown.PropertyChanged -= OnYSizeChanged;
      m_z_size_updown.PropertyChanged -= OnZSizeChanged;

      m_one_to_one_btn.Click -= OnOneToOneClick;
      m_equals_btn.Click -= OnEqualsClick;
      m_strange_btn.Click -= OnStrangeClick;
      m_size_to_image_aspect_btn.Click -= OnsizeToImageAspectClick;
    }

    private void OnOneToOneClick(object sender, EventArgs e)
    {
      m_vm.Unitize();
    }

    private void OnEqualsClick(object sender, EventArgs e)
    {
      m_vm.Equalize();
    }

    /// <summary>
    /// Calls SizeToObjects on the view model, matching the button's tooltip.
    /// </summary>
    private void OnStrangeClick(object sender, EventArgs e)
    {
      m_vm.SizeToObjects();
    }

    private void OnsizeToImageAspectClick(object sender, EventArgs e)
    {
      m_vm.SizeToImageAspect();
    }

    /// <summary>
    /// A NONE mapping type keeps the section hidden whatever value is passed in.
    /// </summary>
    public void SetHidden(bool hidden)
    {
      m_hidden = hidden;
      if (m_vm.TextureMappingType == TextureMapping_Types.NONE)
      {
        m_hidden = true;
      }
    }

    /// <summary>
    /// Three property names are handled: Value1 while the value changes, OnBeginChange at the start
    /// of an edit, and OnEndChanged at its end. The Y and Z handlers below follow the same steps,
    /// with their own slider leading.
    /// </summary>
    void OnXSizeChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (e.PropertyName.CompareTo("Value1") == 0)
      {
        // With the lock on, Y and Z are rescaled from X before the size is read back, so one
        // SetXyzSize call carries all three axes.
        if (m_x_size_updown.IsLocked)
        {
          SetLockedValue(m_x_size_updown, m_y_size_updown);
          SetLockedValue(m_x_size_updown, m_z_size_updown);
        }

        var xyz_size = GetXYZSize();

        // The counter is raised only around this call, so DisplayData skips any refresh the view
        // model triggers from inside it.
        m_internal_call++;
        m_vm.SetXyzSize(xyz_size);
        m_internal_call--;
      }
      if (e.PropertyName.Equals("OnBeginChange"))
      {
        m_size_undo = new InternalRdkViewModel.NewUndoRecord(Localization.LocalizeString("Set Xyz Size", 2891), m_vm);
      }
      if (e.PropertyName.Equals("OnEndChanged"))
      {
        // Recomputes Y and Z from X's final value, runs the range check on each, then writes the
        // computed values back. Handlers are detached during the writes so these writes do not
        // re-enter this handler.
        if (m_x_size_updown.IsLocked)
        {
          var dy = SetLockedValue(m_x_size_updown, m_y_size_updown);
          var dz = SetLockedValue(m_x_size_updown, m_z_size_updown);

          m_y_size_updown.CheckMinMaxRangesAndAdjust(m_y_size_updown.Value1);
          m_z_size_updown.CheckMinMaxRangesAndAdjust(m_z_size_updown.Value1);

          UnRegisterControls();
          m_y_size_updown.UpdateRange = false;

          m_y_size_updown.Value1 = dy;
          m_y_size_updown.UpdateRange = true;
          m_z_size_updown.UpdateRange = false;

          m_z_size_updown.Value1 = dz;
          m_z_size_updown.UpdateRange = true;
          RegisterControls();
        }
        // Closing the record ends the undo step opened at OnBeginChange. The null check covers an
        // end event with no begin event before it.
        m_size_undo?.Dispose();
      }
    }

    /// <summary>
    /// Same steps as OnXSizeChanged, with Y leading and X and Z following.
    /// </summary>
    void OnYSizeChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (e.PropertyName.CompareTo("Value1") == 0)
      {
        if (m_y_size_updown.IsLocked)
        {
          SetLockedValue(m_y_size_updown, m_x_size_updown);
          SetLockedValue(m_y_size_updown, m_z_size_updown);
        }

        var xyz_size = GetXYZSize();
        m_internal_call++;
        m_vm.SetXyzSize(xyz_size);
        m_internal_call--;
      }
      if (e.PropertyName.Equals("OnBeginChange"))
      {
        m_size_undo = new InternalRdkViewModel.NewUndoRecord(Localization.LocalizeString("Set Xyz Size", 2892), m_vm);
      }
      if (e.PropertyName.Equals("OnEndChanged"))
      {
        if (m_y_size_updown.IsLocked)
        {
          var dx = SetLockedValue(m_y_size_updown, m_x_size_updown);
          var dz = SetLockedValue(m_y_size_updown, m_z_size_updown);

          m_x_size_updown.CheckMinMaxRangesAndAdjust(m_x_size_updown.Value1);
          m_z_size_updown.CheckMinMaxRangesAndAdjust(m_z_size_updown.Value1);

          UnRegisterControls();

          m_x_size_updown.UpdateRange = false;
          m_x_size_updown.Value1 = dx;
          m_x_size_updown.UpdateRange = true;

          m_z_size_updown.UpdateRange = false;
          m_z_size_updown.Value1 = dz;
          m_z_size_updown.UpdateRange = true;
          RegisterControls();
        }
        m_size_undo?.Dispose();
      }
    }

    /// <summary>
    /// Same steps as OnXSizeChanged, with Z leading and X and Y following.
    /// </summary>
    void OnZSizeChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (e.PropertyName.CompareTo("Value1") == 0)
      {
        if (m_z_size_updown.IsLocked)
        {
          SetLockedValue(m_z_size_updown, m_x_size_updown);
          SetLockedValue(m_z_size_updown, m_y_size_updown);
        }

        var xyz_size = GetXYZSize();
        m_internal_call++;
        m_vm.SetXyzSize(xyz_size);
        m_internal_call--;
      }
      if (e.PropertyName.Equals("OnBeginChange"))
      {
        m_size_undo = new InternalRdkViewModel.NewUndoRecord(Localization.LocalizeString("Set Xyz Size", 2893), m_vm);
      }
      if (e.PropertyName.Equals("OnEndChanged"))
      {
        if (m_z_size_updown.IsLocked)
        {
          var dx = SetLockedValue(m_z_size_updown, m_x_size_updown);
          var dy = SetLockedValue(m_z_size_updown, m_y_size_updown);

          m_x_size_updown.CheckMinMaxRangesAndAdjust(m_x_size_updown.Value1);
          m_y_size_updown.CheckMinMaxRangesAndAdjust(m_y_size_updown.Value1);

          UnRegisterControls();

          m_x_size_updown.UpdateRange = false;
          m_x_size_updown.Value1 = dx;
          m_x_size_updown.UpdateRange = true;

          m_y_size_updown.UpdateRange = false;
          m_y_size_updown.Value1 = dy;
          m_y_size_updown.UpdateRange = true;
          RegisterControls();
        }

        m_size_undo?.Dispose();
      }
    }

    /// <summary>
    /// The button is toggled here on MouseDown, and the new state goes straight to the view model.
    /// The sliders get the new state on the next DisplayData.
    /// </summary>
    void OnSizeLockedChanged(object sender, EventArgs e)
    {
      m_size_lock_cb.Locked = !m_size_lock_cb.Locked;
      m_vm.SetLockXyzSizeOn(m_size_lock_cb.Locked);
    }

    /// <summary>
    /// Moves slider `to` along with `from`, based on the values both sliders hold in LockedValue,
    /// and returns the value written. If from.Value1 is null, `to` is left unchanged and 0.0 is
    /// returned.
    /// </summary>
    double SetLockedValue(SliderLocked from, SliderLocked to)
    {
      // Handlers are detached so that writing to.Value1 does not start the `to` slider's own size
      // handler.
      UnRegisterControls();
      double toLocked = to.LockedValue;
      double val = 0.0;
      if (from.Value1 is not null)
      {
        double toValue = (double)from.Value1;
        // If `to` has a nonzero locked value, the change is proportional, for example from locked
        // 2, `to` locked 3, from now 4 gives 4 / 2 * 3 = 6. If `to` is locked at zero, the result
        // is from's offset alone: from locked 2 and now 5 gives 3.
        if (0 != toLocked)
        {
          double fromLocked = from.LockedValue;
          // A near-zero `from` locked value would make the division blow up, so the offset from
          // `from` is added to `to` instead: from locked 0, `to` locked 3, from now 1.5 gives 4.5.
          if (System.Math.Abs(fromLocked) < 0.000000000001)
            toValue = to.LockedValue + (double)from.Value1 - from.LockedValue;
          else
            toValue = (double)from.Value1 / fromLocked * toLocked;
        }
        else
          toValue = (double)from.Value1 - from.LockedValue;

        // UpdateRange is off only while Value1 is assigned and turned back on right after.
        to.UpdateRange = false;
        to.Value1 = toValue;
        val = toValue;
        to.UpdateRange = true;
      }
      // Runs whether or not a value was written, so handlers are attached when this method
      // returns.
      RegisterControls();
      return val;
    }
    
    /// <summary>
    /// The inverse of DisplayData's mapping: a slider in the varies state becomes
    /// RhinoMath.UnsetValue for that axis, so the view model can tell it apart from a real size.
    /// </summary>
    Point3d GetXYZSize()
    {
      Point3d p = new();
      if (m_x_size_updown.Varies)
        p.X = RhinoMath.UnsetValue;
      else
        p.X = (double)m_x_size_updown.Value1;
      if (m_y_size_updown.Varies)
        p.Y = RhinoMath.UnsetValue;
      else
        p.Y = (double)m_y_size_updown.Value1;
      if (m_z_size_updown.Varies)
        p.Z = RhinoMath.UnsetValue;
      else
        p.Z = (double)m_z_size_updown.Value1;
      return p;
    }

    /// <summary>
    /// Looks up each runtime serial number and skips any that return null, so the array can be
    /// shorter than the input list. The objects keep the list's order.
    /// </summary>
    private Rhino.DocObjects.RhinoObject[] SerialNumbersToObjectArray(List<uint> sn_objects)
    {
      List<Rhino.DocObjects.RhinoObject> rh_objectList = new List<Rhino.DocObjects.RhinoObject>();
      foreach (uint obj_sn in sn_objects)
      {
        Rhino.DocObjects.RhinoObject obj = Rhino.DocObjects.RhinoObject.FromRuntimeSerialNumber(obj_sn);
        if (obj is not null)
          rh_objectList.Add(obj);
      }
      Rhino.DocObjects.RhinoObject[] rh_objectArray = new Rhino.DocObjects.RhinoObject[rh_objectList.Count];
      for (int i = 0; i < rh_objectList.Count; i++)
        rh_objectArray[i] = rh_objectList[i];
      return rh_objectArray;
    }
  }
}

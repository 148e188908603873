/*
Miscellaneous properties pages for objects:
*/
#region usings
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.PlugIns;
using Rhino.UI.Forms;
using Rhino.UI.Controls;
using System.IO;
using Rhino.Render;
using Rhino.DocObjects;
using Rhino.Runtime;
using Rhino.Display;
using System.Linq;


#endregion

namespace Rhino.UI.ObjectProperties
{
  class ClippingSectionObjectPropertiesPanel : Panel, IObjectPropertiesPage
  {
    /// <summary>
    /// Created once in the constructor and used as the DataContext for every bound control.
    /// UpdatePage and the button handlers call into it, so its state is what the page shows.
    /// </summary>
    ClippingSectionObjectPropertiesViewModel ViewModel;
    /// <summary>
    /// Does no work and reports Success for any input.
    /// </summary>
    public Result RunScript(ObjectPropertiesPageEventArgs e)
    {
      return Result.Success;
    }

    /// <summary>
    /// Returns early when the selection has no clipping planes, so the view model is only refreshed
    /// for selections that contain at least one.
    /// </summary>
    public void UpdatePage(ObjectPropertiesPageEventArgs e)
    {
      if (!e.IncludesObjectsType(ObjectType.ClipPlane))
        return;
      if (ViewModel != null)
        ViewModel.UpdatePage(e);
    }

    /// <summary>
    /// Passed to the host as the predicate that decides whether the page appears. Each clipping
    /// plane in the selection is checked with IsSectionObject, and the loop stops at the first one
    /// that passes. For example, with two clip planes where only the second is a section object,
    /// the first check returns false, the second returns true, and the loop breaks with true. A
    /// selection with no clip planes returns false.
    /// </summary>
    static bool ShouldIncludePage(IObjectPropertiesPage sender, ObjectPropertiesPageEventArgs e)
    {
      if (!e.IncludesObjectsType(ObjectType.ClipPlane))
        return false;

      var clipPlanes = e.Objects.Where(c => c.ObjectType == ObjectType.ClipPlane);
      var b = false;
      foreach (var obj in clipPlanes)
      {
        if (IsSectionObject(new ObjRef(obj)))
        {
          b = true;
          break;
        }
      }
      return b;
    }

    /// <summary>
    /// The page can only be built through this host, because the constructor is private and is
    /// reached only through the factory lambda passed last. The localized title is shown to the
    /// user, while the next strings and numbers are passed through unchanged.
    /// </summary>
    public static ObjectPropertiesPageHost NewHost()
    {
      return new ObjectPropertiesPageHost(
          Localization.LocalizeString("Clipping Section Properties", 2980),
          "Clipping Section Properties",
          "prop_section_tools",
          PropertyPageType.ClippingPlane,
          502,
          ShouldIncludePage,
          (sender) => { return new ClippingSectionObjectPropertiesPanel(sender); } );
    }

    /// <summary>
    /// Asks the host through the "SectionTools" named callback whether the object with this runtime
    /// serial number is a section object. The answer is read back from the same args object under
    /// "result". If no handler sets "result", the method falls through and returns false. The using
    /// block disposes the args after the answer is read.
    /// </summary>
    public static bool IsSectionObject(ObjRef obj)
    {
      using (var args = new NamedParametersEventArgs())
      {
        args.Set("mode", 123);
        args.Set("sn", obj.RuntimeSerialNumber);
        HostUtils.ExecuteNamedCallback("SectionTools", args);
        if (args.TryGetBool("result", out bool b))
          return b;
      }
      return false;
    }


    /// <summary>
    /// A field initializer runs before the constructor body, so this text is already set when
    /// CreateUi assigns it as the depth control's alternate text.
    /// </summary>
    string m_varies = Localization.LocalizeString("(varies)", 2989);
    /// <summary>
    /// Order matters here: the view model must exist before CreateUi binds controls to it and
    /// before button handlers call it.
    /// </summary>
    ClippingSectionObjectPropertiesPanel(ObjectPropertiesPageHost host)
    {
      ViewModel = new ClippingSectionObjectPropertiesViewModel(host);
      DataContext = ViewModel;
      CreateUi();
    }

    void CreateUi()
    {
      var layout = new TableLayout
      {
        Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel),
        Padding = RhinoLayout.Padding(RhinoLayout.PaddingType.RhinoPropertiesPage)
      };

      // The text box is two-way bound to the view model's name through the inherited DataContext.
      var nameTextBox = new TextBox
      {
        ShowBorder = true
      };
      nameTextBox.BindDataContext((TextBox c) => c.Text, (ClippingSectionObjectPropertiesViewModel m) => m.NameAttribute);

      // Depth accepts 0 up to Double.MaxValue, shown to one decimal place. While DepthVaries is
      // true, the control shows "(varies)" in the disabled-text colour instead of a number.
      var depthUpDown = new Controls.NumericUpDownWithUnitParsing(true)
      {
        MinValue = 0,
        MaxValue = Double.MaxValue,
        DecimalPlaces = 1,
        AlternateText = m_varies
      };
      depthUpDown.BindDataContext((NumericUpDownWithUnitParsing c) => c.Value, (ClippingSectionObjectPropertiesViewModel m) => m.Depth);
      depthUpDown.BindDataContext((NumericUpDownWithUnitParsing c) => c.IsAlternateTextVisible, (ClippingSectionObjectPropertiesViewModel m) => m.DepthVaries);
      depthUpDown.AlternateTextColor = ApplicationSettings.AppearanceSettings.GetPaintColor(ApplicationSettings.PaintColor.TextDisabled).ToEto();

      // Enabled follows DepthControlEnabled, which is a different property from the checkbox's
      // DepthEnabled. The view model decides how the two relate.
      depthUpDown.BindDataContext(c => c.Enabled, (ClippingSectionObjectPropertiesViewModel m) => m.DepthControlEnabled);

      var depthCheckBox = new CheckBox() { ToolTip = Localization.LocalizeString("Enable custom clipping depth",3014) };
      depthCheckBox.BindDataContext((CheckBox c) => c.Checked, (ClippingSectionObjectPropertiesViewModel m) => m.DepthEnabled);

      // Both the item list and the selected index come from the view model, so changing either
      // there updates the drop-down.
      var lineSourceDropDown = new DropDown();
      lineSourceDropDown.BindDataContext((DropDown c) => c.DataStore, (ClippingSectionObjectPropertiesViewModel m) => m.SectionSourceItems);
      lineSourceDropDown.BindDataContext((DropDown c) => c.SelectedIndex, (ClippingSectionObjectPropertiesViewModel m) => m.SectionSourceSelectedIndex);

      lineSourceDropDown.DropDownClosed += (sender, args) =>
      {
        // ClosedDropDown is queued with AsyncInvoke, so it runs on the UI thread after the
        // DropDownClosed handler has returned rather than inside it.
        Application.Instance.AsyncInvoke(() =>
        {
          ViewModel?.ClosedDropDown();
        });
      };

      var flipLineDirectionButton = new Button { Text = Localization.LocalizeString("Flip Direction", 2992) };
      flipLineDirectionButton.Click += (sender, args) =>
      {
        ViewModel.FlipDirectionClick();
      };

      // One row per view, single-select, with no header. The only column renders each item with a
      // ClippingPlaneGridTable cell, which is marked editable so its checkbox can be toggled.
      var gridView = new TreeGridView
      {
        Height = 200,
        ShowHeader = false,
        Border = BorderType.Line,
        GridLines = GridLines.None,
        AllowMultipleSelection = false
      };
      // Unlike the other controls, this binding names ViewModel as its source directly instead of
      // going through DataContext.
      gridView.Bind((TreeGridView c) => c.DataStore, ViewModel, (ClippingSectionObjectPropertiesViewModel m) => m.TreeGridItemCollection);
      gridView.Columns.Add(new GridColumn() { DataCell = CustomCell.Create<ClippingPlaneGridTable>(), Editable = true, Expand = true });

      var resetViewsButton = new Button { Text = Localization.LocalizeString("Reset Views", 2995) };
      resetViewsButton.Click += (sender, args) =>
      {
        ViewModel.ResetViewsClick();
      };

      var create2dLayoutButton = new Button { Text = Localization.LocalizeString("Create 2D Layout", 3024) };
      create2dLayoutButton.Click += (s, e) => { ViewModel.Create2DLayoutClick(); };
      var layoutBackgroundCheckBox = new CheckBox();
      layoutBackgroundCheckBox.BindDataContext((CheckBox c) => c.Checked, (ClippingSectionObjectPropertiesViewModel m) => m.LayoutBackground);
      layoutBackgroundCheckBox.BindDataContext((CheckBox c) => c.Enabled, (ClippingSectionObjectPropertiesViewModel m) => m.LayoutControlsEnabled);

      var layoutProjectionDropDown = new DropDown();
      layoutProjectionDropDown.BindDataContext((DropDown c) => c.DataStore, (ClippingSectionObjectPropertiesViewModel m) => m.LayoutGripList);
      layoutProjectionDropDown.BindDataContext((DropDown c) => c.Enabled, (ClippingSectionObjectPropertiesViewModel m) => m.LayoutControlsEnabled);
      layoutProjectionDropDown.BindDataContext((DropDown c) => c.SelectedIndex, (ClippingSectionObjectPropertiesViewModel m) => m.SelectedLayoutGripIndex);

      var layoutProjectionDropDown2 = new DropDown();
      layoutProjectionDropDown2.BindDataContext((DropDown c) => c.DataStore, (ClippingSectionObjectPropertiesViewModel m) => m.LayoutProjection);
      layoutProjectionDropDown2.BindDataContext((DropDown c) => c.Enabled, (ClippingSectionObjectPropertiesViewModel m) => m.LayoutControlsEnabled);
      layoutProjectionDropDown2.BindDataContext((DropDown c) => c.SelectedIndex, (ClippingSectionObjectPropertiesViewModel m) => m.SelectedLayoutProjectionIndex);

      // With WhenDoneChanging, the bound LayoutAngle is written only when editing finishes, not on
      // each keystroke or step.
      var layoutAngleUpDown = new NumericUpDownWithUnitParsing(true)
      {
        ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.WhenDoneChanging
      };

      layoutAngleUpDown.BindDataContext((NumericUpDownWithUnitParsing c) => c.Value, (ClippingSectionObjectPropertiesViewModel m) => m.LayoutAngle);
      layoutAngleUpDown.BindDataContext((NumericUpDownWithUnitParsing c) => c.Enabled, (ClippingSectionObjectPropertiesViewModel m) => m.LayoutControlsEnabled);

      var layoutShowLabelCheckBox = new CheckBox();
      layoutShowLabelCheckBox.BindDataContext((CheckBox c) => c.Checked, (ClippingSectionObjectPropertiesViewModel m) => m.LayoutShowLabel);
      layoutShowLabelCheckBox.BindDataContext((CheckBox c) => c.Enabled, (ClippingSectionObjectPropertiesViewModel m) => m.LayoutControlsEnabled);

      // These layout buttons share LayoutControlsEnabled, so they enable and disable together with
      // the layout checkboxes and drop-downs.
      var newPlacementPointButton = new Button { Text = Localization.LocalizeString("Set New Placement Point", 2993) };
      newPlacementPointButton.BindDataContext((Button c) => c.Enabled, (ClippingSectionObjectPropertiesViewModel m) => m.LayoutControlsEnabled);
      newPlacementPointButton.Click += (s, e) => { ViewModel.SetPlacementPointClick(); };

      var projectionTargetButton = new Button { Text = Localization.LocalizeString("Set New Perspective Target Point", 2994) };
      projectionTargetButton.BindDataContext((Button c) => c.Enabled, (ClippingSectionObjectPropertiesViewModel m) => m.LayoutControlsEnabled);
      projectionTargetButton.Click += (s, e) => { ViewModel.ProjectionTargetClick(); };

      var updateLayoutButton = new Button { Text = Localization.LocalizeString("Update 2D Layout", 3026) };
      updateLayoutButton.BindDataContext((Button c) => c.Enabled, (ClippingSectionObjectPropertiesViewModel m) => m.LayoutControlsEnabled);
      updateLayoutButton.Click += (sender, args) => { ViewModel.UpdateLayoutClick(); };

      var optionsList = new OptionsList(true, 0, false);

      optionsList.AddSection(Localization.LocalizeString("Clipping Plane",3027), 0);
      optionsList.AddSectionItem(Localization.LocalizeString("Name", 3028), nameTextBox, 2);
      optionsList.AddSectionItem(Localization.LocalizeString("Custom Depth", 3029), depthCheckBox, 2);
      optionsList.AddSectionItem(Localization.LocalizeString("Depth Value", 3007), depthUpDown, 2);
      optionsList.AddSectionItem(Localization.LocalizeString("Section Style", 3009), lineSourceDropDown, 2);
      optionsList.AddSectionItem(flipLineDirectionButton, false, 2);
      // This overload takes a caption and a flag instead of a control, so it adds a text row that
      // heads the grid added next.
      optionsList.AddSectionItem(Localization.LocalizeString("Views Clipped", 3010), true, 2);
      optionsList.AddSectionItem(gridView, 2);
      optionsList.AddSectionItem(resetViewsButton, 2);

      optionsList.AddSectionItem(new Label(), 2);

      // ScaleHeight lets the single row holding the options list take up the panel's spare
      // vertical space.
      layout.Rows.Add(new TableRow(new TableCell(optionsList, false)) { ScaleHeight = true });
      Content = layout;
      DataContext = ViewModel;
    }
  }

  // column 1: bool?
  // column 2: image
  // column 3: string
  class ClippingPlaneGridTable : TableLayout
  {
    /// <summary>
    /// Built once per grid cell. Its bindings resolve against the ClippingPlaneTreeGridItem the
    /// grid assigns as the cell's DataContext.
    /// </summary>
    public ClippingPlaneGridTable()
    {
      Spacing = new Size(4, 8);
      var activeCheckBox = new CheckBox();
      // The checkbox is hidden on parent rows, so only leaf rows can be toggled, and only while
      // IsEnabled is true.
      activeCheckBox.BindDataContext(c => c.Checked, (ClippingPlaneTreeGridItem m) => m.IsSelected);
      activeCheckBox.BindDataContext(c => c.Visible, (ClippingPlaneTreeGridItem m) => !m.IsParent);
      activeCheckBox.BindDataContext(c => c.Enabled, (ClippingPlaneTreeGridItem m) => m.IsEnabled);
      var imageView = new ImageView();
      imageView.BindDataContext(c => c.Image, (ClippingPlaneTreeGridItem m) => m.Image);
      var viewLabel = new Label { TextAlignment = TextAlignment.Left, Wrap = WrapMode.None };
      viewLabel.BindDataContext(c => c.Text, (ClippingPlaneTreeGridItem m) => m.ViewName);
      var activeImageView = new ImageView();
      activeImageView.BindDataContext(c => c.Image, (ClippingPlaneTreeGridItem m) => m.ActiveImage);
      activeImageView.BindDataContext(c => c.Visible, (ClippingPlaneTreeGridItem m) => m.DetailIsActive);

      // Only the checkbox, the image and the label go into the row. The label's cell is the only
      // one that scales, so it takes the remaining width.
      Rows.Add(new TableRow(
        new TableCell(activeCheckBox, false),
        new TableCell(imageView, false),
        new TableCell(viewLabel, true)
      ));
    }
  }

}

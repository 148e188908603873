/*
 * Builds an Eto properties page for the selected Rhino objects, with rows for general, render
 * mesh, rendering and isocurve attributes plus Match and Details buttons. Every control is bound
 * through BindDataContext to an ObjectPropertiesViewModel, which the view model constructors
 * either share per document through RuntimeData or create privately. The host pushes selection
 * changes in through UpdatePage and UpdateSelectedObjects, and button clicks and closed dropdowns
 * call the view model's dialog and action methods. While the page is shown it listens to static
 * document events, sets flags, and defers the refresh to one Idle pass that unhooks itself.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Runtime;
using Rhino.UI.Controls;
using System;
using System.Linq;
using System.Reflection;

#pragma warning disable CA1416

namespace Rhino.UI.ObjectProperties
{
  /// <summary>
  /// Page implementation returned by the host factory in NewHost; it also implements
  /// IObjectPropertiesPage so the host can call UpdatePage and RunScript on it.
  /// </summary>
  class ObjectPropertiesPanel : Panel, IObjectPropertiesPage
  {
    /// <summary>
    /// Source of every binding in ConstructUi; the constructors must assign it before ConstructUi
    /// runs, because ConstructUi reads it directly.
    /// </summary>
    public ObjectPropertiesViewModel ViewModel;
    public ObjectPropertiesPageHost Host { get; }
    /// <summary>
    /// Raised by the section style table event and cleared by RhinoApp_Idle after the section list
    /// is rebuilt.
    /// </summary>
    private bool m_section_style_event;
    /// <summary>
    /// Raised when an object's linetype index changes and cleared by RhinoApp_Idle after the view
    /// model re-reads the selection.
    /// </summary>
    private bool m_refresh;

    /// <summary>
    /// The document comes from the first selected object, so an empty selection yields a private
    /// view model tied to the host instead of the shared per-document one.
    /// </summary>
    public ObjectPropertiesPanel(ObjectPropertiesPageHost host)
    {
      Host = host;
      var doc = host.SelectedObjects.FirstOrDefault()?.Document;
      if (doc is null)
      {
        ViewModel = new ObjectPropertiesViewModel(host);
        DataContext = ViewModel;
      }
      else
      {
        // RuntimeData is keyed by the view model's type, so later panels for the same document ask
        // for the same entry; the factory ignores its own argument and uses the captured
        // document's serial number.
        DataContext = ViewModel = doc.RuntimeData.GetValue<ObjectPropertiesViewModel>(typeof(ObjectPropertiesViewModel), 
          rhinoDoc => new ObjectPropertiesViewModel(doc.RuntimeSerialNumber));
      }

      ConstructUi();
    }

    /// <summary>
    /// Host-less variant: the serial number is resolved to a document, and if that fails the view
    /// model is still built from the raw serial number but is not stored anywhere.
    /// </summary>
    public ObjectPropertiesPanel(uint documentSerialNumber)
    {
      Host = null;
      var rhinoDoc = RhinoDoc.FromRuntimeSerialNumber(documentSerialNumber);
      if (rhinoDoc is null)
      {
        ViewModel = new ObjectPropertiesViewModel(documentSerialNumber);
        DataContext = ViewModel;
      }
      else 
      {
        DataContext = ViewModel = rhinoDoc.RuntimeData.GetValue<ObjectPropertiesViewModel>(typeof(ObjectPropertiesViewModel),
          rhinoDoc2 => new ObjectPropertiesViewModel(documentSerialNumber));
      }

      ConstructUi();
    }

    /// <summary>
    /// Always creates a fresh, unshared view model; the selection is applied only after
    /// ConstructUi, so the controls are already bound when the view model's values change.
    /// </summary>
    public ObjectPropertiesPanel(uint documentSerialNumber, RhinoObject[] selectedObjects)
    {
      Host = null;
      DataContext = ViewModel = new ObjectPropertiesViewModel(documentSerialNumber);
      ConstructUi();
      UpdateSelectedObjects(documentSerialNumber, selectedObjects);
    }

    /// <summary>
    /// An empty array returns early and leaves the previous selection showing; the array must not
    /// be null, since Any() throws on null.
    /// </summary>
    public void UpdateSelectedObjects(uint documentRuntimeSerial, RhinoObject[] selectedObjects)
    {
      if (!selectedObjects.Any())
        return;
      ViewModel.UpdateSelections(documentRuntimeSerial, selectedObjects);
    }

    /// <summary>
    /// With a document that has no selected objects (sub-object selections count, via the true
    /// argument) the view model is cleared to an empty array; a null document, or any selection, is
    /// passed on to OnUpdatePage.
    /// </summary>
    public void UpdatePage(ObjectPropertiesPageEventArgs e)
    {
      var doc = e.Document;

      if (doc != null && !doc.Objects.SelectedObjectsExist(ObjectType.AnyObject, true))
      {
        ViewModel.SelectedObjects = Array.Empty<RhinoObject>();
      }
      else
        ViewModel.OnUpdatePage(e);
    }

    /// <summary>
    /// Public and called once per constructor; it sets SetupUi on the view model first, then builds
    /// each control, binds it to view model properties by name, and lays the rows out in display
    /// order.
    /// </summary>
    public void ConstructUi()
    {
      ViewModel.SetupUi = true;

      // Read-only, borderless text box that takes the panel's background colour; its text and
      // tooltip both show ObjectShortDescription.
      var objTypeLabel = new TextBox
      {
        ReadOnly = true,
        ShowBorder = false,
        BackgroundColor = BackgroundColor,
      }
      .BindDataContext(c => c.Text, (ObjectPropertiesViewModel m) => m.ObjectShortDescription)
      .BindDataContext(c => c.ToolTip, (ObjectPropertiesViewModel m) => m.ObjectShortDescription);

      TextBox txt_name = new TextBox { ShowBorder = true };
      // The binding is kept in a variable so the focus handlers can change its mode; Manual mode
      // stops automatic updates in either direction while the user is typing.
      var txt_binding = BindableExtensions.BindDataContext(txt_name, c => c.Text, (ObjectPropertiesViewModel m) => m.ObjectName);
      txt_name.BindDataContext(c => c.ToolTip, (ObjectPropertiesViewModel m) => m.ObjectName);
      txt_name.GotFocus += (sender, args) =>
      {
        txt_binding.Mode = DualBindingMode.Manual;
      };
      // Leaving the box always writes its text to the view model, whatever key or click caused
      // focus loss, then restores two-way binding and updates it once.
      txt_name.LostFocus += (sender, args) =>
      {
        ViewModel.ObjectName = txt_name.Text;
        txt_binding.Mode = DualBindingMode.TwoWay;
        txt_binding.Update(BindingUpdateMode.Destination); // commit value
      };
      // Delete is ignored and only Enter and Escape are acted on. Escape does not restore the old
      // name: focus goes to the main window, and the LostFocus handler then commits whatever text
      // is in the box.
      txt_name.KeyDown += (sender, e) =>
      {
        if (e is null || e.Key == Keys.Delete) return;
        if (e.Key != Keys.Enter && e.Key != Keys.Escape)
          return;
        // Enter with null text returns without touching the name or focus.
        if (e.Key == Keys.Enter)
        {
          var text = txt_name.Text;
          if (text != null)
          {
            char[] chars = new[] { '(', ')', '[', ']', '{', '}' };
            // Example: entering "(abc" and pressing Enter clears the box, so the name written on
            // the next line is the empty string before focus moves to the main window.
            if (text.Length>0 && Array.IndexOf(chars, text[0])>=0)
            {
              txt_name.Text = string.Empty;
              txt_name.Focus();
              e.Handled = true; // prevent writing ')' or ']' or '}' to textbox 
            }

            ViewModel.ObjectName = txt_name.Text;
            e.Handled = true;
            RhinoApp.SetFocusToMainWindow();
          }
          return;
        }
        
        RhinoApp.SetFocusToMainWindow();
      };      
      // Layer row: the dropdown gets the layer index, the document serial number, a varies flag
      // and a refresh trigger all from the view model.
      LayerDropDown layer_dd = new LayerDropDown();
      layer_dd.BindDataContext(c => c.LayerIndex, (ObjectPropertiesViewModel m) => m.LayerIndex);
      layer_dd.BindDataContext(c => c.DocumentSerialNumber, (ObjectPropertiesViewModel m) => m.DocumentSerialNumber);
      layer_dd.BindDataContext(c => c.LayerVaries, (ObjectPropertiesViewModel m) => m.LayerVaries);
      layer_dd.BindDataContext(c => c.Refresh, (ObjectPropertiesViewModel m) => m.RefreshLayers);
      // Shared static handler; see OnKeyDown for the Enter, Escape, Delete and minus-key rules.
      layer_dd.KeyDown += OnKeyDown;

      DropDown displayColorIndex_dd = new DropDown();
      displayColorIndex_dd.BindDataContext(c => c.DataStore, (ObjectPropertiesViewModel m) => m.DisplayColorItems);
      // The dropdown and the swatch below both bind DisplayColorSelectedIndex, so picking a source
      // in one updates the icon in the other.
      displayColorIndex_dd.BindDataContext(c => c.SelectedIndex, (ObjectPropertiesViewModel m) => m.DisplayColorSelectedIndex);
      displayColorIndex_dd.KeyDown += OnKeyDown;

      ColorPatch displayColorSwatch = new ColorPatch { Width = 32 };
      displayColorSwatch
        .BindDataContext(c => c.SelectedIconIndex, (ObjectPropertiesViewModel m) => m.DisplayColorSelectedIndex)
        .BindDataContext(c => c.Color, (ObjectPropertiesViewModel m) => m.DisplayColor)
        .BindDataContext(c => c.Varies, (ObjectPropertiesViewModel m) => m.DisplayColorVaries)
        .BindDataContext(c => c.IsPerFace, (ObjectPropertiesViewModel m) => m.IsPerFaceColor)
        .BindDataContext(c => c.IsCustom, (ObjectPropertiesViewModel m) => m.IsCustomColor);

      // Clicking the swatch asks the view model for a custom display colour rather than changing
      // the dropdown directly.
      displayColorSwatch.Click += (sender, args) => 
      {
        ViewModel.ChangeCustomDisplayColor();
      };
      displayColorSwatch.KeyDown += OnKeyDown;

      // Horizontal gap only, taken from the properties-page spacing, so swatch and dropdown sit on
      // one line; only the dropdown cell scales.
      var displayColorTable = new TableLayout { Padding = 0, Spacing = new Size(RhinoLayout.Spacing(RhinoLayout.SpacingType.PropertiesPage).Width, 0) };
      displayColorTable.Rows.Add(new TableRow(
        new TableCell(displayColorSwatch, false),
        new TableCell(displayColorIndex_dd, true)
      ));

      DropDown linetype_dd = new DropDown();
      linetype_dd.BindDataContext(c => c.DataStore, (ObjectPropertiesViewModel m) => m.LineTypeItems);
      linetype_dd.BindDataContext(c => c.SelectedIndex, (ObjectPropertiesViewModel m) => m.LinetypeIndex);
      linetype_dd.KeyDown += OnKeyDown;


      //Per commonuserinterface issue RH-40207
      bool dd_linetype_cancel = false;
      PointF location = PointF.Empty;
      linetype_dd.KeyDown += (sender, args) =>
      {
        if (args.Key == Keys.Escape)
        {
          dd_linetype_cancel = true;
        }
      };
      linetype_dd.MouseDown += (sender, args) =>
      {
        location = args.Location;
      };
      // Every close opens the linetype dialog unless Escape set the flag (the flag is consumed
      // here) or the recorded X is negative; the dialog is queued with AsyncInvoke so it runs
      // after the dropdown has finished closing, and the null-conditional guards the later call.
      linetype_dd.DropDownClosed += (sender, args) =>
      {
        if (dd_linetype_cancel)
        {
          dd_linetype_cancel = false;
          return;
        }

        if (location.X < 0) return; // keyboard activation
        Application.Instance.AsyncInvoke(() => { ViewModel?.ShowLinetypeDialog(); });
      };

      // Linetype scale accepts 0 up to double.MaxValue in 0.1 steps with three decimals, and shows
      // the localized "(varies)" text when the selection disagrees; its maximum keeps it out of
      // OnKeyDown's minus-key rule.
      NumericUpDownWithUnitParsing linetypeScale_nud = new NumericUpDownWithUnitParsing(true)
      {
        ShowBorder = true,
        AlternateText = Localization.LocalizeString("(varies)", 2118),
        MinValue = 0.0,
        MaxValue = double.MaxValue,
        Increment = 0.1,
        DecimalPlaces = 3,
      }
      .BindDataContext(c => c.Value, (ObjectPropertiesViewModel m) => m.LinetypeScale)
      .BindDataContext(c => c.IsAlternateTextVisible, (ObjectPropertiesViewModel m) => m.LinetypeScaleVaries);
      linetypeScale_nud.KeyDown += OnKeyDown;


      DropDown plotColor_dd = new DropDown();
      plotColor_dd.BindDataContext(c => c.DataStore, (ObjectPropertiesViewModel m) => m.PlotColorItems);
      plotColor_dd.BindDataContext(c => c.SelectedIndex, (ObjectPropertiesViewModel m) => m.PlotColorSelectedIndex);
      plotColor_dd.KeyDown += OnKeyDown;

      // Same swatch-plus-dropdown pattern as display colour, with IsPrintColor set and
      // PlotColorSelectedIndex shared between both controls; clicking opens the plot colour
      // picker.
      ColorPatch plotColor_colorPatch = new ColorPatch { IsPrintColor = true, Width = 32 };
      plotColor_colorPatch
        .BindDataContext(c => c.SelectedIconIndex, (ObjectPropertiesViewModel m) => m.PlotColorSelectedIndex)
        .BindDataContext(c => c.Color, (ObjectPropertiesViewModel m) => m.PrintColor)
        .BindDataContext(c => c.Varies, (ObjectPropertiesViewModel m) => m.PlotColorVaries);

      plotColor_colorPatch.Click += (sender, args) =>
      {
        ViewModel.ShowPlotColorPickerDialog();
      };
      plotColor_colorPatch.KeyDown += OnKeyDown;

      var plotColorTable = new TableLayout { Padding = 0, Spacing = new Size(RhinoLayout.Spacing(RhinoLayout.SpacingType.PropertiesPage).Width, 0) };
      plotColorTable.Rows.Add(new TableRow(
          new TableCell(plotColor_colorPatch, false),
          new TableCell(plotColor_dd, true)
      ));

      // The combo receives source, weight, varies flag and width text as separate bindings.
      PlotWeightComboBox plotWeight_cb = new PlotWeightComboBox()
      .BindDataContext(c => c.PlotWeightVaries, (ObjectPropertiesViewModel m) => m.PlotWeightVaries)
      .BindDataContext(c => c.PlotWeightSource, (ObjectPropertiesViewModel m) => m.PlotWeightSource)
      .BindDataContext(c => c.PlotWeight, (ObjectPropertiesViewModel m) => m.PlotWeight)
      .BindDataContext(c => c.PlotWidthText, (ObjectPropertiesViewModel m) => m.PrintWidthText);
      plotWeight_cb.KeyDown += OnKeyDown;

      DropDown section_dd = new DropDown();
      section_dd.BindDataContext(c => c.DataStore, (ObjectPropertiesViewModel m) => m.SectionItems);
      section_dd.BindDataContext(c => c.SelectedIndex, (ObjectPropertiesViewModel m) => m.SectionSelectedIndex);
      section_dd.KeyDown += OnKeyDown;

      // RH-48094 - The DropDown doesn't like handling the event, so this uses an
      // async invoke to trigger the dialog. This ensures the event fires _after_
      // the DropDown has closed.
      // In practice, this means that:
      //   A) The dropdown closes, but they task of showing the dialog
      //      animation is scheduled for the next event loop
      //   B) A small delay occurs (which may actually render the dropdown)
      //   C) The dialog appears
      section_dd.DropDownClosed += (_, __) =>
      {
        Application.Instance.AsyncInvoke(() => { ViewModel?.ShowSectionStylePickerDialog(); });
      };

      DropDown displayOverride_dd = new DropDown();
      displayOverride_dd.BindDataContext(c => c.DataStore, (ObjectPropertiesViewModel m) => m.DisplayOverrideSourceItems);
      displayOverride_dd.BindDataContext(c => c.SelectedIndex, (ObjectPropertiesViewModel m) => m.DisplayOverrideSelectedIndex);
      // Enabled is bound, so the display mode row can be greyed out by the view model.
      displayOverride_dd.BindDataContext(c => c.Enabled, (ObjectPropertiesViewModel m) => m.DisplayOverrideEnabled);
      displayOverride_dd.KeyDown += OnKeyDown;

      // RH-48094 - The DropDown doesn't like handling the event, so this uses an
      // async invoke to trigger the dialog. This ensures the event fires _after_
      // the DropDown has closed.
      // In practice, this means that:
      //   A) The dropdown closes, but they task of showing the dialog
      //      animation is scheduled for the next event loop
      //   B) A small delay occurs (which may actually render the dropdown)
      //   C) The dialog appears
      displayOverride_dd.DropDownClosed += (_, __) =>
      {
        Application.Instance.AsyncInvoke(() => { ViewModel?.ShowDisplayOverrideDialog(); });
      };
      
      
      // Shows the URL on one line, trimmed with an ellipsis, and is enabled only while UrlIsValid;
      // the tooltip keeps the full text.
      var linkBtn = new LinkButton
      {
        Wrap = WrapMode.None,
        Trimming = TextTrimming.CharacterEllipsis
      }
      .BindDataContext(c => c.Text, (ObjectPropertiesViewModel m) => m.Url)
      .BindDataContext(c => c.Enabled, (ObjectPropertiesViewModel m) => m.UrlIsValid)
      .BindDataContext(c => c.ToolTip, (ObjectPropertiesViewModel m) => m.Url);

      // Text colours come from the application's paint colour settings for enabled and disabled
      // text.
      this.ApplyTheme(linkBtn, h =>
      {
        h.TextColor = AppearanceSettings.GetPaintColor(PaintColor.TextEnabled).ToEto();
        h.DisabledTextColor = AppearanceSettings.GetPaintColor(PaintColor.TextDisabled).ToEto();
      });

      linkBtn.Click += (sender, args) =>
      {
        ViewModel.UrlClick();
      };
      linkBtn.KeyDown += OnKeyDown;

      // The narrow "..." button next to the link edits the URL; clicking the link itself calls
      // UrlClick.
      Button linkBtnSetUrl = new Button { Text = "...", Width = 24 };
      linkBtnSetUrl.Click += (sender, args) =>
      {
        ViewModel.SetUrlClick();
      };
      linkBtnSetUrl.KeyDown += OnKeyDown;

      TableLayout linkHyperlinkRow = new TableLayout();
      linkHyperlinkRow.Rows.Add(new TableRow(
        new TableCell(linkBtn, true),
        new TableCell(linkBtnSetUrl, false)
      ));

      // Single container for all rows; the Object header comes first and the Match/Details footer
      // last, with 10 units of bottom padding.
      PropertyPanelControl panelControl = new PropertyPanelControl(true)
      {
        Collapsible = false,
        ShowGridLines = true,
        Padding = new Padding(0, 0, 0, 10),
        AllowHorizontalScroll = false
      };

      panelControl.AddHeaderRow(Localization.LocalizeString("Object", 2119));
      panelControl.AddRow(Localization.LocalizeString("Type", 2120), objTypeLabel, 1);
      panelControl.AddRow(Localization.LocalizeString("Name", 2121), txt_name, 1);
      panelControl.AddRow(Localization.LocalizeString("Layer", 2122), layer_dd, 1);
      panelControl.AddRow(Localization.LocalizeString("Display Color", 2123), displayColorTable, 1);
      panelControl.AddRow(Localization.LocalizeString("Display Mode", 2124), displayOverride_dd, 1);
      panelControl.AddRow(Localization.LocalizeString("Linetype", 2125), linetype_dd, 1);
      panelControl.AddRow(Localization.LocalizeString("Linetype Scale", 2126), linetypeScale_nud, 1);
      panelControl.AddRow(Localization.LocalizeString("Print Color", 2127), plotColorTable, 1);
      panelControl.AddRow(Localization.LocalizeString("Print Width", 2128), plotWeight_cb, 1);
      panelControl.AddRow(Localization.LocalizeString("Section Style", 2130), section_dd, 1);
      panelControl.AddRow(Localization.LocalizeString("Hyperlink", 2131), linkHyperlinkRow, 1);

      CheckBox customMesh_cb = new CheckBox()
        .BindDataContext(c => c.Checked, (ObjectPropertiesViewModel m) => m.HasCustomMesh)
        .BindDataContext(c => c.Enabled, (ObjectPropertiesViewModel m) => m.EnableCustomMeshControls);
      customMesh_cb.KeyDown += OnKeyDown;

      Button customMeshAdjust_button = new Button
      {
        Text = Localization.LocalizeString("Adjust", 2132)
      }
      .BindDataContext(c => c.Enabled, (ObjectPropertiesViewModel m) => m.HasCustomMesh);
      customMeshAdjust_button.Click += (sender, args) =>
      {
        ViewModel.AdjustCustomMesh();
      };
      customMeshAdjust_button.KeyDown += OnKeyDown;
      panelControl.AddHeaderRow(Localization.LocalizeString("Render Mesh Settings", 2133));
      panelControl.AddRow(Localization.LocalizeString("Custom Mesh", 2134), customMesh_cb, 1);
      panelControl.AddRow(Localization.LocalizeString("Settings", 2135), customMeshAdjust_button, 1);

      panelControl.KeyDown += OnKeyDown;

      CheckBox renderingShadowCastsCb = new CheckBox()
        .BindDataContext(c => c.Checked, (ObjectPropertiesViewModel m) => m.CastsShadows);
      renderingShadowCastsCb.KeyDown += OnKeyDown;

      CheckBox renderingShadowReceivesCb = new CheckBox()
        .BindDataContext(c => c.Checked, (ObjectPropertiesViewModel m) => m.ReceivesShadows);
      renderingShadowReceivesCb.KeyDown += OnKeyDown;

      panelControl.AddHeaderRow(Localization.LocalizeString("Rendering", 2136));
      panelControl.AddRow(Localization.LocalizeString("Casts shadows", 2137), renderingShadowCastsCb, 1);
      panelControl.AddRow(Localization.LocalizeString("Receives shadows", 2138), renderingShadowReceivesCb, 1);

      // Limits of exactly 0 and 255 are what OnKeyDown checks for, so this is the control whose
      // minus keys are swallowed.
      NumericUpDownWithUnitParsing isoDensity_numUpDown = new NumericUpDownWithUnitParsing(true)
      {
        DecimalPlaces = 0,
        MinValue = 0.0,
        MaxValue = 255.0,
        AlternateText = Localization.LocalizeString("(varies)", 2139),

      }
      .BindDataContext(c => c.Value, (ObjectPropertiesViewModel m) => m.IsoCurveDensity)
      .BindDataContext(c => c.IsAlternateTextVisible, (ObjectPropertiesViewModel m) => m.IsoCurveVaries)
      .BindDataContext(c => c.Enabled, (ObjectPropertiesViewModel m) => m.EnableIsoCurveDensity);
      isoDensity_numUpDown.KeyDown += OnKeyDown;

      CheckBox isoDensityShow_checkbox = new CheckBox()
        .BindDataContext(c => c.Checked, (ObjectPropertiesViewModel m) => m.ShowSurfaceIsoCurve)
        .BindDataContext(c => c.Enabled, (ObjectPropertiesViewModel m) => m.EnableIsoCurveDensityControls);
      isoDensityShow_checkbox.KeyDown += OnKeyDown;

      panelControl.AddHeaderRow(Localization.LocalizeString("Isocurve Density", 2140));
      panelControl.AddRow(Localization.LocalizeString("Density", 2141), isoDensity_numUpDown, 1);
      panelControl.AddRow(Localization.LocalizeString("Show surface isocurve", 2142), isoDensityShow_checkbox, 1);

      // Match and Details are stacked one per row in the footer with 8-unit spacing and get no
      // KeyDown handler.
      var matchButton = new Button
      {
        Text = Localization.LocalizeString("Match", 2143)
      };
      matchButton.Click += (sender, args) =>
      {
        ViewModel.Match();
      };
      var detailsButton = new Button
      {
        Text = Localization.LocalizeString("Details", 2144)
      };
      detailsButton.Click += (sender, args) =>
      {
        ViewModel.Details();
      };
      var layout = new TableLayout
      {
        Spacing = new Size(8, 8)
      };

      layout.Rows.Add(new TableRow(new TableCell(matchButton, false)));
      layout.Rows.Add(new TableRow(new TableCell(detailsButton, false)));

      panelControl.AddFooterRow(layout);

      // Wraps the property panel in one row that scales vertically; the whole table is enabled or
      // disabled through PanelEnabled.
      var table = new RhinoPropertiesPageTableLayout
      {
        Spacing = new Size(0, 0),
        Rows = {
          new TableRow(panelControl) { ScaleHeight = true }
        }
      }.BindDataContext(c => c.Enabled, (ObjectPropertiesViewModel m) => m.PanelEnabled);

      Content = table;

      // Assigned again after every binding is created; each constructor has already set the same
      // instance.
      DataContext = ViewModel;

      this.KeyDown += OnKeyDown;
    }

    /// <summary>
    /// Static, so one handler serves every control and the panel itself; a null argument skips
    /// every branch.
    /// </summary>
    private static void OnKeyDown(object sender, KeyEventArgs e)
    {
      // RH-82596 Ignore keys for stepper controls with their limits being 0/255
      if (sender is NumericUpDownWithUnitParsing num && num.MinValue==0.0 && num.MaxValue==255 && e != null)
      {
        switch (e.Key)
        {
          case Keys.Minus:
          case Keys.Subtract: // RH-72577
            e.Handled = true;
            return;
          
        }
      }

      // Delete is returned early, so it never moves focus.
      if (e != null && e.Key == Keys.Delete)
      {
        return;
      }

      // Enter and Escape hand focus back to the main window; other keys pass through untouched.
      if (e != null && (e.Key == Keys.Enter || e.Key == Keys.Escape))
      {
        RhinoApp.SetFocusToMainWindow();
      }
    }

    /// <summary>
    /// Passes the document serial number and a default result of Nothing to a named host callback,
    /// then reads "result" back as an integer and casts it to Commands.Result; if the callback
    /// leaves no readable integer, Nothing is returned.
    /// </summary>
    public Commands.Result RunScript(ObjectPropertiesPageEventArgs e)
    {
      using (var args = new NamedParametersEventArgs())
      {
        args.Set("documentRuntimeSerialNumber", e.DocRuntimeSerialNumber);
        args.Set("result", (int)Commands.Result.Nothing);
        HostUtils.ExecuteNamedCallback("PropertiesEditor::CEditor::ScriptGeneralPage", args);
        int result;
        return args.TryGetInt("result", out result) ? (Commands.Result)result : Commands.Result.Nothing;
      }
    }

    /// <summary>
    /// Registers the page with a localized title, an internal name, an icon name and the Object
    /// page type; the factory builds one panel per host through the host constructor.
    /// </summary>
    public static ObjectPropertiesPageHost NewHost()
    {
      var host = new ObjectPropertiesPageHost(
          Localization.LocalizeString("Object", Assembly, 2145),
          "Object",
          "PropertiesSvg",
          PropertyPageType.Object,
          0,
          true,
          ShouldIncludePage,
          pageHost => new ObjectPropertiesPanel(pageHost));
      // The page is not placed inside the host's scrollbar.
      host.UseHostScrollbar = false;
      return host;
    }

    /// <summary>
    /// Assembly that the localized page title in NewHost is looked up in.
    /// </summary>
    private static Assembly Assembly => typeof(ObjectPropertiesPanel).Assembly;

    /// <summary>
    /// Predicate passed to NewHost; it includes the page for every selection.
    /// </summary>
    private static bool ShouldIncludePage(IObjectPropertiesPage sender, ObjectPropertiesPageEventArgs e)
    {
      return true;
    }

    /// <summary>
    /// Removing before adding keeps each handler attached once even if the panel is shown
    /// repeatedly; the static events keep the panel referenced until OnUnLoad detaches them.
    /// </summary>
    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      RhinoDoc.ModifyObjectAttributes -= RhinoDoc_ModifyObjectAttributes;
      RhinoDoc.ModifyObjectAttributes += RhinoDoc_ModifyObjectAttributes;
      RhinoDoc.SectionStyleTableEvent -= RhinoDoc_SectionStyleTableEvent;
      RhinoDoc.SectionStyleTableEvent += RhinoDoc_SectionStyleTableEvent;
    }

    /// <summary>
    /// Only records the change and hooks Idle once, so a burst of table events leads to a single
    /// rebuild.
    /// </summary>
    private void RhinoDoc_SectionStyleTableEvent(object sender, DocObjects.Tables.SectionStyleTableEventArgs e)
    {
      m_section_style_event = true;
      RhinoApp.Idle -= RhinoApp_Idle;
      RhinoApp.Idle += RhinoApp_Idle;
    }

    /// <summary>
    /// The static event fires for any document; this handler reacts only when the view model has a
    /// selection array and the linetype index actually changed, e.g. index 2 becoming 5.
    /// </summary>
    private void RhinoDoc_ModifyObjectAttributes(object sender, RhinoModifyObjectAttributesEventArgs e)
    {
      if (ViewModel?.SelectedObjects is null)
        return;

      if (e.OldAttributes.LinetypeIndex == e.NewAttributes.LinetypeIndex)
        return;

      // linestyle index on object differs from document's, so set flag to refresh dropdown and then wait for idle
      m_refresh = true;
      RhinoApp.Idle -= RhinoApp_Idle;
      RhinoApp.Idle += RhinoApp_Idle;
    }

    /// <summary>
    /// Detaches all three handlers, including a pending Idle hook, so the static events no longer
    /// reference this panel.
    /// </summary>
    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);
      RhinoDoc.ModifyObjectAttributes -= RhinoDoc_ModifyObjectAttributes;
      RhinoDoc.SectionStyleTableEvent -= RhinoDoc_SectionStyleTableEvent;
      RhinoApp.Idle -= RhinoApp_Idle;
    }

    /// <summary>
    /// Handles both flags in one pass, so IterateObjects runs twice when both are set, then unhooks
    /// itself so it runs only once per scheduling.
    /// </summary>
    private void RhinoApp_Idle(object sender, EventArgs e)
    {
      // linestyle in document is probably new or has changed, refresh dropdowns
      if (m_refresh)
      {
        ViewModel.IterateObjects();
        m_refresh = false; //reset
      }
      if (m_section_style_event)
      {
        // The section list is rebuilt before re-reading the objects so the selected index refers
        // to the current list.
        ViewModel.SectionItems = ViewModel.GetSectionItems();
        ViewModel.IterateObjects();
        m_section_style_event = false; //reset
      }
      RhinoApp.Idle -= RhinoApp_Idle;
    }
  }
}

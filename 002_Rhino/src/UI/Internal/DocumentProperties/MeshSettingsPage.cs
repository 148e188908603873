/*
 * Shows mesh settings either as a page in the options host or as a modal command dialog, where the
 * user edits MeshingParameters through a view model that Eto controls reach through DataContext.
 * The view model wraps one MeshingParameters instance and exposes its fields as bindable
 * properties. A slider position maps to relative tolerance, and the render mesh style index reads
 * and writes the active document's meshing style. Both constructors build the view model, set the
 * simple/detailed mode, create the button row and then call OnRadioChanged, which picks the
 * content from PageStyle, RenderMeshStyle, Detailed and IsStl. Each radio selection or
 * simple/detailed toggle rebuilds the whole content, so the controls and their bindings are
 * recreated every time.
 */
using System;
using Rhino;
using Rhino.UI;
using Rhino.Geometry;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using Eto.Forms;
using System.Diagnostics.CodeAnalysis;

namespace Rhino.UI.Internal.DocumentProperties
{
  class MeshSettingsPage : Eto.Forms.Panel, Rhino.UI.Internal.OptionsPages.IOptionsPage
  {
    /// <summary>
    /// Registers the page with the options host under the "Mesh" key. The host calls the factory
    /// lambda to build the page with the host constructor, which sets PageStyle to 1.
    /// </summary>
    static internal Rhino.UI.Internal.OptionsPages.OptionsPageHost NewHost()
    { 
      return new Rhino.UI.Internal.OptionsPages.OptionsPageHost("Mesh",
        LOC.STR("Mesh"),
        Rhino.Resources.ResourceIds.MeshCreationSvg,
        false,
        false,
        host => new MeshSettingsPage(host)
        );
    }

    /// <summary>
    /// Named-parameter hook that shows the page as a modal dialog. It needs "params", "mode" and
    /// "isStl"; if any of them is missing, no dialog is shown and "success" stays Cancel. On
    /// Success the edited parameters go back under "params" and the Detailed flag under "mode".
    /// "success" is written in every case, as the integer value of the result.
    /// </summary>
    static internal void ShowDialogHookProc(object sender, NamedParametersEventArgs args)
    {
      args.TryeGetMeshParameters("params", out MeshingParameters mp);
      Rhino.Commands.Result dialog_result = Rhino.Commands.Result.Cancel;
      if (mp != null && args.TryGetInt("mode", out int in_mode) && args.TryGetBool("isStl", out bool is_Stl))
      {
        using (CommandDialog dialog = new CommandDialog())
        {
          // This constructor leaves PageStyle at 0, so OnRadioChanged shows the simple, STL or
          // detailed page instead of the radio list.
          MeshSettingsPage page = new MeshSettingsPage(mp, in_mode, is_Stl);
          dialog.SetPositionType(page.GetType());
          dialog.Content = page;
          dialog_result = dialog.ShowModal(RhinoEtoApp.MainWindowForOwner);
          // page.ViewModel.Parameters can be a different instance from mp, because moving the
          // slider replaces the wrapped parameters.
          if (dialog_result == Rhino.Commands.Result.Success)
          {
            args.Set("params", page.ViewModel.Parameters);
            args.Set("mode", page.ViewModel.Detailed);
          }
        }
      }
      args.Set("success", ( int)dialog_result);
    }

    /// <summary>
    /// Bindable wrapper around one MeshingParameters instance. Most properties read and write its
    /// fields directly, so edits change that instance in place. SliderPosition and RenderMeshStyle
    /// swap in another instance instead, which drops earlier field edits.
    /// </summary>
    public class MeshSettingsViewModel : ViewModel
    {
      MeshingParameters m_meshingParameters;
      int m_SliderPosition;
      bool m_bIsStl;
      /// <summary>
      /// Holds only the last value passed to PackTextures; the getter reads TextureRange instead.
      /// </summary>
      bool m_packtextures;

      /// <summary>
      /// Keeps the given instance, not a copy, so field edits land in the caller's parameters until
      /// a preset or a slider move replaces it.
      /// </summary>
      public MeshSettingsViewModel(MeshingParameters meshingParameters)
      {
        m_meshingParameters = meshingParameters;
      }

      internal MeshingParameters Parameters
      {
        get { return m_meshingParameters; }
      }

      public int SliderPosition
      {
        // Maps RelativeTolerance in 0..1 to 0..100 by truncation, so 0.376 gives 37. A value below
        // 0 or above 1 shows as the middle position, 50.
        get
        {
          double relTol = m_meshingParameters.RelativeTolerance;
          if (relTol < 0.0 || relTol > 1.0)
            m_SliderPosition = 50;
          else
            m_SliderPosition = (int)Math.Floor(relTol * 100);
          return m_SliderPosition;
        }

        // Builds fresh parameters from value/100, so 30 gives 0.3 and any detailed field edits are
        // discarded. It also forces texture packing on and raises a change for Density so that its
        // edit box refreshes.
        set
        {
          MeshingParameters mp = new MeshingParameters(value == 50 ? 0.5 : value / (100.0));
          m_meshingParameters = mp;
          m_meshingParameters.TextureRange = MeshingParameterTextureRange.PackedScaledNormalized;
          RaisePropertyChanged(() => Density);
        }
      }

      public int RenderMeshStyle
      {
        // Reads the active document's style each time, not the wrapped parameters. Quality gives
        // 1, Custom gives 2, and Fast or any other style gives 0, matching the order of the radio
        // list.
        get 
        {
          switch (RhinoDoc.ActiveDoc.MeshingParameterStyle)
          {
            default:
              return 0;
            case Rhino.Geometry.MeshingParameterStyle.Quality: 
              return 1;
            case Rhino.Geometry.MeshingParameterStyle.Custom:
               return 2;
          }
        }
        // Writes the style to the active document as a side effect. Fast and Quality replace the
        // wrapped parameters with the preset. Custom keeps the current parameters and also stores
        // them as the document's custom parameters. Values other than 0, 1 and 2 change nothing.
        set
        {
          MeshingParameters newMp = null;
          switch (value)
          {
            case 0:
              m_meshingParameters = MeshingParameters.FastRenderMesh;
              RhinoDoc.ActiveDoc.MeshingParameterStyle = MeshingParameterStyle.Fast;
              break;
            case 1:
              m_meshingParameters = MeshingParameters.QualityRenderMesh;
              RhinoDoc.ActiveDoc.MeshingParameterStyle = MeshingParameterStyle.Quality;
              break;
            case 2:
              newMp = m_meshingParameters;
              RhinoDoc.ActiveDoc.MeshingParameterStyle = MeshingParameterStyle.Custom;
              break;
          }
          if (newMp != null)
            RhinoDoc.ActiveDoc.SetCustomMeshingParameters(newMp);
        }
      }

      /// <summary>
      /// Detailed chooses between the detailed page and the simple or STL page. PageStyle 0 selects
      /// the dialog layout and any other value the options layout.
      /// </summary>
      public bool Detailed { get; set; }
      public bool IsStl
      {
        get { return m_bIsStl; }
        set { m_bIsStl = value; }
      }
      public int PageStyle { get; set; }

      public double Density
      {
        get
        {
          return m_meshingParameters.RelativeTolerance;
        }
        set
        {
          // Setters of this form skip equal values, pass a local copy through the base SetProperty
          // and write whatever it leaves back into the parameters. Density is RelativeTolerance,
          // the same value the slider shows as a percentage.
          if (m_meshingParameters.RelativeTolerance != value)
          {
            var nvalue = m_meshingParameters.RelativeTolerance;
            SetProperty(value, ref nvalue);
            m_meshingParameters.RelativeTolerance = nvalue;
          }
        }
      }

      public double GridAngle
      {
        get
        {
          return m_meshingParameters.GridAngle;
        }
        set
        {
          if (m_meshingParameters.GridAngle != value)
          {
            var nvalue =m_meshingParameters.GridAngle;
            SetProperty(value, ref nvalue);
            m_meshingParameters.GridAngle = nvalue;
          }
        }
      }

      public double GridAspectRatio
      {
        get
        {
          return m_meshingParameters.GridAspectRatio;
        }
        set
        {
          if (m_meshingParameters.GridAspectRatio != value)
          {
            var nvalue = m_meshingParameters.GridAspectRatio;
            SetProperty(value, ref nvalue);
            m_meshingParameters.GridAspectRatio = nvalue;
          }
        }
      }
      public double MinimumEdgeLength
      {
        get
        {
          return m_meshingParameters.MinimumEdgeLength;
        }
        set
        {
          if (m_meshingParameters.MinimumEdgeLength != value)
          {
            var nvalue = m_meshingParameters.MinimumEdgeLength;
            SetProperty(value, ref nvalue);
            m_meshingParameters.MinimumEdgeLength = nvalue;
          }
        }
      }
      public double MaximumEdgeLength
      {
        get
        {
          return m_meshingParameters.MaximumEdgeLength;
        }
        set
        {
         if (m_meshingParameters.MaximumEdgeLength != value)
          {
            var nvalue = m_meshingParameters.MaximumEdgeLength;
            SetProperty(value, ref nvalue);
            m_meshingParameters.MaximumEdgeLength = nvalue;
          }
        }
      }
      public double Tolerance
      {
        get
        {
          return m_meshingParameters.Tolerance;
        }
        set
        {
          if (m_meshingParameters.Tolerance != value)
          {
            var nvalue = m_meshingParameters.Tolerance;
            SetProperty(value, ref nvalue);
            m_meshingParameters.Tolerance = nvalue;
          }
        }
      }
      public int GridMinCount
      {
        get
        {
          return m_meshingParameters.GridMinCount;
        }
        set
        {
          if (m_meshingParameters.GridMinCount != value)
          {
            var nvalue = m_meshingParameters.GridMinCount;
            SetProperty(value, ref nvalue);
            m_meshingParameters.GridMinCount = nvalue;
          }
        }
      }

      public bool RefineGrid
      {
        get
        {
          return m_meshingParameters.RefineGrid;
        }
        set
        {
          if (m_meshingParameters.RefineGrid != value)
          {
            var nvalue = m_meshingParameters.RefineGrid;
            SetProperty(value, ref nvalue);
            m_meshingParameters.RefineGrid = nvalue;
          }
        }
      }
      public bool JaggedSeams
      {
        get
        {
          return m_meshingParameters.JaggedSeams;
        }
        set
        {
          if (m_meshingParameters.JaggedSeams != value)
          {
            var nvalue = m_meshingParameters.JaggedSeams;
            SetProperty(value, ref nvalue);
            m_meshingParameters.JaggedSeams = nvalue;
          }
        }
      }
      public bool SimplePlanes
      {
        get
        {
          return m_meshingParameters.SimplePlanes;
        }
        set
        {
          if (m_meshingParameters.SimplePlanes != value)
          {
            var nvalue = m_meshingParameters.SimplePlanes;
            SetProperty(value, ref nvalue);
            m_meshingParameters.SimplePlanes = nvalue;
          }
        }
      }

      public bool PackTextures
      {
        get
        {
          // Reads as packed only for PackedScaledNormalized; every other texture range reads as
          // unpacked.
          return MeshingParameterTextureRange.PackedScaledNormalized == m_meshingParameters.TextureRange;
        }
        set
        {
          // Compares against the value derived from the range, then sets either
          // PackedScaledNormalized or UnpackedUnscaledNormalized. Any third range is therefore
          // replaced on the first change.
          if (PackTextures != value)
          {
            m_packtextures = value;
            var nvalue = m_packtextures;
            SetProperty(value, ref nvalue);
            if (nvalue)
              m_meshingParameters.TextureRange = MeshingParameterTextureRange.PackedScaledNormalized;
            else
              m_meshingParameters.TextureRange = MeshingParameterTextureRange.UnpackedUnscaledNormalized;
          }
        }
      }
    }


    MeshSettingsViewModel _viewModel;
    /// <summary>
    /// Created lazily from the active document's current meshing parameters if read before a
    /// constructor assigns one; both constructors assign it first.
    /// </summary>
    public MeshSettingsViewModel ViewModel
    { get {
        if (_viewModel == null)
          _viewModel = new MeshSettingsViewModel(RhinoDoc.ActiveDoc.GetCurrentMeshingParameters());
        return _viewModel;
      }
      set { _viewModel = value; }
    }

    Rhino.UI.Internal.OptionsPages.OptionsPageHost Host { get; }
    /// <summary>
    /// The options page hooks return success or do nothing; this page keeps no pending state of its
    /// own to apply or discard.
    /// </summary>
    public bool OnApply()
    {
      return true;
    }
    public void OnCancel()
    {
    }
    public void OnDefaults()
    {
    }

    public void OnHelp()
    {
    }
    public bool OnHidePage()
    {
      return true;
    }
    public bool OnShowPage()
    {
      return true;
    }
    public Rhino.Commands.Result RunScript(RhinoDoc doc, Rhino.Commands.RunMode mode)
    {
      return Rhino.Commands.Result.Nothing;
    }
    /// <summary>
    /// Every numeric field uses the same edit box: no stepper, 50 wide, at most 4 decimal places
    /// and 10 characters, taken from the fields below.
    /// </summary>
    private Rhino.UI.Controls.NumericUpDownWithUnitParsing MakeEditBox()
    {
     Rhino.UI.Controls.NumericUpDownWithUnitParsing myNumericEdit = new Rhino.UI.Controls.NumericUpDownWithUnitParsing(true)
        {
          ShowStepper = false,
          Width = m_edit_width,
          MaximumDecimalPlaces = m_edit_max_decimal_places,
          MaxLength = m_edit_max_length
        };


      return myNumericEdit;
    }
    /// <summary>
    /// Field initializers run before any constructor body, so these values are set before
    /// MakeEditBox is first called.
    /// </summary>
    private int m_edit_max_decimal_places = 4;
    private int m_edit_max_length = 10;
    private int m_edit_width = 50;
    /// <summary>
    /// Options-host constructor: picks the preset, or the document's custom parameters, from the
    /// active document's style, together with the matching radio index.
    /// </summary>
    MeshSettingsPage(Rhino.UI.Internal.OptionsPages.OptionsPageHost host)
    {
      Host = host;
      MeshingParameters meshingParameters = MeshingParameters.FastRenderMesh;
      int i = 0;
      switch (RhinoDoc.ActiveDoc.MeshingParameterStyle)
      {
        default:
          break;
        case Rhino.Geometry.MeshingParameterStyle.Quality:
          meshingParameters = MeshingParameters.QualityRenderMesh;
          i = 1;
          break;
        case Rhino.Geometry.MeshingParameterStyle.Custom:
          meshingParameters = RhinoDoc.ActiveDoc.GetCurrentMeshingParameters();
          i = 2;
          break;

      }
      ViewModel = new MeshSettingsViewModel(meshingParameters);
      // Setting RenderMeshStyle writes the same style back to the document; for Custom it also
      // stores the parameters just read as the custom ones.
      this.ViewModel.RenderMeshStyle = i;
      this.ViewModel.PageStyle = 1; // page is called from options
      this.DataContext = ViewModel;
      // CreateButtonRow must run before OnRadioChanged, which sets the visibility of
      // m_simple_detailed_button and would fail on a null field; the returned row is discarded
      // here.
      CreateButtonRow(false);
      OnRadioChanged();
    }

    /// <summary>
    /// Dialog constructor: mode 0 gives the simple page and mode 1 the detailed page. DataContext
    /// is assigned after the content is built, and the bound child controls pick it up from this
    /// panel through Eto's DataContext inheritance.
    /// </summary>
    MeshSettingsPage(MeshingParameters meshingParameters, int mode, bool bStl)
    {
      ViewModel = new MeshSettingsViewModel(meshingParameters);
      MakeMeshSettingsPage(mode, bStl);
      this.DataContext = ViewModel;
    }

    void MakeMeshSettingsPage(int mode, bool bStl)
    {
      // Any other mode leaves Detailed unchanged, which is false for a new view model.
      if (mode == 0)
        ViewModel.Detailed = false;
      else if (mode == 1)
        ViewModel.Detailed = true;
      ViewModel.IsStl = bStl;
      CreateButtonRow(false);
      OnRadioChanged();
    }

    Eto.Forms.Panel ContentPanel { get; } = new Eto.Forms.Panel();
    /// <summary>
    /// Builds the bottom row of spacer, simple/detailed toggle and Preview button, and replaces
    /// m_simple_detailed_button with the new toggle on every call. The field therefore refers to
    /// the toggle in the most recently built content. The toggle's text names the page it switches
    /// to. It is visible outside document properties, and inside them only for the Custom style.
    /// </summary>
    Eto.Forms.Control CreateButtonRow(bool bDocProp)
    {
      Eto.Forms.Button preview = new Eto.Forms.Button() { Text = LOC.STR("Preview") };
      m_simple_detailed_button = new Eto.Forms.Button() { Text = ViewModel.Detailed? LOC.STR("Simple"): LOC.STR("Detailed")};
      m_simple_detailed_button.Click += (sender, e) => SimpleDetailedChanged();
      if (ViewModel.RenderMeshStyle == 2 || !bDocProp)
        m_simple_detailed_button.Visible = true;
      else
        m_simple_detailed_button.Visible = false;

      var buttonContainer = new TableLayout
      {
        Padding = new Eto.Drawing.Padding(0),
        Spacing = new Eto.Drawing.Size(0, 0),
      };

      // The leading null cell takes the spare width, which pushes both buttons to the right.
      buttonContainer.Rows.Add(new TableRow(
        null,
        m_simple_detailed_button,
        preview
        ));
      return buttonContainer;
    }


    /// <summary>
    /// Creates the StlPage content
    /// </summary>
    RhinoTableLayout StlPage()
    {
      Rhino.UI.Controls.NumericUpDownWithUnitParsing tolEdit = MakeEditBox();
      // The STL tolerance box is bound to Density, the same value the simple page's slider shows.
      tolEdit.ValueBinding.BindDataContext<MeshSettingsViewModel>(m => m.Density, DualBindingMode.TwoWay);

      // Shows the active document's unit system name next to the value.
      var units = new Eto.Forms.Label() { Text = RhinoDoc.ActiveDoc.GetUnitSystemName(true, false, false, false) };
      RhinoTableLayout rhinoTableLayout = new RhinoTableLayout(Controls.RhinoLayout.PaddingType.RhinoPanel, Controls.RhinoLayout.SpacingType.Dialog);
      rhinoTableLayout.Rows.Add(new TableRow(
        new TableCell(new LabelSeparator() { Text = LOC.STR("Tolerance") }, true)));

      rhinoTableLayout.Rows.Add(new RhinoTableLayout(Controls.RhinoLayout.PaddingType.Indented, Controls.RhinoLayout.SpacingType.Dialog)
         { Rows = {  new RhinoTableLayout( Controls.RhinoLayout.PaddingType.Dialog,  Controls.RhinoLayout.SpacingType.Dialog)
         {Rows = { new Eto.Forms.Label() { Text =LOC.STR("The maximum distance between the original surface or solid and\n the polygon mesh created for the STL file.") }  }},
            new RhinoTableLayout( Controls.RhinoLayout.PaddingType.Dialog,  Controls.RhinoLayout.SpacingType.Dialog)
         {Rows = { new TableRow(tolEdit, units) }} } });
      // The empty row takes the spare height, so the button row sits at the bottom.
      rhinoTableLayout.Rows.Add(null);
      rhinoTableLayout.Rows.Add(CreateButtonRow(false));
      return rhinoTableLayout;
    }

    /// <summary>
    /// Creates the SimplePage content
    /// </summary>
    RhinoTableLayout SimplePage(bool bDocProp)
    {
      // Keeps Eto's default 0 to 100 range, with a tick every 10, matching the percentage scale of
      // SliderPosition.
      Eto.Forms.Slider slider = new Eto.Forms.Slider();
      slider.TickFrequency = 10;
      slider.ValueBinding.BindDataContext<MeshSettingsViewModel>(m => m.SliderPosition, DualBindingMode.TwoWay);
      slider.Width = 300;

      Rhino.UI.Controls.NumericUpDownWithUnitParsing edit = MakeEditBox();
      edit.ValueBinding.BindDataContext<MeshSettingsViewModel>(m => m.Density, DualBindingMode.TwoWay);
      TableRow row;

      // In the dialog the slider sits between the Fewer and More polygons labels. In document
      // properties, a Density label and numeric box take their place. Both controls are bound, so
      // moving one updates the other through the Density change notice.
      if (!bDocProp)
        row = new TableRow(new Eto.Forms.Label() { Text = LOC.STR("Fewer\npolygons") }, new TableCell
          (slider, true),
          new Eto.Forms.Label() { Text = LOC.STR("More\npolygons") });

      else
        row = new TableRow(new Eto.Forms.Label() { Text = LOC.STR("Density:")}, new TableCell
             (slider, true),
             edit);

      RhinoTableLayout vertlayout = new RhinoTableLayout(Controls.RhinoLayout.PaddingType.RhinoPanel, Controls.RhinoLayout.SpacingType.Dialog)
        { Rows= {row}};
      // The empty label adds a spacing row under the slider in the dialog layout.
      if (!bDocProp)
        vertlayout.Rows.Add(new Eto.Forms.Label());

     return (new RhinoTableLayout(Controls.RhinoLayout.PaddingType.RhinoPanel, Controls.RhinoLayout.SpacingType.Dialog) {Rows = {
        vertlayout,null, CreateButtonRow(bDocProp)} });
    }
   
    /// <summary>
    /// Shared header text for the three document-property layouts.
    /// </summary>
    string rmq = LOC.STR("Render mesh quality");
    /// <summary>
    /// Creates the DetailedPage content
    /// </summary>
    RhinoTableLayout DetailedPage(bool bDocProp)
    {
      // Each box is two-way bound to one view model property, so typing changes the wrapped
      // parameters directly.
      Rhino.UI.Controls.NumericUpDownWithUnitParsing density = MakeEditBox();
      density.ValueBinding.BindDataContext<MeshSettingsViewModel>(m => m.Density, DualBindingMode.TwoWay);

      Rhino.UI.Controls.NumericUpDownWithUnitParsing angle = MakeEditBox();
      angle.ValueBinding.BindDataContext<MeshSettingsViewModel>(m => m.GridAngle, DualBindingMode.TwoWay);

      Rhino.UI.Controls.NumericUpDownWithUnitParsing ratio = MakeEditBox();
      ratio.ValueBinding.BindDataContext<MeshSettingsViewModel>(m => m.GridAspectRatio, DualBindingMode.TwoWay);

      Rhino.UI.Controls.NumericUpDownWithUnitParsing minlength = MakeEditBox();
      minlength.ValueBinding.BindDataContext<MeshSettingsViewModel>(m => m.MinimumEdgeLength, DualBindingMode.TwoWay);

      Rhino.UI.Controls.NumericUpDownWithUnitParsing maxlength = MakeEditBox();
      maxlength.ValueBinding.BindDataContext<MeshSettingsViewModel>(m => m.MaximumEdgeLength, DualBindingMode.TwoWay);

      Rhino.UI.Controls.NumericUpDownWithUnitParsing tolerance = MakeEditBox();
      tolerance.ValueBinding.BindDataContext<MeshSettingsViewModel>(m => m.Tolerance, DualBindingMode.TwoWay);

      Rhino.UI.Controls.NumericUpDownWithUnitParsing mincount = MakeEditBox();
      mincount.ValueBinding.BindDataContext<MeshSettingsViewModel>(m => m.GridMinCount, DualBindingMode.TwoWay);

      CheckBox refine = new CheckBox() { Text = LOC.STR("Refine mesh") };
      refine.CheckedBinding.BindDataContext<MeshSettingsViewModel>(m => m.RefineGrid, DualBindingMode.TwoWay);

      CheckBox seams = new CheckBox() { Text = LOC.STR("Jagged seams") };
      seams.CheckedBinding.BindDataContext<MeshSettingsViewModel>(m => m.JaggedSeams, DualBindingMode.TwoWay);

      CheckBox simpleplanes = new CheckBox() { Text = LOC.STR("Simple planes") };
      simpleplanes.CheckedBinding.BindDataContext<MeshSettingsViewModel>(m => m.SimplePlanes, DualBindingMode.TwoWay);

      CheckBox packtextures = new CheckBox() { Text = LOC.STR("Pack textures") };
      packtextures.CheckedBinding.BindDataContext<MeshSettingsViewModel>(m => m.PackTextures, DualBindingMode.TwoWay);

      // SubD level slider running from 0 to 4, with one tick per level.
      Eto.Forms.Slider slider = new Eto.Forms.Slider();
      slider.MaxValue = 4;
      slider.TickFrequency = 1;
      slider.Width = 300;

      // NURBS and SubD groups, each under a separator, then a scaling empty row and the button
      // row.
      RhinoTableLayout ret = new RhinoTableLayout(Controls.RhinoLayout.PaddingType.RhinoPanel, Controls.RhinoLayout.SpacingType.Dialog) {
        Spacing = new Eto.Drawing.Size(5, 15),
        Rows = {new RhinoTableLayout(Controls.RhinoLayout.PaddingType.RhinoPanel, Controls.RhinoLayout.SpacingType.Dialog) {
        Spacing = new Eto.Drawing.Size(5, 15),
        Rows = { new LabelSeparator() { Text =  LOC.STR("NURBS Meshing parameters")}, new RhinoTableLayout(Controls.RhinoLayout.PaddingType.Indented, Controls.RhinoLayout.SpacingType.Dialog) {
              Rows = {new TableRow(new Eto.Forms.Label() { Text =  LOC.STR("Minimum initial grid quads:")}, mincount),
              new TableRow(new Eto.Forms.Label() { Text =  LOC.STR("Density:") }, density, null),
              new TableRow(new Eto.Forms.Label() { Text = LOC.STR("Maximum distance, edge to surface:")}, tolerance),
              new TableRow(new Eto.Forms.Label() { Text = LOC.STR("Minimum edge length:")}, minlength),
              new TableRow(new Eto.Forms.Label() { Text = LOC.STR("Maximum edge length:")}, maxlength),
              new TableRow(new Eto.Forms.Label() { Text = LOC.STR("Maximum aspect ratio:")}, ratio),
              new TableRow(new Eto.Forms.Label() { Text = LOC.STR("Maximum angle:")}, angle),
              new TableRow(new TableCell( new RhinoTableLayout( Controls.RhinoLayout.PaddingType.None, Controls.RhinoLayout.SpacingType.Dialog) { Rows = {
                  new TableRow(refine, null),
                  new TableRow(seams, null),
                  new TableRow(simpleplanes, null),
                  new TableRow(packtextures, null)}}))}},
            new RhinoTableLayout(Controls.RhinoLayout.PaddingType.None, Controls.RhinoLayout.SpacingType.Dialog) { Rows = { new LabelSeparator() { Text =  LOC.STR("SubD Meshing parameters for raytracing")  },
              new RhinoTableLayout( Controls.RhinoLayout.PaddingType.Indented, Controls.RhinoLayout.SpacingType.Dialog) 
                { Rows = { new TableRow(new Eto.Forms.Label() { Text = LOC.STR("Level")}, slider, null),
                null
                }}
            }}
          }},
          null, CreateButtonRow(bDocProp)}};
      return ret;
    }

    /// <summary>
    /// Creates the radio button panel
    /// </summary>
    Eto.Forms.Control CreateRadioPanel()
    {
      // Item order must stay Fast, Quality, Custom, because SelectedIndex is bound to
      // RenderMeshStyle's values 0, 1 and 2.
      Eto.Forms.RadioButtonList radio = new Eto.Forms.RadioButtonList();
      radio.Items.Add(LOC.STR("Jagged and faster"));
      radio.Items.Add(LOC.STR("Smooth and slower"));
      radio.Items.Add(LOC.STR("Custom"));
      radio.Orientation = Orientation.Vertical;
      radio.SelectedIndexBinding.BindDataContext<MeshSettingsViewModel>(m => m.RenderMeshStyle, DualBindingMode.TwoWay);
      // Changing the selection rebuilds the whole content, including a new copy of this radio
      // list.
      radio.SelectedIndexChanged += (sender, e) => OnRadioChanged();

      var indented = new Rhino.UI.Controls.RhinoIndentedTableLayout(Controls.RhinoLayout.SpacingType.Dialog);
      indented.Rows.Add(new TableRow(new TableCell(new Eto.Forms.TableLayout { Rows = { radio } }), null));
      return indented;
    }

    private Eto.Forms.Button m_simple_detailed_button;
    /// <summary>
    /// Cycles the content between SimplePage/DetailedPage and Simple/Detailed button
    /// </summary>
    void SimpleDetailedChanged()
    {
      // Flips Detailed and rebuilds; the toggle's text flips as well, because CreateButtonRow
      // reads Detailed.
      ViewModel.Detailed = !ViewModel.Detailed;
      OnRadioChanged();
    }

    /// <summary>
    /// manages the visible state of the simple/detailed button according
    /// to the radio list button selected and displays appropriate content
    /// </summary>
    void OnRadioChanged()
    {
      // called from render mesh settings
      if (ViewModel.PageStyle == 0)
      {
        // Dialog layout: the detailed page if Detailed is set, otherwise the STL page for STL or
        // the simple page. The builders call CreateButtonRow, which replaces this button, so the
        // visibility of the new toggle follows CreateButtonRow's rule.
        m_simple_detailed_button.Visible = true;
        if (ViewModel.Detailed)
          Content = DetailedPage(false);
        else
        {
          if (ViewModel.IsStl)
            Content = StlPage();
          else
            Content = SimplePage(false);
        }
      }
      else // called from display mode or document properties
      {
        // hide the simple/detailed button
        m_simple_detailed_button.Visible = false;
        // Options layout: Fast and Quality show only the radio list, while Custom adds the simple
        // or detailed editor below it.
        switch (ViewModel.RenderMeshStyle)
        {
          // if not custom just return a radio button panel
          default:
            Content = CreateRadioOnlyPropContent();
            break;
          // if custom mode then show the appropriate button and content
          case 2:
            m_simple_detailed_button.Visible = true;
            if (ViewModel.Detailed)
              Content = CreateDetailedDocPropContent();
            else
              Content = CreateSimpleDocPropContent();
            break;
        }
      }
      // Asks for a redraw after the content swap.
      Invalidate();
    }

    /// <summary>
    /// Content that doesn't require detailed or simple
    /// </summary>
    RhinoTableLayout CreateRadioOnlyPropContent()
    {
      // Used only when the style is not Custom, so CreateButtonRow(true) hides the toggle here.
      var tlayout = new RhinoTableLayout(Controls.RhinoLayout.PaddingType.RhinoPanel, Controls.RhinoLayout.SpacingType.Dialog) { Spacing = new Eto.Drawing.Size(5, 15) };
      tlayout.Rows.Add(new TableRow(new TableCell(new LabelSeparator() { Text = rmq }, true)));
      tlayout.Rows.Add(CreateRadioPanel());
      tlayout.Rows.Add(null);
      tlayout.Rows.Add(CreateButtonRow(true));
      return tlayout;
    }

    /// <summary>
    /// Sets the page content to the radio panel and DetailedPage content
    /// </summary>
    Eto.Forms.Control CreateDetailedDocPropContent()
    {
      var tlayout = new RhinoTableLayout(Controls.RhinoLayout.PaddingType.RhinoPanel, Controls.RhinoLayout.SpacingType.Dialog);
      tlayout.Rows.Add(new TableRow(new TableCell(new LabelSeparator() { Text = rmq }, true)));
      tlayout.Rows.Add(CreateRadioPanel());
      tlayout.Rows.Add(DetailedPage(true));
      // Sets Content itself as well as returning it, and OnRadioChanged then assigns the same
      // control again.
      Content = tlayout;
      return Content;
    }
    /// <summary>
    /// Sets the page content to the radio panel and SimplePage content
    /// </summary>
    Eto.Forms.Control CreateSimpleDocPropContent()
    {
      var tlayout = new RhinoTableLayout(Controls.RhinoLayout.PaddingType.RhinoPanel, Controls.RhinoLayout.SpacingType.Dialog);
      tlayout.Rows.Add(new TableRow(new TableCell(new LabelSeparator() { Text = rmq }, true)));
      tlayout.Rows.Add(CreateRadioPanel());
      tlayout.Rows.Add(SimplePage(true));
      Content = tlayout;
      return Content;
    }
  }
}

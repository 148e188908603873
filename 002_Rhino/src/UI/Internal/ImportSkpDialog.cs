/*
 * Builds the SketchUp import options panel and shows it in a modal command dialog. Every control
 * is bound through the DataContext to ImportSkpViewModel, which reads and writes straight into the
 * NamedParametersEventArgs the caller passed in. The user's choices therefore end up in the same
 * args object where HookProc finally stores "success". The radio choice between trimmed planes and
 * mesh drives two things: whether the weld-angle row is enabled, and a confirmation prompt that
 * can switch the choice back to mesh.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Forms;

namespace Rhino.UI.Internal
{
  internal class ImportSkpDialog : Panel
  {
    /// <summary>
    /// Set only by createJoinCheckBoxes; ObjectTypeChanged reads it to enable or disable the weld
    /// checkbox, angle box and unit label together.
    /// </summary>
    private TableLayout weldrow;

    /// <summary>
    /// SketchUp file import callback
    /// </summary>
    internal static void HookProc(object sender, NamedParametersEventArgs args)
    {
      var dlg = new CommandDialog
      {
        Content = new ImportSkpDialog(args),
        Title = Localization.LocalizeString("SketchUp Import Options", 757),
        ShowHelpButton = true
      };
      EtoExtensions.SetPositionType(dlg, typeof(ImportSkpDialog));
      dlg.HelpButtonClick += ((sender1, args1) => RhinoHelp.Show("fileio/sketchup_skp_import_export.htm"));
      // Stored after ShowModal returns, so by then every bound option has already been written
      // into args by the view model.
      args.Set("success", (int)dlg.ShowModal(RhinoEtoApp.MainWindow));
    }

    /// <summary>
    /// Builds the join options; the weld angle box binds to WeldAngle as a double and is narrowed
    /// to 50 pixels with no stepper.
    /// </summary>
    private TableLayout createJoinCheckBoxes()
    {
      var edgesCheckBox = new CheckBox { Text = Localization.LocalizeString("Edges", 808) };
      edgesCheckBox.CheckedBinding.BindDataContext<ImportSkpViewModel>(m => m.Edges);
      var facesCheckBox = new CheckBox { Text = Localization.LocalizeString("Faces", 809) };
      facesCheckBox.CheckedBinding.BindDataContext<ImportSkpViewModel>(m => m.Faces);
      var weldCheckBox = new CheckBox { Text = Localization.LocalizeString("Weld angle", 810) };
      weldCheckBox.CheckedBinding.BindDataContext<ImportSkpViewModel>(m => m.Weld);
      var weldAngleBox = new NumericUpDownWithUnitParsing(true)
      {
        ShowStepper = false,
        Width = 50,
        MaximumDecimalPlaces = 5,
      };
      weldAngleBox.ValueBinding.BindDataContext<ImportSkpViewModel>(m => m.WeldAngle);
      weldrow = new TableLayout
      {
        Rows = { new TableRow(weldCheckBox, weldAngleBox, new Label { Text = Localization.LocalizeString("degrees", 813) }, null) },
        Spacing = new Size(5, 0)
      };

      // Starts in step with the loaded value: enabled only when GetMeshes is 1 (the second radio
      // item, "Mesh").
      weldrow.Enabled = 1 == ViewModel.GetMeshes;
      return new RhinoIndentedTableLayout(RhinoLayout.SpacingType.ButtonRow)
      {
        Rows = { edgesCheckBox, facesCheckBox, weldrow }
      };
    }

    private TableLayout createGroupCheckBoxes()
    {
      var layersCheckBox = new CheckBox { Text = Localization.LocalizeString("Use group layers", 1421) };
      layersCheckBox.CheckedBinding.BindDataContext<ImportSkpViewModel>(m => m.UseGroupLayers);
      var groupsCheckBox = new CheckBox { Text = Localization.LocalizeString("Add objects to groups", 1422) };
      groupsCheckBox.CheckedBinding.BindDataContext<ImportSkpViewModel>(m => m.AddObjectsToGroups);
      return new RhinoIndentedTableLayout(RhinoLayout.SpacingType.ButtonRow)
      {
        Rows = { layersCheckBox, groupsCheckBox }
      };
    }

    private TableLayout createTextureCheckBoxes()
    {
      var textureCheckBox = new CheckBox { Text = Localization.LocalizeString("Use the SketchUp Texture Writer to create textures", 812) };
      textureCheckBox.CheckedBinding.BindDataContext<ImportSkpViewModel>(m => m.UseTextureWriter);
      return new RhinoIndentedTableLayout(RhinoLayout.SpacingType.ButtonRow)
      {
        Rows = { textureCheckBox }
      };
    }

    /// <summary>
    /// Radio index 0 is "by material" and 1 is "by layer"; the index itself is what DisplayColorBy
    /// stores in args.
    /// </summary>
    private TableLayout createDisplayColorRadioList()
    {
      var radioList = new RadioButtonList();
      radioList.Items.Add(Localization.LocalizeString("by material", 5322));
      radioList.Items.Add(Localization.LocalizeString("by layer", 5323));
      radioList.Orientation = Orientation.Vertical;
      radioList.Spacing = new Size(0, 3);

      radioList.SelectedIndexBinding.BindDataContext<ImportSkpViewModel>(m => m.DisplayColorBy);
      var table = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.ButtonRow);
      table.Rows.Add(new TableRow(radioList));
      return table;
    }

    private TableLayout createObjectTypeRadioList()
    {
      var radioList = new RadioButtonList();
      radioList.Items.Add(Localization.LocalizeString("Trimmed planes", 815));
      radioList.Items.Add(Localization.LocalizeString("Mesh", 816));
      radioList.Orientation = Orientation.Vertical;
      radioList.Spacing = new Size(0, 3);

      // Index 0 means trimmed planes and 1 means mesh, matching the order of the two items added
      // above.
      radioList.SelectedIndexBinding.BindDataContext<ImportSkpViewModel>(m => m.GetMeshes);
      radioList.SelectedIndexChanged += ObjectTypeChanged;
      var table = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.ButtonRow);
      table.Rows.Add(new TableRow(radioList));
      return table;
    }

    private ShowMessageResult DisplayWarningMessagebox()
    {
      return Dialogs.ShowMessage(
        Localization.LocalizeString("You have chosen \"Trimmed Planes\" that will convert meshes in the SketchUp file to polysurfaces in Rhino. If the SketchUp file has too many meshes, your computer may run out of memory and crash.\n\n Are you sure you want to do this?", 817),
        Localization.LocalizeString("Import SKP Warning", 818),
        ShowMessageButton.YesNo,
        ShowMessageIcon.Information);
    }

    /// <summary>
    /// Runs on every radio change; the warning is shown only when the new value is 0, because
    /// &amp;&amp; stops at the first test otherwise.
    /// </summary>
    void ObjectTypeChanged(object sender, System.EventArgs e)
    {
      if (ViewModel.GetMeshes == 0 && ShowMessageResult.No == DisplayWarningMessagebox())
      {
        // Answering No goes back to mesh; the setter raises PropertyChanged, so the binding moves
        // the radio list back to "Mesh" too.
        ViewModel.GetMeshes = 1;
      }
      weldrow.Enabled = 1 == ViewModel.GetMeshes;
    }

    private ImportSkpDialog(NamedParametersEventArgs args)
    {
      // DataContext is set before any control is created, so each BindDataContext call below
      // resolves against this view model.
      DataContext = ViewModel = new ImportSkpViewModel(args);
      var curveCheckBox = new CheckBox { Text = Localization.LocalizeString("Import curves", 820) };
      curveCheckBox.CheckedBinding.BindDataContext<ImportSkpViewModel>(m => m.Curves);
      var useAlways = new CheckBox { Text = Localization.LocalizeString("Always use these settings. Do not show this dialog again.", 821) };
      useAlways.CheckedBinding.BindDataContext<ImportSkpViewModel>(m => m.DontShowDialog);

      var mainSizer = new TableLayout
      {
        Rows =
        {
          new LabelSeparator { Text = Localization.LocalizeString("Import faces as", 822) },
          createObjectTypeRadioList(),
          curveCheckBox,
          new LabelSeparator { Text = Localization.LocalizeString("Join on import", 823) },
          createJoinCheckBoxes(),
          new LabelSeparator { Text = Localization.LocalizeString("Groups", 1423) },
          createGroupCheckBoxes(),
          new LabelSeparator{ Text = Localization.LocalizeString("Textures", 1424) },
          createTextureCheckBoxes(),
          new LabelSeparator { Text = Localization.LocalizeString("Set display color", 5324) },
          createDisplayColorRadioList(),

          new Label { Text = string.Empty, Height = 3 },
          useAlways
        },
        Spacing = new Size(0, 5),
      };

      Content = mainSizer;
    }

    /// <summary>
    /// Assigned once in the constructor and shared by the event handler and the layout builders.
    /// </summary>
    private ImportSkpViewModel ViewModel { get; }

    /// <summary>
    /// Exposes the option keys in args as bindable properties; each property's own name, supplied
    /// by CallerMemberName, is the args key it reads and writes, so renaming a property changes the
    /// key.
    /// </summary>
    class ImportSkpViewModel : ViewModel
    {
      public ImportSkpViewModel(NamedParametersEventArgs args)
      {
        Args = args;
      }

      public Rhino.RhinoDoc Document
      {
        get
        {
          // When the key is missing, serialNumber stays 0 and that value is passed on as is.
          Args.TryGetUnsignedInt("DocumentRuntimeSerialNumber", out var serialNumber);
          return Rhino.RhinoDoc.FromRuntimeSerialNumber(serialNumber);
        }
      }

      public NamedParametersEventArgs Args { get; }

      /// <summary>
      /// Writes only when the key already exists in args and the value differs, then raises
      /// PropertyChanged; a key absent from args is never created and the call returns false.
      /// </summary>
      private bool SetBoolProperty(bool value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
      {
        var changed = false;
        if (Args.TryGetBool(propertyName, out var oldValue))
        {
          if (oldValue != value)
          {
            changed = true;
            Args.Set(propertyName, value);
            RaisePropertyChanged(propertyName);
          }
        }
        return changed;
      }

      private bool GetBoolProperty([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
      {
        // A missing key yields the default false; the int and double getters below likewise give 0
        // and 0.0.
        Args.TryGetBool(propertyName, out var value);
        return value;
      }

      private bool SetIntProperty(int value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
      {
        var changed = false;
        if (Args.TryGetInt(propertyName, out var oldValue))
        {
          if (oldValue != value)
          {
            changed = true;
            Args.Set(propertyName, value);
            RaisePropertyChanged(propertyName);
          }
        }
        return changed;
      }

      private int GetIntProperty([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
      {
        Args.TryGetInt(propertyName, out var value);
        return value;
      }

      private bool SetDoubleProperty(double value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
      {
        var changed = false;
        if (Args.TryGetDouble(propertyName, out var oldValue))
        {
          if (oldValue != value)
          {
            changed = true;
            Args.Set(propertyName, value);
            RaisePropertyChanged(propertyName);
          }
        }
        return changed;
      }

      private double GetDoubleProperty([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
      {
        Args.TryGetDouble(propertyName, out var value);
        return value;
      }

      public bool Curves
      {
        get => GetBoolProperty();
        set => SetBoolProperty(value);
      }

      public bool Edges
      {
        get => GetBoolProperty();
        set => SetBoolProperty(value);
      }

      public bool Faces
      {
        get => GetBoolProperty();
        set => SetBoolProperty(value);
      }

      public bool Weld
      {
        get => GetBoolProperty();
        set => SetBoolProperty(value);
      }

      public bool UseGroupLayers
      {
        get => GetBoolProperty();
        set => SetBoolProperty(value);
      }

      public bool AddObjectsToGroups
      {
        get => GetBoolProperty();
        set => SetBoolProperty(value);
      }

      public bool UseTextureWriter
      {
        get => GetBoolProperty();
        set => SetBoolProperty(value);
      }

      public bool DontShowDialog
      {
        get => GetBoolProperty();
        set => SetBoolProperty(value);
      }

      public int GetMeshes
      {
        get => GetIntProperty();
        set => SetIntProperty(value);
      }

      public int DisplayColorBy
      {
        get => GetIntProperty();
        set => SetIntProperty(value);
      }

      public double WeldAngle
      {
        get => GetDoubleProperty();
        set => SetDoubleProperty(value);
      }
    }
  }
}

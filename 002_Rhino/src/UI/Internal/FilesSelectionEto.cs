/*
 * Shows option dialogs for SketchUp, SLC and USD export, each reading and writing its settings
 * through a NamedParametersEventArgs property bag that the caller passes in. Each HookProc is the
 * entry point: it wraps the bag in a view model, builds a panel whose controls are bound to that
 * view model through Eto data binding, shows it modally, and writes the outcome back under
 * "success". The SketchUp and SLC view models keep no state of their own, so every edit lands in
 * the bag as soon as a binding pushes it. The USD path can instead run as command-line options
 * when scripting, and then copies the view model back into the bag with UpdateNamedParameters.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Forms;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Rhino.UI.Internal
{
  /// <summary>
  /// Panel for SketchUp export settings, built only through HookProc because its constructor is
  /// private.
  /// </summary>
  internal class ExportSkpDialog : Panel
  {
    private ExportSkpViewModel ViewModel { get; }

    /// <summary>
    /// Blocks until the modal dialog closes, then stores the Rhino.Commands.Result cast to int
    /// under "success" for the caller to read from the same args object.
    /// </summary>
    internal static void HookProc(object sender, Rhino.Runtime.NamedParametersEventArgs args)
    {
      CommandDialog dialog = new CommandDialog
      {
        Content = new ExportSkpDialog(args),
        Title = Localization.LocalizeString("SketchUp Export Options", 2070),
        ShowHelpButton = true,
      };
      EtoExtensions.SetPositionType(dialog, typeof(ExportSkpDialog));

      dialog.HelpButtonClick += (sender1, args1) => RhinoHelp.Show("fileio/sketchup_skp_import_export.htm");

      // ShowModal returns only after the user closes the dialog, so "success" is written after all
      // bound edits have already reached args.
      Rhino.Commands.Result result = dialog.ShowModal(Rhino.UI.RhinoEtoApp.MainWindow);

      args.Set("success", (int)result);
    }

    /// <summary>
    /// Each property is a thin view over one key in Args, and each getter ignores the TryGet
    /// result, so whatever the lookup leaves in val is returned even when the key is absent.
    /// </summary>
    class ExportSkpViewModel : Rhino.UI.ViewModel
    {
      public ExportSkpViewModel(Rhino.Runtime.NamedParametersEventArgs args)
      {
        Args = args;
      }

      /// <summary>
      /// Holds the raw drop-down index with no mapping to a version number, so the order of the
      /// items in VersionDropDown defines what each stored value means.
      /// </summary>
      public int VersionDropdownIndex
      {
        get
        {
          Args.TryGetInt("SketchUpVersion", out int val);
          return val;
        }
        set => Args.Set("SketchUpVersion", value);
      }

      public bool WriteNGons
      {
        get
        {
          Args.TryGetBool("WriteNGons", out bool val);
          return val;
        }
        set => Args.Set("WriteNGons", value);
      }

      public bool GroupObjects
      {
        get
        {
          Args.TryGetBool("GroupObjects", out bool val);
          return val;
        }
        set => Args.Set("GroupObjects", value);
      }

      public double MaxAngle
      {
        get
        {
          Args.TryGetDouble("MaxAngle", out double val);
          return val;
        }
        set => Args.Set("MaxAngle", value);
      }

      public bool DontShowDialog
      {
        get
        {
          Args.TryGetBool("DontShowDialog", out bool val);
          return val;
        }
        set => Args.Set("DontShowDialog", value);
      }

      public Rhino.Runtime.NamedParametersEventArgs Args { get; }
    }

    /// <summary>
    /// Top padding in pixels that separates each group after the first in GroupTable.
    /// </summary>
    private const int GroupGap = 12;
    /// <summary>
    /// Vertical spacing between rows inside one group.
    /// </summary>
    private const int RowSpacing = 5;
    /// <summary>
    /// Bottom padding under the whole content, keeping the last group off the dialog's buttons.
    /// </summary>
    private const int ButtonGap = 2;

    /// <summary>
    /// Builds a 15-item list whose positions 0 to 14 are stored as the index, so for example index
    /// 14 selects "Current version" and index 6 selects "SketchUp 2013"; inserting an item shifts
    /// the meaning of every later stored index.
    /// </summary>
    private DropDown VersionDropDown()
    {
      DropDown dd = new DropDown {
        Items = {
          "SketchUp 3",
          "SketchUp 4",
          "SketchUp 5",
          "SketchUp 6",
          "SketchUp 7",
          "SketchUp 8",
          "SketchUp 2013",
          "SketchUp 2014",
          "SketchUp 2015",
          "SketchUp 2016",
          "SketchUp 2017",
          "SketchUp 2018",
          "SketchUp 2019",
          "SketchUp 2020",
          "Current version",
        },
      };
      dd.SelectedIndexBinding.BindDataContext((ExportSkpViewModel m) => m.VersionDropdownIndex, DualBindingMode.TwoWay);
      return dd;
    }


    private ExportSkpDialog(Rhino.Runtime.NamedParametersEventArgs args)
    {
      // The controls take this DataContext once they are placed in Content, so every
      // BindDataContext call below resolves against this view model.
      DataContext = ViewModel = new ExportSkpViewModel(args);

      CheckBox mergePlanarFacesCheckbox = new CheckBox { Text = Localization.LocalizeString("Merge planar adjacent faces", 3467) };
      mergePlanarFacesCheckbox.CheckedBinding.BindDataContext((ExportSkpViewModel m) => m.WriteNGons);

      CheckBox exportGroupsCheckbox = new CheckBox { Text = Localization.LocalizeString("Group objects", 3829) };
      exportGroupsCheckbox.CheckedBinding.BindDataContext((ExportSkpViewModel m) => m.GroupObjects);

      var numeric = new Rhino.UI.Controls.NumericUpDownWithUnitParsing(true)
      {
        ShowStepper = true,
        Width = 75,
      };
      // Combining both flags pushes the typed value to MaxAngle on Enter, on losing focus, or when
      // stepping ends, rather than on every keystroke.
      numeric.ValueUpdateMode = Rhino.UI.Controls.NumericUpDownWithUnitParsingUpdateMode.OnEnterOrLoseFocus | Rhino.UI.Controls.NumericUpDownWithUnitParsingUpdateMode.WhenDoneChanging;
      numeric.ValueBinding.BindDataContext((ExportSkpViewModel m) => m.MaxAngle);

      CheckBox dontShowDialog = new CheckBox {
        Text = Localization.LocalizeString("Always use these settings and don't show this dialog again", 4095)
      };
      dontShowDialog.CheckedBinding.BindDataContext((ExportSkpViewModel m) => m.DontShowDialog);

      var fileaslabel = new Eto.Forms.Label { Text = Localization.LocalizeString("Export file as", 3831), VerticalAlignment = VerticalAlignment.Center };
      var maxanglelabel = new Eto.Forms.Label { Text = Localization.LocalizeString("Max angle", 1476), VerticalAlignment = VerticalAlignment.Center };

      // Preferred sizes are only reliable once the controls are loaded, so both labels are set to
      // the wider one here to line up the drop-down and the numeric box; for example widths 61.3
      // and 58 give both labels 62.
      LoadComplete += (object sender, EventArgs e) => {
        float width = Math.Max(fileaslabel.GetPreferredSize().Width, maxanglelabel.GetPreferredSize().Width);
        fileaslabel.Width = maxanglelabel.Width = (int)Math.Ceiling(width);
      };

      // Only the first group passes true, so it gets no top gap and every later group is pushed
      // down by GroupGap.
      Content = new TableLayout
      {
        Padding = new Padding(0, 0, 0, ButtonGap),
        Rows =
        {
          GroupTable(true, new TableRow(fileaslabel, VersionDropDown(), null)),
          GroupTable(false, mergePlanarFacesCheckbox, exportGroupsCheckbox),
          GroupTable(false,
            new Rhino.UI.Controls.LabelSeparator { Text = Localization.LocalizeString("Curves", 3832) },
            new TableLayout { Spacing = new Size(8, 0), Rows = { new TableRow(maxanglelabel, numeric, null) } }),
          GroupTable(false, dontShowDialog),
        },
      };
    }

    /// <summary>
    /// Wraps rows in a table with 8 px horizontal and RowSpacing vertical spacing; first selects a
    /// top padding of 0 instead of GroupGap.
    /// </summary>
    internal static TableLayout GroupTable(bool first, params TableRow[] rows)
    {
      TableLayout l = new TableLayout { Spacing = new Size(8, RowSpacing), Padding = new Padding(0, (first ? 0 : GroupGap), 0, 0) };
      foreach (TableRow r in rows)
      {
        l.Rows.Add(r);
      }
      return l;
    }
  }

  /// <summary>
  /// Panel for SLC slice-export settings, shown the same way as the SketchUp dialog and reporting
  /// its result as an int under "success".
  /// </summary>
  internal class ExportSlcDialog : Panel
  {
    private ExportSlcViewModel ViewModel { get; }
    internal static void HookProc(object sender, Rhino.Runtime.NamedParametersEventArgs args)
    {
      CommandDialog dialog = new CommandDialog
      {
        Content = new ExportSlcDialog(args),
        Title = Localization.LocalizeString("SLC Export Options", 2070),
        ShowHelpButton = true,
      };

      EtoExtensions.SetPositionType(dialog, typeof(ExportSlcDialog));

      dialog.HelpButtonClick += (sender1, args1) => RhinoHelp.Show("fileio/slice_slc_import_export.htm");

      Rhino.Commands.Result result = dialog.ShowModal(Rhino.UI.RhinoEtoApp.MainWindow);

      args.Set("success", (int)result);
    }

    class ExportSlcViewModel : Rhino.UI.ViewModel
    {
      public ExportSlcViewModel(Rhino.Runtime.NamedParametersEventArgs args)
      {
        Args = args;
      }

      /// <summary>
      /// Resolves the document from the serial number stored in Args on every read, so it can be
      /// null when no matching document is found.
      /// </summary>
      public Rhino.RhinoDoc Document
      {
        get
        {
          Args.TryGetUnsignedInt("DocumentRuntimeSerialNumber", out uint sn);
          return Rhino.RhinoDoc.FromRuntimeSerialNumber(sn);
        }
      }

      public double Angle
      {
        get
        {
          Args.TryGetDouble("Angle", out double val);
          return val;
        }
        set => Args.Set("Angle", value);
      }

      public double Distance
      {
        get
        {
          Args.TryGetDouble("Distance", out double val);
          return val;
        }
        set => Args.Set("Distance", value);
      }

      /// <summary>
      /// Derived flag that disables the angle input whenever meshes are used to generate slices.
      /// </summary>
      public bool EnableAngle => !UseMeshes;

      public bool UseMeshes
      {
        get
        {
          Args.TryGetBool("UseMeshes", out bool val);
          return val;
        }
        set
        {
          Args.Set("UseMeshes", value);
          // EnableAngle has no setter of its own, so this notification is what makes the angle box
          // and its label re-read it; without it they would not toggle when the checkbox changes.
          RaisePropertyChanged(nameof(EnableAngle));
        }
      }

      public bool DontShowDialog
      {
        get
        {
          Args.TryGetBool("DontShowDialog", out bool val);
          return val;
        }
        set => Args.Set("DontShowDialog", value);
      }

      public string UnitsString
      {
        get
        {
          // Falls back to an empty string so the units label shows nothing when no document is
          // resolved.
          return (Document != null) ? Document.GetUnitSystemName(true, false, true, true) : "";
        }
      }

      public Rhino.Runtime.NamedParametersEventArgs Args { get; }
    }

    private ExportSlcDialog(Rhino.Runtime.NamedParametersEventArgs args)
    {
      ExportSlcViewModel vm = new ExportSlcViewModel(args);
      DataContext = ViewModel = vm;

      CheckBox checkBox1 = new CheckBox { Text = Localization.LocalizeString("Use meshes to generate slices", 2101) };
      checkBox1.CheckedBinding.BindDataContext((ExportSlcViewModel m) => m.UseMeshes);

      var numeric = new Rhino.UI.Controls.NumericUpDownWithUnitParsing(true)
      {
        ShowStepper = false,
        Width = 60,
      };
      numeric.ValueUpdateMode = Rhino.UI.Controls.NumericUpDownWithUnitParsingUpdateMode.OnEnterOrLoseFocus | Rhino.UI.Controls.NumericUpDownWithUnitParsingUpdateMode.WhenDoneChanging;
      numeric.ValueBinding.BindDataContext((ExportSlcViewModel m) => m.Angle);
      // The angle box's Enabled state follows EnableAngle, while the distance box below stays
      // enabled in both modes.
      numeric.BindDataContext((Controls.NumericUpDownWithUnitParsing c) => c.Enabled, (ExportSlcViewModel m) => m.EnableAngle);

      var numeric2 = new Rhino.UI.Controls.NumericUpDownWithUnitParsing(true)
      {
        ShowStepper = false,
        Width = 60,
      };
      numeric2.ValueUpdateMode = Rhino.UI.Controls.NumericUpDownWithUnitParsingUpdateMode.OnEnterOrLoseFocus | Rhino.UI.Controls.NumericUpDownWithUnitParsingUpdateMode.WhenDoneChanging;
      numeric2.ValueBinding.BindDataContext((ExportSlcViewModel m) => m.Distance);

      CheckBox checkBox2 = new CheckBox { Text = Localization.LocalizeString("Always use these settings and don't show this dialog again", 4097) };
      checkBox2.CheckedBinding.BindDataContext((ExportSlcViewModel m) => m.DontShowDialog);

      Label angleBetweenSegementsLabel = new Label {
        Text = Localization.LocalizeString("Angle between polyline segments", 4096),
        VerticalAlignment = VerticalAlignment.Center
      };
      // The label is disabled together with its input so the angle row reads as inactive when
      // UseMeshes is set.
      angleBetweenSegementsLabel.BindDataContext((Label c) => c.Enabled, (ExportSlcViewModel m) => m.EnableAngle);

      Label distanceBetweenSlicesLabel = new Label
      {
        Text = Localization.LocalizeString("Distance between slices", 4098),
        VerticalAlignment = VerticalAlignment.Center
      };

      // The units text is read once at construction and is not bound, so it does not change while
      // the dialog is open.
      Label unitsLabel = new Label { Text = vm.UnitsString, VerticalAlignment = VerticalAlignment.Center };

      Content = new TableLayout
      {
        Padding = new Padding(0, 0, 0, 2),
        Rows =
        {
          new TableLayout
          {
            // Inside the two-row grid, each trailing null cell takes the spare width, so labels,
            // inputs and units stay packed to the left.
            Spacing = new Size(8, 5),
            Rows =
            {
              new TableRow(distanceBetweenSlicesLabel,
                numeric2,
                unitsLabel, null),
              new TableRow(angleBetweenSegementsLabel,
                numeric, null, null)
            }
          },
          new TableLayout { Padding = new Padding(0, 5, 0, 0), Rows = { checkBox1 } },
          new TableLayout { Padding = new Padding(0, 12, 0, 0), Rows = { checkBox2 } },
        }
      };
    }
  }

  /// <summary>
  /// Panel for USD export settings; unlike the other two dialogs, its view model is created in
  /// HookProc and the panel is built only when not scripting.
  /// </summary>
  class ExportUsdDialog : Panel
  {
    /// <summary>
    /// Top padding that separates each section after the first in GetSection.
    /// </summary>
    const int SectionGap = 12;
    /// <summary>
    /// Fixed width shared by text inputs and hint labels, so wrapped hints match the input column.
    /// </summary>
    const int InputWidth = 220;

    /// <summary>
    /// Reads the view model back from DataContext, giving null if DataContext holds another type.
    /// </summary>
    ExportUsdViewModel ViewModel { get => DataContext as ExportUsdViewModel; }

    ExportUsdDialog(ExportUsdViewModel vm)
    {
      DataContext = vm;

      // Order matters here.
      InitLayout();
      // InitBindings dereferences the controls InitLayout creates, so calling it first would fail
      // on null properties.
      InitBindings();
    }

    // Prim Settings
    TextBox DefaultLayerInput { get; set; }
    TextBox ModelInput { get; set; }

    // References
    EnumRadioButtonList<USDExportBlockHandling> BlockChoices { get; set; }

    // Data
    CheckBox MeshChoices { get; set; }
    CheckBox UserStringChoices { get; set; }

    void InitLayout()
    {
      DefaultLayerInput = new TextBox { PlaceholderText = Localization.LocalizeString("Initial Prim", 4806) };
      ModelInput = new TextBox();

      // Display text comes from the view model's label table keyed by enum value; SelectedIndex 0
      // is only the initial choice until the binding supplies the stored value.
      BlockChoices = new EnumRadioButtonList<USDExportBlockHandling>
      {
        Spacing = new Size(0, 5),
        Orientation = Orientation.Vertical,
        GetText = (v) => ExportUsdViewModel.USDExportBlockHandlingLabels[v],
        SelectedIndex = 0,
      };

      MeshChoices = new CheckBox();
      UserStringChoices = new CheckBox { Text = Localization.LocalizeString("Include user strings", 4099) };

      //Force equal width for all labels, including the static ones in GetSection
      var labels = new List<Label>();

      // The trailing null row absorbs spare vertical space so the three sections stay at the top.
      Content = new TableLayout
      {
        Rows =
        {
          GetSection
          (
            true,
            Localization.LocalizeString("Prim Settings", 4847),
            labels,
            (
              Localization.LocalizeString("Default layer", 4100),
              Localization.LocalizeString("The root prim for the USD file.", 4101),
              DefaultLayerInput
            ),
            (
              Localization.LocalizeString("Model name", 4102),
              Localization.LocalizeString("A given model name will add a prim between the root prim and the start of the model's data. Leaving this empty will not insert a prim.", 4103),
              ModelInput
            )
          ),
          GetSection
          (
            false,
            Localization.LocalizeString("References", 5493),
            labels,
            (
              Localization.LocalizeString("Block handling", 4443),
              Localization.LocalizeString("Including blocks inside the file will result in a larger file size.", 5495),
              BlockChoices
            )
          ),
          GetSection
          (
            false,
            Localization.LocalizeString("Data", 5496),
            labels,
            (
              null,
              Localization.LocalizeString("Includes user strings in prim data.", 5498),
              UserStringChoices
            )
          ),
          null,
        }
      };

      LoadComplete += (sender, e) =>
      {
        // Max needs at least one label; the three sections here register three labels (Default
        // layer, Model name, Block handling), and the Data row adds none because its label text is
        // null.
        int maxLabelWidth = labels.Max((l) => (int)Math.Ceiling(l.GetPreferredSize().Width));

        foreach (Label l in labels)
        {
          l.Width = maxLabelWidth;
        }
      };
    }

    // Helper to add a section to the input. A null label means a full bleed input.
    static TableLayout GetSection(bool first, string sectionLabel, List<Label> labels, params (string, string, Control)[] pairs)
    {
      // Each section begins with a separator row titled sectionLabel and is spaced 8 px between
      // rows; only the first section has no SectionGap above it.
      var section = new TableLayout
      {
        Spacing = new Size(0, 8),
        Padding = new Padding(0, first ? 0 : SectionGap, 0, 0),
        Rows =
        {
          new Controls.LabelSeparator { Text = sectionLabel }
        }
      };

      // Each tuple is read as (label text, hint text, input control).
      foreach ((string, string, Control) pair in pairs)
      {
        // The hint is fixed at InputWidth and word-wrapped, so long hint strings grow in height,
        // not width.
        Label hintLabel = new Label
        {
          Text = pair.Item2,
          TextColor = Colors.Gray,
          Width = InputWidth,
          Wrap = WrapMode.Word,
        };

        // No label; full bleed input.
        if (pair.Item1 == null)
        {
          // The control takes its own row and the hint sits beneath it indented by 20 px, with no
          // entry added to labels.
          section.Rows.Add(new TableLayout
          {
            Spacing = new Size(0, 4),
            Rows =
            {
              pair.Item3,
              new TableLayout
              {
                Padding = new Padding(20, 0, 0, 0),
                Rows =
                {
                  hintLabel,
                }
              }
            },
          });
        }
        // Normal label + input
        else
        {
          // Text boxes are one line high so their label is centered; taller controls such as the
          // radio list get a top-aligned label that lines up with the first option.
          Label label = new Label
          {
            Text = pair.Item1,
            VerticalAlignment = pair.Item3 is TextBox ? VerticalAlignment.Center : VerticalAlignment.Top,
          };

          // Collected so LoadComplete can give every labeled row the same label width.
          labels.Add(label);

          // EnumRadioButtonList stretches the height to the size of its neighbor, so wrap it in another table.
          if (pair.Item3 is TextBox)
            pair.Item3.Width = InputWidth;

          // The null row inside the wrapper takes the extra height, keeping the label at the top
          // instead of stretching beside the radio list.
          Control labelControl = pair.Item3 is TextBox ? label : new TableLayout { Rows = { label, null } };

          // The first row places label, control and a null filler that takes the spare width; the
          // second row puts the hint under the control column by leaving the label cell empty.
          section.Rows.Add(new TableLayout
          {
            Spacing = new Size(8, 4),
            Rows =
            {
              new TableRow(labelControl, pair.Item3, null),
              new TableRow(null, hintLabel, null),
            },
          });
        }
      }

      return section;
    }

    /// <summary>
    /// Two-way bindings between each control and its view-model property; they resolve through the
    /// DataContext set in the constructor.
    /// </summary>
    void InitBindings()
    {
      DefaultLayerInput.BindDataContext((TextBox tb) => tb.Text,
                              (ExportUsdViewModel vm) => vm.DefaultLayer);

      ModelInput.BindDataContext((TextBox tb) => tb.Text,
                              (ExportUsdViewModel vm) => vm.ModelName);

      BlockChoices.BindDataContext((EnumRadioButtonList<USDExportBlockHandling> cb) => cb.SelectedValue,
                                         (ExportUsdViewModel vm) => vm.Blocks);

      MeshChoices.BindDataContext((CheckBox cb) => cb.Checked,
                                       (ExportUsdViewModel vm) => vm.ForceMeshes);

      UserStringChoices.BindDataContext((CheckBox cb) => cb.Checked,
                                       (ExportUsdViewModel vm) => vm.IncludeUserStrings);

      BlockChoices = new EnumRadioButtonList<USDExportBlockHandling>();
    }

    /// <summary>
    /// Builds the view model from args and chooses between command-line options and the modal
    /// dialog based on IsScripting.
    /// </summary>
    internal static void HookProc(object sender, Rhino.Runtime.NamedParametersEventArgs args)
    {
      ExportUsdViewModel vm = new ExportUsdViewModel(args);

      // Handle scripting.
      if (vm.IsScripting)
      {
        Rhino.Commands.Result r = HandleScripting(vm);

        // Unlike the other dialogs, "success" is stored here as a bool rather than the int value
        // of the result.
        args.Set("success", (r == Rhino.Commands.Result.Success));
      }
      else
      {
        Rhino.Commands.Result result = GetDialog(vm).ShowModal(RhinoEtoApp.MainWindow);

        args.Set("success", result == Rhino.Commands.Result.Success);
      }

      // Runs after both branches, including a cancel, so args always receive the view model's
      // current values.
      vm.UpdateNamedParameters(args);
    }

    /// <summary>
    /// Loops over the option prompt: picking an option updates the view model and prompts again,
    /// pressing Enter (allowed by AcceptNothing) ends with Success, Cancel returns Cancel, and any
    /// other result simply prompts again.
    /// </summary>
    static Rhino.Commands.Result HandleScripting(ExportUsdViewModel vm)
    {
      Rhino.Input.Custom.GetOption get = new Rhino.Input.Custom.GetOption();
      var commandLineView = new CommandLineView(vm);

      commandLineView.BuildCommandLine(get);
      var rc = Rhino.Commands.Result.Success;
      if (rc == Rhino.Commands.Result.Success)
      {
        get.SetCommandPrompt(Localization.LocalizeString("USD Export Options", 5499));
        get.AcceptNothing(true);

        while (true)
        {
          var res = get.Get();

          if (res == Rhino.Input.GetResult.Option)
          {
            commandLineView.UpdateViewModel(get);
          }
          else if (res == Rhino.Input.GetResult.Cancel)
          {
            return Rhino.Commands.Result.Cancel;
          }
          else if (res == Rhino.Input.GetResult.Nothing)
          {
            break;
          }
        }
        return Rhino.Commands.Result.Success;
      }
      return rc;
    }

    /// <summary>
    /// Builds the modal dialog around a new panel; help is wired through HelpURL rather than a
    /// HelpButtonClick handler as in the other two dialogs.
    /// </summary>
    static Rhino.UI.Forms.CommandDialog GetDialog(ExportUsdViewModel vm)
    {
      var panel = new ExportUsdDialog(vm);

      Rhino.UI.Forms.CommandDialog dialog = new Forms.CommandDialog
      {
        Title = Localization.LocalizeString("USD Export Options", 5500),
        ShowHelpButton = true,
        Content = panel,
        HelpURL = "fileio/usd_import_export.htm",
      };

      EtoExtensions.SetPositionType(dialog, typeof(ExportUsdDialog));

      return dialog;
    }
  }
}

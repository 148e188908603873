/*
 * Shows FBX export options in a CommandDialog and writes the dialog result back as the integer
 * "success". Every control binds two-way to ExportFbxViewModel, which keeps no state of its own.
 * It reads and writes the same NamedParametersEventArgs, using each property name as the key. The
 * caller therefore finds the user's choices in args once the modal dialog returns. Each radio pair
 * maps to an int property that is stored as a boolean key ("ExportMeshesOnly", "ExportPhong"). The
 * file-type drop-down stores its selected index.
 */
using System;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.Input;
using Rhino.UI.Forms;

namespace Rhino.UI.Internal
{
  internal class ExportFbxDialog : Panel
  {
    const int GroupGap = 12;
    const int RowSpacing = 5;
    const int ButtonGap = 2;

    internal static void HookProc(object sender, NamedParametersEventArgs args)
    {
      var dlg = new CommandDialog
      {
        Content = new ExportFbxDialog(args),
        Title = Localization.LocalizeString("FBX Export Options", 5462),
        ShowHelpButton = true
      };
      dlg.SetPositionType(typeof(ExportFbxDialog));
      dlg.HelpButtonClick += (sender1, args1) =>
      {
        RhinoHelp.Show("FileIO/MotionBuilder_fbx_Import_Export.htm");
      };

      var result = dlg.ShowModal(RhinoEtoApp.MainWindow);
      args.Set("success", (int)result);
    }

    /// <summary>
    /// The second radio takes the first as its controller, which makes the pair mutually exclusive.
    /// Each radio is checked when the index equals its own value. Checking writes that value back;
    /// unchecking writes 1 - value, the other index. So when radio 1 is checked, radio 0 is
    /// unchecked and also writes 1, keeping the result consistent.
    /// </summary>
    static RadioButton[] RadioPair(string first, string second, System.Linq.Expressions.Expression<Func<ExportFbxViewModel, int>> index)
    {
      var radios = new RadioButton[2];
      radios[0] = new RadioButton { Text = first };
      radios[1] = new RadioButton(radios[0]) { Text = second };
      for (int i = 0; i < radios.Length; i++)
      {
        // A for-loop variable is shared across iterations, so each lambda needs its own copy to
        // capture.
        int value = i;
        radios[i].BindDataContext(b => b.Checked, Binding.Property(index).Convert(v => v == value, c => c ? value : 1 - value), DualBindingMode.TwoWay);
      }
      return radios;
    }

    RadioButton[] NurbsObjectsRadios() => RadioPair(
      Localization.LocalizeString("NURBS", 5463),
      Localization.LocalizeString("Meshes only", 5464),
      m => m.ExportNurbsObjectsAs);

    RadioButton[] MaterialsRadios() => RadioPair(
      Localization.LocalizeString("Lambert", 5465),
      Localization.LocalizeString("Phong", 5466),
      m => m.ExportMaterialsAs);

    DropDown FileTypeDropDown()
    {
      var dropdown = new DropDown();
      dropdown.Items.Add(Localization.LocalizeString("Version 7 binary", 5467));
      dropdown.Items.Add(Localization.LocalizeString("Version 7 ascii", 5468));
      dropdown.Items.Add(Localization.LocalizeString("Version 6 binary", 5469));
      dropdown.Items.Add(Localization.LocalizeString("Version 6 ascii", 5470));
      // The selected index is stored as ExportFileAs, so the item order above fixes the stored
      // number: 0 for the first item through 3 for the last.
      dropdown.SelectedIndexBinding.BindDataContext((ExportFbxViewModel m) => m.ExportFileAs, DualBindingMode.TwoWay);
      return dropdown;
    }

    Control RadioLabel(Label label)
    {
      // Only on Windows is the label wrapped with 2 px bottom padding; on other platforms it is
      // returned unchanged.
      if (!HostUtils.RunningOnWindows)
        return label;
      return new Panel { Content = label, Padding = new Padding(0, 0, 0, 2) };
    }

    /// <summary>
    /// The trailing null cell absorbs the extra width, so the label and the control stay packed to
    /// the left.
    /// </summary>
    static TableLayout LabeledRow(Label label, Control control) => new TableLayout
    {
      Spacing = new Size(8, 0),
      Rows = { new TableRow(label, control, null) }
    };

    private ExportFbxDialog(NamedParametersEventArgs args)
    {
      DataContext = ViewModel = new ExportFbxViewModel(args);

      var exportLights = new CheckBox { Text = Localization.LocalizeString("Export lights", 5471) };
      exportLights.CheckedBinding.BindDataContext((ExportFbxViewModel m) => m.ExportLights, DualBindingMode.TwoWay);
      var exportViews = new CheckBox { Text = Localization.LocalizeString("Export views", 5472) };
      exportViews.CheckedBinding.BindDataContext((ExportFbxViewModel m) => m.ExportViews, DualBindingMode.TwoWay);
      var exportVertexNormals = new CheckBox { Text = Localization.LocalizeString("Export vertex normals", 5473) };
      exportVertexNormals.CheckedBinding.BindDataContext((ExportFbxViewModel m) => m.ExportVertexNormals, DualBindingMode.TwoWay);
      var mapRhinoZToFbxY = new CheckBox { Text = Localization.LocalizeString("Map Rhino Z to FBX Y", 5474) };
      mapRhinoZToFbxY.CheckedBinding.BindDataContext((ExportFbxViewModel m) => m.MapRhinoZtoFbxY, DualBindingMode.TwoWay);
      var savePlacement = new CheckBox
      {
        Text = Localization.LocalizeString("Save texture placement", 5475),
        ToolTip = Localization.LocalizeString("Writes the texture position, rotation and scale into the FBX file and leaves the UVs unchanged. Turn this off if the receiving application ignores texture placement, in which case the placement is applied to the UVs instead.", 5476)
      };
      savePlacement.CheckedBinding.BindDataContext((ExportFbxViewModel m) => m.SaveTexturePlacement, DualBindingMode.TwoWay);
      var dontShowDialog = new CheckBox { Text = Localization.LocalizeString("Always use these settings and don't show this dialog again", 4094) };
      dontShowDialog.CheckedBinding.BindDataContext((ExportFbxViewModel m) => m.DontShowDialog, DualBindingMode.TwoWay);

      var nurbslabel = new Label { Text = Localization.LocalizeString("Export NURBS objects as", 5478), VerticalAlignment = VerticalAlignment.Center };
      var materialslabel = new Label { Text = Localization.LocalizeString("Export materials as", 5479), VerticalAlignment = VerticalAlignment.Center };
      var fileaslabel = new Label { Text = Localization.LocalizeString("Export file as", 5480), VerticalAlignment = VerticalAlignment.Center };

      // Pad all labels to the same width so the controls beside them start on the same x
      LoadComplete += (sender, e) =>
      {
        var labels = new[] { nurbslabel, materialslabel, fileaslabel };
        // Preferred sizes are read after loading, when the labels can be measured.
        var width = labels.Max(l => (int)Math.Ceiling(l.GetPreferredSize().Width));
        foreach (var l in labels)
        {
          l.Width = width;
        }
      };

      var nurbsObjectsRadios = NurbsObjectsRadios();
      var materialsRadios = MaterialsRadios();

      // The 2 px panel row adds a small gap between the NURBS and materials pairs.
      var nurbs = new TableLayout
      {
        Spacing = new Size(8, RowSpacing),
        Rows =
        {
          new TableRow(RadioLabel(nurbslabel), nurbsObjectsRadios[0], null),
          new TableRow(null, nurbsObjectsRadios[1], null),
          new TableRow(new Panel { Height = 2 }),
          new TableRow(RadioLabel(materialslabel), materialsRadios[0], null),
          new TableRow(null, materialsRadios[1], null)
        }
      };

      Content = new TableLayout
      {
        Padding = new Padding(0, 0, 0, ButtonGap),
        Rows =
        {
          new TableRow(Group(first: true, nurbs)),
          new TableRow(Group(first: false, exportLights, exportViews, exportVertexNormals, mapRhinoZToFbxY, savePlacement)),
          new TableRow(Group(first: false, LabeledRow(fileaslabel, FileTypeDropDown()))),
          new TableRow(Group(first: false, dontShowDialog))
        }
      };

      // Only the first group gets no top padding; each later group is separated by GroupGap (12
      // px).
      TableLayout Group(bool first, params TableRow[] rows)
      {
        var group = new TableLayout { Spacing = new Size(0, RowSpacing), Padding = new Padding(0, first ? 0 : GroupGap, 0, 0) };
        foreach (var row in rows)
          group.Rows.Add(row);
        return group;
      }
    }

    ExportFbxViewModel ViewModel { get; }

    class ExportFbxViewModel : ViewModel
    {
      public ExportFbxViewModel(NamedParametersEventArgs args)
      {
        Args = args;
      }
      public NamedParametersEventArgs Args { get; }

      /// <summary>
      /// Writes only when args already holds a bool under this key and the value differs, so a key
      /// the caller did not supply is never created. Returns true only on a real change. The
      /// caller's member name is the key, so property names must match the keys in args exactly.
      /// </summary>
      private bool SetBoolProperty(bool value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
      {
        var changed = false;
        if (Args.TryGetBool(propertyName, out bool v) && v != value)
        {
          changed = true;
          Args.Set(propertyName, value);
          RaisePropertyChanged(propertyName);
        }
        return changed;
      }

      /// <summary>
      /// A missing key reads as false.
      /// </summary>
      private bool GetBoolProperty([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
      {
        Args.TryGetBool(propertyName, out bool v);
        return v;
      }
  
      private bool SetIntProperty(int value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
      {
        var changed = false;
        if (Args.TryGetInt(propertyName, out int v) && v != value)
        {
          changed = true;
          Args.Set(propertyName, value);
          RaisePropertyChanged(propertyName);
        }
        return changed;
      }

      /// <summary>
      /// A missing key reads as 0.
      /// </summary>
      private int GetIntProperty([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
      {
        Args.TryGetInt(propertyName, out int v);
        return v;
      }

      public int ExportNurbsObjectsAs
      {
        get => GetExportMeshesOnly() ? 1 : 0;
        // Uses an explicit key because the property name is not the stored key. It raises its own
        // change notice because SetBoolProperty only announces "ExportMeshesOnly". A value of 1
        // stores true, and any other value stores false.
        set { if (SetBoolProperty(1 == value, "ExportMeshesOnly")) RaisePropertyChanged(nameof(ExportNurbsObjectsAs)); }
      }
      public int ExportMaterialsAs
      {
        get => GetExportPhong() ? 1 : 0;
        // Same mapping as above: 1 stores true under "ExportPhong" and 0 stores false.
        set { if (SetBoolProperty(1 == value, "ExportPhong")) RaisePropertyChanged(nameof(ExportMaterialsAs)); }
      }

      /// <summary>
      /// Read the stored booleans under their explicit keys; a missing key gives false, which maps
      /// to index 0.
      /// </summary>
      private bool GetExportMeshesOnly() { Args.TryGetBool("ExportMeshesOnly", out bool v); return v; }
      private bool GetExportPhong() { Args.TryGetBool("ExportPhong", out bool v); return v; }

      public bool ExportLights { get => GetBoolProperty(); set => SetBoolProperty(value); }
      public bool ExportViews { get => GetBoolProperty(); set => SetBoolProperty(value); }
      public bool ExportVertexNormals { get => GetBoolProperty(); set => SetBoolProperty(value); }
      public bool MapRhinoZtoFbxY { get => GetBoolProperty(); set => SetBoolProperty(value); }
      public bool SaveTexturePlacement { get => GetBoolProperty(); set => SetBoolProperty(value); }
      public int ExportFileAs { get => GetIntProperty(); set => SetIntProperty(value); }
      public bool DontShowDialog { get => GetBoolProperty(); set => SetBoolProperty(value); }
    }
  }
}

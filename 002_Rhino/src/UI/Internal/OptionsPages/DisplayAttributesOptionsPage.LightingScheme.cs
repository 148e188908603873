/*
 * Provides two Eto controls for a display-mode options page. LightingSchemeSection binds a
 * lighting-method drop-down and a GPU-lighting check box to a DisplayAttributesOptionsViewModel,
 * and opens a custom-lights dialog. When the mode is built in, it compares the view model's
 * current values with CopyDisplayModeDescription to mark changed rows and raise Modified. The view
 * model can ask the section to refresh by raising PropertyChanged with the name
 * "EnableDisableControls". FileNameControl shows a read-only path beside a button that opens an
 * image file dialog; an accepted choice replaces FileName and raises PropertyChanged.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels.Controls;
using System.ComponentModel;
using System.IO;

namespace Rhino.UI.Internal.OptionsPages
{
  class LightingSchemeSection : EtoCollapsibleSection, INotifyPropertyChanged
  {
    private LocalizeStringPair m_caption;
    /// <summary>
    /// Shared source of every value this section reads and writes. The bindings below are typed
    /// against this class and resolve through the controls' data context.
    /// </summary>
    DisplayAttributesOptionsViewModel m_view_model;

    DropDown lighting_methods_dd;
    ColorDrawable ambient_color;
    Button custom_btn;
    CheckBox use_advanced_gpu_lighting_chk;

    SettingsRow lighting_methods_row;
    SettingsRow ambient_color_row;
    SettingsRow custom_row;
    SettingsRow use_advanced_gpu_lighting_row;

    private bool m_modified;

    /// <summary>
    /// Raises PropertyChanged only when the value actually changes, so the repeated assignments in
    /// EnableDisableControls and CheckModified send no event while the state stays the same.
    /// </summary>
    public bool Modified
    {
      get { return m_modified; }
      set
      {
        if (value != m_modified)
        {
          m_modified = value;
          PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Modified"));
        }
      }
    }
    public event PropertyChangedEventHandler PropertyChanged;

    public override LocalizeStringPair Caption
    {
      get { return m_caption; }
    }
    /// <summary>
    /// Follows the current height of the settings list assigned to Content, so it grows or shrinks
    /// with rows that are shown or hidden.
    /// </summary>
    public override int SectionHeight
    {
      get { return Content.Height; }
    }
    public override bool Hidden
    {
      get { return false; }
    }

    public void OnShowPage()
    {
      m_view_model.DisplayData();
    }
    /// <summary>
    /// Chains to the full constructor with no shared label column group.
    /// </summary>
    public LightingSchemeSection(OptionsPageHost host, DisplayAttributesOptionsViewModel vm) : this(host, vm, null)
    {
    }
    public LightingSchemeSection(OptionsPageHost host, DisplayAttributesOptionsViewModel vm, SettingsList.LabelColumnGroup columnGroup)
    {
      m_view_model = vm;
      m_caption = new LocalizeStringPair("Lighting scheme", Localization.LocalizeString("Lighting scheme", 4104));

      lighting_methods_dd = new DropDown();
      lighting_methods_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.LightingMethods);
      lighting_methods_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.LightingMethodIndex);
      // The name passed here is the same string as the view model property that CheckModified and
      // EnableDisableControls compare for the ambient row.
      ambient_color = new ColorDrawable("LightingMethodAmbientColorEto", -1, -1)
      {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding),
        DrawOutline = true,
        FullWidth = true
      };
      custom_btn = new Button { Text = Localization.LocalizeString("Customize...", 4109) };
      custom_btn.Click += CustomClick;
      use_advanced_gpu_lighting_chk = new CheckBox();
      use_advanced_gpu_lighting_chk.BindDataContext(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.PerPixelLightning);

      var layout = DisplayAttributesOptionsPage.NewSectionList(columnGroup);
      // Rows are added in the order method, custom, ambient, GPU, and that is the order they
      // appear. The custom row is later hidden unless its method is selected.
      lighting_methods_row = layout.AddRow(Localization.LocalizeString("Lighting method", 4105), lighting_methods_dd);
      custom_row = layout.AddRow(Localization.LocalizeString("Custom lighting", 4107), custom_btn);
      ambient_color_row = layout.AddRow(Localization.LocalizeString("Ambient color", 4106), ambient_color);
      use_advanced_gpu_lighting_row = layout.AddCheckBox(Localization.LocalizeString("Use advanced GPU lighting", 4108), use_advanced_gpu_lighting_chk);

      Content = layout;

      // Lets the view model trigger a refresh of row flags and visibility from outside this
      // section.
      vm.PropertyChanged += ViewModelChanged;
      // Sets the custom row's visibility and the modified flags before the section is first shown.
      EnableDisableControls();
    }

    private void CustomClick(object sender, System.EventArgs e)
    {
      // The dialog starts from the view model's current custom lights and also gets the view model
      // itself.
      var dialog = new CustomLightsDialog(m_view_model.GetCustomLights(), m_view_model);
      // OK writes back the lights of the dialog's rows; any other close writes back the lights it
      // opened with, which undoes what the rows pushed to the mode while it was open. Then the
      // rows and flags are refreshed.
      m_view_model.SetCustomLights(dialog.ShowModal(ParentWindow) ? dialog.UpdateLights() : dialog.LightsCopy);
      // Runs after SetCustomLights so the custom row's flag reflects the lights that were just
      // written back.
      EnableDisableControls();
      CheckModified();
    }

    private void ViewModelChanged(object sender, PropertyChangedEventArgs e)
    {
      // Every other property name is ignored here; value changes reach the controls through the
      // data bindings instead.
      if (e.PropertyName.Equals("EnableDisableControls"))
        EnableDisableControls();
    }

    /// <summary>
    /// Restores the four lighting values from the description copy. It doesn't call CheckModified
    /// or EnableDisableControls itself.
    /// </summary>
    public void SetDefaults()
    {
      m_view_model.LightingMethodIndex = m_view_model.CopyDisplayModeDescription.LightingMethodIndex;
      m_view_model.LightingMethodAmbientColorEto = m_view_model.CopyDisplayModeDescription.LightingMethodAmbientColorEto;
      m_view_model.PerPixelLightning = m_view_model.CopyDisplayModeDescription.PerPixelLightning;
      m_view_model.SetCustomLights(m_view_model.CopyDisplayModeDescription.light_list);
    }

    /// <summary>
    /// For a mode that isn't built in, returns false and leaves Modified as it was. Otherwise any
    /// difference from the copy counts. For example, LightingMethodIndex 3 against a copy value of
    /// 0 makes the result true.
    /// </summary>
    public bool CheckModified()
    {
      if (!m_view_model.BuiltIn)
        return false;
      bool modified = false;

      if (m_view_model.CopyDisplayModeDescription.LightingMethodIndex != m_view_model.LightingMethodIndex ||
          m_view_model.CopyDisplayModeDescription.LightingMethodAmbientColorEto != m_view_model.LightingMethodAmbientColorEto ||
          m_view_model.CopyDisplayModeDescription.PerPixelLightning != m_view_model.PerPixelLightning ||
          m_view_model.ModifiedLights(m_view_model.CopyDisplayModeDescription))
      {
        modified = true;
      }
      Modified = modified;
      return modified;
    }
    /// <summary>
    /// Row flags are set only for built-in modes, so rows of other modes keep whatever flags they
    /// already had.
    /// </summary>
    void EnableDisableControls()
    {
      if (m_view_model.BuiltIn)
      {
        lighting_methods_row.Modified = m_view_model.CopyDisplayModeDescription.LightingMethodIndex != m_view_model.LightingMethodIndex;
        custom_row.Modified = m_view_model.ModifiedLights(m_view_model.CopyDisplayModeDescription);
        ambient_color_row.Modified = m_view_model.CopyDisplayModeDescription.LightingMethodAmbientColorEto != m_view_model.LightingMethodAmbientColorEto;
        use_advanced_gpu_lighting_row.Modified = m_view_model.CopyDisplayModeDescription.PerPixelLightning != m_view_model.PerPixelLightning;
      }

      // Visible only when LightingMethodIndex is exactly 3 and hidden for every other index,
      // whether or not the mode is built in.
      custom_row.Visible = m_view_model.LightingMethodIndex == 3;

      if (m_view_model.BuiltIn)
        Modified = DisplayAttributesOptionsPage.ModifiedValues(Content);
    }

  }

  class FileNameControl : Panel, INotifyPropertyChanged
  {
    TextBox m_text;
    Button m_filename_btn;

    string m_file_name;

    public event PropertyChangedEventHandler PropertyChanged;

    public string FileName
    {
      get { return m_file_name; }
      // Raises PropertyChanged on every assignment, even when the value is the same. The text box
      // is updated only once it exists.
      set { if (null != m_text) m_text.Text = value; m_file_name = value; OnPropertyChanged(); }
    }
    public FileNameControl(string _FileName)
    {
      // Runs before m_text is created, so only the field is set here and the next lines copy it
      // into the box.
      FileName = _FileName;
      m_text = new TextBox();
      m_text.Text = m_file_name;
      m_text.ReadOnly = true;
      m_filename_btn = new Button { Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_namedItemImportFrom3dmFileHotSvg, new Size(24, 24)), Size = new Size(32, 24) };

      var layout = new TableLayout
      {
        Spacing = new Size(0, 2),
        Rows = { new TableRow(new TableCell(m_text, true), new TableCell(m_filename_btn)) }
      };


      m_filename_btn.Click += OnFileOpenClick;

      Content = layout;
    }

    /// <summary>
    /// When called from the FileName setter, memberName is "FileName".
    /// </summary>
    protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string memberName = null)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(memberName));
    }
    private void OnFileOpenClick(object sender, System.EventArgs e)
    {
      var filename = FileName;
      // False for a null, empty or missing path. In that case the dialog keeps its own starting
      // directory.
      var has_filename = File.Exists(filename);

      var dialog = new OpenFileDialog { FileName = filename };
      var filter_all_images = new FileFilter { Name = Localization.LocalizeString("All supported formats", 0x4c5), Extensions = new string[] { ".bmp", ".jpg", ".jpeg", ".jpe", ".png", ".tif", ".tiff", ".tga", ".dds" } };
      var filter_bmp = new FileFilter { Name = Localization.LocalizeString("Windows Bitmap (*.bmp)", 1222), Extensions = new string[] { ".bmp" } };
      var filter_jpg = new FileFilter { Name = Localization.LocalizeString("JPEG - JFIF Compliant (*.jpg, *.jpeg, *.jpe)", 1223), Extensions = new string[] { ".jpg", ".jpeg", ".jpe" } };
      var filter_png = new FileFilter { Name = Localization.LocalizeString("Portable Network Graphics (*.png)", 1224), Extensions = new string[] { ".png" } };
      var filter_tif = new FileFilter { Name = Localization.LocalizeString("Tagged Image File Format (*.tif, *.tiff)", 1225), Extensions = new string[] { ".tif", ".tiff" } };
      var filter_targa = new FileFilter { Name = Localization.LocalizeString("Truevision Targa (*.tga)", 1226), Extensions = new string[] { ".tga" } };
      var filter_dds = new FileFilter { Name = Localization.LocalizeString("DDS files (*.dds)", 1227), Extensions = new string[] { ".dds" } };
      // This filter's extension list is ".*".
      var filter_all_files = new FileFilter { Name = Localization.LocalizeString("All files (*.*)", 1228), Extensions = new string[] { ".*" } };

      dialog.Filters.Add(filter_all_images);
      dialog.Filters.Add(filter_bmp);
      dialog.Filters.Add(filter_jpg);
      dialog.Filters.Add(filter_png);
      dialog.Filters.Add(filter_tif);
      dialog.Filters.Add(filter_targa);
      dialog.Filters.Add(filter_dds);
      dialog.Filters.Add(filter_all_files);

      // The dialog opens with the combined image filter selected rather than the all-files one.
      dialog.CurrentFilter = filter_all_images;

      if (has_filename)
        dialog.Directory = new System.Uri(filename);

      var result = dialog.ShowDialog(ParentWindow);
      // Both Ok and Yes count as acceptance. Any other result leaves FileName unchanged.
      if (result == DialogResult.Ok || result == DialogResult.Yes)
      {
        FileName = dialog.FileName;
        m_text.Text = FileName;
      }
    }
  }
}

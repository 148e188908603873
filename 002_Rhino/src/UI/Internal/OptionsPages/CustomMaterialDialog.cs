/*
 * Lets the user edit a custom display material in a resizable dialog that returns true from OK and
 * false from Cancel, and shows a live rendered preview. The dialog is its own data context.
 * Checkbox and colour controls drive bound properties whose setters write into a local
 * DisplayAttributeMaterial and then re-render the preview. Texture, environment and transparency
 * slots are changed through file pickers and checkboxes, which write to both the view model's
 * front material and the local copy. PreviewImage turns the local material into a render content
 * and renders a quick preview bitmap. Dragging with the alternate mouse button rotates the preview
 * scene.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Rhino;
using Rhino.Commands;
using Rhino.UI;
using Rhino.FileIO;
using Rhino.Render;

using Eto.Drawing;
using Eto.Forms;

using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Controls;

namespace Rhino.UI.Internal.OptionsPages
{
  class CustomMaterialDialog : Dialog<bool>, INotifyPropertyChanged
  {
    /// <summary>
    /// Source of the front material. UpdateControls reads from it at startup, and the slot handlers
    /// write to it directly.
    /// </summary>
    DisplayAttributesOptionsViewModel m_view_model;
    Button ButtonOK;
    Button ButtonCancel;

    /// <summary>
    /// Set by the first OnClosing, so the window position is saved only once per dialog.
    /// </summary>
    bool closed = false;
    Eto.Drawing.Color m_color = new Eto.Drawing.Color();
    bool m_use_objects_display_color = false;
    bool m_flat_shading = false;
    bool m_retain_objects_transparency = false;
    bool m_retain_objects_reflectivity = false;
    /// <summary>
    /// True while the slot button and checkbox handlers are attached. RegisterControls and
    /// UnRegisterControls check it, so repeated calls never attach a handler twice or detach one
    /// that is not attached.
    /// </summary>
    bool m_hook = false;

    // Color button control
    ColorDrawable m_color_btn;

    // Checkbox controls
    CheckBox m_use_objects_display_color_chk;
    CheckBox m_flat_shading_chk;
    CheckBox m_retain_objects_transparency_chk;
    CheckBox m_retain_objects_reflectivity_chk;

    // Bitmap control
    Button m_add_texture_btn;
    PreviewImage m_preview;
    CheckBox m_texture_chk;
    Label m_texture_lb;
    Button m_add_environment_btn;
    CheckBox m_environment_chk;
    Label m_environment_lb;
    Button m_add_transparency_btn;
    CheckBox m_transparency_chk;
    Label m_transparency_lb;

    /// <summary>
    /// Local material edited by the dialog. It is public because PreviewImage reads its native
    /// pointer each time it renders.
    /// </summary>
    public DisplayAttributeMaterial m_dam;

    /// <summary>
    /// The property name passed by each setter lets bound controls refresh the matching value.
    /// </summary>
    protected void OnPropertyChanged([CallerMemberName] string memberName = null)
    {
      if( PropertyChanged != null ) PropertyChanged(this, new PropertyChangedEventArgs(memberName));
    }

    #region Binding properties for dialog
    /// <summary>
    /// Each setter below keeps the same order: store the field, notify bindings, copy the value
    /// into m_dam, then re-render the preview. This way the preview always reflects the value just
    /// set.
    /// </summary>
    public Eto.Drawing.Color ObjectColor
    {
      get { return m_color; }
      set
      {
        m_color = value;
        this.OnPropertyChanged("ObjectColor");
        m_dam.Diffuse = value.ToSystemDrawing();
        CreatePreview();
      }
    }
    public bool UseObjectsDisplayColor
    {
      get { return m_use_objects_display_color; }
      set
      {
        m_use_objects_display_color = value;
        this.OnPropertyChanged("UseObjectsDisplayColor");
        EnableDisableControls();
        // The material stores the inverse: using the object's own colour means not overriding it.
        // So true here writes OverrideObjectColor false, and false writes true.
        m_dam.OverrideObjectColor = value == false ? true : false;
        CreatePreview();
      }
    }
    public bool FlatShading
    {
      get { return m_flat_shading; }
      set
      {
        m_flat_shading = value;
        this.OnPropertyChanged("FlatShading");
        EnableDisableControls();
        m_dam.FlatShading = value;
        CreatePreview();
      }
    }
    public bool RetainObjectsTransparency
    {
      get { return m_retain_objects_transparency; }
      set
      {
        m_retain_objects_transparency = value;
        this.OnPropertyChanged("RetainObjectsTransparency");
        EnableDisableControls();
        m_dam.RetainObjectsTransparency = value;
        CreatePreview();
      }
    }
    public bool RetainsObjectsReflectivity
    {
      get { return m_retain_objects_reflectivity; }
      set
      {
        m_retain_objects_reflectivity = value;
        this.OnPropertyChanged("RetainsObjectsReflectivity");
        EnableDisableControls();
        m_dam.RetainObjectsReflectivity = value;
        CreatePreview();
      }
    }
    #endregion

    #region Public members
    public event PropertyChangedEventHandler PropertyChanged;
    #endregion

    #region Constructor
    public CustomMaterialDialog(DisplayAttributesOptionsViewModel model)
    {
      m_dam = new DisplayAttributeMaterial();

      // DataContext is set before the controls are created, so the BindDataContext calls in
      // InitializeControls bind against this dialog.
      DataContext = this;
      m_view_model = model;
      Resizable = true;
      this.UseRhinoStyle();
      // InitializeControls must run first. It creates m_preview, which every property setter
      // called from UpdateControls uses to re-render.
      InitializeControls();
      InitializeLayout();
      // UpdateControls pushes the front material's values through the property setters, which also
      // fill m_dam. RegisterControls comes last, so loading those values does not fire the slot
      // handlers.
      UpdateControls();
      CopyDisplayAttributeMaterial();
      RegisterControls();
    }
    #endregion

    /// <summary>
    /// Copy relevant parts of the material into the local DAM
    /// </summary>
    void CopyDisplayAttributeMaterial()
    {
      m_dam.Diffuse = m_view_model.FrontMaterial.Diffuse;
    }

    /// <summary>
    /// Creates the preview, should only be called when the
    /// material has been changed
    /// </summary>
    void CreatePreview()
    {
      // Delegates to PreviewImage, which rebuilds the render material from m_dam.
      m_preview.CreatePreview();
    }

    /// <summary>
    /// Init controls
    /// </summary>
    void InitializeControls()
    {
      ButtonOK = new Button();
      ButtonCancel = new Button();
      // OK and Cancel close the dialog with true and false, which is the result the caller
      // receives.
      ButtonOK.Click += (sender, e) => Close(true);
      // The label reads OK on Windows and Apply elsewhere; the action is the same either way.
      ButtonOK.Text = Rhino.UI.ObjectProperties.HostUtilsRunningOn.Windows ? LOC.STR("OK") : LOC.STR("Apply");
      ButtonCancel.Click += (sender, e) => Close(false);
      ButtonCancel.Text = LOC.STR("Cancel");

      // Bound by name to ObjectColor, so picking a colour runs that property's setter.
      m_color_btn = new ColorDrawable("ObjectColor") { Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding) };

      m_use_objects_display_color_chk = new CheckBox();
      m_use_objects_display_color_chk.ThreeState = false;
      m_use_objects_display_color_chk.Text = LOC.STR("Use object's display color");
      // The checkbox bindings go through the property setters and are not guarded by m_hook,
      // unlike the slot checkboxes hooked in RegisterControls.
      m_use_objects_display_color_chk.BindDataContext(c => c.Checked, (CustomMaterialDialog m) => m.UseObjectsDisplayColor);

      m_flat_shading_chk = new CheckBox();
      m_flat_shading_chk.ThreeState = false;
      m_flat_shading_chk.Text = LOC.STR("Flat shading");
      m_flat_shading_chk.BindDataContext(c => c.Checked, (CustomMaterialDialog m) => m.FlatShading);

      m_retain_objects_reflectivity_chk = new CheckBox();
      m_retain_objects_reflectivity_chk.ThreeState = false;
      m_retain_objects_reflectivity_chk.Text = LOC.STR("Retain object's reflectivity");
      m_retain_objects_reflectivity_chk.BindDataContext(c => c.Checked, (CustomMaterialDialog m) => m.RetainsObjectsReflectivity);

      m_retain_objects_transparency_chk = new CheckBox();
      m_retain_objects_transparency_chk.ThreeState = false;
      m_retain_objects_transparency_chk.Text = LOC.STR("Retains object's transparency");
      m_retain_objects_transparency_chk.BindDataContext(c => c.Checked, (CustomMaterialDialog m) => m.RetainObjectsTransparency);

      // Created here, before any property setter runs, because each setter calls CreatePreview on
      // it. Its constructor already renders once from m_dam.
      m_preview = new PreviewImage(this, new Size(128, 128));

      m_add_texture_btn = new Button();
      m_add_texture_btn.Text = "...";
      m_texture_chk = new CheckBox();
      m_texture_chk.Text = LOC.STR("Texture:");
      m_texture_lb = new Label();

      m_add_environment_btn = new Button();
      m_add_environment_btn.Text = "...";
      m_environment_chk = new CheckBox();
      m_environment_chk.Text = LOC.STR("Environment:");
      m_environment_lb = new Label();

      m_add_transparency_btn = new Button();
      m_add_transparency_btn.Text = "...";
      m_transparency_chk = new CheckBox();
      m_transparency_chk.Text = LOC.STR("Transparency:");
      m_transparency_lb = new Label();

      // Sets the colour button's initial enabled state from the display-colour checkbox.
      EnableDisableControls();
    }

    void RegisterControls()
    {
      if (m_hook == false)
      {
        m_add_texture_btn.Click += AddTexture1;
        m_add_environment_btn.Click += AddEnvironment1;
        m_add_transparency_btn.Click += AddTransparency1;
        m_texture_chk.CheckedChanged += TextureONClick;
        m_environment_chk.CheckedChanged += EnvironmentONClick;
        m_transparency_chk.CheckedChanged += TransparencyONClick;
        m_hook = true;
      }
    }

    void UnRegisterControls()
    {
      if (m_hook == true)
      {
        m_add_texture_btn.Click -= AddTexture1;
        m_add_environment_btn.Click -= AddEnvironment1;
        m_add_transparency_btn.Click -= AddTransparency1;
        m_texture_chk.CheckedChanged -= TextureONClick;
        m_environment_chk.CheckedChanged -= EnvironmentONClick;
        m_transparency_chk.CheckedChanged -= TransparencyONClick;
        m_hook = false;
      }
    }

    /// <summary>
    /// Handlers unhook themselves while they work, because setting m_environment_chk.Checked below
    /// would otherwise re-enter EnvironmentONClick. An empty path means the file dialog was not
    /// confirmed, and nothing changes. Otherwise the texture is written to both the view model's
    /// front material and the local m_dam, and the checkbox and label are refreshed from the front
    /// material.
    /// </summary>
    void AddEnvironment1(object sender, EventArgs e)
    {
      UnRegisterControls();
      String filepath = OnFileOpenClick();
      if (filepath != "")
      {
        m_view_model.FrontMaterial.AddTexture(filepath, Rhino.Render.RenderTextureSlots.Environment);
        m_dam.AddTexture(filepath, Rhino.Render.RenderTextureSlots.Environment);
        m_environment_chk.Checked = m_view_model.FrontMaterial.GetChildSlotOn(RenderTextureSlots.Environment);
        m_environment_lb.Text = m_view_model.FrontMaterial.GetChildSlotDisplayName(RenderTextureSlots.Environment);
        CreatePreview();
      }
      RegisterControls();
    }

    /// <summary>
    /// Same steps as AddEnvironment1, applied to the Texture slot.
    /// </summary>
    void AddTexture1(object sender, EventArgs e)
    {
      UnRegisterControls();
      String filepath = OnFileOpenClick();
      if (filepath != "")
      {
        m_view_model.FrontMaterial.AddTexture(filepath, Rhino.Render.RenderTextureSlots.Texture);
        m_dam.AddTexture(filepath, Rhino.Render.RenderTextureSlots.Texture);
        m_texture_chk.Checked = m_view_model.FrontMaterial.GetChildSlotOn(RenderTextureSlots.Texture);
        m_texture_lb.Text = m_view_model.FrontMaterial.GetChildSlotDisplayName(RenderTextureSlots.Texture);
        CreatePreview();
      }
      RegisterControls();
    }

    /// <summary>
    /// Same steps as AddEnvironment1, applied to the Transparency slot.
    /// </summary>
    void AddTransparency1(object sender, EventArgs e)
    {
      UnRegisterControls();
      String filepath = OnFileOpenClick();
      if (filepath != "")
      {
        m_view_model.FrontMaterial.AddTexture(filepath, Rhino.Render.RenderTextureSlots.Transparency);
        m_dam.AddTexture(filepath, Rhino.Render.RenderTextureSlots.Transparency);
        m_transparency_chk.Checked = m_view_model.FrontMaterial.GetChildSlotOn(RenderTextureSlots.Transparency);
        m_transparency_lb.Text = m_view_model.FrontMaterial.GetChildSlotDisplayName(RenderTextureSlots.Transparency);
        CreatePreview();
      }
      RegisterControls();
    }

    /// <summary>
    /// Writes the checkbox state to the Environment slot of both materials. Unhooking keeps the
    /// handler from re-entering while the state is applied.
    /// </summary>
    void EnvironmentONClick(object sender, EventArgs e)
    {
      UnRegisterControls();
      m_view_model.FrontMaterial.SetChildSlotOn(RenderTextureSlots.Environment, (bool)m_environment_chk.Checked);
      m_dam.SetChildSlotOn(RenderTextureSlots.Environment, (bool)m_environment_chk.Checked);
      CreatePreview();
      RegisterControls();
    }

    /// <summary>
    /// Same as EnvironmentONClick, for the Texture slot.
    /// </summary>
    void TextureONClick(object sender, EventArgs e)
    {
      UnRegisterControls();
      m_view_model.FrontMaterial.SetChildSlotOn(RenderTextureSlots.Texture, (bool)m_texture_chk.Checked);
      m_dam.SetChildSlotOn(RenderTextureSlots.Texture, (bool)m_texture_chk.Checked);
      CreatePreview();
      RegisterControls();
    }

    /// <summary>
    /// Same as EnvironmentONClick, for the Transparency slot.
    /// </summary>
    void TransparencyONClick(object sender, EventArgs e)
    {
      UnRegisterControls();
      m_view_model.FrontMaterial.SetChildSlotOn(RenderTextureSlots.Transparency, (bool)m_transparency_chk.Checked);
      m_dam.SetChildSlotOn(RenderTextureSlots.Transparency, (bool)m_transparency_chk.Checked);
      CreatePreview();
      RegisterControls();
    }

    /// <summary>
    /// Shows an open-file dialog for image files and returns the chosen path. It returns an empty
    /// string when the user does not confirm, and every caller tests for that empty string.
    /// </summary>
    String OnFileOpenClick()
    {
      String s = "";
      bool b = System.IO.File.Exists(s);

      var openDlg = new Eto.Forms.OpenFileDialog()
      {
        FileName = s
      };

      // The first filter groups every image extension listed below and is preselected; the last
      // filter accepts any file.
      FileFilter ff_all = new FileFilter() { Name = Localization.LocalizeString("All supported formats", 1221), Extensions = new[] { "*.bmp", "*.jpg", "*.jpeg", "*.jpe", "*.png", "*.tif", "*.tiff", "*.tga", "*.dds" } };
      FileFilter ff_bmp = new FileFilter() { Name = Localization.LocalizeString("Windows Bitmap (*.bmp)", 1222), Extensions = new[] { "*.bmp" } };
      FileFilter ff_jpg = new FileFilter() { Name = Localization.LocalizeString("JPEG - JFIF Compliant (*.jpg, *.jpeg, *.jpe)", 1223), Extensions = new[] { "*.jpg", "*.jpeg", "*.jpe" } };
      FileFilter ff_png = new FileFilter() { Name = Localization.LocalizeString("Portable Network Graphics (*.png)", 1224), Extensions = new[] { "*.png" } };
      FileFilter ff_tif = new FileFilter() { Name = Localization.LocalizeString("Tagged Image File Format (*.tif, *.tiff)", 1225), Extensions = new[] { "*.tif", "*.tiff" } };
      FileFilter ff_tga = new FileFilter() { Name = Localization.LocalizeString("Truevision Targa (*.tga)", 1226), Extensions = new[] { "*.tga" } };
      FileFilter ff_dds = new FileFilter() { Name = Localization.LocalizeString("DDS files (*.dds)", 1227), Extensions = new[] { "*.dds" } };
      FileFilter ff_all_files = new FileFilter() { Name = Localization.LocalizeString("All files (*.*)", 1228), Extensions = new[] { "*.*" } };

      openDlg.Filters.Add(ff_all);
      openDlg.Filters.Add(ff_bmp);
      openDlg.Filters.Add(ff_jpg);
      openDlg.Filters.Add(ff_png);
      openDlg.Filters.Add(ff_tif);
      openDlg.Filters.Add(ff_tga);
      openDlg.Filters.Add(ff_dds);
      openDlg.Filters.Add(ff_all_files);
      openDlg.CurrentFilter = ff_all;

      if (b)
        openDlg.Directory = new Uri(s);

      // Shown modal to the parent window. Only Ok or Yes count as a choice.
      var result = openDlg.ShowDialog(this.ParentWindow);
      if ((result == DialogResult.Ok) || (result == DialogResult.Yes))
      {
        return openDlg.FileName;
      }
      return "";
    }

    /// <summary>
    /// Stacks, from top to bottom: the centred preview, the shading and colour options, the
    /// texture, transparency and environment slot rows, and the OK/Cancel row.
    /// </summary>
    void InitializeLayout()
    {
      // The two empty scaling cells on either side keep the fixed-width preview centred as the
      // dialog is resized.
      var previewRow = new TableLayout {
        Rows = {
          new TableRow(
              new TableCell("", true),
              new TableCell(m_preview) { ScaleWidth = false },
              new TableCell("", true))
        }
      };

      // The trailing null row takes up spare height, so the option rows stay packed at the top.
      var topRow = new TableLayout {
        Spacing = new Size(2, 2),
        Rows = {
          new TableRow(m_flat_shading_chk, null),
          new TableRow(m_use_objects_display_color_chk, m_color_btn),
          new TableRow(m_retain_objects_transparency_chk, null),
          new TableRow(m_retain_objects_reflectivity_chk, null), 
          null
        }
      };

      // In each slot block the label stretches while the "..." button keeps its width.
      var tabTexture = new TableLayout {
        Spacing = new Size(2, 2),
        Rows = {
          new TableRow(m_texture_chk, null),
          new TableRow(new TableCell(m_texture_lb, true), new TableCell(m_add_texture_btn, false)),
          null
        }
      };

      var tabEnvironment = new TableLayout
      {
        Spacing = new Size(2, 2),
        Rows = {
          new TableRow(m_environment_chk, null),
          new TableRow(new TableCell(m_environment_lb , true), new TableCell(m_add_environment_btn, false)),
          null
        }
      };

      var tabTransparency = new TableLayout
      {
        Spacing = new Size(2, 2),
        Rows = {
          new TableRow(m_transparency_chk, null),
          new TableRow(new TableCell(m_transparency_lb, true), new TableCell(m_add_transparency_btn, false)),
          null
        }
      };

      var bottom = new TableLayout
      {
        Spacing = new Size(2, 2),
        Rows = {
          new TableRow(ButtonOK, ButtonCancel), null
        }
      };

      var page = new TableLayout
      {
        Spacing = new Size(2, 2),
        Rows =
        {
          new TableRow(previewRow),
          new TableRow(topRow),
          new TableRow(tabTexture),
          new TableRow(tabTransparency),
          new TableRow(tabEnvironment),
          new TableRow(bottom),
          null
        }
      };

      Content = page;

    }

    /// <summary>
    /// Enables / Disables the controls depending on checkbox states.
    /// This should only be called by property set methods
    /// </summary>
    void EnableDisableControls()
    {
      // The colour button is enabled only while the display-colour checkbox is cleared. .Value
      // reads the checkbox's nullable Checked state.
      m_color_btn.Enabled = !(m_use_objects_display_color_chk.Checked).Value;
    }

    /// <summary>
    /// Update contents inside of controls
    /// </summary>
    void UpdateControls()
    {
      // Using controls will cause them to do callbacks, need to turn
      // off the hooks in order to stop that.
      UnRegisterControls();
      // Each assignment runs a property setter, so it also writes m_dam and re-renders the
      // preview. The inversion mirrors the one in UseObjectsDisplayColor.
      this.UseObjectsDisplayColor = !m_view_model.FrontMaterial.OverrideObjectColor;
      this.ObjectColor = m_view_model.FrontMaterial.Diffuse.ToEto();
      this.FlatShading = m_view_model.FrontMaterial.FlatShading;
      this.RetainObjectsTransparency = m_view_model.FrontMaterial.RetainObjectsTransparency;
      this.RetainsObjectsReflectivity = m_view_model.FrontMaterial.RetainObjectsReflectivity;
      
      // Setting Checked would fire the slot handlers if they were hooked; the UnRegisterControls
      // call above prevents that.
      m_texture_chk.Checked = m_view_model.FrontMaterial.GetChildSlotOn(RenderTextureSlots.Texture);
      m_texture_lb.Text = m_view_model.FrontMaterial.GetChildSlotDisplayName(RenderTextureSlots.Texture);

      m_transparency_chk.Checked = m_view_model.FrontMaterial.GetChildSlotOn(RenderTextureSlots.Transparency);
      m_transparency_lb.Text = m_view_model.FrontMaterial.GetChildSlotDisplayName(RenderTextureSlots.Transparency);

      m_environment_chk.Checked = m_view_model.FrontMaterial.GetChildSlotOn(RenderTextureSlots.Environment);
      m_environment_lb.Text = m_view_model.FrontMaterial.GetChildSlotDisplayName(RenderTextureSlots.Environment);
      RegisterControls();
    }
    #region Layout
    /// <summary>
    /// Restores the saved position first. If there is none, the dialog has no positive size yet,
    /// and no settings exist for this window type, it falls back to 200 by 400. ForceOnScreen runs
    /// after the base call, so the final placement is kept on screen.
    /// </summary>
    protected override void OnLoadComplete(EventArgs e)
    {
      if (!RestorePosition())
      {
        if (Size.Width <= 0 || Size.Height <= 0)
        {
          var settings = this.SettingsChildFromWindowType(GetType());
          if (settings is null)
          {
            Size = new Size(200, 400);
          }
        }
      }

      base.OnLoadComplete(e);
      this.ForceOnScreen();
    }

    protected override void OnClosing(CancelEventArgs e)
    {
      if(!closed)
        SavePosition();
      closed = true;
      base.OnClosing(e);
    }

    /// <summary>
    /// Position is stored by window type, so every CustomMaterialDialog shares one saved position.
    /// </summary>
    private void SavePosition()
    {
      this.SavePosition(GetType());
    }

    private bool RestorePosition()
    {
      return this.RestorePosition(GetType());
    }
    #endregion
  }

  /// <summary>
  /// Drawable that renders the dialog's local material as a preview bitmap. It repaints when a
  /// matching render finishes or when the user rotates the scene.
  /// </summary>
  class PreviewImage : Drawable
  {
    /// <summary>
    /// Fixed identifier included in every preview job signature.
    /// </summary>
    System.Guid id = new Guid("8BB6C1CB-7285-4B8A-82E0-DA025C022164");

    Rhino.Render.PreviewAppearance m_appearance;
    /// <summary>
    /// Signature of the most recent job. PreviewRendered accepts only bitmaps whose signature
    /// matches it.
    /// </summary>
    Rhino.Render.PreviewJobSignature m_previewJobSignature;
    Rhino.Render.RenderContent material;
    CustomMaterialDialog m_dlg;
    System.Drawing.Bitmap bitmap;
    Eto.Drawing.PointF m_ptMouse;

    public PreviewImage()
    {
    }
    /// <summary>
    /// Size is set before CreatePreview because the job signature is built from Width and Height.
    /// The constructor also subscribes to the static PreviewRendered event for results delivered
    /// later.
    /// </summary>
    public PreviewImage(CustomMaterialDialog dlg, Size s)
    {
      Size = s;
      m_dlg = dlg;
      // Wraps the dialog's local display material as a render material, so a preview appearance
      // can be created from it.
      IntPtr pMaterial = global::UnsafeNativeMethods.Rdk_Material_FromMaterial(m_dlg.m_dam.CppPointer, 0);
      material = Rhino.Render.RenderContent.FromPointer(pMaterial);
      m_appearance = new Rhino.Render.PreviewAppearance(material.CppPointer);
      Rhino.Render.RenderContent.PreviewRendered += PreviewRendered;
      CreatePreview();
    }
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      DrawLine(e.Graphics);
    }

    /// <summary>
    /// Stretches the last accepted bitmap over the client area. Until one exists, nothing is drawn.
    /// </summary>
    internal void DrawLine(Graphics g)
    {
      var clientRect = new RectangleF(ClientSize);
      if( bitmap != null )
      {
        g.DrawImage(bitmap.ToEto(), clientRect);
      }
    }

    void PreviewRendered(object sender, Rhino.Render.PreviewRenderedEventArgs e)
    {
      // Bitmaps from other jobs are ignored. For example, a render started before a later colour
      // change carries the old RenderHash and no longer matches.
      if( m_previewJobSignature.Compare(e.PreviewJobSignature) )
      {
        bitmap = e.Bitmap;
        Invalidate();
      }
    }

    /// <summary>
    /// Rebuilds the render material from m_dam on every call, because the dialog edits m_dam
    /// between calls and the signature depends on the new material's RenderHash.
    /// </summary>
    public void CreatePreview()
    {
      IntPtr pMaterial = global::UnsafeNativeMethods.Rdk_Material_FromMaterial(m_dlg.m_dam.CppPointer, 0);
      material = Rhino.Render.RenderContent.FromPointer(pMaterial);
      // This local shadows the field. The field is replaced only when the quick render reports
      // Success, so a failed render keeps the previous image.
      System.Drawing.Bitmap bitmap = null;

      m_previewJobSignature = new Rhino.Render.PreviewJobSignature(Width, Height, material.RenderHash, id);
      Rhino.Render.SceneServerData sceneServerData = new Rhino.Render.SceneServerData(m_appearance);

      using(var previewSceneServer = material.NewPreviewSceneServer(sceneServerData))
      {
        // Rotation and scale from the appearance are applied only when a scene server was created;
        // the quick preview is requested in either case.
        if( previewSceneServer != null )
        {
          var angleX = m_appearance.RotationX();
          var angleY = m_appearance.RotationY();
          previewSceneServer.ApplyRotation(angleX, angleY, m_appearance.RotationType());
          previewSceneServer.SetSceneScale(m_appearance.Scale);
        }

        var rc = Result.Nothing;
        bitmap = Rhino.Render.RenderContent.GenerateQuickContentPreview(material, Width, Height, previewSceneServer, true, 1, ref rc);
        if( rc == Result.Success )
          this.bitmap = bitmap;
        Invalidate();
      }
    }
    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      // Start point of a drag. OnMouseMove measures each step from here and then moves it forward.
      m_ptMouse = e.Location;
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      // Only drags with the alternate button rotate the scene. Horizontal movement changes
      // RotationX and vertical movement changes RotationY, each wrapped by ClampAngle.
      if( e.Buttons == MouseButtons.Alternate )
      {
        // The offset is measured from the previous mouse point, at 0.002 radians per pixel: a
        // 100 px horizontal move adds 0.2 rad to the X rotation.
        double angle = m_appearance.RotationX() + (e.Location.X - m_ptMouse.X) * 0.002;
        m_appearance.SetRotationX(ClampAngle(angle));
        angle = m_appearance.RotationY() + (e.Location.Y - m_ptMouse.Y) * 0.002;
        m_appearance.SetRotationY(ClampAngle(angle));
        m_ptMouse = e.Location;
        // The scene is rebuilt with the new angles and rendered immediately, so the preview
        // follows the drag without waiting for PreviewRendered.
        Rhino.Render.SceneServerData sceneServerData = new Rhino.Render.SceneServerData(m_appearance);

        using( var sceneServer = material.NewPreviewSceneServer(sceneServerData) )
        {
          if( sceneServer != null )
          {
            var angleX = m_appearance.RotationX();
            var angleY = m_appearance.RotationY();
            sceneServer.ApplyRotation(angleX, angleY, m_appearance.RotationType());
            sceneServer.SetSceneScale(m_appearance.Scale);
          }

          var rc = Result.Nothing;
          bitmap = Rhino.Render.RenderContent.GenerateQuickContentPreview(material, Width, Height, sceneServer, true, 1, ref rc);
        }

        Invalidate();
      }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
    }

    /// <summary>
    /// Wraps an angle into the range 0 to 2π by adding or subtracting whole turns. For example,
    /// -0.5 becomes about 5.783 and 7.0 becomes about 0.717, while exactly 2π is kept as is.
    /// </summary>
    double ClampAngle(double dAngle)
    {
      double angleMax = 2 * Math.PI;
      while( dAngle < 0.0 )
      {
        dAngle = dAngle + angleMax;
      }
      while( dAngle > angleMax )
      {
        dAngle = dAngle - angleMax;
      }
      return dAngle;
    }
  }

}

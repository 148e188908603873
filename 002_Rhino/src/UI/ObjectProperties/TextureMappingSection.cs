/*
 * Edits the texture mappings of a set of selected document objects through a
 * TextureMappingViewModel that is tied to a native back end. The public DisplayData(doc, objects)
 * is the entry point. When the document is new or has changed, it builds the back end, controls
 * and layout. RefreshUI then pushes the selection into the view model, fills the controls, builds
 * the command toolbar and wires the events. Control events write into the view model, and the view
 * model's DataChanged event comes back through OnDataChanged to redisplay. Two flags keep each set
 * of event handlers attached at most once, and the control handlers are detached while the
 * controls are being filled, so those assignments do not write back into the view model. CleanUp,
 * also run from Dispose, releases the back end and the view model.
 */
#pragma warning disable CS0618

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Render.DataSources;
using Rhino.Runtime;
using Rhino.Runtime.InteropWrappers;
using Rhino.UI.Controls;
using Rhino.UI.Controls.DataSource;
using Rhino.UI.ViewModels;

using Slider = Rhino.UI.Controls.Slider;
using EventArgs = System.EventArgs;

namespace Rhino.UI.ObjectProperties
{
  class TextureMappingSection : Panel
  {
    /// <summary>
    /// Host page; the transparency and pick-position handlers run their changes inside its
    /// ModifyPage callback.
    /// </summary>
    readonly TextureMappingPropertiesPage m_page;

    EtoCollapsibleSectionHolder m_holder;
    PositionSection m_position_section;
    RotationSection m_rotation_section;
    UVWSection m_uvw_section;
    SizeSection m_size_section;

    /// <summary>
    /// True while OnDataChanged is subscribed to ViewModel.DataChanged; makes HookViewModel and
    /// UnHookViewModel idempotent.
    /// </summary>
    bool m_hook;
    /// <summary>
    /// True while the control event handlers are attached; makes RegisterControls and
    /// UnRegisterControls idempotent, so a handler never runs twice for one event.
    /// </summary>
    bool m_control_hook;
    /// <summary>
    /// Item count of the type drop-down after the nine standard types are added; DisplayDataCore
    /// compares against it to add or remove the extra OCS entry.
    /// </summary>
    int m_usual_count;
    /// <summary>
    /// Channel number captured in OnChannelEditing, then read in OnChannelEdited to detect an
    /// unchanged value and to name the source channel of the edit.
    /// </summary>
    int m_old_channel;
    /// <summary>
    /// Re-entrancy counter: while ExecuteEditChannel runs it is above zero, and any ChannelEdited
    /// event raised meanwhile is ignored.
    /// </summary>
    int m_internal_call;
    /// <summary>
    /// Runtime serial numbers of the selected objects; they are resolved to RhinoObjects each time
    /// they are needed, so objects that no longer resolve drop out.
    /// </summary>
    List<uint> m_sn_objects;

    Slider m_widget_transparency_slider;
    ImageButton m_toggle_widget_btn;

    private RhinoDoc m_doc;
    RdkBackEnd m_back_end;
    CheckBox m_use_multiple_channels;

    Label m_name_lb;
    TextBox m_name_tb;
    Label m_type_lb;
    DropDown m_type_dd;
    Label m_projection_lb;
    DropDown m_projection_dd;
    Label m_texture_space_lb;
    DropDown m_texture_space_dd;
    MappingChannelList m_channel_list;
    TableLayout m_use_multiple_layout;
    ImageButton m_move_up_btn;
    ImageButton m_move_down_btn;
    TableLayout m_move_buttons_layout;
    Label m_custom_lb;
    TextBox m_custom_tb;
    TableLayout m_tip_layout;
    TipCtrl m_tip;

    /// <summary>
    /// These public properties are recomputed on each EnableDisableControls pass as a snapshot of
    /// the current selection state.
    /// </summary>
    public bool Advanced { get; set; }
    private ControlGridLayout m_buttons_ctrl;
    public bool MappingWidget { get; set; }
    public bool EnableChannels { get; set; }
    public bool MappingWidgetsInDocument { get; set; }

    public bool CanShowGrid { get; set; }
    public bool OnlyObjects { get; set; }
    public bool HasOCS { get; set; }
    public int SelectedObjectNum { get; set; }
    public int NumbOfChannels { get; set; }

    static RhinoLayout.SpacingType SpacingType => RhinoLayout.SpacingType.Panel;

    public TextureMappingViewModel ViewModel { get; }

    public TextureMappingSection(TextureMappingPropertiesPage page)
    {
      m_page = page;
      ViewModel = new TextureMappingViewModel();
    }

    public void HookViewModel()
    {
      if (!m_hook)
      {
        ViewModel.DataChanged += OnDataChanged;
        m_hook = true;
      }
    }

    public void UnHookViewModel()
    {
      if (m_hook)
      {
        ViewModel.DataChanged -= OnDataChanged;
        m_hook = false;
      }
    }

    /// <summary>
    /// Settings key and default (in pixels) for the saved splitter position.
    /// </summary>
    const string SplitterPositionKey = "texture-mapping-splitter-position";
    const int DefaultSplitterPosition = 160;
    Splitter m_splitter;
    /// <summary>
    /// Last user-chosen splitter position, restored whenever the channel panel is shown again.
    /// </summary>
    int m_splitter_pos;
    /// <summary>
    /// Slider value (0–100 scale) last loaded from the view model; slider events that report this
    /// same value are ignored.
    /// </summary>
    double? m_loaded_transparency;

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
    }

    /// <summary>
    /// Theme changes can arrive after disposal, so the refresh is skipped once the panel is
    /// disposed.
    /// </summary>
    protected override void OnThemeChanged(EventArgs e)
    {
      base.OnThemeChanged(e);

      if (disposedValue || IsDisposed)
        return;
      
      this.RefreshTheme();
    }

    /// <summary>
    /// Requires InitializeControls to have run, because every control and sub-section is
    /// dereferenced here.
    /// </summary>
    private void RegisterControls()
    {
      if (!m_control_hook)
      {
        m_position_section.RegisterControls();
        m_rotation_section.RegisterControls();
        m_size_section.RegisterControls();
        m_uvw_section.RegisterControls();

        m_channel_list.SelectionChanged += OnChannelSelection;
        m_channel_list.ChannelEditing += OnChannelEditing;
        m_channel_list.ChannelEdited += OnChannelEdited;
        m_channel_list.WidgetToggled += OnChannelWidgetToggled;
        m_channel_list.ChannelDuplicated += OnChannelDuplicated;
        m_channel_list.ChannelDeleted += OnChannelDeleted;
        m_move_up_btn.Click += OnMoveUpClick;
        m_move_down_btn.Click += OnMoveDownClick;

        m_name_tb.TextChanged += OnNameChanged;
        m_type_dd.SelectedIndexChanged += OnTypeChanged;
        m_projection_dd.SelectedIndexChanged += OnProjectionChanged;
        m_texture_space_dd.SelectedIndexChanged += OnTextureSpaceChanged;
        m_use_multiple_channels.CheckedChanged += OnUseMultipleChannelsChanged;

        m_widget_transparency_slider.PropertyChanged += OnTransparencyChanged;
        m_toggle_widget_btn.MouseUp += OnToggleWidgetClick;

        // The splitter is tested for null separately from the other controls.
        if (m_splitter != null)
          m_splitter.PositionChangeCompleted += SplitterPositionChanged;

        m_control_hook = true;
      }
    }

    private void UnRegisterControls()
    {
      if (m_control_hook)
      {
        m_position_section.UnRegisterControls();
        m_rotation_section.UnRegisterControls();
        m_size_section.UnRegisterControls();
        m_uvw_section.UnRegisterControls();

        m_channel_list.SelectionChanged -= OnChannelSelection;
        m_channel_list.ChannelEditing -= OnChannelEditing;
        m_channel_list.ChannelEdited -= OnChannelEdited;
        m_channel_list.WidgetToggled -= OnChannelWidgetToggled;
        m_channel_list.ChannelDuplicated -= OnChannelDuplicated;
        m_channel_list.ChannelDeleted -= OnChannelDeleted;
        m_move_up_btn.Click -= OnMoveUpClick;
        m_move_down_btn.Click -= OnMoveDownClick;

        m_name_tb.TextChanged -= OnNameChanged;
        m_type_dd.SelectedIndexChanged -= OnTypeChanged;
        m_projection_dd.SelectedIndexChanged -= OnProjectionChanged;
        m_texture_space_dd.SelectedIndexChanged -= OnTextureSpaceChanged;
        m_use_multiple_channels.CheckedChanged -= OnUseMultipleChannelsChanged;

        m_widget_transparency_slider.PropertyChanged -= OnTransparencyChanged;
        m_toggle_widget_btn.MouseUp -= OnToggleWidgetClick;

        if (m_splitter != null)
          m_splitter.PositionChangeCompleted -= SplitterPositionChanged;

        m_control_hook = false;
      }
    }

    /// <summary>
    /// Converts the slider's 0–100 value to the view model's 0–1 scale, so 40 becomes 0.4.
    /// </summary>
    void OnTransparencyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (!m_widget_transparency_slider.Value1.HasValue)
        return;
      var new_trans = (double)m_widget_transparency_slider.Value1;
      // Ignores events whose value differs from the last loaded value by less than 1e-6.
      if (m_loaded_transparency != null && Math.Abs(new_trans - m_loaded_transparency.Value) < 1e-6)
      {
        // no changes to the values so don't do anything
        return;
      }
      m_page.ModifyPage(args =>
      {
        // The view model is unhooked around the set, so OnDataChanged does not react to the change
        // made by this handler.
        UnHookViewModel();
        ViewModel.SetWidgetTextureTransparency(new_trans/100.0);
        HookViewModel();
      });
    }

    /// <summary>
    /// Deactivates the mapping widgets of the current selection; the button is shown only when the
    /// selection is a mapping widget.
    /// </summary>
    void OnToggleWidgetClick(object sender, EventArgs e)
    {
      ViewModel.DeactivateSelectedMappingWidgets();
    }

    /// <summary>
    /// Prompts for a point in the viewport. The position changes only when the result is
    /// GetResult.Point, so cancelling or any other result leaves it as it was.
    /// </summary>
    void OnPickPositionClick(object sender, EventArgs e)
    {
      m_page.ModifyPage(args =>
      {
        var getter = new GetPoint();
        getter.SetCommandPrompt(Localization.LocalizeString("Position", 733));
        getter.ClearCommandOptions();
        var result = getter.Get();
        if (result == GetResult.Point)
        {
          var pt = getter.Point();
          ViewModel.SetXyzPos(pt);
        }
      });
    }

    /// <summary>
    /// Pushes the grid's selected channels into the view model, then re-evaluates which move
    /// buttons apply to the new row.
    /// </summary>
    private void OnChannelSelection(object sender, EventArgs e)
    {
      SetChannelGridSelection();
      UpdateMoveButtons();
    }

    /// <summary>
    /// Moves the selected row, not the channel itself; row 2 becomes row 1, and row 0 or no
    /// selection (-1) does nothing.
    /// </summary>
    private void OnMoveUpClick(object sender, EventArgs e)
    {
      var index = m_channel_list.SelectedRow;
      if (index > 0)
        m_channel_list.SelectedRow = index - 1;
    }

    /// <summary>
    /// With three rows, row 1 becomes row 2; the last row and no selection (-1) do nothing.
    /// </summary>
    private void OnMoveDownClick(object sender, EventArgs e)
    {
      var index = m_channel_list.SelectedRow;
      if (index >= 0 && index < m_channel_list.Count - 1)
        m_channel_list.SelectedRow = index + 1;
    }

    /// <summary>
    /// Returns early if the buttons do not exist yet. The enable tests match the move handlers, so
    /// a button is disabled exactly when clicking it would do nothing, and it gets a hot or gray
    /// icon to match.
    /// </summary>
    private void UpdateMoveButtons()
    {
      if (m_move_up_btn is null || m_move_down_btn is null)
        return;
      var index = m_channel_list.SelectedRow;
      var count = m_channel_list.Count;
      var can_up = index > 0;
      var can_down = index >= 0 && index < count - 1;
      m_move_up_btn.Enabled = can_up;
      m_move_down_btn.Enabled = can_down;
      m_move_up_btn.Image = MappingIcons.Get(
        can_up ? Rhino.Resources.ResourceIds.Svg_namedItemUpHotSvg : Rhino.Resources.ResourceIds.Svg_namedItemUpGraySvg, 16);
      m_move_down_btn.Image = MappingIcons.Get(
        can_down ? Rhino.Resources.ResourceIds.Svg_namedItemDownHotSvg : Rhino.Resources.ResourceIds.Svg_namedItemDownGraySvg, 16);
    }

    /// <summary>
    /// Records the channel being edited. If the row has no number, as with the global mapping, or
    /// the number is not an integer, the edit is cancelled and channel edit mode is turned off.
    /// </summary>
    private void OnChannelEditing(object sender, ChannelEditEventArgs e)
    {
      var good = false;
      if (e.OldNumber != null)
      {
        try
        {
          m_old_channel = Convert.ToInt32(e.OldNumber);
          good = true;
        }
        catch (Exception)
        {
        }
      }
      if (!good)
      {
        e.Cancel = true;
        ViewModel.EditChannelModeOn = false;
      }
    }

    /// <summary>
    /// Nested events raised while ExecuteEditChannel is running are ignored.
    /// </summary>
    private void OnChannelEdited(object sender, ChannelEditEventArgs e)
    {
      if (m_internal_call > 0)
        return;
      var new_number_as_string = e.NewNumber ?? "";
      // If the new text equals the old channel, for example "3" to 3, edit mode ends without any
      // change. Text that is not an integer, such as "abc" or "", becomes "-1", which is still
      // passed to ExecuteEditChannel.
      try
      {
        var new_channel = Convert.ToInt32(e.NewNumber);
        if (m_old_channel == new_channel)
        {
          // no changes to the value so don't do anything
          ViewModel.EditChannelModeOn = false;
          return;
        }
      }
      catch (Exception)
      {
        new_number_as_string = "-1";
      }
      // Only a null NewNumber reaches the else branch: Convert.ToInt32 returns 0 for null, so a
      // null value ends edit mode unless the old channel was 0.
      if (!new_number_as_string.Equals(""))
      {
        // The counter is raised around the call so that ChannelEdited events fired while the view
        // model applies the edit return early.
        m_internal_call++;
        ViewModel.ExecuteEditChannel(m_old_channel, new_number_as_string);
        m_internal_call--;
      }
      else
        ViewModel.EditChannelModeOn = false;
    }

    /// <summary>
    /// Shows or hides the widget for the row's channel; a row number that is not an integer makes
    /// the handler do nothing.
    /// </summary>
    private void OnChannelWidgetToggled(object sender, ChannelToggleEventArgs e)
    {
      int channel;
      try
      {
        channel = Convert.ToInt32(e.Item.Number);
      }
      catch (Exception)
      {
        return;
      }
      ViewModel.SetWidgetShownForChannel(channel, e.Show);
    }

    /// <summary>
    /// Duplicates the mapping on the row's channel; a row number that is not an integer makes the
    /// handler do nothing.
    /// </summary>
    private void OnChannelDuplicated(object sender, ChannelActionEventArgs e)
    {
      int channel;
      try
      {
        channel = Convert.ToInt32(e.Item.Number);
      }
      catch (Exception)
      {
        return;
      }
      ViewModel.DuplicateChannelMapping(channel);
    }

    /// <summary>
    /// Deletes the mapping on the row's channel; a row number that is not an integer makes the
    /// handler do nothing.
    /// </summary>
    private void OnChannelDeleted(object sender, ChannelActionEventArgs e)
    {
      int channel;
      try
      {
        channel = Convert.ToInt32(e.Item.Number);
      }
      catch (Exception)
      {
        return;
      }
      ViewModel.DeleteChannelMapping(channel);
    }

    /// <summary>
    /// Index -1 (no selection) is ignored. Other indices map through GetTypeFromIndex, which must
    /// follow the order in which InitializeControls adds the items. The control states are then
    /// recomputed, because the type decides which controls are enabled.
    /// </summary>
    private void OnTypeChanged(object sender, EventArgs e)
    {
      var index = m_type_dd.SelectedIndex;
      if (index == -1)
        return;
      ViewModel.TextureMappingType = GetTypeFromIndex(index);
      EnableDisableControls();
    }

    /// <summary>
    /// The index maps through GetProjectionFromIndex; the drop-down only holds Closest point (0)
    /// and Ray (1).
    /// </summary>
    private void OnProjectionChanged(object sender, EventArgs e)
    {
      var index = m_projection_dd.SelectedIndex;
      if (index == -1)
        return;
      ViewModel.TextureMappingProjection = GetProjectionFromIndex(index);
    }

    /// <summary>
    /// The index maps through GetTextureSpaceFromIndex; the drop-down only holds Single (0) and
    /// Divided (1).
    /// </summary>
    private void OnTextureSpaceChanged(object sender, EventArgs e)
    {
      var index = m_texture_space_dd.SelectedIndex;
      if (index == -1)
        return;
      ViewModel.TextureMappingTextureSpace = GetTextureSpaceFromIndex(index);
    }

    /// <summary>
    /// Writes the name on every text change, so each keystroke reaches the view model.
    /// </summary>
    private void OnNameChanged(object sender, EventArgs e)
    {
      ViewModel.Name = m_name_tb.Text;
    }

    /// <summary>
    /// When multiple channels are turned off and no channel is selected, channel 1 becomes the
    /// selected channel and the control states are recomputed.
    /// </summary>
    private void OnUseMultipleChannelsChanged(object sender, EventArgs e)
    {
      ViewModel.UseMultipleChannels = m_use_multiple_channels.Checked.Value;
      if (!ViewModel.UseMultipleChannels)
      {
        using (var channels = new SimpleArrayInt())
        {
          ViewModel.GetSelectedChannel(channels);
          if (channels.Count == 0)
          {
            var channel_array = new List<int>();
            channel_array.Add(1);
            using (SimpleArrayInt new_channels = new SimpleArrayInt(channel_array.ToArray()))
            {
              ViewModel.SetSelectedChannel(new_channels);
            }

            EnableDisableControls();
          }
        }
      }
    }

    /// <summary>
    /// Redisplays for any of the three texture-mapping data types. For plain mapping data while
    /// channel edit mode is on, it restarts the edit on the selected row instead, because a
    /// redisplay would reload the list through SetItems.
    /// </summary>
    private void OnDataChanged(object sender, EventInfoArgs args)
    {
      if (ProviderIds.TextureMapping.Equals(args.DataType))
      {
        if(ViewModel.EditChannelModeOn)
        {
          if(m_channel_list.SelectedRow>-1)
            m_channel_list.BeginEdit(m_channel_list.SelectedRow);
        }
        else
        {
          DisplayData();
          CreateToolbar();
        }
      }
      else if (ProviderIds.TextureMapping_Channels.Equals(args.DataType))
      {
        DisplayData();
        CreateToolbar();
      }
      else if (ProviderIds.TextureMapping_Mappings.Equals(args.DataType))
      {
        DisplayData();
        CreateToolbar();
      }
    }
    /// <summary>
    /// Skipped before a back end exists and during channel editing, where a full refresh would
    /// reset the list being edited.
    /// </summary>
    internal void RefreshAfterToolbarCommand()
    {
      if (m_back_end == null || ViewModel is null || ViewModel.EditChannelModeOn) return;
      RefreshUI();
    }

    /// <summary>
    /// Takes one of three paths. The first document, or a different document, gets a new back end
    /// plus a full refresh. The same document with the same objects in any order, for example {5,7}
    /// then {7,5}, only redisplays. A different object set, for example {5,7} then {5}, runs
    /// RefreshUI, which also pushes the new selection into the view model.
    /// </summary>
    public void DisplayData(RhinoDoc doc, List<uint> objects)
    {
      if (doc == null)
        return;
      var old_objects = m_sn_objects;
      // The new serial numbers are stored before branching, so every path below works on the new
      // selection.
      m_sn_objects = objects;

      if (m_doc == null)
      {
        // The back end must exist before RefreshUI, because CreateBackEnd also builds the controls
        // that RefreshUI fills.
        m_doc = doc;
        CreateBackEnd();
        RefreshUI();
        HookViewModel();
        return;
      }

      if (m_doc.RuntimeSerialNumber != doc.RuntimeSerialNumber)
      {
        m_doc = doc;
        if (m_back_end != null)
        {
          // The view model is unhooked before the old back end is disposed, so no DataChanged
          // event reaches a half-torn-down panel.
          UnHookViewModel();
          m_back_end.Dispose();
          m_back_end = null;
        }
        CreateBackEnd();
        RefreshUI();
        HookViewModel();
        return;
      }

      if (m_back_end != null && SameObjectSet(old_objects, objects))
      {
        // Same object count + same elements ⇒ same set.
        DisplayData();
      }
      else
      {
        RefreshUI();
      }
    }

    /// <summary>
    /// Order-insensitive comparison: a null list or a different count gives false; otherwise every
    /// element of b must occur in a.
    /// </summary>
    static bool SameObjectSet(List<uint> a, List<uint> b)
    {
      if (a == null || b == null) return false;
      if (a.Count != b.Count) return false;
      var set = new HashSet<uint>(a);
      return b.All(set.Contains);
    }

    /// <summary>
    /// Passes the document serial number and the view model's native pointer to the native
    /// initializer, then builds the controls and the layout. On a document change this replaces the
    /// panel content.
    /// </summary>
    private void CreateBackEnd()
    {
      m_back_end = new RdkBackEnd(global::UnsafeNativeMethods.RdkInitializeTextureMappingBackEnd(m_doc.RuntimeSerialNumber, ViewModel.CppPointer));

      InitializeControls();
      InitializeLayout();
    }
    /// <summary>
    /// Detaches everything, updates the selection and refills the controls before reattaching. The
    /// initial row is chosen last, so if setting the row raises SelectionChanged,
    /// OnChannelSelection is attached and pushes it into the view model.
    /// </summary>
    private void RefreshUI()
    {
      UnHookViewModel();
      UnRegisterControls();
      var objects = SerialNumbersToObjectArray(m_sn_objects);
      ViewModel.SetSelection(objects);

      DisplayData();
      CreateToolbar();

      RegisterControls();
      HookViewModel();

      SetInitialChannelSelection();
    }

    /// <summary>
    /// Scales the view model's 0–1 value to the slider's 0–100, so 0.25 shows as 25. When the view
    /// model returns null, the slider is set to its varies state and whatever value it then reports
    /// is stored as the loaded value.
    /// </summary>
    public void GetWidgetTransparencyValue()
    {
      // widget transparency
      var widget_trans = ViewModel.WidgetTextureTransparency();
      if (widget_trans != null)
      {
        m_loaded_transparency = widget_trans.Value * 100.0;
        m_widget_transparency_slider.Value1 = m_loaded_transparency;
      }
      else
      {
        m_widget_transparency_slider.SetVaries(true);
        m_loaded_transparency = m_widget_transparency_slider.Value1;
      }
    }

    /// <summary>
    /// Layout is suspended around the whole fill, and finally ensures it resumes even if filling
    /// throws.
    /// </summary>
    private void DisplayData()
    {
      // Single layout pass for the whole refresh.
      SuspendLayout();
      try
      {
        DisplayDataCore();
      }
      finally
      {
        ResumeLayout();
      }
    }

    /// <summary>
    /// Handlers are detached first, so the assignments below do not fire OnNameChanged,
    /// OnTypeChanged and the others and write the same values back into the view model.
    /// </summary>
    private void DisplayDataCore()
    {
      UnRegisterControls();

      // use multiple channels
      m_use_multiple_channels.Checked = ViewModel.UseMultipleChannels;
      // name
      m_name_tb.Text = ViewModel.Name;

      // The OCS entry is appended as index 9, matching case 9 in GetTypeFromIndex, only while the
      // current type is OCS. Otherwise it is removed, so OCS can be chosen only while it is
      // already the type.
      if (ViewModel.TextureMappingType == TextureMapping_Types.OCS)
      {
        // it is Item #9
        if (m_type_dd.Items.Count() == m_usual_count)
        {
          m_type_dd.Items.Add(Localization.LocalizeString("OCS frame", 1540), TextureMapping_Types.OCS.ToString());
        }
      }
      else
      {
        if (m_type_dd.Items.Count() > m_usual_count)
          m_type_dd.Items.RemoveAt(m_usual_count);
      }

      // type
      m_type_dd.SelectedKey = ViewModel.TextureMappingType.ToString();

      // projection
      m_projection_dd.SelectedKey = ViewModel.TextureMappingProjection.ToString();

      // space
      m_texture_space_dd.SelectedKey = ViewModel.TextureMappingTextureSpace.ToString();

      // channel list
      m_channel_list.SetItems(ViewModel.ChannelList);

      // Runs after SetItems, so the rows the view model's selected channels refer to already
      // exist.
      GetChannelGridSelection();

      m_position_section.DisplayData();
      m_rotation_section.DisplayData();
      m_size_section.DisplayData();
      m_uvw_section.DisplayData();

      // "custom type" info
      m_custom_tb.Text = ViewModel.CustomName();

      GetWidgetTransparencyValue();


      EnableDisableControls();
      RegisterControls();
    }

    public void ShowHideSlider()
    {
      // currently not using this slider
    }

    /// <summary>
    /// Recomputes the state properties and the visibility and enabled state of every control from
    /// the view model and the selection. It runs after each fill and after a type change.
    /// </summary>
    public void EnableDisableControls()
    {
      var oscflags = ViewModel.ObjectSelectionContains();

      var mapping_type = ViewModel.TextureMappingType;

      var is_ocs_mapping = mapping_type == TextureMapping_Types.OCS;
      var is_none_type = mapping_type == TextureMapping_Types.NONE;
      var is_type_enabled = !is_none_type;

      Advanced = ViewModel.UseMultipleChannels;
      MappingWidget = oscflags.HasFlag(TextureMapping_OSCFlags.IsMappingWidget);
      // Channels apply only when the selection is not a mapping widget and at least one object is
      // selected.
      EnableChannels = !MappingWidget && m_sn_objects.Count > 0;
      MappingWidgetsInDocument = ViewModel.NumMappingWidgets() > 0;
      CanShowGrid = ViewModel.CountMappings() > 0;
      OnlyObjects = oscflags.HasFlag(TextureMapping_OSCFlags.IsOnlyObject);
      HasOCS = is_ocs_mapping;
      SelectedObjectNum = m_sn_objects.Count;
      NumbOfChannels = m_channel_list.Count;

      // 'show tip', 'label text'
      int num_true = 0;
      if (oscflags.HasFlag(TextureMapping_OSCFlags.WcsOrOcs))
        num_true++;
      if (oscflags.HasFlag(TextureMapping_OSCFlags.IsEnvironment))
        num_true++;
      if (oscflags.HasFlag(TextureMapping_OSCFlags.IsScreen))
        num_true++;
      string labeltext = "";
      var show_hyperlink = false;
      if (num_true == 1)
      {
        if (oscflags.HasFlag(TextureMapping_OSCFlags.WcsOrOcs))
        {
          labeltext = Localization.LocalizeString("Some of the assigned materials are using 'WCS/OCS' or 'WCS (box-style)' textures and may not be affected by the values in the dialog below.", 1037);
          show_hyperlink = true;
        }
        if (oscflags.HasFlag(TextureMapping_OSCFlags.IsEnvironment))
          labeltext = Localization.LocalizeString("Some of the assigned materials are using 'Environment map' textures and may not be affected by the values in the dialog below.", 1038);
        if (oscflags.HasFlag(TextureMapping_OSCFlags.IsScreen))
          labeltext = Localization.LocalizeString("Some of the assigned materials are using 'Screen' textures and may not be affected by the values in the dialog below.", 1039);
      }
      else if (num_true > 0)
        labeltext = Localization.LocalizeString("Some of the assigned materials are using 'WCS/OCS', 'Environment map' or 'Screen' textures and may not be affected by the values in the dialog below.", 1040);

      m_tip.LabelText = labeltext;
      m_tip.SetCustomColors();
      m_tip.HyperlinkText = show_hyperlink ? Localization.LocalizeString("Click here to fix this automatically.", 1541) : "";
      m_tip.Visible = num_true != 0;
      m_tip.AlwaysUseHoverColor = true;
      m_tip_layout.Visible = num_true != 0;

      // Only box, box (sides only) and capped cylinder enable the texture-space drop-down.
      bool enable_features_only_some_types_support = false;
      if (
        mapping_type == TextureMapping_Types.BOX_FACES ||
        mapping_type == TextureMapping_Types.BOX ||
        mapping_type == TextureMapping_Types.CAPPED_CYLINDER)
      {
        enable_features_only_some_types_support = true;
      }
      
      // An OCS mapping locks the type and projection drop-downs and hides the size and UVW
      // sections; NONE disables all of them.
      m_type_dd.Enabled = is_type_enabled && !is_ocs_mapping;
      m_projection_dd.Enabled = is_type_enabled && !is_ocs_mapping;
      m_texture_space_dd.Enabled = is_type_enabled && !is_ocs_mapping && enable_features_only_some_types_support;
      m_size_section.SetHidden(is_ocs_mapping);
      m_uvw_section.SetHidden(is_ocs_mapping);

      // The channel list needs at least one channel, and the move buttons need at least two, since
      // one row has nowhere to move.
      m_channel_list.Visible = !MappingWidget && NumbOfChannels > 0;
      m_move_buttons_layout.Visible = m_channel_list.Visible && NumbOfChannels > 1;
      UpdateMoveButtons();
      m_toggle_widget_btn.Visible = MappingWidget;

      m_use_multiple_layout.Visible = !MappingWidget;
      m_use_multiple_channels.Enabled = ViewModel.EnableMultipleChannels;

      // For a mapping widget, the channel panel collapses to zero size. Otherwise the 50-pixel
      // minimum and the saved position are restored.
      if (m_splitter != null)
      {
        if (MappingWidget)
        {
          m_splitter.Panel1MinimumSize = 0;
          m_splitter.Position = 0;
        }
        else
        {
          m_splitter.Panel1MinimumSize = 50;
          m_splitter.Position = m_splitter_pos;
        }
      }

      // The read-only custom object field is shown only for the CUSTOM type.
      var custom_visible = mapping_type == TextureMapping_Types.CUSTOM;
      m_custom_lb.Visible = custom_visible;
      m_custom_tb.Visible = custom_visible;
      m_position_section.MasterEnable(is_type_enabled);
      m_rotation_section.MasterEnable(is_type_enabled);
      m_size_section.MasterEnable(is_type_enabled);
      m_uvw_section.MasterEnable(is_type_enabled);

      m_name_lb.Enabled = is_type_enabled;
      m_name_tb.Enabled = is_type_enabled;
      m_type_lb.Enabled = is_type_enabled;
      m_projection_lb.Enabled = is_type_enabled;
      m_texture_space_lb.Enabled = is_type_enabled;

      m_custom_lb.Enabled = is_type_enabled;
      m_custom_tb.Enabled = is_type_enabled;

      ShowHideSlider();
    }

    public void ViewModelActivated()
    {
      // not currently used
    }

    /// <summary>
    /// Subscribes to view model changes only while the page is open.
    /// </summary>
    public void PageOpening(bool bOpening)
    {
      if (bOpening)
        HookViewModel();
      else
        UnHookViewModel();
    }

    /// <summary>
    /// Serials that no longer resolve to an object are skipped, so the array can be shorter than
    /// the input list.
    /// </summary>
    private Rhino.DocObjects.RhinoObject[] SerialNumbersToObjectArray(List<uint> sn_objects)
    {
      var list = new List<RhinoObject>();
      foreach (var sn in sn_objects)
      {
        var rhinoObject = RhinoObject.FromRuntimeSerialNumber(sn);
        if (rhinoObject != null)
          list.Add(rhinoObject);
      }
      var objects = new RhinoObject[list.Count];
      for (int i = 0; i < list.Count; i++)
        objects[i] = list[i];
      return objects;
    }

    /// <summary>
    /// Builds every control once per back end. The type items must stay in the order
    /// GetTypeFromIndex expects, and m_usual_count is taken right after the nine standard types.
    /// The splitter starts at the saved position. The toolbar is built here because CreateBackEnd
    /// has already set m_back_end.
    /// </summary>
    private void InitializeControls()
    {
      m_position_section = new PositionSection(ViewModel, m_page);
      m_rotation_section = new RotationSection(ViewModel);
      m_size_section = new SizeSection(ViewModel, this);
      m_uvw_section = new UVWSection(ViewModel);

      m_holder = new EtoCollapsibleSectionHolder();
      m_holder.UseScrollbars = false;
      m_holder.Add(m_position_section);
      m_holder.Add(m_rotation_section);
      m_holder.Add(m_size_section);
      m_holder.Add(m_uvw_section);

      m_widget_transparency_slider = new Slider(null, true);
      m_widget_transparency_slider.Title = Localization.LocalizeString("Widget transparency", 4974);

      m_toggle_widget_btn = new ImageButton() {
        Image = MappingIcons.Get(Rhino.Resources.ResourceIds.RenderToolsShowMappingWidgetsSvg, 16),
        ToolTip = Localization.LocalizeString("Show or hide the mapping widget", 5395),
        Visible = false
      };
      this.ApplyTheme(m_toggle_widget_btn, c => c.Image = MappingIcons.Get(Rhino.Resources.ResourceIds.RenderToolsShowMappingWidgetsSvg, 16));

      m_buttons_ctrl = new ControlGridLayout()
      {
        ItemPadding = 1,
        ItemSize = HostUtils.RunningOnWindows ? new Size(32, 32) : new Size(28, 28)
      };


      m_use_multiple_channels = new CheckBox
      {
        Text = Localization.LocalizeString("Use multiple mapping channels", 644),
        ThreeState = false
      };

      m_name_lb = RhinoLayout.NewLabel(Localization.LocalizeString("Name:", 652));
      m_name_tb = new TextBox();
      // Placeholder for unnamed mappings.
      m_name_tb.PlaceholderText = Localization.LocalizeString("(unnamed)", 2972);
      m_type_lb = RhinoLayout.NewLabel(Localization.LocalizeString("Type:", 663));

      m_tip = new TipCtrl
      {
        HyperlinkText = Localization.LocalizeString("Click here to fix this automatically.", 1541)
      };

      m_tip.OnClickHyperlink += OnHyperlinkClick;
      m_tip_layout = new TableLayout()
      {
        BackgroundColor = Colors.Transparent
      };
      m_tip_layout.Rows.Add(new TableRow(m_tip));
      m_tip_layout.Rows.Add(null);

      m_type_dd = new DropDown();
      m_type_dd.Items.Add(Localization.LocalizeString("Surface", 676), TextureMapping_Types.SURFACE.ToString());
      m_type_dd.Items.Add(Localization.LocalizeString("Planar (UV)", 688), TextureMapping_Types.PLANE.ToString());
      m_type_dd.Items.Add(Localization.LocalizeString("Planar (UVW)", 814), TextureMapping_Types.PLANE_UVW.ToString());
      m_type_dd.Items.Add(Localization.LocalizeString("Box", 819), TextureMapping_Types.BOX.ToString());
      m_type_dd.Items.Add(Localization.LocalizeString("Box (sides only)", 826), TextureMapping_Types.BOX_FACES.ToString());
      m_type_dd.Items.Add(Localization.LocalizeString("Spherical", 884), TextureMapping_Types.SPHERE.ToString());
      m_type_dd.Items.Add(Localization.LocalizeString("Cylindrical", 885), TextureMapping_Types.CYLINDER.ToString());
      m_type_dd.Items.Add(Localization.LocalizeString("Capped cylindrical", 886), TextureMapping_Types.CAPPED_CYLINDER.ToString());
      m_type_dd.Items.Add(Localization.LocalizeString("Custom object", 887), TextureMapping_Types.CUSTOM.ToString());
      // Nine here; DisplayDataCore may append OCS as a tenth item.
      m_usual_count = m_type_dd.Items.Count();

      m_projection_lb = RhinoLayout.NewLabel(Localization.LocalizeString("Projection:", 888));
      m_projection_dd = new DropDown();
      m_projection_dd.Items.Add(Localization.LocalizeString("Closest point", 889), TextureMapping_Projs.CLOSEST_POINT.ToString());
      m_projection_dd.Items.Add(Localization.LocalizeString("Ray", 890), TextureMapping_Projs.RAY.ToString());

      m_texture_space_lb = RhinoLayout.NewLabel(Localization.LocalizeString("Texture space:", 891));
      m_texture_space_dd = new DropDown();
      m_texture_space_dd.Items.Add(Localization.LocalizeString("Single", 892), TextureMapping_TexSpaces.SingleTile.ToString());
      m_texture_space_dd.Items.Add(Localization.LocalizeString("Divided", 893), TextureMapping_TexSpaces.DividedTile.ToString());

      m_channel_list = new MappingChannelList();

      m_move_up_btn = new ImageButton
      {
        ToolTip = Localization.LocalizeString("Move selection up", 894)
      };
      m_move_down_btn = new ImageButton
      {
        ToolTip = Localization.LocalizeString("Move selection down", 895)
      };
      // Sets the initial icons and enabled state; with an empty list both buttons start disabled
      // and gray.
      UpdateMoveButtons();
      this.ApplyTheme(() => UpdateMoveButtons());

      var customObjectTooltip = Localization.LocalizeString("The object this custom mapping was created from. Read-only.", 5530);
      m_custom_lb = RhinoLayout.NewLabel(Localization.LocalizeString("Custom object:", 5531));
      m_custom_lb.ToolTip = customObjectTooltip;
      m_custom_tb = new TextBox
      {
        ReadOnly = true,
        ToolTip = customObjectTooltip
      };

      m_splitter_pos = GetSplitterPosition();
      m_splitter = new Splitter { Orientation = Orientation.Vertical, Position = m_splitter_pos };
      m_splitter.Panel1MinimumSize = 50;
      CreateToolbar();
    }

    /// <summary>
    /// The splitter's first panel holds the tip, the command toolbar, the multiple-channels
    /// checkbox, the stretching channel list and the move buttons. The second panel holds the
    /// widget toggle and transparency slider above a scrollable area with the name, type,
    /// projection and texture-space rows and the collapsible sections.
    /// </summary>
    private void InitializeLayout()
    {
      var channelsprops = new TableLayout()
      {
        Padding = 2,
        Spacing = new Size(2, 2),
        Rows =
          {
            new TableRow(m_name_lb, m_name_tb),
            new TableRow(m_type_lb, m_type_dd),
            new TableRow(m_custom_lb, m_custom_tb),
            new TableRow(m_projection_lb, m_projection_dd),
            new TableRow(m_texture_space_lb, m_texture_space_dd),
            null
          }
      };
      var r_lbl = new LabelSeparator { Text = Localization.LocalizeString("Rotation", 903) };

      m_use_multiple_layout = new TableLayout()
      {
        Padding = new Padding(0, 2, 0, 0),
        Rows = {
          new TableRow(m_use_multiple_channels),
          null
        }
      };

      // Move up/down at the bottom.
      m_move_buttons_layout = new TableLayout()
      {
        Padding = 2,
        Spacing = new Size(2, 0),
        BackgroundColor = MappingListColors.ListBackground,
        Rows =
          {
            new TableRow(m_move_up_btn, m_move_down_btn, null),
          }
      };
      // Panel color styling is turned off so the move-button strip keeps the list background
      // color, which is also re-applied on theme changes.
      RhinoLayout.DisablePanelColorStyling(m_move_buttons_layout, RhinoLayout.DisablePanelColorStylingProperty.All);
      m_move_buttons_layout.ApplyTheme(m_move_buttons_layout, c => c.BackgroundColor = MappingListColors.ListBackground);

      var settings_layout = new TableLayout()
      {
        Spacing = new Size(0, 0),
        Rows =
          {
            m_tip_layout,
            m_buttons_ctrl,
            m_use_multiple_layout,
            new TableRow(m_channel_list) { ScaleHeight = true },
            m_move_buttons_layout
          }
      };
      var left_layout = new TableLayout()
      {
        Spacing = new Size(0, 0),
        Rows =
        {
          channelsprops,
          m_holder
        }
      };

      var sp = new StackLayout()
      {
        Orientation = Orientation.Vertical,
        HorizontalContentAlignment = HorizontalAlignment.Stretch,
        VerticalContentAlignment = VerticalAlignment.Top,
        Width = 1,
      };

      sp.Items.Add(new StackLayoutItem(left_layout, true));
      var mapping_panel_scroll = new Scrollable()
      {
        Border = BorderType.Line,
        Content = sp,
        Padding = 2
      };

      var toggle_btn_container = new TableLayout
      {
        Rows = {
          null,
          new TableRow(m_toggle_widget_btn)
        }
      };
      var sub_panel = new TableLayout()
      {
        Spacing = new Size(5, 0),
        Rows = { new TableRow(
          new TableCell(toggle_btn_container, false),
          new TableCell(m_widget_transparency_slider, true)
        )}
      };

      var right_settings = new TableLayout()
      {
        Spacing = new Size(0, 0),
        Rows = {
          new TableRow(sub_panel),
          new TableRow(mapping_panel_scroll) { ScaleHeight = true }
        }
      };

      m_splitter.Panel1 = settings_layout;
      m_splitter.Panel2 = right_settings;

      var layout = new TableLayout()
      {
        Padding = new Padding(5, 5, 5, 5),
        Spacing = new Size(0, 0),
        Rows =
          {
            new TableRow(m_splitter) { ScaleHeight = true }
          }
      };

      Content = layout;
    }

    /// <summary>
    /// Falls back to 160 when the plug-in settings are unavailable.
    /// </summary>
    static int GetSplitterPosition()
    {
      var settings = EtoExtensions.CommandsPlugIn?.Settings;
      if (settings == null)
        return DefaultSplitterPosition;
      return settings.GetInteger(SplitterPositionKey, DefaultSplitterPosition);
    }

    /// <summary>
    /// Silently does nothing when the plug-in settings are unavailable.
    /// </summary>
    static void SetSplitterPosition(int pos)
    {
      var settings = EtoExtensions.CommandsPlugIn?.Settings;
      if (settings == null)
        return;
      settings.SetInteger(SplitterPositionKey, pos);
    }

    /// <summary>
    /// Saves only when a drag completes, not on every intermediate position.
    /// </summary>
    void SplitterPositionChanged(object sender, EventArgs e)
    {
      if (m_splitter == null)
        return;
      m_splitter_pos = m_splitter.Position;
      SetSplitterPosition(m_splitter_pos);
    }

    /// <summary>
    /// If the number of commands is nonzero and equals the number of buttons, the existing buttons
    /// are kept and only their enabled states are refreshed. Otherwise the buttons are rebuilt, and
    /// zero commands clears the toolbar. For example, six commands and six buttons means a refresh
    /// only. The command list is disposed on both paths.
    /// </summary>
    void CreateToolbar()
    {
      if (m_back_end == null)
        return;

      var commands = ViewModel.GetCommands();
      var count = commands.Count();
      if (count > 0 && m_buttons_ctrl.Items.Count == count)
      {
        foreach (var item in m_buttons_ctrl.Items)
        {
          if (item is CommandButton cb)
            cb.RefreshEnabledState();
        }
        commands.Dispose();
        return;
      }

      m_buttons_ctrl.Items.Clear();
      if (count > 0)
      {
        for (int i = 0; i < count; i++)
        {
          var cmd = commands.At(i);
          var button = new CommandButton(this, cmd);
          m_buttons_ctrl.Items.Add(button);
        }
      }
      commands.Dispose();
    }

    /// <summary>
    /// Makes the selected objects' mapping textures editable through a native call, then redisplays
    /// so the tip reflects the new state.
    /// </summary>
    void OnHyperlinkClick(object sender, EventArgs e)
    {
      var objects = new InternalRhinoObjectArray(SerialNumbersToObjectArray(m_sn_objects));
      global::UnsafeNativeMethods.RdkMakeMappingTexturesEditable(objects.NonConstPointer());
      DisplayData();
      objects.Dispose();
    }

    /// <summary>
    /// Selects the first row only when the view model has no selected channel and the list is not
    /// empty.
    /// </summary>
    private void SetInitialChannelSelection()
    {
      var selectChannels = new SimpleArrayInt();
      ViewModel.GetSelectedChannel(selectChannels);

      if (selectChannels.ToArray().Length == 0 && m_channel_list.Count > 0)
      {
        m_channel_list.SelectedRow = 0;
      }
      selectChannels.Dispose();
    }

    /// <summary>
    /// Collects the selected rows' channel numbers, using 100000 for the unnumbered global row;
    /// rows "1" and global give [1, 100000]. If any row number is not an integer, the method
    /// returns without updating the view model at all.
    /// </summary>
    private void SetChannelGridSelection()
    {
      // get items from grid list
      var channelArray = new List<int>();
      foreach (var item in m_channel_list.SelectedItems)
      {
        // item num will be null for the "global" mapping, so use an unrealistic number instead
        var intItem = 100000;
        if (item.Number != null)
        {
          try
          {
            intItem = Convert.ToInt32(item.Number);
          }
          catch (Exception)
          {
            return;
          }
        }
        channelArray.Add(intItem);
      }
      var selectChannel = new SimpleArrayInt(channelArray.ToArray());
      ViewModel.SetSelectedChannel(selectChannel);
      selectChannel.Dispose();
    }

    /// <summary>
    /// Maps each selected channel back to a row: a numbered row matches by string equality, and the
    /// global row matches the 100000 sentinel. For example, channel 2 with rows "1","2" selects row
    /// 1. Channels with no matching row add nothing, and if nothing matched, the grid keeps its
    /// current selection.
    /// </summary>
    private void GetChannelGridSelection()
    {
      var getChannels = new SimpleArrayInt();
      ViewModel.GetSelectedChannel(getChannels);
      var selectChannels = getChannels.ToArray();
      var selectedRows = new List<int>();
      var items = m_channel_list.Channels;
      for (int i = 0; i < selectChannels.Length; i++)
      {
        var index = 0;
        foreach (var item in items)
        {
          if (item.Number != null)
          {
            if (!item.Number.Equals(selectChannels[i].ToString()))
            {
              index++;
              continue;
            }
            selectedRows.Add(index);
            break;
          }
          else
          {
            // for the "global" mapping
            if (selectChannels[i] == 100000)
            {
              selectedRows.Add(index);
              break;
            }
          }
          index++;
        }
      }
      getChannels.Dispose();
      if (selectedRows.Count() > 0)
      {
        m_channel_list.SelectedRows = selectedRows.ToArray();
      }
    }

    /// <summary>
    /// Index 0 gives Single and 1 gives Divided, matching the drop-down order; 3 gives infinite
    /// repeat and any other index gives repeating.
    /// </summary>
    private TextureMapping_TexSpaces GetTextureSpaceFromIndex(int index)
    {
      switch (index)
      {
        case 0: return TextureMapping_TexSpaces.SingleTile;
        case 1: return TextureMapping_TexSpaces.DividedTile;
        case 3: return TextureMapping_TexSpaces.InfinitedRepeatTile;
        default: return TextureMapping_TexSpaces.RepeatingTile;
      }
    }

    /// <summary>
    /// Index 0 gives Closest point and 1 gives Ray, matching the drop-down order; 3 gives cylinder
    /// seam and any other index gives no projection.
    /// </summary>
    private TextureMapping_Projs GetProjectionFromIndex(int index)
    {
      switch (index)
      {
        case 0: return TextureMapping_Projs.CLOSEST_POINT;
        case 1: return TextureMapping_Projs.RAY;
        case 3: return TextureMapping_Projs.CYLINDER_SEAM;
        default: return TextureMapping_Projs.PROJ_NONE;
      }
    }

    /// <summary>
    /// Follows the order of the type drop-down items; index 9 is the OCS entry appended by
    /// DisplayDataCore, and any unknown index gives NONE.
    /// </summary>
    private TextureMapping_Types GetTypeFromIndex(int index)
    {
      switch (index)
      {
        case 0: return TextureMapping_Types.SURFACE;
        case 1: return TextureMapping_Types.PLANE;
        case 2: return TextureMapping_Types.PLANE_UVW;
        case 3: return TextureMapping_Types.BOX;
        case 4: return TextureMapping_Types.BOX_FACES;
        case 5: return TextureMapping_Types.SPHERE;
        case 6: return TextureMapping_Types.CYLINDER;
        case 7: return TextureMapping_Types.CAPPED_CYLINDER;
        // custom
        case 8: return TextureMapping_Types.CUSTOM;
        // ocs
        case 9: return TextureMapping_Types.OCS;
        default: return TextureMapping_Types.NONE;
      }
    }

    /// <summary>
    /// Computes the union of the selected objects' bounding boxes in mapping space. Each box is
    /// moved by the inverse of its mapping transform when that transform is invertible. It returns
    /// false when no row is selected or any object has no mapping on that channel. It returns true
    /// with boxOut untouched when no object resolves.
    /// </summary>
    private bool GetSizeToObjectBox(ref BoundingBox boxOut)
    {
      var channelItem = m_channel_list.SelectedItem;
      if (channelItem == null)
        return false;
      int channel = Convert.ToInt32(channelItem.Number);
      var first = true;
      var objects = SerialNumbersToObjectArray(m_sn_objects);
      foreach (var rhObject in objects)
      {
        if (rhObject != null)
        {
          Transform translate;
          if (rhObject.GetTextureMapping(channel, out translate) == null)
          {
            return false;
          }
          var tempBox = rhObject.Geometry.GetBoundingBox(true);

          Transform invertedTranslate;
          if (translate.TryGetInverse(out invertedTranslate))
            tempBox.Transform(invertedTranslate);
          if (first)
          {
            boxOut = tempBox;
            first = false;
          }
          else
          {
            boxOut.Union(tempBox);
          }
        }
      }
      return true;
    }

    /// <summary>
    /// The view model is disposed only together with an existing back end. Clearing m_doc makes the
    /// next DisplayData treat its document as new.
    /// </summary>
    public void CleanUp()
    {
      UnHookViewModel();
      if (m_back_end != null)
      {
        m_back_end.Dispose();
        m_back_end = null;
        ViewModel.Dispose();
      }
      m_doc = null;
    }

    bool disposedValue;

    /// <summary>
    /// The base class is disposed only on the managed path, but CleanUp runs either way.
    /// disposedValue prevents a second run and is also checked in OnThemeChanged.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (!disposedValue)
      {
        if (disposing)
        {
          // dispose managed state (managed objects)
          base.Dispose(disposing);
        }

        CleanUp();

        disposedValue = true;
      }
    }
  }
}

/*
 * Builds the Locked Objects options section: a usage dropdown, a color swatch, an appearance
 * dropdown, a 0–100 transparency stepper and two checkboxes, each bound through the data context
 * to a DisplayAttributesOptionsViewModel property and placed in a settings-list row. When the view
 * model raises "EnableDisableControls", the section shows or hides rows according to the usage and
 * appearance indices. For built-in modes it also flags each row whose value differs from
 * CopyDisplayModeDescription. SetDefaults copies six values back from that copy, and CheckModified
 * compares the same six to set Modified.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;
using Rhino.UI.ObjectProperties;
using Rhino.UI.Internal.TabPanels.Controls;
using System;
using System.ComponentModel;

namespace Rhino.UI.Internal.OptionsPages
{
    class LockedObjectsSection : EtoCollapsibleSection, INotifyPropertyChanged
    {
      LocalizeStringPair m_caption;

      DisplayAttributesOptionsViewModel m_view_model;

      /// <summary>
      /// Each control is paired with the SettingsRow holding it; the rows are kept so
      /// EnableDisableControls can toggle their Visible and Modified flags.
      /// </summary>
      Eto.Forms.DropDown locked_object_usage_dd;
      UI.Controls.SettingsRow locked_object_usage_row;

      Rhino.UI.Internal.TabPanels.Controls.ColorDrawable locked_color;
      UI.Controls.SettingsRow locked_color_row;

      Eto.Forms.DropDown locked_object_appearance_dd;
      UI.Controls.SettingsRow locked_object_appearance_row;

      Eto.Forms.CheckBox locked_draw_objects_behind_all_others_chk;
      UI.Controls.SettingsRow locked_draw_objects_behind_all_others_row;

      Eto.Forms.CheckBox locked_apply_these_settings_to_layers_chk;
      UI.Controls.SettingsRow locked_apply_these_settings_to_layers_row;

      NumericUpDownWithUnitParsing locked_object_transparency_stepper;
      SettingsRow locked_object_transparency_row;

      public event PropertyChangedEventHandler PropertyChanged;

      bool m_modified = false;
      /// <summary>
      /// Assigning the same value again raises nothing, so repeated updates from CheckModified or
      /// EnableDisableControls notify listeners only on a real change.
      /// </summary>
      public bool Modified 
      {
        get
        {
          return m_modified;
        }
        set
        {
          if (value != m_modified)
          {
            m_modified = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Modified"));
          }
        }
      }

      public override LocalizeStringPair Caption { get { return m_caption; } }

      /// <summary>
      /// Reads the height of the settings list that the constructor assigns to Content.
      /// </summary>
      public override int SectionHeight { get { return Content.Height; } }

      public override bool Hidden { get { return false; } }

      /// <summary>
      /// Delegates with no column group; the three-argument constructor hands the group to
      /// NewSectionList.
      /// </summary>
      public LockedObjectsSection(OptionsPageHost host, DisplayAttributesOptionsViewModel vm) : this(host, vm, null)
      {

      }
      public LockedObjectsSection(OptionsPageHost host, DisplayAttributesOptionsViewModel vm, Controls.SettingsList.LabelColumnGroup columnGroup)
      {
        m_view_model = vm;
        // Pairs the English caption text with its localized form.
        m_caption = new LocalizeStringPair("Locked Objects", Localization.LocalizeString("Locked Objects", 3880));

        // Items come from LockedObjectsUsageDescriptions; the selected index is bound to
        // LockedObjectUsageIndex, which decides row visibility in EnableDisableControls.
        locked_object_usage_dd = new DropDown
                                    {
                                    }
                                    .BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.LockedObjectsUsageDescriptions)
                                    .BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.LockedObjectUsageIndex);

        // The swatch receives the view-model property name as a string; nameof keeps it in step if
        // LockedColorEto is renamed.
        locked_color = new ColorDrawable(nameof(DisplayAttributesOptionsViewModel.LockedColorEto), -1, -1)
        {
          Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding, 0, DisplayAttributesOptionsPage.RowTopBottomPadding),
        };
        locked_color.DrawOutline = true;
        locked_color.FullWidth = true;

        locked_object_appearance_dd = new DropDown
                                        {
                                        }
                                        .BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.LockedObjectsAppearanceDescriptions)
                                        .BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.LockedObjectAppearanceIndex);

        locked_draw_objects_behind_all_others_chk = new CheckBox
                                                    {
                                                    }
                                                    .BindDataContext(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.LockedObjectsDrawBehindOthers);

        locked_apply_these_settings_to_layers_chk = new CheckBox
                                                    {
                                                    }
                                                    .BindDataContext(c => c.Checked, (DisplayAttributesOptionsViewModel m) => m.LayersFollowLockUsage);
        // Restricts input to whole numbers from 0 to 100, bound to LockedObjectTransparency.
        locked_object_transparency_stepper = new NumericUpDownWithUnitParsing(true)
        {
          MinValue = 0,
          MaxValue = 100,
          DecimalPlaces = 0
        }.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.LockedObjectTransparency);

        // Rows appear in the order added, so the transparency row sits between the appearance
        // dropdown and the checkboxes even though its control is created after them.
        var layout = DisplayAttributesOptionsPage.NewSectionList(columnGroup);
        locked_object_usage_row = layout.AddRow(Localization.LocalizeString("Locked objects usage", 3881), locked_object_usage_dd);
        locked_color_row = layout.AddRow(Localization.LocalizeString("Locked color", 3882), locked_color);
        locked_object_appearance_row = layout.AddRow(Localization.LocalizeString("Locked object appearance", 3883), locked_object_appearance_dd);
        locked_object_transparency_row = layout.AddRow(Localization.LocalizeString("Transparency %", 3886), locked_object_transparency_stepper);
        // The two checkboxes go through AddCheckBox rather than AddRow.
        locked_draw_objects_behind_all_others_row = layout.AddCheckBox(Localization.LocalizeString("Draw objects behind all others", 3884), locked_draw_objects_behind_all_others_chk);
        locked_apply_these_settings_to_layers_row = layout.AddCheckBox(Localization.LocalizeString("Apply these settings to layers", 3885), locked_apply_these_settings_to_layers_chk);

        // Content has to be set before EnableDisableControls runs, because for built-in modes that
        // method passes Content to ModifiedValues.
        Content = layout;

        vm.PropertyChanged += ViewModelChanged;
        // Sets initial row visibility and Modified flags for the starting values before any
        // notification.
        EnableDisableControls();
      }

      void ViewModelChanged(object sender, PropertyChangedEventArgs e)
      {
        if (e.PropertyName.Equals("EnableDisableControls"))
          EnableDisableControls();
      }

      /// <summary>
      /// Restores the six locked-object values from CopyDisplayModeDescription; rows refresh only
      /// if the view model then raises "EnableDisableControls".
      /// </summary>
      public void SetDefaults()
      {
        m_view_model.LockedObjectUsageIndex = m_view_model.CopyDisplayModeDescription.LockedObjectUsageIndex;
        m_view_model.LockedColorEto = m_view_model.CopyDisplayModeDescription.LockedColorEto;
        m_view_model.LockedObjectAppearanceIndex = m_view_model.CopyDisplayModeDescription.LockedObjectAppearanceIndex;
        m_view_model.LockedObjectsDrawBehindOthers = m_view_model.CopyDisplayModeDescription.LockedObjectsDrawBehindOthers;
        m_view_model.LayersFollowLockUsage = m_view_model.CopyDisplayModeDescription.LayersFollowLockUsage;
        m_view_model.LockedObjectTransparency = m_view_model.CopyDisplayModeDescription.LockedObjectTransparency;
      }


      /// <summary>
      /// Only built-in modes can be reported as modified; for any other mode it returns false and
      /// leaves Modified untouched. For example, a built-in mode whose usage index is 1 while the
      /// copy holds 0 returns true and sets Modified to true.
      /// </summary>
      public bool CheckModified()
      {
        if (!m_view_model.BuiltIn)
        {
          return false;
        }
        var modified = false;
        if (m_view_model.CopyDisplayModeDescription.LockedObjectUsageIndex != m_view_model.LockedObjectUsageIndex ||
            m_view_model.CopyDisplayModeDescription.LockedColorEto != m_view_model.LockedColorEto ||
            m_view_model.CopyDisplayModeDescription.LockedObjectAppearanceIndex != m_view_model.LockedObjectAppearanceIndex ||
            m_view_model.CopyDisplayModeDescription.LockedObjectsDrawBehindOthers != m_view_model.LockedObjectsDrawBehindOthers ||
            m_view_model.CopyDisplayModeDescription.LayersFollowLockUsage != m_view_model.LayersFollowLockUsage ||
          m_view_model.CopyDisplayModeDescription.LockedObjectTransparency != m_view_model.LockedObjectTransparency)
        {
          modified = true;
        }
        Modified = modified;
        return modified;
      }


      /// <summary>
      /// For built-in modes, each row's Modified flag marks a difference from the copy. The color
      /// row shows only when the usage index is 1, the appearance row when it is 1 or 2, and the
      /// transparency row only when the appearance index is 1. For example, usage 2 with appearance
      /// 1 shows the appearance and transparency rows but hides the color row.
      /// </summary>
      private void EnableDisableControls()
      {
        if (m_view_model.BuiltIn)
        {
          locked_object_usage_row.Modified = m_view_model.CopyDisplayModeDescription.LockedObjectUsageIndex != m_view_model.LockedObjectUsageIndex;
          locked_color_row.Modified = m_view_model.CopyDisplayModeDescription.LockedColorEto != m_view_model.LockedColorEto;
          locked_object_appearance_row.Modified = m_view_model.CopyDisplayModeDescription.LockedObjectAppearanceIndex != m_view_model.LockedObjectAppearanceIndex;
          locked_draw_objects_behind_all_others_row.Modified = m_view_model.CopyDisplayModeDescription.LockedObjectsDrawBehindOthers != m_view_model.LockedObjectsDrawBehindOthers;
          locked_apply_these_settings_to_layers_row.Modified = m_view_model.CopyDisplayModeDescription.LayersFollowLockUsage != m_view_model.LayersFollowLockUsage;
          locked_object_transparency_row.Modified = m_view_model.CopyDisplayModeDescription.LockedObjectTransparency != m_view_model.LockedObjectTransparency;
        }

        locked_color_row.Visible = m_view_model.LockedObjectUsageIndex == 1;
        locked_object_appearance_row.Visible = m_view_model.LockedObjectUsageIndex == 1 || m_view_model.LockedObjectUsageIndex == 2;
        locked_object_transparency_row.Visible = m_view_model.LockedObjectAppearanceIndex == 1;

        // Modified is recomputed from the whole Content through ModifiedValues, not from the six
        // comparisons above, and only for built-in modes.
        if (m_view_model.BuiltIn)
          Modified = DisplayAttributesOptionsPage.ModifiedValues(Content);
      }
    }
}

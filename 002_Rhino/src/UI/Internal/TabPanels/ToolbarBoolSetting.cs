/*
 * Reads and writes a boolean toolbar setting in one of three ways: in Rhino's persistent app
 * settings under Options, through optional override delegates, or only in memory when the setting
 * is read-only. Get and Set test these cases in the same order, and Set raises the change
 * notification after every change it accepts.
 */
using System;

namespace Rhino.UI.Internal.TabPanels
{
  sealed record ToolbarBoolSetting : ToolbarSetting<bool>
  {
    public bool DefaultValue { get; }
    public bool Advanced { get; }
    public Func<bool>? OverridenGetter { get; set; }
    public Action<bool>? OverridenSetter { get; set; }

    public ToolbarBoolSetting(bool defaultValue, string settingKey, string name, string description, string group = "", bool readOnly = true, FlagType featureFlag = FlagType.Anyone, bool advanced = false) : base(settingKey, name, description, group, readOnly, featureFlag)

    {
      Advanced = advanced;
      DefaultValue = defaultValue;
    }

    /// <summary>
    /// Advanced settings live under Options/Advanced and all others under Options/TabPanels; the
    /// path is worked out again on each access.
    /// </summary>
    public override Rhino.PersistentSettings Settings
      => this.Advanced
        ? Rhino.PersistentSettings.RhinoAppSettings.AddChild("Options").AddChild("Advanced")
        : Rhino.PersistentSettings.RhinoAppSettings.AddChild("Options").AddChild("TabPanels");

    public override bool Get()
    {
      // A writable setting with an override getter skips both the cached value and the stored
      // value.
      if (!this.ReadOnly && this.OverridenGetter != default) return this.OverridenGetter();
      // A read-only setting returns its in-memory Value once one has been set, so Get sees the
      // changes made through Set.
      if (this.Value is bool value && this.ReadOnly) return value;
      // With no key there is nothing to look up, so the default is returned.
      if (string.IsNullOrEmpty(this.SettingKey)) return this.DefaultValue;
      // A value that is found is cached in Value; a missing one falls back to DefaultValue and is
      // not cached.
      if (this.Settings.TryGetBool(this.SettingKey, out bool val))
      {
        this.Value = val;
        return val;
      }
      return this.DefaultValue;
    }

    public override void Set(bool value)
    {
      // Setting the value already cached does nothing and raises no notification; when nothing is
      // cached yet, the set always goes ahead.
      if (this.Value is bool val && val == value) return;

      if (this.ReadOnly)
      {
        this.Value = value;
        NotifyOnSettingChanged(this, this.Name);
        return;
      }


      // The override setter takes the write in place of persistent settings, and Value is left
      // unchanged.
      if (this.OverridenSetter is not null) { this.OverridenSetter(value); NotifyOnSettingChanged(this, this.Name); return; }
      // This write also updates Value; a later Get still reads the stored value again.
      this.Settings.SetBool(this.SettingKey, value);
      this.Value = value;
      NotifyOnSettingChanged(this, this.Name);

    }
  }
}

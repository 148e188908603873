/*
 * Wraps one plug-in's details as a bindable row for an options page list. Most values are copied
 * in through Update from another instance. Loaded and load-protection state are read live from
 * PlugIn for the row's Id. The Enabled setter writes load protection back and reloads Info.
 * Computed properties such as CommandList, FileTypeDescriptionsList, Organization, Version and
 * IconImage2X read Info on every get, so Info must be set before any of them is read.
 */
using Eto.Forms;
using Rhino.PlugIns;
using Rhino.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.UI.Internal.OptionsPages
{
  public class PluginInformation : ViewModel
  {
    /// <summary>
    /// Backing field for Enabled; CheckIcon reads it directly.
    /// </summary>
    private bool m_enabled;
    private bool m_is_package_manager_plugin;
    /// <summary>
    /// Loaded once per instance at 16×16 in the constructor, and shown by CheckIcon only while
    /// enabled.
    /// </summary>
    private readonly Eto.Drawing.Icon m_check_image;
    private PlugInLoadTime LoadTime { get; set; }

    public string Name { get; set; } = string.Empty;

    public PluginInformation()
    {
      m_check_image = Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_checkmarkNoShadowSvg, new Eto.Drawing.Size(16, 16));
    }

    /// <summary>
    /// True when the plugin is managed by the package manager
    /// </summary>
    public bool IsPackageManagerPlugin
    {
      get => m_is_package_manager_plugin;
      set
      {
        // SetProperty returns false when the value is unchanged, so PackageManagerText is
        // re-announced only on a real change.
        if (!SetProperty(value, ref m_is_package_manager_plugin)) return;
        RaisePropertyChanged(nameof(PackageManagerText));
      }
    }

    /// <summary>
    /// This plugin is managed by package manager
    /// </summary>
    public string PackageManagerText => !IsPackageManagerPlugin ? "\u00A0\u00A0" : Localization.LocalizeString("Installed by Package Manager", 2200);

    public List<string> Commands { get; set; }
    public List<string> CommandList
    {
      get
      {
        // Builds a new sorted copy of Info.CommandNames on each get and leaves Info untouched;
        // this is separate from Commands, which only Update sets.
        var commands = Info.CommandNames.ToList();
        commands.Sort();
        return commands;
      }
    }

    public bool Enabled
    {
      get { return m_enabled; }
      set
      {
        m_enabled = value;
        // Writes the new state to the plug-in registry keyed by Id, so Id must already be set;
        // Info is then reloaded so later reads see the change.
        PlugIn.SetLoadProtection(Id, value);
        Info = PlugIn.GetPlugInInfo(Id);
        Info.IsLoadProtected(out var protect);
        YesNoString(!protect);
        // Only CheckIcon is announced here, because it follows m_enabled.
        RaisePropertyChanged(nameof(CheckIcon));
      }
    }

    public List<string> FileTypeDescriptionsList
    {
      get
      {
        // Same pattern as CommandList: a fresh sorted copy on every read.
        var fileTypeDescriptions = Info.FileTypeDescriptions.ToList();
        fileTypeDescriptions.Sort();
        return fileTypeDescriptions;
      }
    }

    public Eto.Drawing.Image IconImage2X
    {
      get
      {
        Eto.Drawing.Icon icon;

        // With no main window the scale falls back to 1, giving 32 pixels. A scale of 1.5 gives
        // Math.Round(48) = 48 pixels, while 2.5 gives 80, which is clamped to 64.
        var scale = RhinoEtoApp.MainWindow?.LogicalPixelSize ?? 1.0f;
        var size = (int)Math.Round(32.0 * scale);
        if (size > 64)
          size = 64;

        var bitmap = Info.Icon(new System.Drawing.Size(size, size));
        if (bitmap != null)
        {
          var bmp2X = bitmap.ToEto();
          // The Icon is built from the bitmap together with the scale used to size it.
          icon = new Eto.Drawing.Icon(scale, bmp2X);
        }
        else
        {
          // Without a plug-in bitmap, the generic icon for Type is used at a fixed 32×32, whatever
          // the scale.
          icon = PluginTypeIcon(Type, new Eto.Drawing.Size(32, 32));
        }

        // When no image was found, an empty Icon is returned rather than null.
        return icon ?? new Eto.Drawing.Icon();
      }
    }

    public Eto.Drawing.Image IconTypeImage { get; set; }

    public Eto.Drawing.Image IconImage { get; set; }

    public Guid Id { get; set; }

    public PlugInInfo Info { get; set; }

    public bool Loaded { get; set; }

    public string LoadedString { get; set; }

    /// <summary>
    /// Doubles every ampersand, so "A &amp; B" becomes "A &amp;&amp; B"; a null Organization yields
    /// an empty string.
    /// </summary>
    public string Organization => Info.Organization?.Replace("&", "&&") ?? string.Empty;

    public PlugInType Type { get; set; }

    public string Version => Localization.LocalizeString("Version: ", 1349) + Info.Version;

    internal static Eto.Drawing.Icon PluginTypeIcon(PlugInType pluginType, Eto.Drawing.Size icon_size)
    {
      Eto.Drawing.Icon icon;
      // Any type without its own case, Utility included, gets the utility icon.
      switch (pluginType)
      {
        case PlugInType.Digitizer:
          icon = Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.PluginDigitizeSvg, icon_size);
          break;
        case PlugInType.DisplayEngine:
          icon = Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.PluginDisplayEnginePng, icon_size);
          break;
        case PlugInType.DisplayPipeline:
          icon = Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.PluginDisplayPipelineSvg, icon_size);
          break;
        case PlugInType.FileExport:
          icon = Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.PluginExportSvg, icon_size);
          break;
        case PlugInType.FileImport:
          icon = Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.PluginImportSvg, icon_size);
          break;
        case PlugInType.Render:
          icon = Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.PluginRenderSvg, icon_size);
          break;
        default:
          icon = Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.PluginUtilitySvg, icon_size);
          break;
      }
      return icon;
    }

    private static string YesNoString(bool value)
    {
      // false gives an empty string, not "No".
      return value ? "Yes" : string.Empty;
    }

    /// <summary>
    /// Copies fields from another instance but reads loaded and disabled state live for the
    /// incoming Id, so the queries match the plugin this row will show.
    /// </summary>
    public void Update(PluginInformation update)
    {
      // The queries use update.Id because this row's Id is reassigned only further down.
      PlugIn.PlugInExists(update.Id, out var loaded, out var plugin_disabled);
      PlugIn.GetLoadProtection(update.Id, out var load_protected);

      Name = update.Name;
      Type = update.Type;
      Info = update.Info;
      Loaded = loaded;
      LoadedString = YesNoString(loaded);
      YesNoString(!load_protected);
      IconImage = update.IconImage;
      LoadTime = update.LoadTime;
      // Id is assigned before Enabled because the Enabled setter writes load protection for Id and
      // reloads Info, which replaces the Info copied above.
      Id = update.Id;
      Commands = update.Commands;
      Enabled = !plugin_disabled;
    }

    /// <summary>
    /// Null while disabled, so the check mark is hidden.
    /// </summary>
    public Eto.Drawing.Image CheckIcon => m_enabled ? m_check_image : null;
  }
}

/*
 * Describes a panel supplied by native code: plug-in and factory ids, English and local captions,
 * an icon turned from a native handle into an Eto icon, and a panel type. Every value is fixed at
 * construction.
 */
using Eto.Drawing;
using Rhino.UI;
using Rhino.UI.Runtime;
using System;

namespace Rhino.UI.Internal.TabPanels.IO.Structures
{
  internal sealed class UnManagedPanelDefinition : INewPanelDefinition, IEquatable<UnManagedPanelDefinition>
  {
    public Guid PlugInId { get; }

    public Guid FactoryId { get; }

    public string EnglishCaption { get; } = string.Empty;

    public string LocalCaption { get; } = string.Empty;

    public bool Managed => false;

    public bool PlugInLoaded { get; }

    public Icon Icon { get; }

    public string IconResourceId { get; } = string.Empty;

    public PanelType PanelType { get; }

    public UnManagedPanelDefinition(Guid plugInId, Guid factoryId, string englishCaption, string localCaption, IntPtr iconHandle, string iconResourceId, PanelType panelType)
    {
      PlugInId = plugInId;
      FactoryId = factoryId;
      EnglishCaption = englishCaption;
      LocalCaption = localCaption;
      Icon = PlatformServiceProvider.Service.ToEtoIcon(iconHandle);
      IconResourceId = iconResourceId;
      // On macOS every unmanaged panel becomes PerDoc, whatever type is passed in.
      PanelType = Current.OS is OS.OSX ? PanelType.PerDoc : panelType;
    }

    /// <summary>
    /// Equal when plug-in id, factory id and panel type match; captions and icon are ignored.
    /// Hashing uses the factory id alone, which equal definitions always share.
    /// </summary>
    public bool Equals(UnManagedPanelDefinition other)
    {
      if (ReferenceEquals(this, other))
        return true;

      if (PlugInId != other?.PlugInId)
        return false;
      if (FactoryId != other?.FactoryId)
        return false;
      if (PanelType != other?.PanelType)
        return false;

      return true;
    }

    public override bool Equals(object other)
    {
      return other is UnManagedPanelDefinition d && Equals(d);
    }

    public override int GetHashCode()
    {
      return FactoryId.GetHashCode();
    }

    public override string ToString()
    {
      return string.Format(Localization.LocalizeString("UnManaged Panel Definition {0}, {1}", 2213), FactoryId, PlugInId);
    }
  }
}

/*
 * Describes a panel that managed code provides: its plug-in, a factory id taken from the panel
 * type's GUID, its captions, its icon source and its panel type. Json.NET writes every public
 * member unless that member is marked to be skipped, and the XmlIgnore members stay out of XML
 * serialization. Equality and hashing agree, because equal definitions share a FactoryId and the
 * hash uses only that value.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Xml.Serialization;
using Eto.Drawing;
using Newtonsoft.Json;

namespace Rhino.UI.Internal.TabPanels.IO.Structures
{
  [JsonObject(MemberSerialization.OptOut)]
  internal sealed class ManagedPanelDefinition
    : INewPanelDefinition
  {
    public Guid PlugInId { get; }
    public Guid FactoryId { get; }
    public String EnglishCaption { get; } = String.Empty;
    public String LocalCaption { get; } = String.Empty;

    [XmlIgnore]
    public System.Type Type { get; }

    public Boolean Managed => true;

    [XmlIgnore]
    public Boolean PlugInLoaded { get; }

    [XmlIgnore]
    private Icon GivenIcon { get; set; }

    [XmlIgnore]
    public Icon Icon
    {
      get
      {
        return this.GivenIcon ?? (this.GivenIcon = this.GetIconFromResource());
      }
    }

    private Icon GetIconFromResource()
    {
      return null;
    }

    public Assembly IconAssembly { get; }
    public String IconResourceId { get; } = String.Empty;
    public PanelType PanelType { get; }

    /// <summary>
    /// The type must not be null, since its GUID becomes FactoryId. When Current.OS is OSX, the
    /// given panelType is replaced by PerDoc.
    /// </summary>
    public ManagedPanelDefinition(
      Guid plugInId
      , System.Type type
      , String englishCaption
      , String localCaption
      , Icon icon
      , Assembly iconAssembly
      , String iconResourceId
      , PanelType panelType)
    {
      this.PlugInId = plugInId;
      this.FactoryId = type.GUID;
      this.Type = type;
      this.EnglishCaption = englishCaption;
      this.LocalCaption = localCaption;
      this.GivenIcon = icon;
      this.PanelType = Current.OS == OS.OSX ? PanelType.PerDoc : panelType;
      this.IconAssembly = iconAssembly;
      this.IconResourceId = iconResourceId;
    }

    /// <summary>
    /// Two definitions match when PlugInId, FactoryId and PanelType all agree, and the captions and
    /// icon are not compared. A null other fails the first check, because a Guid never equals a
    /// null Guid?.
    /// </summary>
    public Boolean Equals(ManagedPanelDefinition other)
    {
      if (ReferenceEquals(objA: this, objB: other))
      {
        return true;
      }

      if (this.PlugInId != other?.PlugInId)
      {
        return false;
      }

      if (this.FactoryId != other?.FactoryId)
      {
        return false;
      }

      if (!this.PanelType.Equals(other?.PanelType))
      {
        return false;
      }

      return true;
    }

    public override Boolean Equals(Object other)
    {
      return other is ManagedPanelDefinition definition && this.Equals(definition);
    }

    public override Int32 GetHashCode()
    {
      return this.FactoryId.GetHashCode();
    }

    public override String ToString()
    {
      return String.Format(Localization.LocalizeString("UnManaged Panel Definition {0}, {1}", 2196), this.FactoryId, this.PlugInId);
    }
  }
}

/*
 * Describes one panel type that can be offered in the workspace: owning plug-in, factory id,
 * English and local captions, icon handle or resource id, and panel type. All of these are fixed
 * by the constructor except UnManaged, which can be changed later. CreateItemFromDefinition turns
 * the definition into a PanelItem. Equality compares the stored values, and hashing uses FactoryId
 * alone.
 */
using System;
using Rhino.UI.Internal.TabPanels.IO.Helpers;

namespace Rhino.UI.Internal.TabPanels.IO.Structures;

internal sealed class NewPanelDefinition
: IEquatable<NewPanelDefinition>
{
    public Guid PlugInId { get; }
    public Guid FactoryId { get; }
    public bool UnManaged { get; set; } = false;
    public string EnglishCaption { get; } = string.Empty;
    public string LocalCaption { get; } = string.Empty;
    public bool PlugInLoaded { get; }
    /// <summary>
    /// Native handle, compared by value in Equals.
    /// </summary>
    public nint IconHandle { get; }
    public string IconResourceId { get; } = string.Empty;
    public PanelType PanelType { get; }

    public NewPanelDefinition(
		Guid plugInId,
		Guid factoryId,
		string englishCaption,
		string localCaption,
		nint iconHandle,
		string iconResourceId,
		PanelType panelType)
    {
        this.PlugInId = plugInId;
        this.FactoryId = factoryId;
        this.EnglishCaption = englishCaption;
        this.LocalCaption = localCaption;
        this.IconHandle = iconHandle;
        this.IconResourceId = iconResourceId;
        this.PanelType = panelType;
    }
    
    /// <summary>
    /// Builds a PanelItem for the given id, handing it this definition and PlugInId, copying
    /// PlugInLoaded and naming it from the English caption; the local caption is not used here.
    /// </summary>
    public PanelItem CreateItemFromDefinition(Guid id) => new PanelItem(this, this.PlugInId, id)
	{
		PlugInLoaded = this.PlugInLoaded,
		Name = (LocaleText)this.EnglishCaption
	};

    /// <inheritdoc />
    public override string ToString() => $"Panel ({this.FactoryId} - {this.EnglishCaption})";

    /// <inheritdoc />
    public bool Equals(NewPanelDefinition? item)
    {
        // FactoryId is checked first and PlugInId is never compared, so two definitions that are
        // equal here always share a FactoryId and therefore agree with GetHashCode. Captions use
        // ordinal comparison through string.Equals.
        if (!this.FactoryId.Equals(item.FactoryId))
        {
            return false;
        }
        if (!this.UnManaged.Equals(item.UnManaged))
        {
            return false;
        }
        if (!this.PlugInLoaded.Equals(item.PlugInLoaded))
        {
            return false;
        }
        if (!string.Equals(this.EnglishCaption, item.EnglishCaption))
        {
            return false;
        }
        if (!string.Equals(this.LocalCaption, item.LocalCaption))
        {
            return false;
        }
        if (!this.IconHandle.Equals(item.IconHandle))
        {
            return false;
        }
        if (!this.IconResourceId.Equals(item.IconResourceId))
        {
            return false;
        }
        if (!this.PanelType.Equals(item.PanelType))
        {
            return false;
        }
        return true;
    }

    /// <inheritdoc />
    public override bool Equals(object? other) => other is NewPanelDefinition def && Equals(def);

    /// <inheritdoc />
    public override int GetHashCode() => this.FactoryId.GetHashCode();
}

/*
 * Abstract base for the items a tab-panel collection holds, implementing IPanel and IDisposable
 * for the derived panels. Each item knows its collection, forwards invalidation to it and is told
 * of moves through MovedTo. Derived classes supply per-document content, identity, captions, icon,
 * XML output and the panel lifecycle handlers.
 */
using System;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels;

//=============================================

// This model-level version of IPanel assumes one-panel-per-doc and gives us a lot more
// control.
internal abstract class TabPanelCollectionItem : IPanel, IDisposable
{
    protected TabPanelCollectionItem(TabPanelCollection collection)
    {
        Collection = collection;
    }

    /// <summary>
    /// The new collection is set before MovedTo runs, so the override sees the new Collection and
    /// receives the old one as its argument.
    /// </summary>
    internal void MoveTo(TabPanelCollection collection)
    {
        var oldCollection = Collection;
        Collection = collection;

        MovedTo(oldCollection);
    }

    internal TabPanelCollection Collection
    {
        get; private set;
    }

    /// <summary>
    /// Attribute names used when items are written to XML; changing one changes the saved format.
    /// </summary>
    internal static class Key
    {
        public const string ToolBarFile = "file";
        public const string SideBarCollectionId = "side_bar_colletion";
        public const string SideBarFileId = "side_bar_file";
        public const string SideBarId = "side_bar";

        public const string PlugInId = "plug_in";
        public const string Id = "guid";
        public const string EnglishCaption = "name";
        public const string LocalCaption = "localized_name";
    }

    public abstract void DockSiteChanged(uint documentRuntimeSerialNumber);

    public abstract void ClearCachedImage();

    public abstract Control Content(uint docSerialNumber, bool poppedUp);
    public abstract void OnCloseDocument(uint docSerialNumber);

    /// <summary>
    /// Does nothing while the item has no collection.
    /// </summary>
    public void Invalidate(bool recalculateLayout)
    {
        Collection?.Invalidate(recalculateLayout);
    }

    public virtual PanelStyles PanelStyle => 0;

    /// <summary>
    /// Routes the IPanel close call to the three-argument overload with disposing set to false.
    /// </summary>
    void IPanel.PanelClosing(uint documentSerialNumber, bool onCloseDocument)
    {
        PanelClosing(documentSerialNumber, onCloseDocument, false);
    }

    public abstract void PanelShown(uint documentSerialNumber, ShowPanelReason reason);
    public abstract void PanelHidden(uint documentSerialNumber, ShowPanelReason reason);
    public abstract void PanelClosing(uint documentSerialNumber, bool onCloseDocument, bool disposing);
    public abstract void Dispose();

    public abstract Guid Id { get; }

    /// <summary>
    /// Fresh for every instance, unlike Id, so two items showing the same toolbar still differ
    /// here.
    /// </summary>
    public Guid RuntimeId { get; } = Guid.NewGuid();

    public abstract bool EqualsItem(TabPanelCollectionItem otherItem);

    public abstract string EnglishText { get; }
    public abstract string LocalizedText { get; }

    public abstract Icon Image { get; }

    //=============================================================

    internal abstract void Write(RhinoDoc doc, System.Xml.XmlWriter writer);

    public abstract bool IsPerDocPanel { get; }

    protected abstract void MovedTo(TabPanelCollection from);

    public abstract void Help(uint documentSerialNumber);

    public abstract bool IsToolBar { get; }
}

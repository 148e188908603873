using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using System;
using System.Linq;

namespace Rhino.UI.DialogPanels
{
  /// <summary>
  /// Represents a special group for layouts that is used when there are no "real"
  /// user-created groups.
  /// </summary>
  class SystemGroupItem : GroupItem
  {
    /// <summary>
    /// Gets a constant group identifier that will be used by all instances. Guaranteed
    /// not to be a valid group.
    /// </summary>
    public static Guid SystemGroupId => new Guid("FFFFFFFF-FFFF-FFFF-FFFF-FFFFFFFFFFFF");

    /// <summary>
    /// The group itself.
    /// </summary>
    private readonly PageViewGroup m_group;

    /// <summary>
    /// Creates an instance of the group item.
    /// </summary>
    /// <param name="documentSerialNumber">The document serial number.</param>
    /// <returns>A new instance of the system group.</returns>
    public static SystemGroupItem Create(uint documentSerialNumber)
    {
      // The group is built in memory and never added to the document, so its fixed id cannot
      // collide with a real group.
      PageViewGroup group = new PageViewGroup();
      group.Name = Localization.LocalizeString("All Layouts", 3385);
      group.Id = SystemGroupId;
      return new SystemGroupItem(group, documentSerialNumber);
    }

    private SystemGroupItem(PageViewGroup group, uint documentSerialNumber) : base(group)
    {
      m_group = group;
      SetDocumentSerialNumber(documentSerialNumber);
      SetDisplayName();
      SetDisplayDescription();

      // Restores the saved open state; base.Expanded is set directly so loading does not write the
      // value back.
      LoadSettings();
    }

    /// <summary>
    /// Gets the group.
    /// </summary>
    public override PageViewGroup PageGroup => m_group;

    /// <summary>
    /// Gets the index in the document tab order.
    /// </summary>
    public override int Index => -1;

    /// <summary>
    /// Gets the sort index.
    /// </summary>
    public override int SortIndex => -1;

    /// <summary>
    /// Gets the members in the sort order.
    /// </summary>
    /// <returns>The group members.</returns>
    public override RhinoPageView[] GetMembers()
    {
      // Always return all page views in sorted order.
      var doc = Document;

      if (doc != null)
      {
        var pageViews = doc.Views.GetPageViews();

        if (pageViews != null && pageViews.Length > 0)
        {
          // Members come from every page view in the document rather than the group, so the order
          // always follows page numbers.
          return pageViews.OrderBy(x => x.PageNumber).ToArray();
        }
      }

      // With no document or no pages the group is shown empty rather than null.
      return Array.Empty<RhinoPageView>();
    }

    public override bool Expanded
    {
      get => base.Expanded;
      set
      {
        base.Expanded = value;

        // The open state is shared by every document, since it is kept in application settings
        // under one key.
        var settings = PersistentSettings.RhinoAppSettings.AddChild("LayoutsPanel");

        if (settings != null)
        {
          settings.HiddenFromUserInterface = true;
          // Saves the value read back from the getter, after base has applied it.
          settings.SetBool("Expanded", Expanded);
        }
      }
    }

    public override bool SupportsNameEdit => false;
    public override bool SupportsDescriptionEdit => false;

    /// <summary>
    /// Changes the open state without saving it, unlike the Expanded setter.
    /// </summary>
    public void SetExpanded(bool expanded)
    {
      base.Expanded = expanded;
    }

    private void LoadSettings()
    {
      var settings = PersistentSettings.RhinoAppSettings.AddChild("LayoutsPanel");

      if (settings != null)
      {
        settings.HiddenFromUserInterface = true;

        if (settings.TryGetBool("Expanded", out bool expanded))
        {
          base.Expanded = expanded;
        }
      }
    }
  }
}

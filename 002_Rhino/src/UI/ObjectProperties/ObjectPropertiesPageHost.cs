/*
 * Turns a plain description (titles, icon id, page type, sort index) and two delegates into an
 * ObjectPropertiesPage, so a page needs no subclass of its own. The hosted control is built lazily
 * by PageControl from the factory delegate and then cached in _page_control. UpdatePage does
 * nothing until that has happened, while RunScript goes through PageControl and so creates the
 * control first. ShouldDisplay passes the cached control, which may still be null, to the supplied
 * predicate. Activation changes are relayed to listeners as Shown or Hidden events.
 */
using Rhino.Commands;
using Rhino.DocObjects;
using System;
using System.Linq;
using System.Drawing;

namespace Rhino.UI.ObjectProperties
{
  class ObjectPropertiesPageHost : ObjectPropertiesPage
  {
    readonly string _local_title;
    readonly string _english_title;
    readonly string _resource_id;
    readonly PropertyPageType _page_type;
    bool _supports_sub_objects;
    /// <summary>
    /// Starts at -1, but both constructors overwrite it with the sort index that Index reports.
    /// </summary>
    int _index = -1;
    readonly Func<IObjectPropertiesPage, ObjectPropertiesPageEventArgs, bool> _should_display_func;
    readonly Func<ObjectPropertiesPageHost, IObjectPropertiesPage> _new_panel_func;
    IObjectPropertiesPage _page_control;
    /// <summary>
    /// Defaults to AnyObject; the only writer is the private SetSupportedTypes, so within this
    /// class SupportedTypes stays AnyObject.
    /// </summary>
    ObjectType _supported_types = ObjectType.AnyObject;

    /// <summary>
    /// This overload leaves _supports_sub_objects false; use the other overload to let the page
    /// handle sub-objects.
    /// </summary>
    public ObjectPropertiesPageHost(string localizedTitle, string englishTitle, string iconResourId, PropertyPageType pageType, int sortIndex, Func<IObjectPropertiesPage, ObjectPropertiesPageEventArgs, bool> shouldDisplayfunc, Func<ObjectPropertiesPageHost, IObjectPropertiesPage> newPanelFunc)
    {
      _local_title = localizedTitle;
      _english_title = englishTitle;
      _resource_id = iconResourId;
      _page_type = pageType;
      _index = sortIndex;
      _should_display_func = shouldDisplayfunc;
      _new_panel_func = newPanelFunc;
    }

    public ObjectPropertiesPageHost(string localizedTitle, string englishTitle, string iconResourId, PropertyPageType pageType, int sortIndex, bool supportsSubObjects, Func<IObjectPropertiesPage, ObjectPropertiesPageEventArgs, bool> shouldDisplayfunc, Func<ObjectPropertiesPageHost, IObjectPropertiesPage> newPanelFunc)
    {
      _local_title = localizedTitle;
      _english_title = englishTitle;
      _resource_id = iconResourId;
      _page_type = pageType;
      _index = sortIndex;
      _supports_sub_objects = supportsSubObjects;
      _should_display_func = shouldDisplayfunc;
      _new_panel_func = newPanelFunc;
    }

    public override bool SupportsSubObjects => _supports_sub_objects;

    public override int Index => _index;

    /// <summary>
    /// Defaults to true and is surfaced to the base class through UseScrollbar.
    /// </summary>
    internal bool UseHostScrollbar { get; set; } = true;

    public event EventHandler Shown;
    public event EventHandler Hidden;

    public override bool OnActivate(bool active)
    {
      if (active)
        Shown?.Invoke(this, EventArgs.Empty);
      else
        Hidden?.Invoke(this, EventArgs.Empty);

      // Returns true for both activation and deactivation, after the matching event has been
      // raised.
      return (true); // No Redraw needed
    }

    void SetSupportedTypes(ObjectType types)
    {
      _supported_types = types;
    }

    protected IObjectPropertiesPage PropertiesPageControl => _page_control;

    public override string LocalPageTitle => _local_title;
    public override string EnglishPageTitle => _english_title;
    public override PropertyPageType PageType => _page_type;

    public override bool ShouldDisplay(ObjectPropertiesPageEventArgs e)
    {
      // The control argument is null if PageControl has not been read yet, so the predicate must
      // cope with that.
      return _should_display_func.Invoke(_page_control, e);
    }

    /// <summary>
    /// Update a hosted page. (Not every update will involve every page.)
    /// </summary>
    /// <param name="e"></param>
    public override void UpdatePage(ObjectPropertiesPageEventArgs e)
    {
      // The null-conditional skips updates until the control exists, so a page that has never been
      // shown receives no update.
      PropertiesPageControl?.UpdatePage(e);
    }

    /// <summary>
    /// Action the the panel takes when you press ENTER on the command window when this panel has focus.
    /// </summary>
    /// <param name="e"></param>
    public override Result RunScript(ObjectPropertiesPageEventArgs e)
    {
      // Reading PageControl here builds the control through the factory if it has not been created
      // yet.
      return (PageControl as IObjectPropertiesPage).RunScript(e);
    }

    /// <summary>
    /// The Types that this panel supports. What displays this panel in its SupportedTypes.
    /// </summary>
    public override ObjectType SupportedTypes => _supported_types;

    /// <summary>
    /// The UserControl hosted in the Tab.
    /// This is created only when first requested.
    /// </summary>
    public override object PageControl => _page_control ?? (_page_control = _new_panel_func.Invoke(this));

    internal override bool UseScrollbar => UseHostScrollbar;

    public override string PageIconEmbeddedResourceString
    {
      get
      {
        try
        {
          // For example, with id "foo" on macOS, "Rhino.UI.Resources.foo_mac.ico" is tried first,
          // then "Rhino.UI.Resources.foo.ico", and if neither exists the bare "foo" is returned.
          // Names must match exactly because the comparison is ordinal.
          string os_suffix = Rhino.Runtime.HostUtils.RunningOnOSX ? "_mac" : "";
          var type = typeof(IObjectPropertiesPage);
          var assembly = type.Assembly;
          // See if there is an OSX specific icon.
          var name = assembly.GetManifestResourceNames().FirstOrDefault(r => r.Equals($"Rhino.UI.Resources.{_resource_id}{os_suffix}.ico", StringComparison.Ordinal));
          if (string.IsNullOrEmpty(name))
            name = assembly.GetManifestResourceNames().FirstOrDefault(r => r.Equals($"Rhino.UI.Resources.{_resource_id}.ico", StringComparison.Ordinal));
          return string.IsNullOrEmpty(name) ? _resource_id : name;
        }
        catch
        {
          // If the resource lookup throws, the raw id is returned, the same result as when no
          // resource name matches.
          return _resource_id;
        }
      }
    }

    public override System.Drawing.Icon PageIcon(System.Drawing.Size sizeInPixels)
    {
      // The name resolved by PageIconEmbeddedResourceString is loaded from the same assembly in
      // which that property searched.
      return DrawingUtilities.IconFromResource(PageIconEmbeddedResourceString, sizeInPixels, typeof(IObjectPropertiesPage).Assembly);
    }
  }
}

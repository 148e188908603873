/*
 * Shows a grid of icon buttons in a navigation strip for one host, either the dialog panels or the
 * property panels. UpdatePages rebuilds every button from a native array of panel ids. It resolves
 * each id to a tooltip and icon through a per-instance cache, then through PanelSystem, then
 * through a native query. CurrentPanelChanged moves the selected highlight and updates the caption
 * text. After loading, the panel reports its row count to native code and reports it again
 * whenever the grid's rows change. A panel host also follows PanelSystem icon changes for buttons
 * that are already cached.
 */
using System;
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using System.Runtime.InteropServices;
using Rhino.UI.Controls;
using Rhino.UI.Runtime;
using Rhino.Runtime.InteropWrappers;
using Rhino.Resources;

namespace Rhino.UI.DialogPanels
{
  /// <summary>
  /// <para>Container for left navigation panel</para>
  /// </summary>
  class NavigationPanel : Panel
  {
    /// <summary>
    /// Cached display data for one panel id: its localized caption, used as tooltip and caption
    /// text, and its icon wrapper.
    /// </summary>
    class NavigationItem
    {
      public NavigationItem(string toolTip, NavigationIcon icon, bool isManagedPanel)
      {
        ToolTip = toolTip;
        Icon = icon;
        IsManagedPanel = isManagedPanel;
      }

      public bool IsManagedPanel { get; }
      public string ToolTip { get; }
      public NavigationIcon Icon { get; }
    }

    /// <summary>
    /// Keyed by panel type id. Entries persist across UpdatePages calls, so each panel's icon is
    /// resolved only once unless OnPanelIconChanged replaces it.
    /// </summary>
    Dictionary<Guid, NavigationItem> Cache { get; } = new Dictionary<Guid, NavigationItem>();

    public NavigationPanel(Guid hostId, bool isPanelHost, uint documentSerialNumber)
    {
      Id = hostId;
      IsPanelHost = isPanelHost;
      DocumentRuntimeSerialNumber = documentSerialNumber;
      Padding = 2;
      GridLayout = new ControlGridLayout
      {
        ItemSize = NavigationIcon.ItemSize,
        CenterAlign = Rhino.Runtime.HostUtils.RunningOnOSX
      };
      // On macOS the grid items are centered with no grid padding; elsewhere a two-unit left inset
      // is used.
      GridLayout.ItemPadding = 1;
      if (Rhino.Runtime.HostUtils.RunningOnOSX)
      {
        GridLayout.Padding = 0;
      }
      else
      {
        GridLayout.Padding = new Padding(2, 0, 0, 0);
      }

      var layout = new TableLayout
      {
        Padding = 0,
        Spacing = Rhino.Runtime.HostUtils.RunningOnOSX ? new Size(4,4) : new Size(0,0),
      };
      // A single row and cell that both scale, so the grid fills all of the panel's space.
      layout.Rows.Add(new TableRow(new TableCell(GridLayout, false) { ScaleWidth = true }) { ScaleHeight = true });
      Content = layout;

      // attach to changes in user plugin container's icons
      if (isPanelHost)
        PanelSystem.PanelIconChanged += OnPanelIconChanged;

    }

    /// <inheritdoc />
    protected override void Dispose(bool disposing)
    {
      // Unsubscribes even when the constructor never subscribed; removing a handler that was never
      // added is a no-op for C# events.
      PanelSystem.PanelIconChanged -= OnPanelIconChanged;
      base.Dispose(disposing);
    }

    /// <inheritdoc />
    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
      // Sends the initial count before subscribing, so native code has a value even if the rows
      // never change.
      NotifyHostRowCountHasChanged();

      GridLayout.RowsChanged += (sender, ea) =>
      {
        NotifyHostRowCountHasChanged();
      };
    }


    private void NotifyHostRowCountHasChanged()
    {
      // Reports one more than the grid's row count, together with the host id and the kind of
      // host.
      UnsafeNativeMethods.PropertiesEditor_SetNavigationPanelRowCount(
        Id,
        GridLayout.Rows + 1,
        IsPanelHost);
    }
  
    TableRow MakeCaptionRow()
    {
      var assembly = GetType().Assembly;
      // This is the only place CaptionLabel is assigned. Until it runs, the Caption getter returns
      // an empty string and the setter does nothing.
      CaptionLabel = new Label
      {
        Text = IsPanelHost ? Localization.LocalizeString("Panels", assembly, 296 /* Rhino::UI::DialogPanels::NavigationPanel::panels_caption*/): 
        Localization.LocalizeString("Properties", assembly, 301 /*Rhino::UI::DialogPanels::NavigationPanel::properties_caption*/),
        Font = Resources.EtoFonts.SmallFont,
        TextAlignment = TextAlignment.Center,
        VerticalAlignment = VerticalAlignment.Top,
        Wrap = WrapMode.None // no wrap
      };
      var button = new Button
      {
        ToolTip = IsPanelHost? 
          Localization.LocalizeString("Show properties panel or select inspector panels to include", assembly, 306 /*Show properties panel or select inspector panels to include*/):
          Localization.LocalizeString("Show inspector panels", assembly, 307 /*Show inspector panels*/)
      };
      button.Click += (sender, e) => { UnsafeNativeMethods.RhinoPanels_DisplayContextMenu(Id); };
      if (Rhino.Runtime.HostUtils.RunningOnOSX)
      {
        button.Style = "mac-popup-gear";
      }

      TableLayout tableLayout;
      {
        var tableLayoutInit = new TableLayout();
        tableLayoutInit.Padding = new Padding(12, 0, 0, 0);
        tableLayoutInit.Spacing = new Size(2, 0);
        tableLayoutInit.Rows.Add(
          new TableRow(
            new TableCell(CaptionLabel, false) { ScaleWidth = true }
            )
          );
        tableLayout = tableLayoutInit;
      }
      return new TableRow(
        new TableCell(tableLayout)
        );
    }

    private Label CaptionLabel { get; set; }

    private void OnPanelIconChanged(object sender, EventArgs e)
    {
      try
      {
        // Only panels that already have a cached item, meaning they were shown by an earlier
        // UpdatePages, are refreshed. The cache entry is replaced and the matching button's icon
        // is swapped; ChangeIcon keeps the button's selected or normal look. Any exception is
        // swallowed, so a failed refresh leaves the old icon.
        if (!(sender is PanelDefinition pd))
          return;
        Cache.TryGetValue(pd.Id, out NavigationItem item);
        if (item == null)
          return;
        var icon = new NavigationIcon(PlatformServiceProvider.Service.ToEto(pd.Icon), false);
        foreach (var p in GridLayout.Items)
        {
          if (p is NavigationButton b && b.Id == pd.Id)
          {
            Cache[pd.Id] = new NavigationItem(pd.LocalCaption, icon, false);
            b.ChangeIcon(icon);
            break;
          }
        }
      }
      catch (Exception) { }
    }
    /// <summary>
    /// Update left navigation pages
    /// </summary>
    /// <param name="currentPanelTypeId"></param>
    /// <param name="onSimpleArryOfGuids"></param>
    public void UpdatePages(Guid currentPanelTypeId, IntPtr onSimpleArryOfGuids)
    {
      // page ids
      var arryWrapper = new SimpleArrayGuid(onSimpleArryOfGuids);

      // Layout is suspended and arrangement switched off while every button is removed and
      // recreated, then both are restored at the end.
      GridLayout.SuspendLayout();
      // prevent items being layed out
      GridLayout.ArrangeControls = false;
      GridLayout.Items.Clear();

      var size = NavigationIcon.ItemSize;
      for (int i = 0, count = arryWrapper.Count; i < count; i++)
      {
        var id = arryWrapper[i];

        // A cache hit skips all lookups. A miss first tries a managed PanelSystem definition and
        // falls back to asking native code.
        Cache.TryGetValue(id, out NavigationItem item);
        if(item == null)
        {
          try
          {
            // find panel in system panel and get "assembly resource id"
            var pd = PanelSystem.Definition(id);
            if (pd != null)
            {
              // An icon resource id looks up the panel's asset icon at the pixel icon size, using
              // the panel's assembly or this one. If there is no resource id or no match, the
              // definition's Icon is converted instead.
              var icons = string.IsNullOrWhiteSpace(pd.IconResourceId) ? null :
                Assets.Get(pd.IconAssembly ?? GetType().Assembly);
              var icon = 
                icons?.Eto.Icons.TryGet(pd.IconResourceId, new Size(Panels.IconSizeInPixels.Width, Panels.IconSizeInPixels.Height)) ??
                PlatformServiceProvider.Service.ToEto(pd.Icon);
              Cache[id] = item = new NavigationItem(pd.LocalCaption, new NavigationIcon(icon, false), true);
            }
            else
            {
              // ask C++ to get LOCALIZED desciption, icon resource id and assembly info
              using (var s = new StringWrapper())
              {
                var nsname = s.NonConstPointer;
                bool isSystem = false;
                
                // Native code writes the localized caption into the string wrapper, returns an
                // icon handle and sets isSystem. Only system panels are cached here, so any other
                // id gets no button and is queried again on the next update.
                var result = UnsafeNativeMethods.RhinoPanels_GetPanelInfo(id, nsname, size.Width, size.Height, ref isSystem);
                if (isSystem)
                {
                  var etoIcon = PlatformServiceProvider.Service.ToEtoIcon(result);
                  Cache[id] = item = new NavigationItem(s.ToString(), new NavigationIcon(etoIcon, true), false);
                }
              }
            }
          }
          catch(Exception exc)
          {
            // Writes the message and stack trace of each exception down the inner-exception chain.
            // The item stays null, so this id is skipped.
            for (var ex = exc; ex != null; ex = ex.InnerException)
            {
              RhinoApp.WriteLine(ex.Message);
              RhinoApp.WriteLine(ex.StackTrace);
            }
          }
        }

        if (item != null)
        {
          // The constructor sets the normal icon, and the Selected initializer switches to the
          // selected image only for the current panel id.
          var btn = new NavigationButton(id, item.Icon)
          {
            ToolTip = item.ToolTip,
            Selected = id == currentPanelTypeId
          };
          btn.Click += (sender, e) =>
            {
              // Opens the clicked panel in this navigation panel's host.
              if (sender is NavigationButton b)
                Panels.OpenPanel(Id, b.Id, true);
            };
          GridLayout.Items.Add(btn);
        }
      }

      // end layout suspension and force items to be layed out
      GridLayout.ResumeLayout();
      GridLayout.ArrangeControls = true;
    }

    public void CurrentPanelChanged(Guid prev, Guid current)
    {
      // For example, with prev A and current B, A's button is deselected, B's is selected, and the
      // caption becomes B's tooltip. Ids without a button are skipped.
      var prevBtn = ButtonFromId(prev);
      if (prevBtn != null)
        prevBtn.Selected = false;

      var currBtn = ButtonFromId(current);
      if (currBtn != null)
        currBtn.Selected = true;

      Cache.TryGetValue(current, out var item);
      // An id missing from the cache shows the localized "(unknown)" text.
      Caption = item?.ToolTip ?? Unknown;
    }

    #region properties
    /// <summary>
    /// Caption
    /// </summary>
    public string Caption
    {
      // The getter returns the label's full text, prefix included. After Caption = "Layers", a
      // panel host reads back "Panels: Layers", not "Layers".
      get => CaptionLabel?.Text ?? string.Empty;
      set
      {
        if (CaptionLabel != null)
          CaptionLabel.Text = CaptionPrefix + ": " + (value ?? string.Empty);
      }
    }

    private string CaptionPrefix => IsPanelHost?
      Localization.LocalizeString("Panels", typeof(NavigationPanel).Assembly, 296 /*Rhino::UI::DialogPanels::NavigationPanel::panels_caption*/):
      Localization.LocalizeString("Properties", typeof(NavigationPanel).Assembly, 301 /*Rhino::UI::DialogPanels::NavigationPanel::properties_caption*/);

    private string Unknown => Localization.LocalizeString("(unknown)", typeof(NavigationPanel).Assembly, 349 /*Rhino::UI::DialogPanels::NavigationPanel::unknown*/);

    /// <summary>
    /// Linear scan of the grid that returns the first button with this id, or null if there is
    /// none.
    /// </summary>
    private NavigationButton ButtonFromId(Guid id)
    {
      foreach (var item in GridLayout.Items)
        if (item is NavigationButton b && b.Id == id)
          return b;
      return null;
    }

    /// <summary>
    /// Control grid
    /// </summary>
    public ControlGridLayout GridLayout { get; }
    
    /// <summary>
    /// Page context id
    /// </summary>
    public Guid Id { get; }
    
    /// <summary>
    /// True when this object hosts the dialog panels navigation
    /// false when it hosts property panels navigation
    /// </summary>
    public bool IsPanelHost { get; }

    public uint DocumentRuntimeSerialNumber { get; }

    IntPtr _managedHandle = IntPtr.Zero;
    /// <summary>
    /// Retrieve and memoize a (managed) pointer for the navigation panel;
    /// </summary>
    public IntPtr ManagedHandle
    {
      get
      {
        if (_managedHandle != IntPtr.Zero)
          return _managedHandle;
        // The first call asks StackedDialogPage for the native window and stores it; later calls
        // reuse that handle. The sizable-control output is discarded.
        return _managedHandle = StackedDialogPage.Service.GetNativePageWindow(
          this,
          false, // forceStandardWidth, means: let stacked dialog page logic decide
          true, // forceLargeMinimumHeight
          out var sizableControl);
      }
    }

    #endregion
  }


}

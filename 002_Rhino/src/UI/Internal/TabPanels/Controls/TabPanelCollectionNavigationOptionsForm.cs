/*
 * Builds the right-click menu for a tab panel container and routes each choice to the right
 * toolbar or panel action. Display picks the target first: toolbar and sidebar containers, and
 * menus opened from a tab, go to a SubMenuPopUp. Other cases build this ContextMenu, whose
 * constructor stores the state and then calls InitializeControls to add items. Which items appear
 * depends on the container's type flags, the docking state and the selected item. Toolbar actions
 * branch on the selected item's type: NewToolBarTabPanelCollectionItem edits go through RUI files,
 * permission checks, undo records and RuiExplorerDialog, while ToolBarTabPanelCollectionItem edits
 * use the wizards and RecalcLayout.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Eto;
using Eto.Drawing;
using Eto.Forms;

using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;

using RHC=Rhino.Collections;
using RU = Rhino.UI;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal class TabPanelCollectionNavigationOptionsForm : ContextMenu
  {
    /// <summary>
    /// Entry point for the container menu. Only the last branch shows this ContextMenu; every other
    /// path hands off to SubMenuPopUp and returns.
    /// </summary>
    public static void Display(Control control, TabPanelCollectionState state, bool displayedFromTab, PointF locationOverride = default(PointF))
    {
      state.GetCollectionControl();

      // The switch compares whole values. A CollectionType that combines flags matches neither
      // case and falls through to the code below.
      switch (state.Collection.CollectionType)
      {
        case TabPanelCollectionType.ToolBar:
        case TabPanelCollectionType.SideBar:
          SubMenuPopUp.Display(control, state, SubMenuPopUpType.ToolBars);
          return;
      }

      if (displayedFromTab)
      {
        // A tab menu with no selected item lists panel collections. A selected toolbar of either
        // kind lists toolbars, and any other selected item lists panels.
        var displayType = SubMenuPopUpType.PanelCollections;

        if (state.SelectedItem is ToolBarTabPanelCollectionItem || 
            state.SelectedItem is NewToolBarTabPanelCollectionItem)
          displayType = SubMenuPopUpType.ToolBars;
        else if (state.SelectedItem != null)
          displayType = SubMenuPopUpType.Panels;

        SubMenuPopUp.Display(control, state, displayType); 
      }
      else
      {
        // Only a menu not opened from a tab builds and shows this form.
        var form = new TabPanelCollectionNavigationOptionsForm(control, state, displayedFromTab);
        form.Show();
      }
    }

    #region Private internal enums.
    enum PushDirection
    {
      PushNone,
      PushDown,
      PushUp,
      PushRight,
      PushLeft
    }
    #endregion

    /// <summary>
    /// Ordered fallbacks that choose the RUI file for a new toolbar, tried by CreateNewToolBarTab
    /// until one returns a non-empty Guid. For example, with an empty SourceToolBarGroupFile and a
    /// null FirstToolBar, the first two give Guid.Empty and RuiFile.DefaultRuiId is used.
    /// </summary>
    private List<Func<TabPanelCollectionState, Guid>> GetGuidMethods { get; } = new List<Func<TabPanelCollectionState, Guid>>(new Func<TabPanelCollectionState, Guid>[]
    {
      (tabPanelCollectionState) =>
      {
        return tabPanelCollectionState.Collection.SourceToolBarGroupFile;
      },
      (tabPanelCollectionState) =>
      {
        return tabPanelCollectionState.Collection.FirstToolBar?.FileId ?? Guid.Empty;
      },
      (tabPanelCollectionState) =>
      {
        return RuiFile.DefaultRuiId;
      }
    });

    /// <summary>
    /// The properties are set before InitializeControls because the item builders read them and
    /// their click handlers capture them.
    /// </summary>
    TabPanelCollectionNavigationOptionsForm(Control control, TabPanelCollectionState state, bool displayedFromTab)
    {
      DisplayedFromTab = displayedFromTab;
      ParentControl = control;
      ControllerState = state;
      InitializeControls();
    }

    bool DisplayedFromTab { get; }
    TabPanelCollectionState ControllerState { get; }
    Control ParentControl { get; }

    void InitializeControls()
    {
      // CollectionType is tested as flags, so a container can report both toolbars and panels.
      var containsToolBars = TabPanelCollectionType.ToolBar == (ControllerState.Collection.CollectionType & TabPanelCollectionType.ToolBar);
      var containsPanels   = TabPanelCollectionType.TabPanel == (ControllerState.Collection.CollectionType & TabPanelCollectionType.TabPanel);

      if (!DisplayedFromTab)
      {
        // The Horizontal/Vertical pair appears only on a menu opened from the container for a
        // side-docked container.
        if (ControllerState?.IsDockedOnSide ?? false)
        {
          var isLeftSide  = ControllerState.DockLocation == ControlBarDockLocation.Left;
          // Left docking and other side docking keep separate settings. "Horizontal" is checked
          // when the chosen setting is true.
          var isVerticasl = isLeftSide ? TabPanelSettings.ForceVerticalToTopOnLeft : TabPanelSettings.ForceVerticalToTop;

          var hoizontal = new RadioMenuItem
          {
            Text = Rhino.UI.Localization.LocalizeString("Horizontal", this, 900),
            Checked = isVerticasl
          };

          // Passing the first item as the controller puts both radio items in one group.
          var vertical = new RadioMenuItem(hoizontal)
          {
            Text    = Rhino.UI.Localization.LocalizeString("Vertical", this, 2322),
            Checked = !isVerticasl
          };

          // Each handler acts only when its own item becomes checked. The uncheck event from the
          // other item therefore never writes the setting.
          hoizontal.CheckedChanged += (s, e) =>
          {
            if (hoizontal.Checked)
            {
              vertical.Checked = false;

              if (isLeftSide)
                TabPanelSettings.ForceVerticalToTopOnLeft = true;
              else
                TabPanelSettings.ForceVerticalToTop = true;
            }
          };

          vertical.CheckedChanged += (s, e) =>
          {
            if (vertical.Checked)
            {
              hoizontal.Checked = false;

              if (isLeftSide)
                TabPanelSettings.ForceVerticalToTopOnLeft = false;
              else
                TabPanelSettings.ForceVerticalToTop = false;
            }
          };

          Items.Add(hoizontal);
          Items.Add(vertical);
          Items.Add(CreateSeparator());
        }
      }

      // Toolbar containers get the show items, then toolbar editing items for a selected toolbar.
      // Panel-only containers get just Show Panels.
      if (!DisplayedFromTab && containsToolBars)
      {
        // Show Panels is offered in a toolbar container only if it also holds panels and is not
        // flagged as a toolbar collection.
        if (containsPanels && !ControllerState.Collection.IsToolbarCollection)
          Items.Add(CreatePanelTabs());

        Items.Add(CreateToolBarTabs());
        Items.Add(CreateSeparator());

        // If we have a toolbar, we also want to show its manipulation options.
        if (ControllerState?.SelectedItem is IToolBarTabPanelCollectionItem activeToolBar)
        {
          // Each editing item computes its own enabled state through Enabled, so a read-only or
          // uncached file shows them disabled rather than hidden.
          Items.Add(CreateNewToolBarTab(activeToolBar));

          Items.Add(CreateNewButton(activeToolBar));
          Items.Add(CreateNewSeparator(activeToolBar));
          Items.Add(CreateEditButton(activeToolBar));
          Items.Add(CreateSeparator());

          // We want the size to content option when floating.
          if (ControllerState.IsFloating)
            Items.Add(CreateSizeToContent(activeToolBar));
        }
      }
      else if (!DisplayedFromTab && containsPanels)
      {
        Items.Add(CreatePanelTabs());
        Items.Add(CreateSeparator());
      }

      // Properties is the one item present on both the tab path and the container path.
      Items.Add(CreateProperties());

      // The tab path ends with Close Tab alone. The container path adds lock, help and close,
      // separated from each other.
      if (!DisplayedFromTab)
      {
        Items.Add(CreateSeparator());
        Items.Add(CreateLockDocked());
        Items.Add(CreateSeparator());
        Items.Add(CreateHelp());
        Items.Add(CreateSeparator());
        Items.Add(CreateClose());
      }
      else
      {
        Items.Add(CreateCloseTab());
      }
    }

    static Control CreateContentPanel(Panel panel)
    {
      return panel;
    }

    /// <summary>
    /// An item can be edited only if it exists, is not the most-recently-used placeholder id, and
    /// its RUI file is in the cache and not read-only.
    /// </summary>
    static bool Enabled(IToolBarTabPanelCollectionItem item)
    {
      if (item == null)
        return false;

      if (item.ToolBarId == NewToolBar.MostRecentlyUsedId)
        return false;

      if(!RuiCache.GlobalInstance.TryGetRuiFile(item.FileId, out RuiFile ruiFile))
        return false;

      return !ruiFile.IsReadOnly;
    }

    /// <summary>
    /// Looks up the item's RUI file by FileId and asks the user for edit permission on that single
    /// file. It returns false if the file is not cached or permission is refused.
    /// </summary>
    bool ObtainUserPermissionToEdit(IToolBarTabPanelCollectionItem item)
    {
      if (!RuiCache.GlobalInstance.TryGetRuiFile(item.FileId, out var ruiFile))
        return false;

      var ruiFiles = new RuiFile[] { ruiFile };

      if (!AssembledSerialization.ObtainUserPermissionToEdit(ParentControl, ruiFiles))
        return false;

      return true;
    }

    /// <summary>
    /// Adds a blank button. New-style toolbars are changed in the RUI data and then opened in the
    /// explorer; legacy toolbars use the button wizard.
    /// </summary>
    ButtonMenuItem CreateNewButton(IToolBarTabPanelCollectionItem activeToolBar)
    {
      var enabled = Enabled(activeToolBar);

      return NewHyperLink(RU.Localization.LocalizeString("New Button...", 1971),
        RU.Localization.LocalizeString("Add a new toolbar button to the current toolbar tab", this, 1972),
        enabled, (s,e) =>
        {
          if (activeToolBar is NewToolBarTabPanelCollectionItem nti)
          {
            if (!ObtainUserPermissionToEdit(nti))
              return;

            UIInstance.TryGetNewOrExistingInstance(ControllerState.DocumentRuntimeSerialNumber, out var uiInstance);

            // The undo record is opened before any change, so a failed add or a cancelled dialog
            // can roll back to this serial number.
            var undoRecordSerialNumber = UIInstance.State.BeginUndoRecord();
            var newButtonAdded         = false;

            var newToolBarItem = new ToolbarItem(Guid.NewGuid());

            // The item's in-memory toolbar is tried first. If that fails, the toolbar is looked up
            // by the item's file path and toolbar id.
            if (nti.ToolBar?.TryAdd(newToolBarItem) ?? false)
            {
              newButtonAdded = true;
            }
            else if (RuiCache.GlobalInstance.TryGetRuiFile(nti.FilePath, out var ruiFile))
            {
              if (ruiFile.TryGetToolbar(nti.ToolBarId, out var ruiToolBar))
              {
                newButtonAdded = ruiToolBar.TryAdd(new ToolbarItem(Guid.NewGuid()));
              }
            }

            if (!newButtonAdded)
            {
              Rhino.RhinoApp.WriteLine("Could not add new button to toolbar");
              UIInstance.State.SetUndoStateTo(undoRecordSerialNumber);
              return;
            }

            // The control is redrawn before the modal dialog opens, so the added button is already
            // visible behind it.
            nti.Control(uiInstance.DocumentSerialNumber)?.Invalidate(true, true);

            var wizard = Rhino.UI.Internal.TabPanelDialogs.RuiExplorer.RuiExplorerDialog.OpenAt(uiInstance, newToolBarItem);

            var mainWindow = RU.RhinoEtoApp.MainWindowForDocument(uiInstance.Doc);

            var result = wizard.ShowModal(mainWindow);

            // Any result other than Success restores the undo state, which removes the added
            // button.
            if (result != Rhino.Commands.Result.Success)
            {
              UIInstance.State.SetUndoStateTo(undoRecordSerialNumber);
            }
          }
          else if (activeToolBar is ToolBarTabPanelCollectionItem tbp)
          {
            NewToolBarTabPanelCollectionItem.InformRalsavexOldToolbar();

            if (tbp?.ToolBar != null)
            {
              var result = NewToolBarButtonWizard.Show(Rhino.RhinoDoc.ActiveDoc, tbp?.ToolBar, ParentControl);

              if (result == Rhino.Commands.Result.Success)
              {
                // The layout is recomputed only when the wizard reports success.
                tbp?.HasControl?.RecalcLayout();
              }
            }
          }
          else
          {
            // Any other implementation of the interface only writes a message to the command line.
            Rhino.RhinoApp.WriteLine("This should never happen. Please email toolbar-support@example.example and explain how you got here.");
          }
        }
      );
    }

    /// <summary>
    /// Appends a separator. For new-style toolbars it is added through the RUI toolbar and the
    /// control is redrawn; legacy toolbars use NewSeparator.
    /// </summary>
    ButtonMenuItem CreateNewSeparator(IToolBarTabPanelCollectionItem activeToolBar)
    {
      var enabled = Enabled(activeToolBar);

      return NewHyperLink(Rhino.UI.Localization.LocalizeString("New Separator", 1973),
        Rhino.UI.Localization.LocalizeString("Add a new separator to the current toolbar", this, 1974),
        enabled, (s, e) =>
        {
          if (activeToolBar is NewToolBarTabPanelCollectionItem nti)
          {
            if (!ObtainUserPermissionToEdit(nti))
              return;

            UIInstance.TryGetNewOrExistingInstance (ControllerState.DocumentRuntimeSerialNumber, out var uiInstance);

            var separator =  ToolbarItem.CreateSeparator();

            nti.ToolBar.TryAdd(separator);

            nti.Control(uiInstance.DocumentSerialNumber).Invalidate(true, true);
          }
          else if (activeToolBar is ToolBarTabPanelCollectionItem bti)
          {
            // A non-null result from NewSeparator counts as success and triggers a relayout.
            if (bti?.ToolBar?.NewSeparator() != null)
            {
              bti?.HasControl?.RecalcLayout();
            }
          }
        });
    }

    ButtonMenuItem CreateEditButton(IToolBarTabPanelCollectionItem activeToolBar)
    {
      var enabled = Enabled(activeToolBar);

      return NewHyperLink(Rhino.UI.Localization.LocalizeString("Edit Button", 1975),
        Rhino.UI.Localization.LocalizeString("Edit a toolbar button in the current toolbar", this, 1976),
        enabled, (s,e) =>
        {
          // New-style toolbars open the explorer on the whole toolbar. Legacy toolbars show the
          // button submenu, but only when the sender is a MenuItem.
          if (activeToolBar is NewToolBarTabPanelCollectionItem nti)
          {
            if (!ObtainUserPermissionToEdit(nti))
              return;

            UIInstance.TryGetNewOrExistingInstance(ControllerState.DocumentRuntimeSerialNumber, out var uiInstance);

            var wizard = Rhino.UI.Internal.TabPanelDialogs.RuiExplorer.RuiExplorerDialog.OpenAt(uiInstance, nti.ToolBar);

            wizard.ShowModal();

            // The redraw runs after the dialog closes, whatever the dialog's result.
            nti.Control(uiInstance.DocumentSerialNumber).Invalidate(true, true);
          }
          else if (activeToolBar is ToolBarTabPanelCollectionItem && s is MenuItem)
          {
            SubMenuPopUp.Display(ParentControl, ControllerState, SubMenuPopUpType.ToolBarButtons);
          }
        });
    }

    /// <summary>
    /// Creates a toolbar either in an RUI file, when ToolbarSettings.UseNewToolbars is set, or
    /// through the legacy wizard, and then selects it in this container.
    /// </summary>
    ButtonMenuItem CreateNewToolBarTab(IToolBarTabPanelCollectionItem activeToolBar)
    {
      var enabled = Enabled(activeToolBar);
      return NewHyperLink(Rhino.UI.Localization.LocalizeString("New Toolbar...", this, 1977),
        Rhino.UI.Localization.LocalizeString("Create a new toolbar", this, 1978),
        enabled, (s, e) =>
        {
          try
          {
            if(ToolbarSettings.UseNewToolbars)
            {
              if (!ObtainUserPermissionToEdit(activeToolBar))
                return;

              if(!UIInstance.TryGetNewOrExistingInstance(ControllerState.DocumentRuntimeSerialNumber, out var uiInstance))
                return;

              var ruiId = Guid.Empty;
              // Tries the GetGuidMethods fallbacks in order and keeps the first non-empty id. If
              // all return empty, the cache lookup below decides whether the action stops.
              foreach (var func in GetGuidMethods)
              {
                ruiId = func(ControllerState);
                if (ruiId != Guid.Empty)
                  break;
              }

              if(!RuiCache.GlobalInstance.TryGetRuiFile(ruiId, out var ruiFile))
                return;

              // The kit is added to the file before the dialog so the explorer can open at it. It
              // is removed again unless the dialog returns Success.
              var newKitItem = NewToolBar.CreateNewKit(ruiFile);

              if (!ruiFile.TryAdd(newKitItem))
                return;

              var menuWizard = Rhino.UI.Internal.TabPanelDialogs.RuiExplorer.RuiExplorerDialog.OpenAt(uiInstance, newKitItem);

              var result = menuWizard.ShowModal();

              if (result == Rhino.Commands.Result.Success)
              {
                // On success the kit is registered through OldCodeExtensions and added to the
                // collection under the chosen file id, and its id becomes the selected item.
                OldCodeExtensions.AddToolbar(newKitItem, ruiFile);

                var col = ControllerState.Collection.AddNewToolBar(ruiId, newKitItem.Id, newKitItem.SideBarFileId, newKitItem.SideBarItemId, Guid.Empty);

                ControllerState.SelectedItemId = newKitItem.Id;

                if (col is NewToolBarTabPanelCollectionItem tpc)
                {
                  // Only a new-style item returned by AddNewToolBar is redrawn here.
                  tpc.Control(uiInstance.DocumentSerialNumber).Invalidate(true, true);
                }
              }
              else
              {
                ruiFile.TryRemove(newKitItem); 
              }
            }
            else
            {
              // Legacy path: the toolbar is added and selected only when the wizard succeeds and
              // returns a non-null toolbar.
              if (NewToolBarWizard.Show(out var newToolBar) == Rhino.Commands.Result.Success)
              {
                if (newToolBar?.ToolBar != null)
                {
                  ControllerState.Collection.AddToolBar(newToolBar.ToolBar, newToolBar.SideBarFileId, newToolBar.SideBarId, newToolBar.SideBarCollectionId);
                  ControllerState.SelectedItemId = newToolBar.ToolBar.Id;
                }
              }
            }
          }
          catch (Exception ex)
          {
            // Any exception in either path is passed to DumpException and does not leave the click
            // handler.
            TabPanelUtilities.DumpException(ex);
          }
        });
    }

    ButtonMenuItem CreateToolBarTabs()
    {
      return NewHyperLink(Rhino.UI.Localization.LocalizeString("Show Toolbars...", this, 1980),
        Rhino.UI.Localization.LocalizeString("Add or remove toolbars to the container", this, 1981),
        true, (s, e) =>
        {
          SubMenuPopUp.Display(ParentControl, ControllerState, SubMenuPopUpType.ToolBars);
        }
     );
    }

    ButtonMenuItem CreatePanelTabs()
    {
      return NewHyperLink(Rhino.UI.Localization.LocalizeString("Show Panels...", this, 1982),
        Rhino.UI.Localization.LocalizeString("Add or remove panels to the container", this, 1983),
        true, (s, e) =>
        {
          SubMenuPopUp.Display(ParentControl, ControllerState, SubMenuPopUpType.Panels);
        }
      );
    }

    /// <summary>
    /// Resizes the floating window around the toolbar's content. The item is enabled only when a
    /// toolbar is selected and the container is floating.
    /// </summary>
    ButtonMenuItem CreateSizeToContent(IToolBarTabPanelCollectionItem activeToolBar)
    {
      return NewHyperLink(Rhino.UI.Localization.LocalizeString("Size to Content", this, 1984),
        Rhino.UI.Localization.LocalizeString("Resize floating toolbar to fit content", this, 1985),
        activeToolBar != null && ControllerState.IsFloating, (s, e) =>
        {
          if (activeToolBar is NewToolBarTabPanelCollectionItem nti)
          {
            // Walks up the parents of the item's control to find the floating form. If none is
            // found, nothing changes.
            for (Control c = nti.Control (ControllerState.DocumentRuntimeSerialNumber); c != null; c = c.Parent)
            {
              if (c is TabPanelDockBarFloatingForm tpdbff)
              {
                tpdbff.ClientSize = nti.ComputeSizeToContent(ControllerState.DocumentRuntimeSerialNumber);
                return;
              }
            }
          }
          else
          {
            for (var c = ParentControl; c != null; c = c.Parent)
            {
              if (c is TabPanelDockBarFloatingForm tpdbff)
              {
                var activeClientSize = Size.Empty;
                var toolbarClientSize = Size.Empty;
                ToolBarControl toolbar = null;

                // The first ToolBarControl child is measured. Its size and the form's client size
                // are captured together so the chrome between them can be derived.
                foreach (var child in tpdbff.Children)
                {
                  toolbar = child as ToolBarControl;

                  if (toolbar is object)
                  {
                    activeClientSize = tpdbff.ClientSize;
                    toolbarClientSize = toolbar.ClientSize;
                    break;
                  }
                }

                if(toolbar is null)
                  return;

                // Content is measured at the toolbar's current width, with 0 passed as the second
                // argument.
                var contentSize = toolbar.ComputeSizeToContent(toolbarClientSize.Width, 0);

                if (contentSize.IsEmpty)
                  return;

                // These deltas are the space the form uses around the toolbar. For a 300x200 form
                // holding a 280x170 toolbar they are 20 and 30, so content measured at 280x240
                // makes the form 300x270.
                var toolBarDelta = activeClientSize.Width - toolbarClientSize.Width;
                var verticalDelta = activeClientSize.Height - toolbarClientSize.Height;

                var toolBarTarget = contentSize;
                contentSize.Width += toolBarDelta;
                contentSize.Height += verticalDelta;

                tpdbff.ClientSize = contentSize;

                // If the toolbar did not reach its target, the shortfall is added to the form size
                // and applied again. For example, a toolbar at 275x240 against a 280x240 target
                // grows the form by 5x0.
                if (toolbar != null && toolbar.ClientSize != toolBarTarget)
                {
                  var clientSizeDeltaTest = toolBarTarget - toolbar.ClientSize;
                  contentSize += clientSizeDeltaTest;
                  tpdbff.ClientSize = contentSize;
                }

                return;
              }
            }
          }
        }
      );
    }

    /// <summary>
    /// Enabled whenever the container has a collection. A selected new-style toolbar opens the RUI
    /// explorer and is redrawn afterwards; anything else opens the container's TabProperties.
    /// </summary>
    ButtonMenuItem CreateProperties()
    {
      return NewHyperLink(Rhino.UI.Localization.LocalizeString("Properties...", this, 1986),
        Rhino.UI.Localization.LocalizeString("Properties for this tab container", this, 1987),
        ControllerState?.Collection != null, (s, e) =>
        {
          if (ControllerState.SelectedItem is NewToolBarTabPanelCollectionItem nti)
          {
            UIInstance.TryGetNewOrExistingInstance(ControllerState.DocumentRuntimeSerialNumber, out var uiInstance);

            var wizard = Rhino.UI.Internal.TabPanelDialogs.RuiExplorer.RuiExplorerDialog.OpenAt(uiInstance, nti.ToolBar);

            wizard.ShowModal();

            nti.Control(uiInstance.DocumentSerialNumber).Invalidate(true, true);
          }
          else
          {
            TabProperties.Show(ControllerState.Collection, RhinoEtoApp.MainWindowForOwner);
          }
        });
    }

    /// <summary>
    /// A check item bound to TabPanelSettings.LockDockedWindows. It starts from the setting and
    /// writes each change back to it.
    /// </summary>
    CheckMenuItem CreateLockDocked()
    {
      var lockDocked = new CheckMenuItem
      {
        Text = Rhino.UI.Localization.LocalizeString("Lock Docked Containers", this, 1988),
        Checked = TabPanelSettings.LockDockedWindows
      };

      lockDocked.CheckedChanged += (s, e) =>
      {
        if (s is CheckMenuItem item)
        {
          TabPanelSettings.LockDockedWindows = item.Checked;
        }
      };

      return lockDocked;
    }

    ButtonMenuItem CreateHelp()
    {
      return NewHyperLink(Rhino.UI.Localization.LocalizeString("Help", this, 1989),
        Rhino.UI.Localization.LocalizeString("Display tab panel container help", this, 1990),
        true,
        (s, e) =>
        {
          ControllerState.SelectedItem?.Help(ControllerState.DocumentRuntimeSerialNumber);
        }
      );
    }

    /// <summary>
    /// The label names the selected tab when there is one. The item is disabled when the container
    /// holds one item or fewer, so the last tab cannot be closed from here.
    /// </summary>
    ButtonMenuItem CreateCloseTab()
    {
      var selectedTab = ControllerState?.SelectedItem;

      var menuItem = NewHyperLink(selectedTab == null ? 
        RU.Localization.LocalizeString("Remove Tab", this, 1991) :
        string.Format(RU.Localization.LocalizeString("Close Tab: {0}", this, 2537), selectedTab?.LocalizedText),
        RU.Localization.LocalizeString("Close tab removing it from the container", this, 2538),
        true, (s, e) =>
        {
          // Only a TabPanelCollectionItem is removed. Other selected item kinds make the click do
          // nothing.
          if (ControllerState?.SelectedItem is TabPanelCollectionItem item)
            ControllerState.Collection.RemoveTabPanel(item.Id, true);
        }
      );

      menuItem.Enabled = ControllerState.Collection.Count > 1;

      return menuItem;
    }

    /// <summary>
    /// Hides the container for the current document. The Rhino layout is recalculated only when the
    /// container was docked, because a floating one takes no dock space.
    /// </summary>
    ButtonMenuItem CreateClose()
    {
      var menuItem = new ButtonMenuItem
      {
        Text    = string.Format(RU.Localization.LocalizeString("Close \"{0}\"", this, 2555), ControllerState.Collection.Name),
        ToolTip = string.Format(RU.Localization.LocalizeString("Close container \"{0}\"", this, 2556), ControllerState.Collection.Name)
      };

      menuItem.Click += (s, e) =>
      {
        ControllerState.Collection.Show(ControllerState.DocumentRuntimeSerialNumber, false);

        if (ControllerState.DockLocation != ControlBarDockLocation.Floating)
          TabPanelDockBars.RecalculateRhinoLayout(ControllerState.DocumentRuntimeSerialNumber);
      };

      return menuItem;
    }

    /// <summary>
    /// Shared builder for the button items: sets the text, tooltip and enabled state, and wires the
    /// click handler.
    /// </summary>
    static ButtonMenuItem NewHyperLink(string text, string toolTip,  bool enabled, EventHandler<EventArgs> clickFunc)
    {
      var item = new ButtonMenuItem
      {
        Text    = text,
        ToolTip = toolTip,
        Enabled = enabled
      };

      item.Click += clickFunc;

      return item;
    }

    static SeparatorMenuItem CreateSeparator()
    {
      return new SeparatorMenuItem();
    }
  }
}

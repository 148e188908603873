/*
 * Builds the options menu that drops down from a tab panel container, plus the sub-popups that it
 * opens. `Display` routes toolbar and sidebar collections straight to a toolbar picker. Every
 * other collection gets the main options form, whose rows depend on the collection type, the dock
 * location and whether it was opened from a tab. Each menu row is a `MenuItemHost` whose click
 * handler acts on the shared `TabPanelCollectionState`. Most handlers first queue their own form's
 * close and then change the collection, the settings or the layout. `SubMenuPopUp_old` builds one
 * kind of checklist per `SubMenuPopUpType` and disposes the icons it created when it closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.AccessControl;

using Rhino.Commands;
using Rhino.UI.Internal;
using Rhino.UI.Internal.RuiIo;

using CommandResult = Rhino.Commands.Result;
using DrawingColor = System.Drawing.Color;
using DrawingBrushes = System.Drawing.Brushes;
using DrawingBrush = System.Drawing.Brush;
using DrawingPens = System.Drawing.Pens;
using DrawingSystemColors = System.Drawing.SystemColors;
using Rhino.UI;
using Rhino.UI.Controls;
using Button = Eto.Forms.Button;
using Rhino.Resources;
using Rhino.UI.Internal.TabPanels.Controls;


namespace Rhino.UI.Internal.TabPanels.Controls
{
  /// <summary>
  /// Menu-like popup that lists the actions for one tab panel container. Both forms close on any
  /// key release after loading, and F1 presses are swallowed.
  /// </summary>
  class TabPanelCollectionNavigationOptionsForm_old : MenuLikePopUpForm_old
  {

    /// <summary>
    /// Selects which list the `SubMenuPopUp_old` constructor builds; each value maps to exactly one
    /// Initialize method there.
    /// </summary>
    enum SubMenuPopUpType : int
    {
      TabContainers,
      ToolBars,
      ToolBarButtons,
      Panels,
      PanelCollecions,
    }

    /// <summary>
    /// Opens the popup just below the given area, at the bottom-left corner of `controlRect` in
    /// screen coordinates. When `controlRect` is empty, the whole control's screen rectangle is
    /// used instead. Toolbar and sidebar collections skip the options form and go straight to the
    /// toolbar picker. The owner falls back to the main window when there is no control or it has
    /// no parent window.
    /// </summary>
    public static void Display(Eto.Forms.Control control, Eto.Drawing.RectangleF controlRect,
      TabPanelCollectionState state, bool displayedFromTab)
    {
      var c = state.GetCollectionControl();
      var p = controlRect.IsEmpty ? TabPanelUtilities.ControlRectangleToScreen(control) : control.RectangleToScreen(controlRect);
      switch (state.Collection.CollectionType)
      {
        case TabPanelCollecitonType.ToolBar:
        case TabPanelCollecitonType.SideBar:
          SubMenuPopUp_old.Display(control, new Eto.Drawing.Point((int)p.Left, (int)p.Bottom), state, SubMenuPopUpType.ToolBars);
          break;
        case TabPanelCollecitonType.TabPanel:
        case TabPanelCollecitonType.Anything:
        default:
          var form = new TabPanelCollectionNavigationOptionsForm_old(control, state, displayedFromTab)
          {
            Location = new Eto.Drawing.Point((int)p.Left, (int)p.Bottom),
            Owner = control?.ParentWindow ?? RhinoEtoApp.MainWindow,
          };
          form.Show();
          break;
      }
    }

    /// <summary>
    /// Stores the inputs before building the rows, because `InitializeControls` reads all three
    /// properties.
    /// </summary>
    TabPanelCollectionNavigationOptionsForm_old(
      Eto.Forms.Control control,
      TabPanelCollectionState state,
      bool displayedFromTab)
    {
      DisplayedFromTab = displayedFromTab;
      ParentControl = control;
      ControllerState = state;
      InitializeControls();
    }

    /// <summary>
    /// When true, the form shows only the Properties and Close Tab rows.
    /// </summary>
    bool DisplayedFromTab { get; }
    TabPanelCollectionState ControllerState { get; }
    Eto.Forms.Control ParentControl { get; }


    protected void InitializeDisplayedFromTab()
    {
    }

    /// <summary>
    /// Lays out the rows top to bottom. These are the orientation radios when docked on a side,
    /// then the toolbar and panel actions chosen by collection type, then Properties, then the
    /// lock, help, export and close rows. A tab-opened menu instead gets only Properties and Close
    /// Tab.
    /// </summary>
    protected void InitializeControls()
    {
      this.UseRhinoStyle();

      // `CollectionType` is tested bit by bit, so a type carrying both the ToolBar and TabPanel
      // bits sets both flags and takes the toolbar branch, with the panel row included.
      var isToolBarCollection = TabPanelCollecitonType.ToolBar == (ControllerState.Collection.CollectionType & TabPanelCollecitonType.ToolBar);
      var isTabPanelCollection = TabPanelCollecitonType.TabPanel == (ControllerState.Collection.CollectionType & TabPanelCollecitonType.TabPanel);

      // Null when the selected tab is not a toolbar, which disables the toolbar-specific rows
      // built further down.
      var activeToolBar = ControllerState?.SelectedItem as ToolBarTabPanelCollectionItem;

      var panel = new Eto.Forms.TableLayout
      {
        Padding = Rhino.UI.Controls.RhinoLayout.Padding(RhinoLayout.PaddingType.Dialog),
        Spacing =  Rhino.UI.Controls.RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel),
      };

      // The orientation choice only appears for containers docked on the left or right, and not in
      // the tab-opened variant.
      if (!DisplayedFromTab && (ControllerState?.IsDockedOnSide ?? false))
      {
        // Left-docked containers keep their own orientation setting, separate from the one used
        // for the other side.
        var isLeft = ControllerState.DockLocation == ControlBarDockLocation.Left;
        // A true setting maps to Horizontal and false to Vertical. The two radios start from that
        // value.
        var forceVerticalToTop = isLeft ? TabPanelSettings.ForceVerticalToTopOnLeft : TabPanelSettings.ForceVerticalToTop;
        var hoizontal = new Eto.Forms.RadioButton
        {
          Text = Localization.LocalizeString("Horizontal", this, 900),
          Checked = forceVerticalToTop
        };
        var vertical = new Eto.Forms.RadioButton
        {
          Text = Localization.LocalizeString("Vertical", this, 2322),
          Checked = !forceVerticalToTop,
        };
        // The radios are created without a shared group, so each handler unchecks its partner
        // itself and then writes the matching setting. Reacting only to the newly checked radio
        // keeps the partner's uncheck from writing the setting a second time.
        hoizontal.CheckedChanged += delegate (object s, EventArgs e)
        {
          if (hoizontal.Checked)
          {
            vertical.Checked = false;
            if (isLeft)
              TabPanelSettings.ForceVerticalToTopOnLeft = true;
            else
              TabPanelSettings.ForceVerticalToTop = true;
          }
        };
        vertical.CheckedChanged += delegate (object s, EventArgs e)
        {
          if (vertical.Checked)
          {
            hoizontal.Checked = false;
            if (isLeft)
              TabPanelSettings.ForceVerticalToTopOnLeft = false;
            else
              TabPanelSettings.ForceVerticalToTop = false;
          }
        };
        panel.Rows.Add(new MenuItemHost(hoizontal, null));
        panel.Rows.Add(new MenuItemHost(vertical, null));
        panel.Rows.Add(CreateSeparator());
      }

      // Toolbar containers get the full editing set. The Show Panels row appears only when the
      // type also has the TabPanel bit and the collection does not report itself as a pure toolbar
      // collection.
      if (!DisplayedFromTab && isToolBarCollection)
      {
        if (isTabPanelCollection && !ControllerState.Collection.IsToolbarCollection)
          panel.Rows.Add(CreatePanelTabs());
        panel.Rows.Add(CreateToolBarTabs());
        panel.Rows.Add(CreateSeparator());
        panel.Rows.Add(CreateNewToolBarTab());
        panel.Rows.Add(CreateNewButton(activeToolBar));
        panel.Rows.Add(CreateNewSeparator(activeToolBar));
        panel.Rows.Add(CreateEditButton(activeToolBar));
        panel.Rows.Add(CreateSeparator());
        panel.Rows.Add(CreateSizeToContent(activeToolBar));
      }
      else if (!DisplayedFromTab && isTabPanelCollection)
      {
        panel.Rows.Add(CreatePanelTabs());
        panel.Rows.Add(CreateSeparator());
      }

      panel.Rows.Add(CreateProperties());
      if (!DisplayedFromTab)
      {
        panel.Rows.Add(CreateSeparator());
        panel.Rows.Add(CreateLockDocked());
        panel.Rows.Add(CreateHelp());
        panel.Rows.Add(CreateSeparator());
        panel.Rows.Add(CreateShareButton());
        panel.Rows.Add(CreateSeparator());
        panel.Rows.Add(CreateClose());
      }
      else
        panel.Rows.Add(CreateCloseTab());

      // On macOS the system window background is used; other platforms use the tab panel palette.
      var wrapper = new Eto.Forms.Panel
      {
        Content = panel,
        BackgroundColor = Rhino.Runtime.HostUtils.RunningOnOSX ? Eto.Drawing.SystemColors.WindowBackground : TabPanelColors.BackgroundColor,
      };
      Content = CreateContentPanel(wrapper);
    }

    /// <summary>
    /// Queues the menu's close first and then asks for a file name. Nothing is exported when the
    /// save dialog returns false.
    /// </summary>
    Eto.Forms.Control CreateShareButton()
    {
      return NewHyperLink(
        Localization.LocalizeString("Export Container...", this, 3038),
        Localization.LocalizeString("Export container and toolbar modifications", this, 3039),
        true,
        delegate (object s, EventArgs e)
        {
          CloseForm();

          if (TabPanelUtilities.GetSaveContainerFileName(null, null, out var fileName))
            ControllerState.Collection.Export(ControllerState.Document, fileName);
        });
    }
    /// <summary>
    /// Returns the panel unchanged; every form's Content assignment in this document goes through
    /// it.
    /// </summary>
    private static Eto.Forms.Control CreateContentPanel(Eto.Forms.Panel panel)
    {
      return panel;
    }

    static Rhino.UI.Controls.StaticAlignedLabel NewLabel(string text) => new Rhino.UI.Controls.StaticAlignedLabel { Text = text };

    /// <summary>
    /// Enabled only when the selected tab is a toolbar. A successful wizard run triggers
    /// `RecalcLayout` on the toolbar's host control so the new button shows.
    /// </summary>
    Eto.Forms.Control CreateNewButton(ToolBarTabPanelCollectionItem activeToolBar)
    {
      return NewHyperLink(
        Localization.LocalizeString("New Toolbar Button...", this, 1971),
        Localization.LocalizeString("Add a new toolbar button to the current toolbar tab", this, 1972),
        activeToolBar != null,
        delegate (object s, EventArgs e)
        {
          CloseForm();

          if (activeToolBar?.ToolBar != null &&
              NewToolBarButtonWizard.Show(RhinoDoc.ActiveDoc, activeToolBar?.ToolBar) == CommandResult.Success)
          {
            activeToolBar.HasControl?.RecalcLayout();
          }
        });
    }

    /// <summary>
    /// `NewSeparator` returning null means nothing was added, and then no relayout happens.
    /// </summary>
    Eto.Forms.Control CreateNewSeparator(ToolBarTabPanelCollectionItem activeToolBar)
    {
      return NewHyperLink(
        Localization.LocalizeString("New Toolbar Separator", this, 1973),
        Localization.LocalizeString("Add a new separator to the current toolbar", this, 1974),
        activeToolBar != null,
        delegate (object s, EventArgs e)
        {
          CloseForm();
          var tbi = activeToolBar?.ToolBar?.NewSeparator();
          if (tbi != null)
          {
            activeToolBar?.HasControl?.RecalcLayout();
          }
        });
    }

    /// <summary>
    /// Takes the base item type, so the row is enabled only when the item really is a toolbar. The
    /// click checks this again before acting.
    /// </summary>
    Eto.Forms.Control CreateEditButton(TabPanelCollectionItem activeItem)
    {
      return NewHyperLink(
        Localization.LocalizeString("Edit Toolbar Button", this, 1975),
        Localization.LocalizeString("Edit a toolbar button in the current toolbar", this, 1976),
        activeItem is ToolBarTabPanelCollectionItem,
        delegate (object s, EventArgs e)
        {
          if (activeItem is ToolBarTabPanelCollectionItem)
          {
            CloseForm();

            // The button picker opens at the clicked row's top-left corner in screen coordinates.
            // It is shown while this form's close is still queued.
            if (s is Eto.Forms.Control c)
              SubMenuPopUp_old.Display(ParentControl, c.PointToScreen(new Eto.Drawing.PointF(0, 0)), ControllerState, SubMenuPopUpType.ToolBarButtons);
          }
        });
    }

    /// <summary>
    /// Leaves the menu open. When the wizard returns a toolbar, it is added with the sidebar ids
    /// the wizard reported and becomes the selected tab. Exceptions are logged through
    /// `DumpException` instead of escaping the click handler.
    /// </summary>
    Eto.Forms.Control CreateNewToolBarTab()
    {
      return NewHyperLink(
        Localization.LocalizeString("New Toolbar...", this, 1977),
        Localization.LocalizeString("Create a new toolbar", this, 1978),
        true,
        delegate (object s, EventArgs e)
        {
          try
          {
            var rc = NewToolBarWizard.Show(out var ntbi);
            if (rc == CommandResult.Success && ntbi?.ToolBar != null)
            {
              ControllerState.Collection.AddToolBar(ntbi.ToolBar, ntbi.SideBarFileId, ntbi.SideBarId, ntbi.SideBarCollectionId);
              ControllerState.SelectedItemId = ntbi.ToolBar.Id;
            }
          }
          catch (Exception ex)
          {
            TabPanelUtilities.DumpException(ex);
          }
        });
    }

    /// <summary>
    /// Keeps this menu open and opens the toolbar picker beside the clicked row.
    /// </summary>
    Eto.Forms.Control CreateToolBarTabs()
    {
      return NewHyperLink(
        Localization.LocalizeString("Show Toolbars...", this, 1980),
        Localization.LocalizeString("Add or remove toolbars to the container", this, 1981),
        true,
        delegate (object s, EventArgs e)
        {
          if (s is Eto.Forms.Control c)
            SubMenuPopUp_old.Display(ParentControl, c.PointToScreen(new Eto.Drawing.PointF(0, 0)), ControllerState, SubMenuPopUpType.ToolBars);
        });
    }

    /// <summary>
    /// Keeps this menu open and opens the panel checklist beside the clicked row.
    /// </summary>
    Eto.Forms.Control CreatePanelTabs()
    {
      return NewHyperLink(
        Localization.LocalizeString("Show Panels...", this, 1982),
        Localization.LocalizeString("Add or remove panels to the container", this, 1983),
        true,
        delegate (object s, EventArgs e)
        {
          if (s is Eto.Forms.Control c)
            SubMenuPopUp_old.Display(ParentControl, c.PointToScreen(new Eto.Drawing.PointF(0, 0)), ControllerState, SubMenuPopUpType.Panels);
        });
    }

    /// <summary>
    /// Enabled only for a toolbar tab in a floating container. The click walks up from
    /// `ParentControl` to the first `TabPanelDockBarFloatingForm` and resizes that form only. If no
    /// such ancestor exists, nothing changes.
    /// </summary>
    Eto.Forms.Control CreateSizeToContent(ToolBarTabPanelCollectionItem activeToolBar)
    {
      return NewHyperLink(
        Localization.LocalizeString("Size to Content", this, 1984),
        Localization.LocalizeString("Resize floating toolbar to fit content", this, 1985),
        (activeToolBar != null) && ControllerState.IsFloating,
        delegate (object s, EventArgs e)
        {
          CloseForm();
          for (Eto.Forms.Control control = ParentControl; control != null; control = control.Parent)
          {
            if (control is TabPanelDockBarFloatingForm dockBarForm)
            {
              var sizeToContent = Eto.Drawing.Size.Empty;
              ToolBarControl tbc = null;
              // Only the first `ToolBarControl` child counts. Its current client size is the
              // baseline that the form's chrome is measured against.
              foreach (Eto.Forms.Control c in dockBarForm.Children)
              {
                tbc = c as ToolBarControl;
                if (tbc != null)
                {
                  sizeToContent = tbc.ClientSize;
                  break;
                }
              }
              if (tbc == null)
                return;

              // Content size is computed for the toolbar's current width. An empty result leaves
              // the form as it is.
              var toolBarSizeToContent = tbc.ComputeSizeToContent(sizeToContent.Width);
              if (toolBarSizeToContent.IsEmpty)
                return;

              var formSize = dockBarForm.ClientSize;
              // The offsets are the space the form uses around the toolbar. For example, a 220x90
              // form client holding a 200x60 toolbar gives offsets of 20x30. A content size of
              // 200x120 then sets the form client to 220x150.
              var xOffset = formSize.Width - sizeToContent.Width;
              var yOffset = formSize.Height - sizeToContent.Height;

              var originalToolBarSizeToContent = toolBarSizeToContent;
              toolBarSizeToContent.Width += xOffset;
              toolBarSizeToContent.Height += yOffset;
              dockBarForm.ClientSize = toolBarSizeToContent;

              // Compensation for Linux which, after resizing the form will reduce the client
              // size of the form by an amount that is less than the overall difference between the
              // form size and the requested size. This is due to the form containing a toolbar and
              // the width of some toolbar items will be forced to be a multiple of its icon image width.
              // There could potentially be more than one resizing operation required in order to converge
              // on the requested toolbar size, but experience dictates that over two operations could be to many
              if (tbc != null && tbc.ClientSize != originalToolBarSizeToContent)
              {
                // Adds back whatever the toolbar fell short by. For example, a request of 200x120
                // that yields 196x120 adds 4x0, giving 224x150. Only this single correction is
                // made.
                var newSize = originalToolBarSizeToContent - tbc.ClientSize;
                toolBarSizeToContent += newSize;
                dockBarForm.ClientSize = toolBarSizeToContent;
              }
              return;
            }
          }
        });
    }

    /// <summary>
    /// Enabled whenever a collection exists. The menu stays open while the properties window is
    /// shown.
    /// </summary>
    Eto.Forms.Control CreateProperties()
    {
      return NewHyperLink(
        Localization.LocalizeString("Properties...", this, 1986),
        Localization.LocalizeString("Properties for this tab container", this, 1987),
        ControllerState?.Collection != null,
        delegate (object s, EventArgs e)
        {
          TabProperties.Show(ControllerState.Collection, RhinoEtoApp.MainWindowForOwner);
        });
    }

    /// <summary>
    /// Mirrors the global lock setting. `Checked` is nullable, so an indeterminate state is stored
    /// as false.
    /// </summary>
    Eto.Forms.Control CreateLockDocked()
    {
      var check = new Eto.Forms.CheckBox
      {
        Text = Localization.LocalizeString("Lock Docked Containers", this, 1988),
        Checked = TabPanelSettings.LockDockedWindows,
      };
      check.CheckedChanged += delegate (object s, EventArgs e)
       {
         if (s is Eto.Forms.CheckBox c)
         {
           TabPanelSettings.LockDockedWindows = c.Checked == true;
         }
       };
      return new MenuItemHost(check, null);
    }

    /// <summary>
    /// Queues the close, then shows help for the selected tab in the collection's document. Nothing
    /// happens when no tab is selected.
    /// </summary>
    Eto.Forms.Control CreateHelp()
    {
      return NewHyperLink(
        Localization.LocalizeString("Help", this, 1989),
        Localization.LocalizeString("Display tab panel container help", this, 1990),
        true,
        delegate (object s, EventArgs e)
        {
          CloseForm();
          ControllerState.SelectedItem?.Help(ControllerState.DocumentRuntimeSerialNumber);
        });
    }

    /// <summary>
    /// Labels the row with the selected tab's name, or "Remove Tab" when none is selected.
    /// </summary>
    Eto.Forms.Control CreateCloseTab()
    {
      var item = ControllerState?.SelectedItem;
      var s = item == null ? Localization.LocalizeString("Remove Tab", this, 1991) : 
        string.Format(Localization.LocalizeString("Close Tab: {0}", this, 2537), item?.LocalizedText);
      var tab = NewHyperLink(
        s,
        Localization.LocalizeString("Close tab removing it from the container", this, 2538),
        true,
        delegate (object s, EventArgs e)
        {
          CloseForm();
          // Reads the selection again at click time rather than using the one captured for the
          // label.
          var item = ControllerState?.SelectedItem;
          if (item != null)
          {
            ControllerState.Collection.RemoveTabPanel(item.Id, true);
          }
        });
      // Disabled when the collection has only one tab, so the last tab cannot be closed from here.
      tab.Enabled = ControllerState.Collection.Count > 1;
      return tab;
    }

    /// <summary>
    /// Hides the whole container for its document. Docked containers take part in the main window
    /// layout, so the layout is recalculated for them, but floating ones are skipped.
    /// </summary>
    Eto.Forms.Control CreateClose()
    {
      var item = new MenuItemHost(
        string.Format(Localization.LocalizeString("Close \"{0}\"", this, 2555), ControllerState.Collection.Name),
        string.Format(Localization.LocalizeString("Close container \"{0}\"", this, 2556), ControllerState.Collection.Name),
        global::Rhino.Resources.ResourceIds.IcoCloseHotIco, null);
      item.Clicked += delegate (object s, EventArgs e)
      {
        CloseForm();
        ControllerState.Collection.Show(ControllerState.DocumentRuntimeSerialNumber, false);
        if (!(ControllerState.DockLocation == ControlBarDockLocation.Floating))
          TabPanelDockBars.RecalculateRhinoLayout(ControllerState.DocumentRuntimeSerialNumber);
      };
      return item;
    }

    /// <summary>
    /// Defers the close with `InvokeAsync`, so the click handler that called it finishes before the
    /// form is torn down.
    /// </summary>
    void CloseForm() => Eto.Forms.Application.Instance.InvokeAsync(() => this.Close());

    /// <summary>
    /// Builds a text menu row with a tooltip. The row starts disabled when `enabled` is false, and
    /// `clickFunc` handles its clicks.
    /// </summary>
    static Eto.Forms.Control NewHyperLink(string text, string toolTip, bool enabled, EventHandler clickFunc)
    {
      var item = new MenuItemHost(text, toolTip)
      {
        Enabled = enabled,
      };
      item.Clicked += clickFunc;

      return item;
    }

    static Eto.Forms.Control CreateSeparator()
    {
      return new MenuItemSeparator();
    }

    /// <summary>
    /// F1 is marked handled and kept from the base class; every other key goes to the base handler.
    /// </summary>
    protected override void OnKeyDown(Eto.Forms.KeyEventArgs e)
    {
      e.Handled = e.Key == Eto.Forms.Keys.F1;
      if (!e.Handled)
        base.OnKeyDown(e);
    }

    /// <summary>
    /// Any key release after loading closes the menu and returns focus to the main window. The
    /// close is deferred until the key event finishes.
    /// </summary>
    protected override void OnKeyUp(Eto.Forms.KeyEventArgs e)
    {
      if (!Loaded)
        return;
      Eto.Forms.Application.Instance.InvokeAsync(() =>
      {
        Close();
        RhinoEtoApp.MainWindow.Focus();
      });
    }

    /// <summary>
    /// Custom-drawn row for one toolbar button: icon at the left, label beside it, and a close
    /// glyph at the right while the pointer is over the row. It raises `Clicked` for an edit click
    /// or `CloseClicked` when the glyph is hit.
    /// </summary>
    class EditToolBarMenuItem_old : Eto.Forms.Drawable
    {
      Eto.Drawing.RectangleF IconRect { get; } = Eto.Drawing.RectangleF.Empty;

      bool _isCloseHot = false;

      public EditToolBarMenuItem_old(ToolBarControlItem controlItem)
      {
        Controller = controlItem;
        // The row is two pixels taller than a tab icon and a fixed 200 wide.
        Height = Drawing.TabIconSize.Height + 2;
        Width = 200;

        // `FromSides` takes the right and bottom edges, so the icon box spans 1 to TabIconSize on
        // each axis. With a 16x16 icon size that gives a 15x15 box.
        IconRect = Eto.Drawing.RectangleF.FromSides(1, 1, Drawing.TabIconSize.Width, Drawing.TabIconSize.Height);

        BackgroundColor = TabPanelColors.BackgroundColor;

        // The label falls back step by step: the left or right macro text, then the button text,
        // then the underlying controller's text.
        var idText = controlItem.LeftMacro ?? controlItem.RightMacro;
        ToolTip = idText?.ToolTip;
        Text = idText?.TextString;

        if (string.IsNullOrWhiteSpace(Text))
          Text = controlItem.ButtonTextString;
        if (string.IsNullOrWhiteSpace(Text))
          Text = controlItem.Controller.TextString;

        // The label sits two pixels right of the icon and is centred vertically. Without text,
        // `TextLocation` stays at its default and nothing is drawn.
        if (!string.IsNullOrWhiteSpace(Text))
        {
          var textHeight = EtoFonts.NormalFont.TextHeight(Text);
          TextLocation = new Eto.Drawing.PointF(IconRect.Right + 2, (Height - textHeight) * 0.5f);
        }
      }

      public ToolBarControlItem Controller { get; }
      public string Text { get; }
      Eto.Drawing.Image Icon { get => Controller?.Icon; }
      Eto.Drawing.PointF TextLocation { get; }
      bool IsHot { get; set; } = false;

      /// <summary>
      /// Repaints only when the value changes and the control is loaded.
      /// </summary>
      bool IsCloseHot
      {
        get => _isCloseHot;
        set
        {
          if (_isCloseHot != value)
          {
            _isCloseHot = value;
            if (Loaded)
              Invalidate();
          }
        }
      }

      /// <summary>
      /// Empty unless the row is hot. Otherwise it is a square two pixels smaller than the icon
      /// box, centred vertically and ending two pixels from the right edge. With a 15x15 icon box,
      /// Height 18 and Width 200, the square is 13x13 and centred at (191.5, 8.5).
      /// </summary>
      Eto.Drawing.RectangleF CloseRectangle
      {
        get
        {
          if (!IsHot)
            return Eto.Drawing.RectangleF.Empty;
          var center = Eto.Drawing.RectangleF.FromSides(0, 0, Width - 1, Height - 1).Center;
          var center2 = IconRect.Size - 2;
          center.X = Width - center2.Width * 0.5f - 2;
          return Eto.Drawing.RectangleF.FromCenter(center, center2);
        }
      }

      /// <summary>
      /// Updates hover state and background together, and repaints only when either one differs
      /// from the current value.
      /// </summary>
      void SetColor(bool isHot)
      {
        var color = isHot ? TabPanelColors.HotBackgroundColor : TabPanelColors.BackgroundColor;
        if (IsHot != isHot || BackgroundColor != color)
        {
          IsHot = isHot;
          BackgroundColor = color;
          Invalidate();
        }
      }

      protected override void OnPaint(Eto.Forms.PaintEventArgs e)
      {
        base.OnPaint(e);

        if (Icon != null)
          e.Graphics.DrawImage(Icon, IconRect);
        if (!string.IsNullOrWhiteSpace(Text))
          e.Graphics.DrawText(EtoFonts.NormalFont, TabPanelColors.TextColor(true), TextLocation, Text);

        // The close glyph is an X whose arms reach a quarter of the square's width from its
        // centre. It is drawn on a filled red circle in white while the pointer is inside the
        // square, and otherwise in the normal text colour.
        var closeRect = CloseRectangle;
        if (!closeRect.IsEmpty)
        {
          if (_isCloseHot)
          {
            e.Graphics.DrawEllipse(Eto.Drawing.Pens.Firebrick, closeRect);
            e.Graphics.FillEllipse(Eto.Drawing.Brushes.Firebrick, closeRect);
          }
          var center = closeRect.Center;
          var r = closeRect.Width * 0.25f;
          var color = _isCloseHot ? Eto.Drawing.Colors.White : TabPanelColors.TextColor(true);

          e.Graphics.DrawLine(color, center.X - r, center.Y - r, center.X + r, center.Y + r);
          e.Graphics.DrawLine(color, center.X + r, center.Y - r, center.X - r, center.Y + r);
        }
      }

      protected override void OnMouseEnter(Eto.Forms.MouseEventArgs e)
      {
        base.OnMouseEnter(e);
        e.Handled = true;
        SetColor(true);
      }

      protected override void OnMouseLeave(Eto.Forms.MouseEventArgs e)
      {
        base.OnMouseLeave(e);
        e.Handled = true;
        SetColor(false);
      }

      protected override void OnMouseDown(Eto.Forms.MouseEventArgs e)
      {
        base.OnMouseDown(e);
        e.Handled = true;
      }

      /// <summary>
      /// A click counts only when the button is released inside the row, so dragging off cancels
      /// it. The release point then decides between close and edit.
      /// </summary>
      protected override void OnMouseUp(Eto.Forms.MouseEventArgs e)
      {
        base.OnMouseUp(e);
        e.Handled = true;

        if (Eto.Drawing.RectangleF.FromSides(0, 0, Width, Height).Contains(e.Location))
          OnClicked(e, CloseRectangle.Contains(e.Location));
      }

      /// <summary>
      /// Tracks whether the pointer is over the close square so the glyph's highlight follows it.
      /// </summary>
      protected override void OnMouseMove(Eto.Forms.MouseEventArgs e)
      {
        base.OnMouseMove(e);
        IsCloseHot = CloseRectangle.Contains(e.Location);
      }

      /// <summary>
      /// Raises exactly one of the two events for each click.
      /// </summary>
      protected void OnClicked(EventArgs e, bool close)
      {
        if (close)
          CloseClicked?.Invoke(this, e);
        if (!close)
          Clicked?.Invoke(this, e);
      }

      public event EventHandler Clicked;
      public event EventHandler CloseClicked;
    }

    /// <summary>
    /// Checklist or picker popup opened from the options menu. One list is built for the given
    /// `SubMenuPopUpType`.
    /// </summary>
    class SubMenuPopUp_old : MenuLikePopUpForm_old
    {
      /// <summary>
      /// Places the popup at the given screen point, truncated to whole pixels, and shows it with
      /// the active document.
      /// </summary>
      public static void Display(Eto.Forms.Control control, Eto.Drawing.PointF location, TabPanelCollectionState state, SubMenuPopUpType type)
      {
        var form = new SubMenuPopUp_old(state, type)
        {
          Location = new Eto.Drawing.Point((int)location.X, (int)location.Y),
          Owner = control?.ParentWindow ?? RhinoEtoApp.MainWindow,
        };
        EtoExtensions.Show(form, RhinoDoc.ActiveDoc);
      }

      /// <summary>
      /// Icons created for panel rows are kept here so `OnClosed` can dispose of them.
      /// </summary>
      List<IDisposable> ItemsToDisposeOf { get; } = new List<IDisposable>();
      /// <summary>
      /// Holder whose content is replaced each time a different toolbar file is chosen.
      /// </summary>
      Eto.Forms.Panel ContentPanel { get; } = new Eto.Forms.Panel { Padding = 0 };

      public SubMenuPopUp_old(TabPanelCollectionState state, SubMenuPopUpType type)
      {
        this.UseRhinoStyle();

        ControllerState = state;
        // Automatic on-screen correction at load is turned off. The toolbar list instead calls
        // `ForceOnScreen` itself after its content changes.
        CallForceOnScreenInLoadComplete = false;
        switch (type)
        {
          case SubMenuPopUpType.TabContainers:
            InitializeTabContianersControls();
            break;
          case SubMenuPopUpType.Panels:
            InitializePanelsControls();
            break;
          case SubMenuPopUpType.PanelCollecions:
            InitializePanelCollections();
            break;
          case SubMenuPopUpType.ToolBars:
            InitializeToolBarControls();
            break;
          case SubMenuPopUpType.ToolBarButtons:
            InitializeEditToolBarButtonControls();
            break;
        }
      }

      TabPanelCollectionState ControllerState { get; }

      /// <summary>
      /// Builds nothing when the selected tab is not a toolbar, which leaves the popup without
      /// content.
      /// </summary>
      void InitializeEditToolBarButtonControls()
      {
        var selectedCollectionItem = ControllerState.SelectedItem as ToolBarTabPanelCollectionItem;

        if (selectedCollectionItem != null)
        {
          var panel = new Eto.Forms.TableLayout
          {
            Spacing = Rhino.UI.Controls.RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel),
          };
          panel.Rows.Add(NewLabel(Localization.LocalizeString("Select button to edit", 1996)));
          panel.Rows.Add(CreateSeparator());
          panel.Rows.Add(new Eto.Forms.TableRow(new Eto.Forms.TableCell(CreateToolBarItemsListBox(), true)) { ScaleHeight = true });

          var outerPanel = new RhinoDialogPanel
          {
            Content = panel,
            BackgroundColor = TabPanelColors.BackgroundColor,
          };
          Content = CreateContentPanel(outerPanel);
        }
      }

      /// <summary>
      /// Queues this popup's close and then starts editing the clicked button.
      /// </summary>
      void OnEditItemClicked(object s, EventArgs e)
      {
        if (s is EditToolBarMenuItem_old tbc)
        {
          Eto.Forms.Application.Instance.InvokeAsync(() => Close());
          tbc.Controller.Edit();
        }
      }

      /// <summary>
      /// Refuses to delete a toolbar's last item. Otherwise it asks first, with No as the default,
      /// and deletes only on Yes. The popup is closed afterwards in every case once it has loaded.
      /// </summary>
      void OnCloseEditItem(object s, EventArgs e)
      {
        if (s is EditToolBarMenuItem_old tbc)
        {
          if (tbc.Controller.Controller.ToolBar.Count > 1)
          {
            var dr = Eto.Forms.MessageBox.Show(
              RhinoEtoApp.MainWindowForOwner,
              string.Format(Localization.LocalizeString("Remove the \"{0}\" button from the toolbar?", this, 1997), tbc.Text),
              Localization.LocalizeString("Remove", this, 1998),
              Eto.Forms.MessageBoxButtons.YesNo,
              Eto.Forms.MessageBoxType.Question,
              Eto.Forms.MessageBoxDefaultButton.No);
            if (dr == Eto.Forms.DialogResult.Yes)
              tbc.Controller.Controller.ToolBar.DeleteItem(tbc.Controller.Controller, true);
          }
          else
          {
            Eto.Forms.MessageBox.Show(Localization.LocalizeString("Can't delete the last item in a toolbar", this, 1999), 
              Localization.LocalizeString("Delete Toolbar Item Error", this, 2000));
          }
            if (Loaded)
            Eto.Forms.Application.Instance.InvokeAsync(() => Close());
        }
      }

      /// <summary>
      /// Adds one editable row per toolbar item that has a control on the toolbar. Separators, and
      /// items the host control cannot map, are skipped.
      /// </summary>
      Eto.Forms.Control CreateToolBarItemsListBox()
      {
        var tbci = ControllerState.SelectedItem as ToolBarTabPanelCollectionItem;
        var table = new Eto.Forms.TableLayout
        {
          Padding = 0,
          Spacing = new Eto.Drawing.Size(2, 2),
        };
        tbci.ToolBar?.Iterate((id, tbi) => 
        {
          if (tbi.ButtonType != ToolbarItemButtonType.Separator)
          {
            var tbc = tbci.HasControl?.FromToolBarItemController(tbi);
            if (tbc != null)
            {
              var item = new EditToolBarMenuItem_old(tbc);
              item.Clicked += OnEditItemClicked;
              item.CloseClicked += OnCloseEditItem;
              table.Rows.Add(new Eto.Forms.TableRow(new Eto.Forms.TableCell(item, true)));
            }
          }
        });
        // The trailing null row acts as stretchable filler, so the item rows stay packed at the
        // top of the scroll area.
        table.Rows.Add(null);
        return new Eto.Forms.Scrollable
        {
          Border = Eto.Forms.BorderType.None,
          Content = new Eto.Forms.TableLayout(new Eto.Forms.TableRow(new Eto.Forms.TableCell(table, true)) { ScaleHeight = true }),
        };
      }

      void InitializeTabContianersControls()
      {
        var panel = new Eto.Forms.TableLayout
        {
          Spacing = Rhino.UI.Controls.RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel),
        };
        panel.Rows.Add(NewLabel(Localization.LocalizeString("Tab Containers", 2001)));
        panel.Rows.Add(CreateSeparator());
        panel.Rows.Add(new Eto.Forms.TableRow(new Eto.Forms.TableCell(CreateTabContainerListBox(), true)) { ScaleHeight = true });

        var outerPanel = new RhinoDialogPanel
        {
          Content = panel,
          BackgroundColor = TabPanelColors.BackgroundColor,
        };
        Content = CreateContentPanel(outerPanel);
      }

      /// <summary>
      /// One checkbox per known container, named by the tuple's first value and looked up by the
      /// runtime id in its second. Each box's tag holds the resolved collection.
      /// </summary>
      Eto.Forms.Control CreateTabContainerListBox()
      {
        var table = new Eto.Forms.TableLayout
        {
          Padding = 0,
          Spacing = new Eto.Drawing.Size(2, 2),
        };
        var all = TabPanelCollections.GetListOfCollections();
        foreach (var t in all)
        {
          var controller = TabPanelCollections.FromRuntimeId(t.Item2);
          var check = new Eto.Forms.CheckBox
          {
            Text = t.Item1,
            Tag = controller,
          };
          // The starting state is the container's visibility in its own document, with 0 used when
          // the container cannot be resolved.
          var doc = controller?.DocumentRuntimeSerialNumber ?? 0;
          check.Checked = controller.DockBar?.Visible(doc) == true;

          check.CheckedChanged += delegate (object s, EventArgs e)
          {
            if (s is Eto.Forms.CheckBox c && c.Tag is TabPanelCollection collection)
            {
              var oldValue = collection.DockBar?.Visible(doc) == true;
              // Toggling shows or hides the container in the current state's document. Layout is
              // recalculated only when it is not floating there.
              collection.Show(ControllerState.DocumentRuntimeSerialNumber, c.Checked == true);
              if (!(collection.State(ControllerState.DocumentRuntimeSerialNumber).DockLocation == ControlBarDockLocation.Floating))
                TabPanelDockBars.RecalculateRhinoLayout(ControllerState.DocumentRuntimeSerialNumber);
            }
          };

          table.Rows.Add(new MenuItemHost(check, null));
        }
        table.Rows.Add(null);
        return new Eto.Forms.Scrollable
        {
          Border = Eto.Forms.BorderType.None,
          Content = new Eto.Forms.TableLayout(new Eto.Forms.TableRow(new Eto.Forms.TableCell(table, true)) { ScaleHeight = true }),
        };
      }

      /// <summary>
      /// Lists every panel definition that can be added, capping the popup's height at 480 so long
      /// lists scroll.
      /// </summary>
      void InitializePanelsControls()
      {
        var panel = new Eto.Forms.TableLayout
        {
          Spacing = Rhino.UI.Controls.RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel),
        };
        panel.Rows.Add(NewLabel(Localization.LocalizeString("Panels", 2002)));
        panel.Rows.Add(CreateSeparator());
        panel.Rows.Add(new Eto.Forms.TableRow(new Eto.Forms.TableCell(CreatePanelsListBox(), true)) { ScaleHeight = true });

        var outerPanel = new RhinoDialogPanel
        {
          Content = panel,
          BackgroundColor = TabPanelColors.BackgroundColor,
        };
        MaximumSize = MaxSizeForLists;
        Content = CreateContentPanel(outerPanel);
      }

      Eto.Drawing.Size MaxSizeForLists { get => new Eto.Drawing.Size(-1, 480); }

      /// <summary>
      /// Panel-system definitions get an icon wrapper that is tracked for disposal. Otherwise the
      /// tab panel definition's icon is used, which may be null.
      /// </summary>
      Eto.Drawing.Icon ImageFromFactoryId(Guid id)
      {
        var pd = PanelSystem.Definition(id);
        if (pd != null)
        {
          var icon = new ManagedTabPanelDefinitionIcon(pd);
          ItemsToDisposeOf.Add(icon);
          return icon.Image;
        }
        else
        {
          var definition = TabPanels.Definition(id);
          return definition?.Icon;
        }
      }

      /// <summary>
      /// Disposes the tracked icons after the base close, then clears the list so a repeated close
      /// disposes nothing twice.
      /// </summary>
      protected override void OnClosed(EventArgs e)
      {
        base.OnClosed(e);
        foreach (var item in ItemsToDisposeOf)
          item.Dispose();
        ItemsToDisposeOf.Clear();
      }

      /// <summary>
      /// Each checkbox's tag holds the panel id. Its starting state is whether this container
      /// already holds that panel.
      /// </summary>
      Eto.Forms.Control CreatePanelsListBox()
      {
        var all = TabPanels.GetListOfAllDefinitions(true);
        var table = new Eto.Forms.TableLayout
        {
          Padding = 0,
          Spacing = new Eto.Drawing.Size(2, 2),
        };
        foreach (var t in all)
        {
          var check = new Eto.Forms.CheckBox
          {
            Text = t.Item1,
            Tag = t.Item2,
          };

          check.Checked = ControllerState.Collection.ContainsItemId(t.Item2);
          check.CheckedChanged += delegate (object s, EventArgs e)
          {
            if (s is Eto.Forms.CheckBox c && c.Tag is Guid id)
            {
              // The `ContainsItemId` checks keep a toggle from adding a panel twice or removing
              // one that is absent. A new panel is passed position -1 and becomes the selected tab
              // only if the add succeeds.
              if (c.Checked == true && !ControllerState.Collection.ContainsItemId(id))
              {
                var did_Add = ControllerState.Collection.AddTabPanel(id, -1, true);
                if (did_Add)
                  ControllerState.SelectedItemId = id;
              }
              else if (c.Checked != true && ControllerState.Collection.ContainsItemId(id))
              {
                ControllerState.Collection.RemoveTabPanel(id, true);
              }
            }
          };

          table.Rows.Add(new MenuItemHost(check, ImageFromFactoryId(t.Item2)));
        }
        table.Rows.Add(null);
        return new Eto.Forms.Scrollable
        {
          Border = Eto.Forms.BorderType.None,
          Content = new Eto.Forms.TableLayout(new Eto.Forms.TableRow(new Eto.Forms.TableCell(table, true)) { ScaleHeight = true }),
        };
      }

      void InitializePanelCollections()
      {
        var panel = new Eto.Forms.TableLayout
        {
          Spacing = Rhino.UI.Controls.RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel),
        };
        panel.Rows.Add(NewLabel(Localization.LocalizeString("Panels", 2003)));
        panel.Rows.Add(CreateSeparator());
        panel.Rows.Add(new Eto.Forms.TableRow(new Eto.Forms.TableCell(CreatePanelCollctionsListBox(), true)) { ScaleHeight = true });

        var outerPanel = new RhinoDialogPanel
        {
          Content = panel,
          BackgroundColor = TabPanelColors.BackgroundColor,
        };
        Content = CreateContentPanel(outerPanel);
      }

      /// <summary>
      /// Checkboxes here follow global panel visibility, not membership in this container.
      /// </summary>
      Eto.Forms.Control CreatePanelCollctionsListBox()
      {
        var table = new Eto.Forms.TableLayout
        {
          Padding = 0,
          Spacing = new Eto.Drawing.Size(2, 2),
        };
        var all = TabPanels.GetListOfAllDefinitions(true);
        foreach (var t in all)
        {
          var check = new Eto.Forms.CheckBox
          {
            Text = t.Item1,
            Tag = t.Item2,
          };

          check.Checked = Rhino.UI.Panels.IsPanelVisible(t.Item2, false);
          check.CheckedChanged += delegate (object s, EventArgs e)
          {
            if (s is Eto.Forms.CheckBox c && c.Tag is Guid id)
            {
              if (c.Checked == true)
              {
                // Checking opens the panel and unchecking closes it. Afterwards the popup is
                // raised to the front again while it is still loaded and visible.
                Rhino.UI.Panels.OpenPanel(id);
              }
              else
              {
                Rhino.UI.Panels.ClosePanel(id);
              }
              if (Loaded && Visible)
                BringToFront();
            }
          };

          table.Rows.Add(new MenuItemHost(check, null));
        }
        table.Rows.Add(null);
        return new Eto.Forms.Scrollable
        {
          Border = Eto.Forms.BorderType.None,
          Content = new Eto.Forms.TableLayout(new Eto.Forms.TableRow(new Eto.Forms.TableCell(table, true)) { ScaleHeight = true }),
        };
      }

      /// <summary>
      /// The toolbar file currently chosen in the drop-down, which `CreateToolBarsListBox` reads.
      /// </summary>
      ToolBarFileViewModel File { get; set; } = null;
      /// <summary>
      /// The change handler is attached before the default file is preselected, so that selection
      /// fills the toolbar list straight away. If no file matches the default id, the list stays
      /// empty until a choice is made.
      /// </summary>
      void InitializeToolBarControls()
      {
        var files = new ToolBarFilesDropDown(true);
        files.SelectedValueChanged += OnSelectedFileChanged;
        files.SelectedValue = files.ViewModel.Files.FirstOrDefault(i => i.File.FileId == RuiDefaultRui.Id);

        var panel = new Eto.Forms.TableLayout
        {
          Spacing = Rhino.UI.Controls.RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel),
        };
        panel.Rows.Add(NewLabel(Localization.LocalizeString("Libraries", 2004)));
        panel.Rows.Add(new Eto.Forms.TableRow(new Eto.Forms.TableCell(files, true)));
        panel.Rows.Add(NewLabel(Localization.LocalizeString("Toolbars", 2005)));
        panel.Rows.Add(CreateSeparator());
        panel.Rows.Add(new Eto.Forms.TableRow(new Eto.Forms.TableCell(ContentPanel, true)) { ScaleHeight = true });

        var outerPanel = new RhinoDialogPanel
        {
          Content = panel,
          BackgroundColor = TabPanelColors.BackgroundColor,
        };
        MaximumSize = MaxSizeForLists;
        Content = CreateContentPanel(outerPanel);
      }

      /// <summary>
      /// Clears the list when no file is selected. Otherwise it rebuilds the list for the new file.
      /// </summary>
      void OnSelectedFileChanged(object sender, EventArgs e)
      {
        if (sender is ToolBarFilesDropDown dropDown)
        {
          File = dropDown.ViewModel?.SelectedFile;
          if (File == null)
            ContentPanel.Content = null;
          else
          {
            var checkBoxList = new Eto.Forms.CheckBoxList
            {
              Orientation = Eto.Forms.Orientation.Vertical,
            };
            var toolbars = dropDown.ViewModel?.SelectedFile.ToolBars;
            checkBoxList.DataStore = toolbars;
            var selectedItems = new List<ToolBarViewModel>();
            foreach (var item in ControllerState.Collection.Items)
            {
              if (item is ToolBarTabPanelCollectionItem tb)
              {
                var selected = toolbars.FirstOrDefault(i => i.ToolBar.Id == item.Id);
                if (selected != null)
                  selectedItems.Add(selected);
              }
            }
            if (selectedItems.Count > 0)
              checkBoxList.SelectedValues = selectedItems;

            // Resets the height to automatic so the popup fits the new list, then keeps it on
            // screen once it has loaded.
            Height = -1;
            ContentPanel.Content = CreateToolBarsListBox();
            if (Loaded)
              ForceOnScreen();
          }
        }
      }

      /// <summary>
      /// One checkbox per toolbar in the chosen file, each showing the toolbar's image. A box
      /// starts checked when this container already holds that toolbar.
      /// </summary>
      Eto.Forms.Control CreateToolBarsListBox()
      {
        var table = new Eto.Forms.TableLayout
        {
          Padding = 0,
          Spacing = new Eto.Drawing.Size(2, 2),
        };
        var controller = ControllerState.Collection;
        foreach (var tbvm in File.ToolBars)
        {
          Eto.Forms.CheckBox check = new Eto.Forms.CheckBox
          {
            Text = tbvm.ToString(),
            Tag = tbvm,
          };

          check.Checked = controller.ContainsItemId(tbvm.ToolBar.Id);
          check.CheckedChanged += delegate (object s, EventArgs e)
          {
            if (s is Eto.Forms.CheckBox c && c.Tag is ToolBarViewModel vwModel)
            {
              // Membership checks prevent duplicate adds and removes. Added toolbars get empty
              // sidebar ids and position -1.
              if (c.Checked == true && !controller.ContainsItemId(vwModel.ToolBar.Id))
              {
                controller.AddToolBar(vwModel.ToolBar, Guid.Empty, Guid.Empty, System.Guid.Empty, -1, true);
              }
              else if (c.Checked != true && controller.ContainsItemId(vwModel.ToolBar.Id))
              {
                controller.RemoveTabPanel(vwModel.ToolBar.Id, true);
              }
              // After any toggle that leaves fewer than three items, the collection control
              // rebuilds its content through `SetContent`.
              if (controller.Count < 3)
                ControllerState.Control.SetContent();
            }
          };

          table.Rows.Add(new MenuItemHost(check, tbvm.Image));
        }
        table.Rows.Add(null);
        return new Eto.Forms.Scrollable
        {
          Border = Eto.Forms.BorderType.None,
          Content = new Eto.Forms.TableLayout(new Eto.Forms.TableRow(new Eto.Forms.TableCell(table, true)) { ScaleHeight = true }),
        };
      }

      /// <summary>
      /// Same key handling as the options menu: F1 is swallowed, and any release after loading
      /// closes the popup and refocuses the main window.
      /// </summary>
      protected override void OnKeyDown(Eto.Forms.KeyEventArgs e)
      {
        e.Handled = e.Key == Eto.Forms.Keys.F1;
        if (!e.Handled)
          base.OnKeyDown(e);
      }

      protected override void OnKeyUp(Eto.Forms.KeyEventArgs e)
      {
        if (!Loaded)
          return;
        Eto.Forms.Application.Instance.InvokeAsync(() =>
        {
          Close();
          RhinoEtoApp.MainWindow.Focus();
        });
      }
    }
  }
}

/*
 * Hosts a per-document explorer window that shows one page at a time from its view model's page
 * tree, with File and Edit menus, a title taken from the current page, and OK and Cancel buttons.
 * Open dialogs are kept in a static map keyed by document serial number. The OpenAt overloads
 * reuse a live dialog and chain from a toolbar item up to its toolbar and file, handing each
 * matching page its data before making it active. Menu items are rebuilt each time a menu opens
 * and again on each key press, so shortcuts follow the current page. Closing without success asks
 * before discarding changes, then hides pages and saves modified files after the close returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Container = Eto.Forms.Container;
using System.Linq;

using Eto.Drawing;
using Eto.Forms;

using Rhino.Commands;
using Rhino.Runtime;

using Rhino.UI.Internal.Queues;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Result = Rhino.Commands.Result;
using ToolbarNodeExtensions = Rhino.UI.Internal.TabPanels.IO.Helpers.ToolbarNodeExtensions;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer
{
  [Eto.HotReload("InitializeComponent")]
  sealed partial class RuiExplorerDialog : ToolbarDialog
  {
    /// <summary>
    /// Null if DataContext holds another type; the constructor assigns the view model before
    /// anything here reads Model.
    /// </summary>
    public RuiExplorerViewModel Model => DataContext as RuiExplorerViewModel;

    /// <summary>
    /// Builds the explorer for one document session: the view model with its page tree, the page
    /// host, the File and Edit menus and the bindings of the current page.
    /// </summary>
    public RuiExplorerDialog(UIInstance instance)
      : base(instance)
    {
      Resizable = true;
      Layout = new TabPanels.TearOffLayout(instance, this);
      // Must come before InitializeComponent and InitBindings, which read Model for the navigation
      // control, the language event and the page bindings.
      DataContext = new RuiExplorerViewModel(instance, Layout);
      // These controls are created before InitializeComponent because the layout places them, and
      // InitMenus later adds the File and Edit segments to MenuButtons.
      CurrentContent = new Panel();
      MenuButtons = new SegmentedButton();
      FileMenu = new ContextMenu();
      EditMenu = new ContextMenu();
      InitializeComponent();
      InitMenus();
      InitBindings();
    }

    /// <summary>
    /// The same layout object is passed to the view model, so the dialog and its model share it.
    /// </summary>
    public TabPanels.TearOffLayout Layout { get; }

    Panel CurrentContent { get; }

    /// <summary>
    /// Binds the page host's content to the model's current page, and the window title to a name
    /// built from that page.
    /// </summary>
    void InitBindings()
    {
      CurrentContent.BindDataContext(c => c.Content, Model.CurrentPageBinding().Cast<Control>())
                    .Changed += FocusOnNewPage;
      // Seeds the last focused page with the first content, so a binding change that keeps the
      // same page does not move focus.
      LastFocusedPage = CurrentContent.Content;

      this.BindDataContext(c => c.Title, Model.CurrentPageBinding().Convert(GetName));
    }

    Control LastFocusedPage { get; set; }

    /// <summary>
    /// Runs on each change of the current page; focus goes to the first GridView found, either the
    /// page itself or one inside it, and otherwise to the dialog.
    /// </summary>
    void FocusOnNewPage(object sender, BindingChangedEventArgs e)
    {
      Control newContent = CurrentContent.Content;
      if (newContent == LastFocusedPage) return;
      LastFocusedPage = newContent;

      // Try to try focus on the data view if there is one
      Control focusOn = newContent as GridView ??
                        (newContent as Container)?.FindChild<GridView>() ??
                        (Control) this;

      focusOn.Focus();
    }

    /// <summary>
    /// With no page the title is a localized default; otherwise it is the page name plus the
    /// current node's name, e.g. page "Toolbars" with node "Standard" gives "Toolbars - Standard".
    /// </summary>
    string GetName(IExplorerPage page)
    {
      string name = Localization.LocalizeString("Toolbars", 4817);
      if (page != null)
      {
        // A null page name becomes empty, so the title can be just " - Standard".
        name = page.Name ?? "";
        if (page.Context?.Current != null)
          name += $" - {page.Context.Current.Name}";
      }
      return name;
    }

    // This method is ran by the Eto hot reload process.
    public void InitializeComponent()
    {
      DynamicLayout page = new DynamicLayout()
      {
        Padding = 4
      };
      page.BeginVertical(null, new Size(4, 8), true, true);
      page.AddSeparateRow(MenuButtons, new Panel()
      {
        Width = 12,
      }, new Navigation(Model));
      page.AddSeparateRow(padding: new Padding(0, 0), spacing: new Size(0, 0), yscale: true,
        controls: new[] { CurrentContent });
      page.Add(CreateBottomRow());
      page.EndVertical();
      this.Content = page;

      Model.CurrentLanguageChanged += UpdateEverything;
    }

    /// <summary>
    /// Runs when the model's language changes, refreshing bindings across the dialog and every page
    /// built so far; the shown page is skipped because it already sits inside the dialog's
    /// children.
    /// </summary>
    void UpdateEverything(object a, Locale e)
    {
      RefreshTree(this);
      foreach (IExplorerPage? page in Model.ConstructedPages())
      {
        if (page is Control { } pageControl && pageControl != CurrentContent.Content)
          RefreshTree(pageControl);
      }
    }

    /// <summary>
    /// Updates bindings and redraws the control and then every control in its Children, so
    /// localized text bound to properties is re-read.
    /// </summary>
    static void RefreshTree(Control control)
    {
      control.UpdateBindings();

      InvalidateControl(control);
      if (!(control is Container container)) return;

      foreach (Control child in container.Children)
      {
        child.UpdateBindings();
        InvalidateControl(child);
      }
    }

    static void InvalidateControl(Control control)
    {
      // Flex containers get their own invalidation in addition to the plain redraw every control
      // receives.
      if (control is FlexiContainer flex)
        flex.Invalidate(true, false);
      control.Invalidate(false);
    }

    /// <summary>
    /// Builds the right-aligned button row: OK closes with Success, keeping changes, and Cancel
    /// closes with Cancel, which leads OnClosing to ask before discarding.
    /// </summary>
    DynamicLayout CreateBottomRow()
    {
      DynamicLayout bottomRow = new DynamicLayout()
      {
        Spacing = new Size(8, 4)
      };
      Button okay = new Button()
      {
        Text = HostUtils.RunningOnOSX ? Localization.LocalizeString("Apply", 178) : Localization.LocalizeString("O&K", 179)
      };
      okay.Click += CloseOnly;
      Button cancel = new Button()
      {
        Text = Localization.LocalizeString("C&ancel", 180)
      };
      cancel.Click += CloseAndRevert;

      bottomRow.BeginHorizontal(false);
      bottomRow.AddSpace(true);

      // On Mac Cancel sits left of the confirm button; elsewhere the confirm button comes first.
      if (Platform.IsMac)
      {
        bottomRow.Add(cancel, false, false);
        bottomRow.Add(okay, false, false);
      }
      else
      {
        bottomRow.Add(okay, false, false);
        bottomRow.Add(cancel, false, false);
      }
      bottomRow.EndHorizontal();
      return bottomRow;
    }

    protected override void OnLoad(EventArgs e)
    {
      // Restores the window placement saved for this type in OnClosing.
      EtoExtensions.RestorePosition(this, GetType());
      base.OnLoad(e);
    }

    /// <summary>
    /// Copies of every cached RUI file taken the first time the dialog is shown.
    /// </summary>
    List<RuiFile> PriorToOpeningToolbars { get; set; } = new List<RuiFile>();

    /// <summary>
    /// Set while the dialog is on screen; ShowModal uses it to avoid showing the dialog twice.
    /// </summary>
    bool IsShown { get; set; }

    protected override void OnShown(EventArgs e)
    {
      IsShown = true;
      UpdatePriorToOpeningToolbars();

      base.OnShown(e);
      TabPanelForms.ToolTipForm.HideAll();

      // Make sure to apply the size to the current form to trigger the layout
      CurrentContent.Size = CurrentContent.ClientSize;

      // Unsubscribing before subscribing keeps one handler even when the dialog is shown more than
      // once.
      if (HostUtils.RunningOnWindows)
      {
        Eto.Forms.Application.Instance.IsActiveChanged -= ToggleVisibility;
        Eto.Forms.Application.Instance.IsActiveChanged += ToggleVisibility;
      }
    }

    /// <summary>
    /// Takes the snapshot only while the list is empty, so later calls keep the first copies; if
    /// the cache holds no files the list stays empty and the next call tries again.
    /// </summary>
    public void UpdatePriorToOpeningToolbars()
    {
      if (PriorToOpeningToolbars.Count > 0) return;
      foreach (RuiFile file in RuiCache.GlobalInstance.Files)
        PriorToOpeningToolbars.Add((RuiFile) file.ReturnCopy(true, true));
    }

    /// <summary>
    /// Topmost follows whether the application is active; once the dialog is closed the handler
    /// unsubscribes itself.
    /// </summary>
    void ToggleVisibility(object sender, EventArgs e)
    {
      // This shouldn't occur, but is added as a safe guard mostly during debug launches.
      if (IsClosed)
      {
        Eto.Forms.Application.Instance.IsActiveChanged -= ToggleVisibility;
        return;
      }
      Topmost = Eto.Forms.Application.Instance.IsActive;
    }
    /// <summary>
    /// Set in OnClosing once closing is allowed; checked by ViableDialog and ToggleVisibility.
    /// </summary>
    bool IsClosed { get; set; }

    // Overrides in cases where the path was taken via the File > Close, by forcefully closing.
    protected override void OnClosing(CancelEventArgs e)
    {
      // An OK close skips the discard prompt; any other result, including closing the window, asks
      // first, and a refusal returns before any cleanup.
      if (Result != Result.Success)
      {
        e.Cancel = !OkToClose();
        if (e.Cancel) return;
      }
      Eto.Forms.Application.Instance.IsActiveChanged -= ToggleVisibility;

      // Dropping the map entry makes the next OpenAt for this document build a new dialog.
      ActiveDialogs.Remove(Model.Instance.DocumentSerialNumber);
      IsClosed = true;
      base.OnClosing(e);

      // Set this dialog to be ignored from any events invoked in the process of closing pages.
      EventQueue.GlobalInstance.Ignore(@"RuiCache", Model);
      EventQueue.GlobalInstance.Ignore(@"RuiFile", Model);
      Model.HideAllPages();
      // Saving is posted to run after closing returns, and writes only files that are modified and
      // that the user may modify.
      Eto.Forms.Application.Instance.AsyncInvoke(() =>
      {
        foreach (RuiFile? file in RuiCache.GlobalInstance.Files)
        {
          if (AssembledSerialization.IsUnModified(file)) continue;

          if (!file.HasUserPermissionToModify) continue;

          RuiFileSerializer serializer = new RuiFileSerializer(file);
          serializer.TrySerialize();
        }
      });

      // Refreshes the recent-file items and saves the window placement that OnLoad restores.
      Rhino.UI.Internal.Extensions.MruExtensions.UpdateMruItems();
      EtoExtensions.SavePosition(this, GetType());
    }

    /// <summary>
    /// Clears the shown flag so ShowModal works again, then returns focus to the document's main
    /// window.
    /// </summary>
    protected override void OnClosed(EventArgs e)
    {
      IsShown = false;
      base.OnClosed(e);
      Rhino.RhinoApp.SetFocusToMainWindow(Model.Instance.Doc);
    }

    /// <summary>
    /// One dialog per document serial number; the weak references do not keep a dialog alive on
    /// their own.
    /// </summary>
    static Dictionary<uint, WeakReference<RuiExplorerDialog>> ActiveDialogs { get; } = new Dictionary<uint, WeakReference<RuiExplorerDialog>>();

    /// <summary>
    /// Returns the mapped dialog when it is still alive and viable; otherwise the stale entry is
    /// removed before a new dialog is added, so Add does not meet a duplicate key.
    /// </summary>
    static RuiExplorerDialog GetDialog(UIInstance instance)
    {
      if (ActiveDialogs.TryGetValue(instance.DocumentSerialNumber, out var weakDialog)
       && weakDialog != null)
      {
        if (weakDialog.TryGetTarget(out RuiExplorerDialog? foundDialog)
         && ViableDialog(foundDialog))
          return foundDialog;

        ActiveDialogs.Remove(instance.DocumentSerialNumber);
      }
      RuiExplorerDialog newDialog = new RuiExplorerDialog(instance);
      ActiveDialogs.Add(instance.DocumentSerialNumber, new WeakReference<RuiExplorerDialog>(newDialog));

      return newDialog;
    }

    /// <summary>
    /// A dialog counts only if it exists, is not disposed, has not started closing and is visible.
    /// </summary>
    static bool ViableDialog(RuiExplorerDialog? foundDialog)
    {
      if (foundDialog == null) return false;
      if (foundDialog.IsDisposed) return false;
      if (foundDialog.IsClosed) return false;
      if (!foundDialog.Visible) return false;
      return true;
    }
    /// <summary>
    /// Same test as GetDialog, but never creates a dialog.
    /// </summary>
    public static bool IsOpen(UIInstance instance)
    {
      if (ActiveDialogs.TryGetValue(instance.DocumentSerialNumber, out var weakDialog)
       && weakDialog is not null
       && weakDialog.TryGetTarget(out RuiExplorerDialog? foundDialog)
       && ViableDialog(foundDialog))
        return true;
      return false;
    }

    /// <summary>
    /// Opens the TearOff Explorer for the given instance. This method will bounce if a dialog is already open.
    /// </summary>
    public static RuiExplorerDialog OpenAt(UIInstance instance) => GetDialog(instance);

    /// <summary>
    /// Opens the TearOff Explorer at the Ui options page
    /// <para/>
    /// Don't forget to call the reveal command if calling this method.
    /// </summary>
    public static RuiExplorerDialog OpenAt(UIInstance instance, RuiFile ruiFile)
    {
      RuiExplorerDialog dialog = OpenAt(instance);
      // The page is searched by id anywhere in the tree; if it is missing the dialog opens on
      // whatever page is current.
      if (TryFindChild(dialog.Model.Root, "all-toolbars", out var page))
      {
        page.Data = ruiFile;
        dialog.Model.SetActivePageItem(page);
      }
      return dialog;
    }

    /// <summary>
    /// Opens the TearOff Explorer at the Ui options page
    /// <para/>
    /// Don't forget to call the reveal command if calling this method.
    /// </summary>
    public static RuiExplorerDialog OpenAt(UIInstance instance, NewToolbarGroup group)
    {
      // The group's owning RUI file is opened first, so the file page receives its data before the
      // group page becomes active; without an owner the dialog opens as it is.
      if (ToolbarNodeExtensions.TryGetParent(group, out RuiFile? ruiFile))
      {
        RuiExplorerDialog dialog = OpenAt(instance, ruiFile);
        if (TryFindChild(dialog.Model.Root, "group", out var page))
        {
          page.Data = group;
          dialog.Model.SetActivePageItem(page);
        }
        return dialog;
      }
      return OpenAt(instance);
    }

    /// <summary>
    /// Opens the TearOff Explorer at the Ui options page
    /// <para/>
    /// Don't forget to call the reveal command if calling this method.
    /// </summary>
    public static RuiExplorerDialog OpenAt(UIInstance instance, NewToolBar toolbar)
    {
      // Like the group overload, resolves the owning file first and then narrows to the toolbar
      // page.
      if (ToolbarNodeExtensions.TryGetParent(toolbar, out RuiFile? file))
      {
        RuiExplorerDialog dialog = OpenAt(instance, file);
        if (TryFindChild(dialog.Model.Root, "toolbar", out var page))
        {
          page.Data = toolbar;
          dialog.Model.SetActivePageItem(page);
        }
        return dialog;
      }
      return OpenAt(instance);
    }

    /// <summary>
    /// Climbs item, toolbar and file: the all-toolbars, toolbar and all-toolbars-icon pages receive
    /// data in that order and the icon page ends up active.
    /// </summary>
    public static RuiExplorerDialog OpenAt(UIInstance instance, ToolbarItem item)
    {
      if (ToolbarNodeExtensions.TryGetParent(item, out NewToolBar? toolbar))
      {
        RuiExplorerDialog dialog = OpenAt(instance, toolbar);
        if (TryFindChild(dialog.Model.Root, "all-toolbars-icon", out var page))
        {
          page.Data = item;
          dialog.Model.SetActivePageItem(page);
        }
        return dialog;
      }
      return OpenAt(instance);
    }

    /// <summary>
    /// Hides the base method; when already shown it returns Success at once, otherwise it blocks
    /// until closed and returns the Result passed to Close.
    /// </summary>
    public new Result ShowModal()
    {
      if (IsShown) return Result.Success;
      base.ShowModal();
      return Result;
    }

    public new Result ShowModal(Control owner)
    {
      if (IsShown) return Result.Success;
      base.ShowModal(owner);
      return Result;
    }

    /// <summary>
    /// Depth-first, parent-first search with a case-insensitive id match; when it returns false,
    /// page holds the last item visited and must not be used.
    /// </summary>
    static bool TryFindChild(PageTreeItem root, string id,
      out PageTreeItem page)
    {
      page = root;

      // Return the root if its Id matches the requested id.
      if (string.Equals(root.Id, id, StringComparison.OrdinalIgnoreCase))
        return page != null;

      foreach (PageTreeItem child in root.Children)
      {
        if (TryFindChild(child, id, out page))
          return true;
      }

      return false;
    }

    /// <summary>
    /// Removes the map entry and closes with Success, so OnClosing skips the discard prompt.
    /// </summary>
    public void CloseOnly(object a, EventArgs __)
    {
      ActiveDialogs.Remove(Instance.DocumentSerialNumber);
      Close(Result.Success);
    }

    public void CloseAndRevert(object a, EventArgs __) => Close(Result.Cancel);

    /// <summary>
    /// With a recorded undo serial whose state no longer matches the cache, asks a Yes/No question
    /// with No as default and allows closing only on Yes; in every other case closing is allowed.
    /// </summary>
    bool OkToClose()
    {
      // Check to make sure settings are in sync with the active ui states, in case a change occurred
      // and the dialog is trying to close.
      if (UndoSerialNumber != default)
      {
        if (!UIInstance.State.Matches(UndoSerialNumber.Value, RuiCache.GlobalInstance))
        {
          return MessageBox.Show(this, Localization.LocalizeString("Are you sure you want to discard all your changes and close?", 5402),
                                       Localization.LocalizeString("Discard Changes?", 5403),
                                       MessageBoxButtons.YesNo, MessageBoxType.Question, MessageBoxDefaultButton.No) ==
                                       DialogResult.Yes;
        }
      }
      return true;
    }

    /// <summary>
    /// Ctrl+F on Windows and Command+F on OSX focus and select the navigation search box; other
    /// keys go through the menu shortcuts, and the base handler runs only if nothing handled them.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
      if (e.Handled) return;

      if (TabPanels.IO.Current.OS switch
      {
        TabPanels.IO.OS.Windows => e.KeyData == (Keys.F | Keys.Control),
        TabPanels.IO.OS.OSX => e.KeyData == (Keys.F | Keys.Application),
        _ => false
      })
      {
        SearchBox? box = FindChild<SearchBox>("nav-search");
        if (box != null)
        {
          box.Focus();
          box.SelectAll();
        }
        return;
      }
      HandleShortcuts(e);
      if (e.Handled) return;

      base.OnKeyDown(e);
    }


    SegmentedButton MenuButtons { get; }
    ContextMenu FileMenu { get; }
    ContextMenu EditMenu { get; }
    /// <summary>
    /// File is added to the segmented buttons before Edit, which fixes their order and the order
    /// shortcuts are matched in.
    /// </summary>
    void InitMenus()
    {
      InitMenu();
      BuildFileMenu();
      BuildEditMenu();
    }

    void InitMenu()
    {
      // No window menu bar on Windows; elsewhere a bar with the common system items gets Edit and
      // Help submenus.
      if (TabPanels.IO.Current.OS == TabPanels.IO.OS.Windows) return;
      Menu ??= new MenuBar() { IncludeSystemItems = MenuBarSystemItems.Common };
      ButtonMenuItem edit = Menu.Items.GetSubmenu(Localization.LocalizeString("Edit", 4821), 0, true, true);

      AddCommandToMenu(edit, Instance.Commands.Undo());
      AddCommandToMenu(edit, Instance.Commands.Redo());
      Menu.Items.Add(new SeparatorMenuItem());
      AddCommandToMenu(edit, Instance.Commands.Cut());
      AddCommandToMenu(edit, Instance.Commands.Copy());
      AddCommandToMenu(edit, Instance.Commands.Paste());
      AddCommandToMenu(edit, Instance.Commands.Delete());


      ButtonMenuItem help = Menu.Items.GetSubmenu(Localization.LocalizeString("Help", 3263), 0, true, true);
      // The help command is given a callback, so it reads the current page's node when it runs
      // rather than when the menu is built.
      help.Items.Add(Instance.Commands.Help(() => Model.CurrentPage?.Context?.Current), default);
      help.Items.Add(Instance.Commands.Discourse(), default);

      Menu.Trim();
      help.Trim();
    }

    void BuildFileMenu()
    {
      // Items are rebuilt on each opening so they match the page shown at that moment.
      FileMenu.Opening += (_, __) => BuildFileMenuItems();

      var items = MenuButtons.Items;
      items.Add(new MenuSegmentedItem()
      {
        Text = Localization.LocalizeString("File", 4820),
        CanSelect = false,
        Menu = FileMenu,
        Style = "nodropdown",
      });
    }

    void BuildFileMenuItems()
    {
      FileMenu.Items.Clear();
      // New and Open appear only on the overview page.
      AddPageAction(FileMenu, Instance.Commands.NewRui(this), visible: OnOverviewPage);
      AddPageAction(FileMenu, Instance.Commands.OpenRui(this), visible: OnOverviewPage);
      FileMenu.Items.Add(new SeparatorMenuItem());

      // On the overview editor the save items stay disabled until a RUI file is selected;
      // elsewhere they keep the command's own enablement.
      if (Model.CurrentPage is OverviewEditor)
      {
        AddPageAction(FileMenu, Instance.Commands.SaveRuiFile(() => GetSelectedRui(),
                                this, true), enabled: () => GetSelectedRui() != null);
        AddPageAction(FileMenu, Instance.Commands.SaveAsRui(this), enabled: () => GetSelectedRui() != null);
      }
      else
      {
        AddPageAction(FileMenu, Instance.Commands.SaveRuiFile(() => GetSelectedRui(),
                                this, true));
        AddPageAction(FileMenu, Instance.Commands.SaveAsRui(this));

      }
      AddPageAction(FileMenu, Instance.Commands.SaveAllRuis(true, true, this), enabled: () => true);
      FileMenu.Items.Add(new SeparatorMenuItem());

      // Close is disabled on the overview page when the selected file cannot be closed, and hidden
      // elsewhere, where RuiCanBeClosed is always false.
      if (Model.CurrentPage is OverviewEditor)
      {
        AddPageAction(FileMenu, Instance.Commands.CloseRui(this), enabled: RuiCanBeClosed);
      }
      else
      {
        AddPageAction(FileMenu, Instance.Commands.CloseRui(this), visible: RuiCanBeClosed);
      }
      
      FileMenu.Trim();
    }

    /// <summary>
    /// Compares the exact type, so a subclass of OverviewEditor does not count, unlike the is
    /// checks in BuildFileMenuItems.
    /// </summary>
    bool OnOverviewPage() => Model.CurrentPage?.GetType() == typeof(OverviewEditor);

    /// <summary>
    /// Prefers the file that owns the current page's node; otherwise, only on the overview page,
    /// uses the UI selection when it is a RUI file, and returns null in any other case.
    /// </summary>
    RuiFile GetSelectedRui()
    {
      IToolbarNode? node = Model.CurrentPage?.Context?.Current;
      if (node != null && ToolbarNodeExtensions.TryGetParent(node, out RuiFile? ruiFile))
        return ruiFile;

      if (!OnOverviewPage()) return null;
      if (Instance.UIState.Info.Selected.ItemType != typeof(RuiFile))
        return null;
      Rhino.UI.Internal.Extensions.SelectionExtensions.TryGetRuiFile(RuiCache.GlobalInstance, Instance.UIState.Info.Selected, out var ruiFile2);
      return ruiFile2;
    }
    /// <summary>
    /// True only on the overview page with a selected file that the cache allows to be removed.
    /// </summary>
    bool RuiCanBeClosed()
    {
      if (!OnOverviewPage()) return false;
      RuiFile ruiFile = GetSelectedRui();
      if (ruiFile == null) return false;
      return RuiCache.GlobalInstance.CanBeRemoved(ruiFile);
    }

    /// <summary>
    /// Like the File menu, the Edit items are rebuilt on each opening.
    /// </summary>
    void BuildEditMenu()
    {
      EditMenu.Opening += (_, __) => BuildEditMenuItems();

      var items = MenuButtons.Items;
      items.Add(new MenuSegmentedItem()
      {
        Text = Localization.LocalizeString("Edit", 4821),
        CanSelect = false,
        Menu = EditMenu,
        Style = "nodropdown",
      });
    }
    /// <summary>
    /// Undo and Redo always appear; the current page's own items follow after a separator only when
    /// it offers any.
    /// </summary>
    void BuildEditMenuItems()
    {
      EditMenu.Items.Clear();
      EditMenu.Items.Add(Instance.Commands.Undo().CreateMenuItem());
      EditMenu.Items.Add(Instance.Commands.Redo().CreateMenuItem());
      if (Model.CurrentPage != null)
      {
        var itemsToAdd = Model.CurrentPage.GetContextMenuItems();
        if (itemsToAdd.Any())
        {
          EditMenu.Items.Add(new SeparatorMenuItem());
          foreach (var itemToAdd in itemsToAdd)
            EditMenu.Items.Add(itemToAdd.CreateMenuItem());
        }
      }
      EditMenu.Trim();
    }

    /// <summary>
    /// Only the conditions passed in replace the command's own; a null argument leaves that
    /// condition as it was.
    /// </summary>
    void AddPageAction(ContextMenu subMenu, ToolbarCommand command, Func<bool> enabled = default,
      Func<bool> visible = default)
    {
      if (enabled != null) command.EnabledWhen = enabled;
      if (visible != null) command.VisibleWhen = visible;

      subMenu.Items.Add(command.CreateMenuItem());
    }

    /// <summary>
    /// On Mac a command with a platform name is mapped to the native command and gets no menu item
    /// of its own.
    /// </summary>
    void AddCommandToMenu(ButtonMenuItem subMenuItem, ToolbarCommand command)
    {
      if (Platform.IsMac && !string.IsNullOrEmpty(command.MacCommandName))
      {
        command.MapPlatformCommand(this);
        return;
      }

      var menuItem = command.CreateMenuItem();
      subMenuItem.Items.Add(menuItem);
    }

    // Primarily the main menu items have unique shortcuts, but the secondary menu items don't.
    // Because the first menu items handle the shortcuts, this could not be easily implemented with
    // the eto shortcut systems. Also, doing it this way allows for the use of commands.
    void HandleShortcuts(KeyEventArgs e)
    {
      if (e.Handled) return;

      // The menus are rebuilt before matching because their items exist only after a rebuild, and
      // File is matched first, so its shortcut wins over a duplicate in Edit.
      BuildFileMenuItems();
      HandleShortcutMenu(FileMenu.Items, e);
      if (e.Handled) return;

      BuildEditMenuItems();
      HandleShortcutMenu(EditMenu.Items, e);
    }

    /// <summary>
    /// Runs the first enabled, visible top-level command whose shortcut equals the pressed keys,
    /// raises "Current" so bindings refresh, and marks the key handled.
    /// </summary>
    void HandleShortcutMenu(IEnumerable<MenuItem> items, KeyEventArgs e)
    {
      foreach (var item in items)
      {
        if (!(item.Command is ToolbarCommand value) ||
            value.Shortcut == Keys.None ||
            !item.Enabled ||
            !item.Visible) continue;
        if (value.Shortcut != e.KeyData) continue;
        value.Execute();
        Model.RaisePropertyChanged("Current");
        e.Handled = true;

        return;
      }
    }
  }
}

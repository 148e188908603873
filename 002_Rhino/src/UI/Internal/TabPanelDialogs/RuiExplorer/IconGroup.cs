/*
 * Shows the icon of the toolbar node held by an IconGroupViewModel as two 32-pixel buttons, one on
 * a light frame and one on a dark frame, and lets the user edit, reset, clear or replace each
 * variant. Setting the DataContext, or a PropertyChanged from the model, runs UpdateIcons, which
 * purges cached images and sets the button images and tooltips. Clicking a button opens the SVG
 * editor. Both context menus share the Reset, Clear and Existing commands, which find their target
 * button through the menu's stored "host" property. Changes run as undoable actions, and
 * RedrawIcon then invalidates every UI instance that shows the owning toolbar.
 */
using Eto.Drawing;
using Eto.Forms;
using ImageResources = Rhino.UI.ImageResources;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.TabPanels.SvgEditor;
using System;
using System.Linq;
using System.Threading.Tasks;
using ResourceIds = Rhino.Resources.ResourceIds;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer
{
  [Eto.HotReload("InitializeComponent")]
  internal class IconGroup : StackLayout
  {
    /// <summary>
    /// Assigning DataContext fires OnDataContextChanged before the buttons exist. A fresh view
    /// model has no Current, so Icon is null and UpdateIcons returns at once, and UpdateToolTips
    /// returns while Dark is null.
    /// </summary>
    public IconGroup()
    {
      Padding = new Padding(4);
      DataContext = new IconGroupViewModel();
      InitializeComponent();
    }

    private ImageButton Light { get; set; }

    private ImageButton Dark { get; set; }

    private void InitializeComponent()
    {
      ResetCommand = new Command(ResetIcon) {MenuText = Localization.LocalizeString("Reset Icon", 4752)};
      ClearCommand = new Command(ClearIcon) {MenuText = Localization.LocalizeString("Clear Icon", 4753)};
      ExistingIconCommand = new Command(ExistingIcon) {MenuText = Localization.LocalizeString("Use Existing Icon...", 4754)};

      Light = new ImageButton {Width = IconSize, Height = IconSize, ID = "light"};
      CreateContextMenu(Light, LightEditFunction);
      Dark = new ImageButton {Width = IconSize, Height = IconSize, ID = "dark"};
      UpdateToolTips();
      CreateContextMenu(Dark, DarkEditFunction);
      Light.MouseDoubleClick += CreateIconInfoCopy;
      Dark.MouseDoubleClick += CreateIconInfoCopy;

      Spacing = 0;
      Orientation = Orientation.Horizontal;
      Items.Add(new StackLayoutItem(new RoundedPanel(4, 0, 0, 4)
      {
        Padding = 8,
        Width = 52,
        Height = 72,
        FillColor = TS.Style.FrameBackgroundLight,
        BorderColor = TS.Style.BorderLight,
        Content = new TableLayout
        {
          Spacing = new Size(0, 4),
          Rows =
          {
            new TableRow(CenteredText(Localization.LocalizeString("Light", 4755), ToolbarSettings.Instance.Style.TextLight)),
            new TableRow(Light)
          }
        }
      }));
      Items.Add(new StackLayoutItem(new RoundedPanel(0, 4, 4, 0)
      {
        Padding = 8,
        Width = 52,
        Height = 72,
        FillColor = TS.Style.FrameBackgroundDark,
        BorderColor = TS.Style.BorderDark,
        Content = new TableLayout
        {
          Spacing = new Size(0, 4),
          Rows =
          {
            new TableRow(CenteredText(Localization.LocalizeString("Dark", 4756), ToolbarSettings.Instance.Style.TextDark)),
            new TableRow(Dark)
          }
        }
      }));
      
      InitBindingsAndEvents();
    }

    /// <summary>
    /// Control+double-click copies the icon's ids to the clipboard and shows a borderless note that
    /// closes itself 200 ms after it appears.
    /// </summary>
    private void CreateIconInfoCopy(object a, MouseEventArgs e)
    {
      // Only Control alone passes this test, so Control+Shift does nothing here.
      if (e.Modifiers != Keys.Control)
        return;

      if (Model.Icon == null)
        return;

      // Try to get the names for light and dark which might point to the same svg id
      string svgNames = "<empty>";
      // The light variant's id is looked up in the image id map, and the pair found there fills
      // both the light and dark names. When the id is missing, "<empty>" stays.
      if (ImageResources.ImageIdMap.TryGetValue(Model.Icon.Light.Id, out var names) && names != null)
        svgNames = string.Format(Localization.LocalizeString("Light({0}) Dark({1})", 4757), names.Item1, names.Item2);

      string text = $"{string.Format(Localization.LocalizeString("Bitmap Id:{0}", 4758), Model.Icon?.Dark.Id)}{Environment.NewLine}{string.Format(Localization.LocalizeString("SVG Name: {0}", 4759), svgNames)}";
      Clipboard.Instance.Text = text;
      Dialog messageBox = new Dialog
      {
        Content = new Label { Text = Localization.LocalizeString("Copied to clipboard!", 4760) },
        Padding = 20,
        WindowStyle = WindowStyle.None,
      };
      messageBox.Shown += async delegate (object _, EventArgs _)
      {
        await Task.Delay(200);
        messageBox.Close();
        return;
      };
      Application.Instance.AsyncInvoke(async() => {await messageBox.ShowModalAsync(ParentWindow);});
    }

    /// <summary>
    /// Dark is null during construction, when the constructor's DataContext assignment reaches
    /// here, so nothing is set then.
    /// </summary>
    private void UpdateToolTips()
    {
      if (Dark is null)
        return;

      Dark.ToolTip = Model.Mode == IconGroupViewModel.IconEditMode.Unified ? Localization.LocalizeString("Add Custom Dark Icon", 4761) : Localization.LocalizeString("Edit Dark Icon", 4762);
      Light.ToolTip = Model.Icon?.Light is EmptyIcon ? Localization.LocalizeString("Add Light Icon", 4763) : Localization.LocalizeString("Edit Light Icon", 4764);
    }

    /// <summary>
    /// Runs as each context menu opens. It points the shared commands at the button that owns the
    /// menu and decides which of them are enabled.
    /// </summary>
    private void UpdateMenuItems(object sender, EventArgs _)
    {
      if (ResetCommand == null)
        return;
      if (Model.Icon == null)
        return;

      if (!(sender is ContextMenu contextMenu))
        return;

      // Try to get the button causing this popup
      if (!ControlUtils.TryGetProperty(contextMenu, "host", out ImageButton button))
        return;

      // live wire button data context so we can get it from the right 
      ResetCommand.DataContext        =  button;
      ResetCommand.Enabled            =  ResetAvailable(button);
      ClearCommand.DataContext        =  button;
      ExistingIconCommand.DataContext =  button;

      if (button.ID == "light")
        ClearCommand.Enabled = !(Model.Icon.Light is EmptyIcon);
      else if (button.ID == "dark")
      {
        // Clear is disabled for the dark variant when it is empty or when both variants are
        // resource icons.
        if (Model.Icon.Dark is EmptyIcon)
          ClearCommand.Enabled = false;
        else if (Model.Icon.Dark is SvgResourceIcon && Model.Icon.Light is SvgResourceIcon)
          ClearCommand.Enabled = false;
        else
          ClearCommand.Enabled = true;
      }
    }

    private Command ResetCommand { get; set; }

    private Command ClearCommand { get; set; }

    private Command ExistingIconCommand { get; set; }

    /// <summary>
    /// Edit gets its own command for each button, while Reset, Clear and Existing are the shared
    /// instances.
    /// </summary>
    private void CreateContextMenu(ImageButton button, EventHandler<EventArgs> editFunction)
    {
      button.ContextMenu = new ContextMenu
      {
        Items =
        {
          new ButtonMenuItem(new Command(editFunction) { MenuText = Localization.LocalizeString("Edit", 4765) }),
          new ButtonMenuItem(ResetCommand) { ToolTip = Localization.LocalizeString("Reset to the original Icon", 4766)},
          new ButtonMenuItem(ClearCommand) { ToolTip = Localization.LocalizeString("Clear the icon", 4767)},
          new ButtonMenuItem(ExistingIconCommand) { ToolTip = Localization.LocalizeString("Use an existing icon from an existing toolbar button", 4768)},
        }
      };

      // Storing the button on its menu under "host" is what lets UpdateMenuItems tell the light
      // menu from the dark one.
      ControlUtils.TrySetProperty(button.ContextMenu, "host", button);
      button.ContextMenu.Opening += UpdateMenuItems;
    }

    /// <summary>
    /// Reset needs a known original resource id that is present in the image id map, and a variant
    /// that is not already a resource icon.
    /// </summary>
    private bool ResetAvailable(ImageButton button)
    {
      if (Model.Icon == null)
        return false;

      if (Model.Icon.OriginalResourceId == Guid.Empty)
        return false;

      // Make sure the original resource is in the image id map
      if (!ImageResources.ImageIdMap.ContainsKey(Model.Icon.OriginalResourceId))
        return false;

      // Any other ID falls to default(EmptyIcon), which is not an SvgResourceIcon, so Reset stays
      // available.
      IIcon current = button.ID switch
      {
        "light" => Model.Icon.Light,
        "dark"  => Model.Icon.Dark,
        _       => default(EmptyIcon)
      };

      if (current is SvgResourceIcon)
        return false;

      return true;
    }

    /// <summary>
    /// Clearing light empties it, and also empties dark when both were resource icons with the same
    /// id. Clearing dark rebuilds it from a light resource icon's id when there is one, and
    /// otherwise empties it.
    /// </summary>
    private void ClearIcon(object sender, EventArgs e)
    {
      if (!(sender is Command command))
        return;
      if (!(command.DataContext is ImageButton button))
        return;
      if (Model.Icon == null)
        return;

      UIInstance.State.PerformUndoableAction(() =>
      {
        if (button.ID == "light")
        {
          var current = Model.Icon.Light;
          Model.Icon.Light = default(EmptyIcon);
          if (current is SvgResourceIcon && Model.Icon.Dark is SvgResourceIcon && current.Id == Model.Icon.Dark.Id)
            Model.Icon.Dark = default(EmptyIcon);
        }
        else if (button.ID == "dark")
        {
          Model.Icon.Dark = Model.Icon.Light is SvgResourceIcon
            ? new SvgResourceIcon(Model.Icon.Light.Id, true)
            : default(EmptyIcon);
        }

        return true;
      });

      UpdateIcons(this, EventArgs.Empty);
      RedrawIcon();
    }

    private void ResetIcon(object sender, EventArgs e)
    {
      if (!(sender is Command command))
        return;
      if (!(command.DataContext is ImageButton button))
        return;
      if (Model.Icon == null)
        return;

      // ResetLight and ResetDark on the icon do the work. Refreshing the buttons and the toolbar
      // happens after the undoable action completes.
      UIInstance.State.PerformUndoableAction(() =>
      {
        if (button.ID == "light")
        {
          Model.Icon.ResetLight();
        }
        else if (button.ID == "dark")
        {
          Model.Icon.ResetDark();
        }

        return true;
      });

      UpdateIcons(this, EventArgs.Empty);
      RedrawIcon();
    }

    private void ExistingIcon(object sender, EventArgs e)
    {
      if (!(sender is Command command))
        return;
      if (!(command.DataContext is ImageButton _))
        return;
      if (Model.Icon == null)
        return;

      // The picked icon replaces the whole Icon, both variants, whichever button opened the menu.
      // The Icon setter then notifies, which runs UpdateIcons.
      ExistingIconDialog dialog = new ExistingIconDialog();
      if (dialog.ShowModal(ParentWindow) != Rhino.Commands.Result.Success)
        return;
      if (dialog.SelectedIcon == null)
        return;
      UIInstance.State.PerformUndoableAction(() =>
      {
        ToolbarIcon copy = dialog.SelectedIcon;
        Model.Icon = copy.ReturnCopy(true, false);
        PurgeIconCache();
        return true;
      });
      Model.RaisePropertyChanged("Icon");
    }

    private static Control CenteredText(string text, Color textColor) =>
      TableLayout.AutoSized(new Label
      {
        Text = text,
        TextColor = textColor
      }, centered: true);

    private void InitBindingsAndEvents()
    {
      Light.Click += LightEditFunction;
      Dark.Click += DarkEditFunction;
    }

    /// <summary>
    /// Builds the editor's input: SVG text for resource and SVG icons (a null text becomes empty),
    /// a bitmap at IconSize for bitmap icons, and an empty SVG for anything else.
    /// </summary>
    private static ISvgData GetSvg(IIcon icon)
    {
      ISvgData src;
      switch (icon)
      {
        case SvgResourceIcon svgResourceIcon:
          src = new SvgStringData(svgResourceIcon.Svg ?? string.Empty);
          break;
        case SvgIcon svgIcon:
          src = new SvgStringData(svgIcon.Svg ?? string.Empty);
          break;
        case BitmapIcon bitmapIcon:
          src = new SvgImageData(bitmapIcon.GetBitmap(IconSize));
          break;
        default:
          src = new SvgStringData(string.Empty);
          break;
      }
      return src;
    }

    /// <summary>
    /// Both edit handlers share this flag. It is cleared 400 ms after the editor returns, so
    /// further clicks in that window are ignored.
    /// </summary>
    private bool Clicked { get; set; }

    private void LightEditFunction(object a, EventArgs _)
    {
      if (Model.Icon == null)
        return;
      // Requiring no modifiers keeps a Control+double-click, which copies ids, from also opening
      // the editor.
      if (Keyboard.Modifiers != Keys.None)
        return;
      if (Clicked)
        return;
      Clicked = true;
      UIInstance.State.PerformUndoableAction(() =>
      {
        // In Unified mode the light SVG also serves as the dark icon, so the editor offers every
        // mode.
        var svgModes = Model.Mode == IconGroupViewModel.IconEditMode.Unified ? SvgModes.All : SvgModes.Light;
        SvgViewOptions viewOptions = new SvgViewOptions(
          SvgSwitcher.Regular,
          false, false, false, true, true, true,
          svgModes, SvgPreviewSizes.All, SvgSnappingStatus.All);
        if (SvgSwitcher.OpenSvgEditor(this, GetSvg(Model.Icon.Light), out string svg, viewOptions))
        {
          // A saved edit always stores a new SvgIcon with a fresh id. A cancelled editor changes
          // nothing, though the action still returns true.
          Model.Icon.Light = new SvgIcon(Guid.NewGuid(), svg);
          UpdateIcons(this, EventArgs.Empty);
          RedrawIcon();
        }
        return true;
      });
      UpdateToolTips();
      Application.Instance.AsyncInvoke(async () =>
      {
        await Task.Delay(400);
        Clicked = false;
      });
    }

    private void DarkEditFunction(object _, EventArgs __)
    {
      if (Model.Icon == null)
        return;
      if (Keyboard.Modifiers != Keys.None)
        return;
      if (Clicked)
        return;
      Clicked = true;
      UIInstance.State.PerformUndoableAction(() =>
      {
        SvgViewOptions viewOptions = new SvgViewOptions(
          SvgSwitcher.Regular,
          true, false, false, true, true, true,
          SvgModes.Dark, SvgPreviewSizes.All, SvgSnappingStatus.All);
        // When light is a custom SVG and dark is empty or a resource icon, the editor starts from
        // the light SVG, so a new dark variant begins as a copy of it.
        ISvgData data = Model.Icon.Light switch
        {
          SvgIcon when Model.Icon.Dark is EmptyIcon or SvgResourceIcon => GetSvg(Model.Icon.Light),
          _                                                            => GetSvg(Model.Icon.Dark),
        };
        if (SvgSwitcher.OpenSvgEditor(this, data, out string svg, viewOptions))
        {
          Model.Icon.Dark = new SvgIcon(Guid.NewGuid(), svg);
          UpdateIcons(this, EventArgs.Empty);
          RedrawIcon();
        }
        return true;
      });
      UpdateToolTips();
      Application.Instance.AsyncInvoke(async () =>
      {
        await Task.Delay(400);
        Clicked = false;
      });
    }

    /// <summary>
    /// The toolbar is the node itself or, for an item, its parent. Each UI instance that has a
    /// flexi for that toolbar is invalidated asynchronously.
    /// </summary>
    private void RedrawIcon()
    {
      foreach (UIInstance instance in UIInstance.Instances.Values) {
        if (instance.TryGetFlexiWithData(Model.Current switch
            {
              NewToolBar bar   => bar,
              ToolbarItem item => item.Parent as NewToolBar,
              _                => null
            }, out var flexi))
          Application.Instance.AsyncInvoke(() => flexi.Invalidate(true, true));
      }
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
      base.OnDataContextChanged(e);
      if (!(DataContext is IconGroupViewModel iconGroupViewModel))
        return;
      UpdateIcons(this, e);
      // Removing the handler before adding it keeps a reassigned model from being subscribed
      // twice.
      iconGroupViewModel.PropertyChanged -= UpdateIcons;
      iconGroupViewModel.PropertyChanged += UpdateIcons;
      UpdateToolTips();
    }

    private void UpdateIcons(object sender, EventArgs e)
    {
      if (!(DataContext is IconGroupViewModel model))
        return;
      if (model.Icon == null)
        return;
      // The cache is purged around each GetIcon call, so images stored under the icon's ids are
      // dropped between the light and dark renders.
      PurgeIconCache();
      // An empty light shows the plus icon. Dark shows the plus icon whenever the mode is Unified,
      // meaning dark is not a custom SVG.
      Light.Image = Model.Icon.Light is EmptyIcon ? GetPlusIcon() : model.Icon.GetIcon(IconSize, false);
      PurgeIconCache();
      Dark.Image = Model.Mode == IconGroupViewModel.IconEditMode.Unified ? GetPlusIcon() : model.Icon.GetIcon(IconSize, true);
      PurgeIconCache();
      Dark.Width = IconSize;
      Dark.Height = IconSize;
      UpdateToolTips();
    }

    /// <summary>
    /// The plus icon is drawn at half the button size, 16 pixels.
    /// </summary>
    private Icon GetPlusIcon() =>
      ImageResources.CreateEtoIcon(ResourceIds.PlusCircleGraySvg, typeof (IconGroup).Assembly, IconSize / 2,
        IconSize / 2, true);

    private void PurgeIconCache()
    {
      if (!(DataContext is IconGroupViewModel iconGroupViewModel))
        return;
      if (iconGroupViewModel.Icon == null)
        return;
      // Purges the icon's own id and both variant ids.
      ImageCache.PurgeIcon(iconGroupViewModel.Icon.Id);
      ImageCache.PurgeIcon(iconGroupViewModel.Icon.Dark.Id);
      ImageCache.PurgeIcon(iconGroupViewModel.Icon.Light.Id);
    }

    /// <summary>
    /// Null whenever the DataContext is not an IconGroupViewModel.
    /// </summary>
    public IconGroupViewModel Model => DataContext as IconGroupViewModel;
    public const int IconSize = 32;
    private static IToolbarSettings TS => ToolbarSettings.Instance;
  }
}

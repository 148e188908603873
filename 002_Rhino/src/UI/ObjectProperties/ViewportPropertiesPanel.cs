/*
 * Builds the sidebar properties page for a standard modeling viewport. A static factory creates
 * the page host, and the host builds the panel only when its lambda runs. The host's filter admits
 * the page only for a viewport of type StandardModelingViewport. The panel binds every control to
 * a ViewportPropertiesViewModel through DataContext, grouping rows under Viewport, Camera, Target
 * and Wallpaper headers. UpdatePage points the view model at a document by serial number and hands
 * the view model's PerformUpdates to a lazily created UpdateTimer. While shown, the panel listens
 * for document property changes to rebuild the drop-down lists, and OnUnLoad removes that handler
 * and disposes the timer.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Display;
using Rhino.UI.Controls;
using Rhino.UI.Internal;
namespace Rhino.UI.ObjectProperties
{
  class ViewportPropertiesPanel : Panel, IObjectPropertiesPage
  {
    public ObjectPropertiesPageHost Host { get; }

    /// <summary>
    /// Inclusion filter passed to the host. It returns false when the event carries no viewport, so
    /// the page is hidden both then and for any viewport type other than StandardModelingViewport.
    /// </summary>
    static bool ShouldIncludePage(IObjectPropertiesPage sender, ObjectPropertiesPageEventArgs e)
    {
      var viewport = e.Viewport;
      if (viewport == null)
        return false;
      return viewport.ViewportType == ViewportType.StandardModelingViewport;
    }

    /// <summary>
    /// The last argument is a factory lambda, so a panel and its view model are built only when the
    /// host invokes it, not when the host is created.
    /// </summary>
    public static ObjectPropertiesPageHost NewHost() => new ObjectPropertiesPageHost(
      Localization.LocalizeString("Viewport", Assembly, 3073),
      "Viewport",
      Rhino.Resources.Assets.Rhino.RuntimeResourceId(Rhino.Resources.ResourceIds.Svg_PropertiesCameraSvg),
      PropertyPageType.OnSelect,
      -1,
      ShouldIncludePage,
      host => new ViewportPropertiesPanel(host))
    { UseHostScrollbar = false };

    static System.Reflection.Assembly Assembly => typeof(ViewportPropertiesPanel).Assembly;
    /// <summary>
    /// Created on the first UpdatePage call and disposed and cleared in OnUnLoad, so the next
    /// UpdatePage after an unload creates a fresh timer.
    /// </summary>
    UpdateTimer m_updateTimer;

    public ViewportPropertiesViewModel ViewModel;
    public ViewportPropertiesPanel(ObjectPropertiesPageHost host)
    {
      Host = host;
      // The view model becomes the DataContext before ConstructUi runs, and ConstructUi's event
      // lambdas read the ViewModel field when they fire.
      DataContext = ViewModel = new ViewportPropertiesViewModel(host);
      ConstructUi();
    }

    // We require the UI construction happen in the Construct method so that it isn't instantiated (and its handlers hooked up)
    // for every selection  change on the object properties sidebar stuff.
    [SuppressMessage("Globalization", "CA1305:Specify IFormatProvider", Justification = "unknown")]
    void ConstructUi()
    {
      // One update mode shared by every numeric field built below.
      const NumericUpDownWithUnitParsingUpdateMode updateMode = NumericUpDownWithUnitParsingUpdateMode.WhenDoneChanging;
      var textboxes = new PropertyPanelControl(true)
      {
        Collapsible = false,
        ShowGridLines = true,
        Padding = new Padding(0, 0, 0, 10),
        AllowHorizontalScroll = false,
      };

      var txt_title = new TextBox();
      // The binding object is kept so the focus handlers can change its mode.
      var txt_title_binding = BindableExtensions.BindDataContext(txt_title, (TextBox c) => c.Text, (ViewportPropertiesViewModel m) => m.Title);
      // Manual mode while focused stops view-model changes from overwriting text the user is
      // typing.
      txt_title.GotFocus += (sender, args) => txt_title_binding.Mode = DualBindingMode.Manual;
      // On leaving the box, the text is committed and two-way binding restored. The box then
      // refreshes from the view model, so it shows whatever title the model ended up holding.
      txt_title.LostFocus += (sender, args) =>
      {
        ViewModel.Title = txt_title.Text;
        txt_title_binding.Mode = DualBindingMode.TwoWay;
        txt_title_binding.Update(BindingUpdateMode.Destination);
      };
      txt_title.KeyDown += (sender, e) =>
      {
        // Every key except Enter and Escape falls through to normal text editing.
        if (e is not { Key: Keys.Enter or Keys.Escape })
          return;
        // Enter commits the title and marks the key handled. Both Enter and Escape then move focus
        // out of the box to the main window.
        if (e.Key == Keys.Enter)
        {
          ViewModel.Title = txt_title.Text;
          e.Handled = true;
        }
        RhinoApp.SetFocusToMainWindow();
      };

      var num_width = new NumericUpDownWithUnitParsing(true)
      {
        DecimalPlaces = 0,
        ValueUpdateMode = updateMode,
        MinValue = 0
      };
      num_width.BindDataContext((c) => c.Value, (ViewportPropertiesViewModel m) => m.Width);
      // Width and height are editable only when running on Windows; on other platforms they stay
      // visible but disabled.
      num_width.Enabled = Rhino.Runtime.HostUtils.RunningOnWindows;

      var num_height = new NumericUpDownWithUnitParsing(true)
      {
        DecimalPlaces = 0,
        ValueUpdateMode = updateMode,
        MinValue = 0
      };
      num_height.BindDataContext((c) => c.Value, (ViewportPropertiesViewModel m) => m.Height);
      num_height.Enabled = Rhino.Runtime.HostUtils.RunningOnWindows;

      var comboBox = new DropDown();
      // DataStore is bound before SelectedIndex, so the index is applied against the list of
      // projection descriptions.
      comboBox.BindDataContext((DropDown c) => c.DataStore, (ViewportPropertiesViewModel m) => m.ProjectionDescriptions);
      comboBox.BindDataContext((DropDown c) => c.SelectedIndex, (ViewportPropertiesViewModel m) => m.SelectedProjectionIndex);

      var comboBox1 = new DropDown();
      comboBox1.BindDataContext((DropDown c) => c.DataStore, (ViewportPropertiesViewModel m) => m.DisplayModeDescriptions);
      comboBox1.BindDataContext((DropDown c) => c.SelectedIndex, (ViewportPropertiesViewModel m) => m.SelectedDisplayModeIndex);

      var chkLocked = new CheckBox();
      chkLocked.BindDataContext((c) => c.Checked, (ViewportPropertiesViewModel m) => m.Locked);

      textboxes.AddHeaderRow(Localization.LocalizeString("Viewport", 1297));
      textboxes.AddRow(Localization.LocalizeString("Title", 1298), txt_title);
      textboxes.AddRow(Localization.LocalizeString("Width", 1299), num_width);
      textboxes.AddRow(Localization.LocalizeString("Height", 1300), num_height);
      textboxes.AddRow(Localization.LocalizeString("Projection", 1301), comboBox);
      textboxes.AddRow(Localization.LocalizeString("Display mode", 1302), comboBox1);
      textboxes.AddRow(Localization.LocalizeString("Locked", 1309), chkLocked);

      // MinValue 0.1 keeps the lens length above zero.
      var numLensLength = new NumericUpDownWithUnitParsing(true)
      {
        ValueUpdateMode = updateMode,
        MinValue = 0.1,
        MaximumDecimalPlaces = 3,
        DecimalPlaces = 1
      };
      numLensLength.BindDataContext(c => c.Value, (ViewportPropertiesViewModel m) => m.LensLength);
      // The enabled state also comes from the view model, so the field can be disabled while its
      // value stays bound.
      numLensLength.BindDataContext(c => c.Enabled, (ViewportPropertiesViewModel m) => m.LensLengthEnabled);

      // Rotation is limited to -360 through 360 degrees.
      var numRotation = new NumericUpDownWithUnitParsing(true)
      {
        ValueUpdateMode = updateMode,
        MaximumDecimalPlaces = 3,
        DecimalPlaces = 1,
        MaxValue = 360,
        MinValue = -360
      };
      numRotation.BindDataContext(c => c.Value, (ViewportPropertiesViewModel m) => m.Rotation);

      var numXloc = new NumericUpDownWithUnitParsing(true)
      {
        ValueUpdateMode = updateMode,
        MaximumDecimalPlaces = 3,
        DecimalPlaces = 3
      };
      numXloc.BindDataContext(c => c.Value, (ViewportPropertiesViewModel m) => m.XLocation);

      var numYloc = new NumericUpDownWithUnitParsing(true)
      {
        ValueUpdateMode = updateMode,
        MaximumDecimalPlaces = 3,
        DecimalPlaces = 3
      };
      numYloc.BindDataContext(c => c.Value, (ViewportPropertiesViewModel m) => m.YLocation);

      var numZloc = new NumericUpDownWithUnitParsing(true)
      {
        ValueUpdateMode = updateMode,
        MaximumDecimalPlaces = 3,
        DecimalPlaces = 3
      };
      numZloc.BindDataContext(c => c.Value, (ViewportPropertiesViewModel m) => m.ZLocation);

      // Unlike the other numeric fields, this one is constructed with false.
      var numDistToTarget = new NumericUpDownWithUnitParsing(false)
      {
        Enabled = true,
        ValueUpdateMode = updateMode,
        MaximumDecimalPlaces = 3,
        DecimalPlaces = 3
      };
      numDistToTarget.BindDataContext(c => c.Value, (ViewportPropertiesViewModel m) => m.DistanceToTarget);
      // Swallowing key and wheel input means the user can't change the distance by typing or
      // scrolling, while the control stays enabled and keeps showing the bound value.
      numDistToTarget.KeyDown += (_, args) => args.Handled = true;
      numDistToTarget.MouseWheel += (_, args) => args.Handled = true;

      var placeString = Localization.LocalizeString("Place...", 2415);
      var placeCameraButton = new Button
      {
        Text = placeString // Place the Camera point with the mouse
      };
      // Placing the camera point is delegated to the view model; the null-conditional call makes
      // the click do nothing if there is no view model.
      placeCameraButton.Click += (_, _) => ViewModel?.CameraLocationPlaceClick();

      // Falls back to an empty label if localization returns null.
      var lensLength_str = (Localization.LocalizeString("Lens Length (mm)", 2416) ?? "");
      // The same label is reused for the Place rows under both Camera and Target.
      var locationString = Localization.LocalizeString("Location", 2417);

      textboxes.AddHeaderRow(Localization.LocalizeString("Camera", 2418));
      textboxes.AddRow(lensLength_str, numLensLength);
      textboxes.AddRow(Localization.LocalizeString("Rotation", 2419), numRotation);
      textboxes.AddRow(Localization.LocalizeString("X Location", 2420), numXloc);
      textboxes.AddRow(Localization.LocalizeString("Y Location", 2421), numYloc);
      textboxes.AddRow(Localization.LocalizeString("Z Location", 2422), numZloc);
      textboxes.AddRow(Localization.LocalizeString("Distance to Target", 2423), numDistToTarget);
      textboxes.AddRow(locationString, placeCameraButton);

      var numXTarget = new NumericUpDownWithUnitParsing(true)
      {
        ValueUpdateMode = updateMode,
        MaximumDecimalPlaces = 3,
        DecimalPlaces = 3
      };
      numXTarget.BindDataContext(c => c.Value, (ViewportPropertiesViewModel m) => m.XTarget);

      var numYTarget = new NumericUpDownWithUnitParsing(true)
      {
        ValueUpdateMode = updateMode,
        MaximumDecimalPlaces = 3,
        DecimalPlaces = 3
      };
      numYTarget.BindDataContext(c => c.Value, (ViewportPropertiesViewModel m) => m.YTarget);

      var numZTarget = new NumericUpDownWithUnitParsing(true)
      {
        ValueUpdateMode = updateMode,
        MaximumDecimalPlaces = 3,
        DecimalPlaces = 3
      };
      numZTarget.BindDataContext(c => c.Value, (ViewportPropertiesViewModel m) => m.ZTarget);

      var placeTargetButton = new Button
      {
        Text = placeString // Place the Target point with the mouse
      };
      placeTargetButton.Click += (_, _) => ViewModel?.TargetLocationPlaceClick();

      textboxes.AddHeaderRow(Localization.LocalizeString("Target", 2424));
      textboxes.AddRow(Localization.LocalizeString("X Target", 2425), numXTarget);
      textboxes.AddRow(Localization.LocalizeString("Y Target", 2426), numYTarget);
      textboxes.AddRow(Localization.LocalizeString("Z Target", 2427), numZTarget);
      textboxes.AddRow(locationString, placeTargetButton);

      var txt_wallpaper_filename = new TextBox
      {
        PlaceholderText = Localization.LocalizeString("(none)", 2428)
      };
      txt_wallpaper_filename.BindDataContext((c) => c.Text, (ViewportPropertiesViewModel m) => m.WallpaperFilename);
      // Blocks every key except Escape and Backspace, so the filename can't be typed. Either of
      // those two keys clears the filename through the view model, and the binding then empties
      // the box so the placeholder shows.
      txt_wallpaper_filename.KeyDown += (_, args) =>
      {
        if (args.Key != Keys.Escape && args.Key != Keys.Backspace)
        {
          args.Handled = true;
          return;
        }
        // Escape and Backspace are not marked handled, so their default processing still happens.
        if (ViewModel == null)
          return;
        ViewModel.WallpaperFilename = string.Empty;
      };

      var chk_show_wallpaper = new CheckBox();
      chk_show_wallpaper.BindDataContext((c) => c.Checked, (ViewportPropertiesViewModel m) => m.ShowWallpaper);

      var chk_gray_wallpaper = new CheckBox();
      chk_gray_wallpaper.BindDataContext((c) => c.Checked, (ViewportPropertiesViewModel m) => m.GrayWallpaper);

      // The fixed-width "..." button hands file selection to the view model.
      var btn = new Button { Text = "...", Width = 24 };
      btn.Click += (_, _) => ViewModel?.WallpaperFilenameButtonClick();
      var textControl = new TableLayout();
      // Only the text box cell scales, so the button keeps its fixed width beside it.
      textControl.Rows.Add(new TableRow(
        new TableCell(txt_wallpaper_filename, true),
        new TableCell(btn)));

      textboxes.AddHeaderRow(Localization.LocalizeString("Wallpaper", 2429));
      textboxes.AddRow(Localization.LocalizeString("Filename", 2430), textControl);
      textboxes.AddRow(Localization.LocalizeString("Show", 2431), chk_show_wallpaper);
      textboxes.AddRow(Localization.LocalizeString("Gray", 2432), chk_gray_wallpaper);

      var layout = new RhinoPropertiesPageTableLayout { Spacing = new Size(0, 0) };
      // ScaleHeight lets the property control take the page's full height.
      layout.Rows.Add(new TableRow(textboxes) { ScaleHeight = true });
      Content = layout;
      // DataContext is assigned again after Content is set, so the controls just attached get the
      // view model.
      DataContext = ViewModel;
    }

    /// <summary>
    /// The page does no scripted work and always reports success.
    /// </summary>
    public Result RunScript(ObjectPropertiesPageEventArgs e)
    {
      return Result.Success;
    }

    /// <summary>
    /// The view model is first pointed at the current document by its serial number. The timer is
    /// created once with PerformUpdates as its callback, and each call asks it to update.
    /// </summary>
    public void UpdatePage(ObjectPropertiesPageEventArgs e)
    {
      ViewModel.UpdatePage(e.DocRuntimeSerialNumber);

      if (m_updateTimer == null)
        m_updateTimer = new UpdateTimer(30, ViewModel.PerformUpdates);
      m_updateTimer.Update();
    }


    /// <summary>
    /// Unsubscribing here pairs with the subscription in OnShown. Disposing and nulling the timer
    /// makes the next UpdatePage build a new one.
    /// </summary>
    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);
      RhinoDoc.DocumentPropertiesChanged -= RhinoDoc_DocumentPropertiesChanged;
      m_updateTimer?.Dispose();
      m_updateTimer = null;
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      // Removing the handler before adding it means repeated OnShown calls never leave more than
      // one subscription.
      RhinoDoc.DocumentPropertiesChanged -= RhinoDoc_DocumentPropertiesChanged;
      RhinoDoc.DocumentPropertiesChanged += RhinoDoc_DocumentPropertiesChanged;
    }

    private void RhinoDoc_DocumentPropertiesChanged(object sender, DocumentEventArgs e)
    {
      // Events raised off the main thread are ignored, so the drop-down lists are rebuilt only on
      // the main thread.
      if (!RhinoApp.IsOnMainThread)
        return;
      ViewModel?.SetupDropDownLists();
    }
  }
}

/*
 * Builds the light and dark preview split buttons and wires them to a preview image view model;
 * both are created together on first access to either button. Each button binds its image and
 * enabled state to the data context. A click opens the SVG editor, and an Alt double-click copies
 * the bitmap id and SVG name to the clipboard. Only the dark button gets a menu of radio items
 * choosing how the dark image is produced. Clicking one button repaints the other.
 */
using System;
using System.Threading.Tasks;

using Eto.Drawing;
using Eto.Forms;

using Rhino.Runtime;
using Rhino.UI.Controls;


using RUiLocalization = Rhino.UI.Localization;
using PreviewOption = Rhino.UI.Internal.TabPanels.PreviewImage.DarkModeOption;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal class PreviewSplitButtons
  {
    public PreviewSplitButtons(Control owner, PreviewImageViewModel viewModel)
    {
      Owner = owner;
      PreviewViewModel = viewModel;

      Buttons = new Lazy<ButtonPair>(CreateBitmapButtons);
    }

    public Control Owner { get; }

    protected PreviewImageViewModel PreviewViewModel { get; }

    public PreviewSplitButton LightButton => Buttons.Value.Light;

    public PreviewSplitButton DarkButton => Buttons.Value.Dark;

    private Lazy<ButtonPair> Buttons { get; }

    private PreviewSplitButton CreatePreviewButton(bool darkMode, string toolTip)
    {
      var button = new PreviewSplitButton(Drawing.PreviewImageSize.Width, darkMode)
      {
        ToolTip = toolTip
      };

      // The light button has no menu, so its arrow draws disabled and a release over it raises
      // Click like the rest of the button.
      if (darkMode)
        button.RegisterContextMenu(CreateDarkContextMenu());

      button.Click += (_, e) =>
      {
        // Alt on its own skips editing, so an Alt double-click copies ids without opening the
        // editor; Alt combined with other keys does not match.
        if (e.Modifiers == Keys.Alt)
          return;
        // For the dark button, OnImportSvgClick edits only when the mode is SpecifyDark and a
        // light SVG exists.
        OnImportSvgClick(darkMode, false);
      };
      if (darkMode)
      {
        button.BindDataContext(c => c.Image, (PreviewImageViewModel m) => m.DarkPreviewImage);
      }
      else
      {
        button.BindDataContext(c => c.Image, (PreviewImageViewModel m) => m.LightPreviewImage);
      }

      button.BindDataContext(c => c.Enabled, (MacroViewModel m) => m.Enabled);
      button.MouseDoubleClick += CopyBitmapIdToClipboard;
      return button;
    }

    private ButtonPair CreateBitmapButtons()
    {
      var light = CreatePreviewButton(darkMode: false,
        toolTip: RUiLocalization.LocalizeString("Edit light mode image", this, 1294));
      var dark = CreatePreviewButton(darkMode: true,
        toolTip: RUiLocalization.LocalizeString("Dark mode image options", 1857));
      light.Click += (s, e) => dark.Invalidate();
      dark.Click += (s, e) => light.Invalidate();
      return new ButtonPair(light, dark);
    }

    private void CopyBitmapIdToClipboard(object sender, MouseEventArgs e)
    {
      // Only Alt on its own triggers the copy; any other modifier combination returns.
      if (e.Modifiers != Keys.Alt)
      {
        return;
      }

      try
      {
        var svgName = PreviewViewModel.SvgName;
        // The name falls back in turn to the view model's SvgName, the icon's name from the file
        // controller, the ImageIdMap pair formatted as "Light(...) Dark(...)", and finally
        // "<empty>".
        if (string.IsNullOrEmpty(svgName))
        {
          svgName = PreviewViewModel.FileController?.Icons.GetItem(PreviewViewModel.BitmapId)?.Name;

          if (string.IsNullOrWhiteSpace(svgName)
              && !PreviewViewModel.BitmapId.IsEmpty()
              && ImageResources.ImageIdMap.TryGetValue(PreviewViewModel.BitmapId, out var getColours))
          {
            svgName = $"Light({getColours.Item1}) Dark({getColours.Item2})";
          }


          if (string.IsNullOrWhiteSpace(svgName))
          {
            svgName = "<empty>";
          }
        }

        var copyString = $"Bitmap Id:{PreviewViewModel.BitmapId}{Environment.NewLine}SVG Name:{svgName}";
        Clipboard.Instance.Text = copyString;
        var messageBox = new Dialog
        {
          Content = new Label { Text = "Copied to clipboard!" },
          Padding = Padding.Empty + 20,
          WindowStyle = WindowStyle.None
        };

        // The confirmation dialog closes itself one second after it is shown.
        messageBox!.Shown += async (s, a) =>
        {
          await Task.Delay(1000);
          messageBox.Close();
        };

        Application.Instance.AsyncInvoke(async () => { await messageBox.ShowModalAsync(Owner.ParentWindow); });
      }
      catch (Exception ex)
      {
        // Failures are dumped instead of propagating out of the mouse handler.
        TabPanelUtilities.DumpException(ex);
      }
    }

    private ContextMenu CreateDarkContextMenu()
    {
      // Returning null leaves the dark button without a menu, because RegisterContextMenu ignores
      // null.
      if (PreviewViewModel == null)
        return null;

      var menu = new ContextMenu();
      var useSameOption = new PreviewOptionCommand(
        RUiLocalization.LocalizeString("Use light image for dark modes", 1864), PreviewOption.UseSame);
      var autoOption = new PreviewOptionCommand(
        RUiLocalization.LocalizeString("Recolor light image for dark modes", 1865), PreviewOption.AutoConvert);
      var editOption = new PreviewOptionCommand(
        RUiLocalization.LocalizeString("Use a different image...", 1866), PreviewOption.SpecifyDark);

      (editOption.Command as Command).Executed += (s, e) =>
      {
        // SetOption was subscribed first in the constructor, so DarkMode is already SpecifyDark
        // when this runs. If a dark SVG already exists, nothing is imported.
        if (!string.IsNullOrWhiteSpace(PreviewViewModel.DarkSvg))
          return;

        // If the editor fails or returns false, the mode falls back to AutoConvert.
        if (!OnImportSvgClick(true, false))
          PreviewViewModel.DarkMode = PreviewOption.AutoConvert;
      };

      menu.Items.Add(useSameOption);
      menu.Items.Add(autoOption);
      menu.Items.Add(editOption);

      return menu;
    }

    private bool OnImportSvgClick(bool darkMode, bool ignoreDarkModeChecks)
    {
      if (PreviewViewModel == null)
        return false;

      if (darkMode && !ignoreDarkModeChecks)
      {
        // A dark edit requires the SpecifyDark option and an existing light SVG, unless the checks
        // are bypassed.
        if (PreviewViewModel.DarkMode != PreviewOption.SpecifyDark)
          return false;

        if (string.IsNullOrWhiteSpace(PreviewViewModel.LightSvg))
          return false;
      }

      try
      {
        // If Owner is not a Panel, a null window is passed to EditSvg.
        var window = (Owner as Panel)?.ParentWindow;
        return PreviewViewModel.EditSvg(window, darkMode);
      }
      catch (Exception ex)
      {
        // Exceptions are reported and the method returns false.
        HostUtils.ExceptionReport(ex);
      }
      return false;
    }

    sealed class PreviewOptionCommand : RadioMenuItem
    {
      /// <summary>
      /// Reads the context forwarded from PreviewSplitButton.OnDataContextChanged; a context of any
      /// other type makes SetOption a no-op.
      /// </summary>
      private PreviewImageViewModel Model => DataContext as PreviewImageViewModel;

      private PreviewOption Option { get; }

      public PreviewOptionCommand(string text, PreviewOption option)
      {
        Text = text;
        Option = option;
        var command = new Command();
        command.Executed += SetOption;
        Command = command;
      }

      private void SetOption(object sender, EventArgs e)
      {
        if (Model == null)
          return;

        Model.DarkMode = Option;
      }

      private bool Loaded { get; set; }

      protected override void OnLoad(EventArgs e)
      {
        // Repeat loads return early, so the binding is created once and base.OnLoad runs only on
        // the first load.
        if (Loaded)
          return;

        Loaded = true;
        // Two-way binding: the item is checked when DarkMode equals its Option, and checking it
        // writes Option back.
        this.BindDataContext(
          c => c.Checked,
          Binding.Property((PreviewImageViewModel vm) => vm.DarkMode).Convert(
            dm => dm == Option),
          DualBindingMode.TwoWay);

        base.OnLoad(e);
      }
    }

    record struct ButtonPair(PreviewSplitButton Light, PreviewSplitButton Dark);
  }
}

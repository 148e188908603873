/*
 * Builds a centered three-row grid of 32×32 image buttons: five drawing-tool toggles and an undo
 * button. The tool buttons keep no state of their own. A click reports the tool to the
 * SSE_SvgViewModel found in the DataContext, and the checked look comes back through one-way
 * bindings to that model's per-tool flags. Undo runs the model's UndoCommand and is enabled only
 * while EnableUndo is true. All bindings and handlers go through the inherited DataContext, so the
 * buttons do nothing until a view model is set.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Resources;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels.SvgEditor;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  class DrawControlsPanel : Panel
  {
    public DrawControlsPanel()
    {
      Padding = 0;

      var layout = new TableLayout
      {
        Padding = new Padding(0,20,0,0),
        Spacing = new Size(6,6)
      };

      // The null cells at both ends of each row take up any extra width, which keeps the two
      // buttons centered.
      layout.Rows.Add(new TableRow(null, 
        CreateButton(Rhino.Resources.ResourceIds.SVGEditorRectangleSvg, SSE_SvgViewModel.DrawTools.Rectangle),
        CreateButton(Rhino.Resources.ResourceIds.SVGEditorEllipseSvg, SSE_SvgViewModel.DrawTools.Ellipse),
        null));
      layout.Rows.Add(new TableRow(null, 
        CreateButton(Rhino.Resources.ResourceIds.SVGEditorLineSvg, SSE_SvgViewModel.DrawTools.Line),
        CreateButton(Rhino.Resources.ResourceIds.SVGEditorPencilSvg, SSE_SvgViewModel.DrawTools.Pencil),
        null));
      layout.Rows.Add(new TableRow(null, 
        CreateButton(Rhino.Resources.ResourceIds.SVGEditorEyeDropperSvg, SSE_SvgViewModel.DrawTools.PickColor),
        CreateUndoButton(),
        null));
      Content = layout;
    }

    /// <summary>
    /// This is null when the DataContext is unset or of another type, and both click handlers then
    /// do nothing.
    /// </summary>
    private SSE_SvgViewModel ViewModel => DataContext as SSE_SvgViewModel;

    private ImageButton CreateUndoButton()
    {
      var button = new ImageButton()
      {
        Size = ButtonSize,
        Image = Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.SVGEditorUndoSvg, ButtonSize),
        ToolTip = Localization.LocalizeString("Undo last drawn object", this, 1295)
      };

      button.Click += (s, e) =>
      {
        ViewModel?.UndoCommand.Execute();
      };

      // The binding is one-way, so the button only follows EnableUndo and never writes it back.
      button.BindDataContext(
        c => c.Enabled,
        (SSE_SvgViewModel m) => m.EnableUndo,
        DualBindingMode.OneWay);

      return button;
    }

    /// <summary>
    /// Toggle button whose checked state mirrors the view model's flag for that tool. PaintBucket
    /// and Scissors get no binding, so their buttons are never shown checked.
    /// </summary>
    private ImageToggleButton CreateButton(string resoourcePath, SSE_SvgViewModel.DrawTools tool)
    {
      var button = new ImageToggleButton()
      {
        Size = ButtonSize,
        Image = Assets.Rhino.Eto.Icons.TryGet(resoourcePath, ButtonSize)
      };

      switch (tool)
      {
        case SSE_SvgViewModel.DrawTools.Pencil:
          button.BindDataContext(
            c => c.Checked,
            (SSE_SvgViewModel m) => m.EnablePencil,
            DualBindingMode.OneWay);
          break;
        case SSE_SvgViewModel.DrawTools.PaintBucket:
          break;
        case SSE_SvgViewModel.DrawTools.Scissors:
          break;
        case SSE_SvgViewModel.DrawTools.PickColor:
          button.BindDataContext(
            c => c.Checked,
            (SSE_SvgViewModel m) => m.EnablePickColor,
            DualBindingMode.OneWay);
          break;
        case SSE_SvgViewModel.DrawTools.Rectangle:
          button.BindDataContext(
            c => c.Checked,
            (SSE_SvgViewModel m) => m.EnableRectangle,
            DualBindingMode.OneWay);
          break;
        case SSE_SvgViewModel.DrawTools.Ellipse:
          button.BindDataContext(
            c => c.Checked,
            (SSE_SvgViewModel m) => m.EnableEllipse,
            DualBindingMode.OneWay);
          break;
        case SSE_SvgViewModel.DrawTools.Line:
          button.BindDataContext(
            c => c.Checked,
            (SSE_SvgViewModel m) => m.EnableLine,
            DualBindingMode.OneWay);
          break;
        
      }

      // The click has already flipped Checked; flipping it back leaves the state to the view model,
      // which is told the tool here and sets Checked through the one-way binding.
      button.Click += (s, e) =>
      {
        // Without this undo of the flip, the button would show checked even if the view model
        // refused or ignored the tool.
        button.Checked = !button.Checked;
        if (ViewModel != null)
          ViewModel.SelectedTool = tool;
      };

      return button;
    }

    /// <summary>
    /// Used both for the button size and for the icon lookup, so icons are fetched at the size they
    /// are shown.
    /// </summary>
    public static Size ButtonSize { get; } = new Size(32, 32);
  }
}

/*
 * Builds the editor's top toolbar: one horizontal row of toggle buttons taken from the registered
 * commands and resized to 32x32, a stretching spacer after them, and a 2-pixel bottom border
 * underneath. The constructor runs sizing, then layout, then bindings, and that order matters
 * because InitLayout assigns the button properties that InitBindings dereferences. The bindings
 * resolve against the inherited DataContext as an SvgViewModel. Each tool button is checked when
 * ActiveTool equals its tool, each mode button follows Mode, and the text and transform controls
 * show or hide according to Options.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;
using static Rhino.UI.Internal.TabPanels.SvgEditor.SvgCommands;

namespace Rhino.UI.Internal.TabPanels.SvgEditor;



/// <summary>
/// Lets a button creation call be chained with a size, as in GetButtonRepresentation(...).As(32,
/// 32).
/// </summary>
internal static class ImageButtonSizeExtensions
{
    internal static ImageToggleButton As(
        this ImageToggleButton button,
        int width,
        int height)
    {
        // Overwrites whatever Size the button was created with and returns the same instance, so
        // no new control is made.
        button.Size = new Size(width, height);
        return button;
    }
}

/// <summary>
/// The panel that contains the main toolbar
/// The toolbar is used to create new svg elements
/// in the svgview
/// </summary>
internal class SvgDashboardPanel : Panel
{
    #region toolbar buttons

    /// <summary>
    /// These properties are assigned in InitLayout, not in declarations, and stay null until it has
    /// run.
    /// </summary>
    private ImageToggleButton SelectButton { get; set; }

    private ImageToggleButton LineButton { get; set; }

    private ImageToggleButton RectangleButton { get; set; }

    private ImageToggleButton CurveButton { get; set; }

    private ImageToggleButton CircleButton { get; set; }

    private ImageToggleButton EllipseButton { get; set; }

    private ImageToggleButton PolylineButton { get; set; }

    private ImageToggleButton RotateButton { get; set; }

    private ImageToggleButton MirrorVerticalButton { get; set; }

    private ImageToggleButton MirrorHorizontalButton { get; set; }

    private ImageToggleButton TextButton { get; set; }

    private ImageToggleButton DarkModeButton { get; set; }

    private ImageToggleButton LightModeButton { get; set; }

    /// <summary>
    /// Created at construction and kept as a property so its Visible can be bound later; the other
    /// dividers come from the local Divider() helper and are not stored.
    /// </summary>
    private Rhino.UI.Controls.Divider TransformDivider { get; } = new();
    #endregion

    /// <summary>
    /// InitLayout must precede InitBindings, which binds the button properties it creates.
    /// </summary>
    internal SvgDashboardPanel(SvgView view)
    {
        SetSizing();
        InitLayout(view);
        InitBindings();
        this.UseRhinoStyle();
    }

    private void SetSizing()
    {
        // Matches the 40-pixel height given to the outer layout in InitLayout.
        Height = 40;
    }

    /// <summary>
    /// Returns a 12x24 drawable; with Draw false it is a blank spacer of the same width, otherwise
    /// it paints a vertical separator line.
    /// </summary>
    private static Control Divider(bool Draw = true)
    {
        Drawable d = new() { Size = new Size(12, 24) };

        if (!Draw) { return d; }
        d.Paint += (s, e) =>
        {
            // The line runs down the horizontal middle, inset 8 pixels at both ends: for a 0..24
            // clip rectangle it spans y=8 to y=16.
            e.Graphics.DrawLine(
                SvgStyles.Instance.FrameBackground,
                e.ClipRectangle.MiddleX,
                e.ClipRectangle.Top + 8,
                e.ClipRectangle.MiddleX,
                e.ClipRectangle.Bottom - 8);
        };

        return d;
    }

    private void InitLayout(SvgView view)
    {
        Size iconButtonSize = new(24, 24);

        // bottom border of the selection row
        var bottomBorder = new Drawable
        {
            Height = 2,
            Width = -1,
        };

        // Fills the whole repaint area, so the 2-pixel-high strip becomes a solid line across the
        // width.
        bottomBorder.Paint += (s, e) =>
            e.Graphics.FillRectangle(SvgStyles.Instance.FrameBackground, e.ClipRectangle);

        var dynamicLayout = new DynamicLayout
        {
            Spacing = new Size(2, 2),
        };

        // Everything added up to EndHorizontal goes into this single row.
        dynamicLayout.BeginHorizontal();


        #region file actions

        // The arguments false, true keep each button from stretching horizontally while letting it
        // stretch vertically. The file-action buttons are not stored because nothing binds to
        // them.
        dynamicLayout.Add(RegisteredCommands.New.GetButtonRepresentation(iconButtonSize,
            view.Model, view).As(32, 32), false, true);

        dynamicLayout.Add(RegisteredCommands.Open.GetButtonRepresentation(iconButtonSize,
            view.Model, view).As(32, 32), false, true);

        dynamicLayout.Add(RegisteredCommands.Import.GetButtonRepresentation(iconButtonSize,
            view.Model, view).As(32, 32), false, true);

        dynamicLayout.Add(RegisteredCommands.Save.GetButtonRepresentation(iconButtonSize,
            view.Model, view).As(32, 32), false, true);

        dynamicLayout.Add(RegisteredCommands.SaveAs.GetButtonRepresentation(iconButtonSize,
            view.Model, view).As(32, 32), false, true);

        dynamicLayout.Add(Divider(), false, true);
        #endregion

        #region creational buttons

        // The creation and transform buttons are kept in properties because InitBindings attaches
        // Checked and Visible bindings to them.
        SelectButton = RegisteredCommands.Select
            .GetButtonRepresentation(iconButtonSize, view.Model, view).As(32, 32);

        LineButton = RegisteredCommands.Line
            .GetButtonRepresentation(iconButtonSize, view.Model, view).As(32, 32);

        RectangleButton = RegisteredCommands.Rectangle
            .GetButtonRepresentation(iconButtonSize, view.Model, view).As(32, 32);

        CurveButton = RegisteredCommands.Curve
            .GetButtonRepresentation(iconButtonSize, view.Model, view).As(32, 32);

        CircleButton = RegisteredCommands.Circle
            .GetButtonRepresentation(iconButtonSize, view.Model, view).As(32, 32);

        EllipseButton = RegisteredCommands.Ellipse
            .GetButtonRepresentation(iconButtonSize, view.Model, view).As(32, 32);

        PolylineButton = RegisteredCommands.Polyline
            .GetButtonRepresentation(iconButtonSize, view.Model, view).As(32, 32);

        TextButton = RegisteredCommands.Text
            .GetButtonRepresentation(iconButtonSize, view.Model, view).As(32, 32);

        RotateButton = RegisteredCommands.RotateSelected
            .GetButtonRepresentation(iconButtonSize, view.Model, view).As(32, 32);

        MirrorVerticalButton = RegisteredCommands.MirrorVerticalSelected
            .GetButtonRepresentation(iconButtonSize, view.Model, view).As(32, 32);

        MirrorHorizontalButton = RegisteredCommands.MirrorHorizontalSelected
            .GetButtonRepresentation(iconButtonSize, view.Model, view).As(32, 32);

        dynamicLayout.Add(SelectButton, false, true);
        dynamicLayout.Add(LineButton, false, true);
        dynamicLayout.Add(RectangleButton, false, true);
        dynamicLayout.Add(CurveButton, false, true);
        dynamicLayout.Add(CircleButton, false, true);
        dynamicLayout.Add(EllipseButton, false, true);
        dynamicLayout.Add(PolylineButton, false, true);
        dynamicLayout.Add(TextButton, false, true);
        dynamicLayout.Add(TransformDivider, false, true);
        // Unlike the other buttons, the rotate and mirror buttons are added without scale
        // arguments, so the layout's defaults apply.
        dynamicLayout.Add(RotateButton);
        dynamicLayout.Add(MirrorVerticalButton);
        dynamicLayout.Add(MirrorHorizontalButton);

        #endregion creational buttons

        #region style buttons

        DarkModeButton = RegisteredCommands.EnableDarkMode
            .GetButtonRepresentation(iconButtonSize, view.Model, view).As(32, 32);

        LightModeButton = RegisteredCommands.EnableLightMode
            .GetButtonRepresentation(iconButtonSize, view.Model, view).As(32, 32);

        // The mode buttons are always created, because InitBindings binds them, but they are
        // placed in the row only when IncludeModes equals SvgModes.All.
        if (view.Model.Options.IncludeModes == SvgModes.All)
        {
            dynamicLayout.Add(Divider(), false, true);
            dynamicLayout.Add(LightModeButton, false, true);
            dynamicLayout.Add(DarkModeButton, false, true);
        }
        #endregion style buttons

        // A null entry with xscale true takes up the leftover width, keeping the buttons packed at
        // the left.
        dynamicLayout.Add(null!, xscale: true, yscale: false);

        dynamicLayout.EndHorizontal();

        // The outer column holds the button row, a filler that stretches vertically, and then the
        // border, which keeps the border at the bottom of the 40 pixels.
        var layout = new DynamicLayout
        {
            Height = 40,
        };
        layout.BeginVertical();
        layout.Add(dynamicLayout, true, false);
        layout.Add(null!, xscale: true, yscale: true);
        layout.Add(bottomBorder, true, false);
        layout.EndVertical();

        Content = layout;
    }

    private void InitBindings()
    {
        #region toolbar bindings
        // Checked is bool?, so each tool binding converts the equality ActiveTool == tool; only
        // the button whose tool is active appears checked.
        SelectButton.BindDataContext(b => b.Checked,
            GetToolBinding(AvailableTool.Select));

        LineButton.BindDataContext(b => b.Checked,
            GetToolBinding(AvailableTool.Line));

        RectangleButton.BindDataContext(b => b.Checked,
            GetToolBinding(AvailableTool.Rectangle));

        CurveButton.BindDataContext(b => b.Checked,
            GetToolBinding(AvailableTool.Curve));

        CircleButton.BindDataContext(b => b.Checked,
            GetToolBinding(AvailableTool.Circle));

        EllipseButton.BindDataContext(b => b.Checked,
            GetToolBinding(AvailableTool.Ellipse));

        PolylineButton.BindDataContext(b => b.Checked,
            GetToolBinding(AvailableTool.Polyline));

        TextButton.BindDataContext(b => b.Checked,
            GetToolBinding(AvailableTool.Text));

        // The mode buttons work the same way against Mode, so at most one of the two is checked.
        DarkModeButton.BindDataContext(
            b => b.Checked, GetModeBinding(SvgStyles.CurrentMode.DarkMode));

        LightModeButton.BindDataContext(
            b => b.Checked, GetModeBinding(SvgStyles.CurrentMode.LightMode));

        // The text button's visibility is recomputed from Options through IncludeTextElement.
        TextButton.BindDataContext(b => b.Visible,
            Binding.Property((SvgViewModel m) => m.Options)
                   .Convert(o => o.IncludeTextElement()));

        // The divider and the rotate and mirror buttons all use IncludeTransforms, so they appear
        // and disappear together.
        TransformDivider.BindDataContext(b => b.Visible,
            Binding.Property((SvgViewModel m) => m.Options)
                    .Convert(o => o.IncludeTransforms()));

        RotateButton.BindDataContext(b => b.Visible,
            Binding.Property((SvgViewModel m) => m.Options)
                    .Convert(o => o.IncludeTransforms()));

        MirrorVerticalButton.BindDataContext(b => b.Visible,
            Binding.Property((SvgViewModel m) => m.Options)
                    .Convert(o => o.IncludeTransforms()));

        MirrorHorizontalButton.BindDataContext(b => b.Visible,
            Binding.Property((SvgViewModel m) => m.Options)
                    .Convert(o => o.IncludeTransforms()));

        #endregion toolbar bindings
    }

    /// <summary>
    /// Used for both light and dark mode; whatever value is passed in, the result is true exactly
    /// when vm.Mode equals it.
    /// </summary>
    private static IndirectBinding<bool?> GetModeBinding(SvgStyles.CurrentMode darkMode)
        => Binding.Property((SvgViewModel vm) => vm.Mode)
                    .Convert<bool?>(m => m == darkMode);

    /// <summary>
    /// The result is true exactly when vm.ActiveTool equals the given tool.
    /// </summary>
    private static IndirectBinding<bool?> GetToolBinding(AvailableTool tool)
        => Binding.Property((SvgViewModel vm) => vm.ActiveTool)
                    .Convert<bool?>(t => t == tool);
}

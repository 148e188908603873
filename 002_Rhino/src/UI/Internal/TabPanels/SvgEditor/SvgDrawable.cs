/*
 * Draws the current SVG document into a centred square of the control. Paint clips to that square,
 * fills the workspace background, then translates and scales so the document, given in svg units,
 * fills the square. If the DataContext is not an SvgViewModel, only the background is painted.
 */
using System.Collections.ObjectModel;
using Eto.Drawing;
using Eto.Forms;


namespace Rhino.UI.Internal.TabPanels.SvgEditor;
/// <summary>
/// Drawable that hosts the canvas and elements.
/// </summary>
internal class SvgDrawable : Drawable
{
    /// <summary>
    /// Size of the workspace in svg units, used to compute the drawing scale
    /// </summary>
    internal float PixelSize { get; set; }

    /// <summary>
    /// For example, with Bounds 800x600 the square is 600 wide; with PixelSize 300 this gives a
    /// Scale of 2. A PixelSize of 0 produces an infinite or NaN float rather than an exception.
    /// </summary>
    protected float Scale => GetDrawingArea().Width / PixelSize;

    protected float GetSmallestDimension(RectangleF rect)
        => rect.Width < rect.Height ? rect.Width : rect.Height;

    #region Elements
    internal ObservableCollection<InteractiveSvgElement> DataStore { get; set; } = [];

    internal ElementDisplay Display { get; }
    #endregion

    private SvgViewModel? Model => DataContext as SvgViewModel;

    /// <summary>
    /// Initializes a new instance of the <see cref="SvgDrawable"/> class.
    /// </summary>
    internal SvgDrawable()
    {
        CanFocus = true;
        Display = new();
    }
    internal virtual RectangleF GetDrawingArea()
    {
        // With Bounds 800x600, len is 600, x is 100 and y is 0, giving (100, 0, 600, 600).
        var len = GetSmallestDimension(Bounds);
        var x = (Bounds.Width - len) / 2;
        var y = (Bounds.Height - len) / 2;
        return new RectangleF(x, y, len, len);
    }

    /// <summary>
    /// Takes the smallest dimension straight from Bounds instead of calling GetDrawingArea, so an
    /// override of GetDrawingArea does not change it.
    /// </summary>
    protected virtual float GetWorkspaceScale(SvgPixelEquivalent equivalent = SvgPixelEquivalent.Svg)
    {
        var clientArea = Bounds;
        var len = clientArea.Width < clientArea.Height ? clientArea.Width : clientArea.Height;

        return len / PixelSize;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        var drawingArea = GetDrawingArea();
        // The clip is set before the fill, so filling the whole Bounds paints only the square.
        e.Graphics.SetClip(drawingArea);

        e.Graphics.FillRectangle(SvgStyles.Instance.GetBrush(SvgStyles.Instance.WorkspaceBackground), Bounds);

        // The translation comes before the scale, so the offset stays in pixels while the later
        // drawing is scaled.
        e.Graphics.TranslateTransform(drawingArea.Left, drawingArea.Top);
        e.Graphics.ScaleTransform(Scale);

        if (Model is not null)
        {
            Display.DrawElementsPass(Model.CurrentDocument, e.Graphics, 1f);
        }

        base.OnPaint(e);
    }
}

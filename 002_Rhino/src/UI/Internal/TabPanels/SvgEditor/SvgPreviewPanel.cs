/*
 * Builds a side panel of SVG preview toggle buttons. It has one row for each pixel size enabled in
 * the options, plus a full-resolution row that is always present. Each row pairs a button with a
 * label that turns bold when the model's PixelTabSize matches that row. InitLayout creates the
 * buttons and arranges them under a divider. InitBindings wires model events so UpdatePreviews
 * redraws the buttons and the panel picks up new colors when Mode changes.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  internal class SvgPreviewPanel : SvgTabPanel
  {
    internal SvgPreviewPanel(SvgView view, SvgViewOptions options) : base(view, options)
    {
      SetSizing();
    }

    private void SetSizing()
    {
      // In Eto, -1 means automatic sizing, so the width is left to the parent layout.
      Width = -1;
    }

    protected override void InitLayout(SvgView view, SvgViewOptions options)
    {
      // All four buttons are created even when some sizes are disabled in the options; only the
      // rows added below depend on the flags.
      LowestResToggle = SvgCommands.RegisteredCommands.LowestResolutionPreview.GetButtonRepresentation(new Size(16, 16), view.Model, view, false, true);
      LowResToggle =SvgCommands.RegisteredCommands.LowResolutionPreview.GetButtonRepresentation(new Size(24,24), view.Model, view, false, true);
      MedResToggle = SvgCommands.RegisteredCommands.MediumResolutionPreview.GetButtonRepresentation(new Size(48, 48), view.Model, view, false, true);
      HighestResToggle = SvgCommands.RegisteredCommands.HighestResolutionPreview.GetButtonRepresentation(new Size(96, 96), view.Model, view, false, true);

   
      var lowestResLabel = new Label() { Text = $"16x16 px" };
      var lowResLabel = new Label() { Text = $"24x24 px" };
      var medResLabel = new Label() { Text = $"48x48 px" };
      var highResLabel = new Label() { Text = $"SVG" };

      lowestResLabel.BindDataContext(l => l.TextColor, GetTextBinding());
      lowResLabel.BindDataContext(l => l.TextColor, GetTextBinding());
      medResLabel.BindDataContext(l => l.TextColor, GetTextBinding());
      highResLabel.BindDataContext(l => l.TextColor, GetTextBinding());

      // The converter ignores the bound value and reads Model.PixelTabSize through GetFont.
      // Binding to PixelTabSize only makes it re-run on change. For example, when PixelTabSize
      // becomes px24, only the 24x24 label gets a bold font.
      lowestResLabel.BindDataContext(l => l.Font, Binding.Property((SvgViewModel vm) => vm.PixelTabSize).Convert(m => GetFont(lowestResLabel, SvgPixelEquivalent.px16), null));
      lowResLabel.BindDataContext(l => l.Font, Binding.Property((SvgViewModel vm) => vm.PixelTabSize).Convert(m => GetFont(lowResLabel, SvgPixelEquivalent.px24), null));
      medResLabel.BindDataContext(l => l.Font, Binding.Property((SvgViewModel vm) => vm.PixelTabSize).Convert(m => GetFont(medResLabel, SvgPixelEquivalent.px48), null));
      highResLabel.BindDataContext(l => l.Font, Binding.Property((SvgViewModel vm) => vm.PixelTabSize).Convert(m => GetFont(highResLabel, SvgPixelEquivalent.Svg), null));

      var layout = new TableLayout() { Padding = new Padding(4,4), Spacing = new Size(4, 4) };

      if(options.PreviewSizes.HasFlag(SvgPreviewSizes.px16)) layout.Rows.Add(new TableRow(LowestResToggle, lowestResLabel));
      if (options.PreviewSizes.HasFlag(SvgPreviewSizes.px24)) layout.Rows.Add(new TableRow(LowResToggle, lowResLabel));
      if (options.PreviewSizes.HasFlag(SvgPreviewSizes.px48)) layout.Rows.Add(new TableRow(MedResToggle, medResLabel));
      // The SVG row is added unconditionally, so the table always has at least one row.
      layout.Rows.Add(new TableRow(HighestResToggle, highResLabel));

      var holder = new DynamicLayout() { Spacing = new Size(8, 8)};
    
      holder.BeginVertical();
      // The divider stretches horizontally, while the preview table takes the vertical space.
      holder.Add(Divider(), true, false);
      holder.Add(layout, false, true);
      holder.EndVertical();
      Content = holder;
    }

    /// <summary>
    /// Keeps the label's current family and size and only switches bold on or off. It falls back to
    /// Arial 8 when the label has no font.
    /// </summary>
    private Font GetFont(Label label, SvgPixelEquivalent equiv) =>
      label?.Font != null
        ? new Font(label.Font.Family, label.Font.Size, Model.PixelTabSize == equiv ? FontStyle.Bold : FontStyle.None)
        : new Font("Arial", 8);

    /// <summary>
    /// The mode value is discarded; binding to Mode just re-reads WorkspaceForeground whenever the
    /// mode changes.
    /// </summary>
    private static IndirectBinding<Color?> GetTextBinding() =>
      Binding.Property((SvgViewModel vm) => vm.Mode)
        .Convert(m => (Color?)SvgStyles.Instance.WorkspaceForeground);

    protected override void InitBindings(SvgView view, SvgViewOptions options)
    {
      Model.OnElementChange += (s, e) => UpdatePreviews();
      this.BindDataContext(t => t.BackgroundColor, Binding.Property((SvgViewModel vm) => vm.Mode).Convert(m => SvgStyles.Instance.WorkspaceBackground));
      this.Model.PropertyChanged += (s, e) =>
      {
        if (e.PropertyName != nameof(SvgViewModel.Mode)) return;
        // RenderedMode starts null, so the first Mode notification always redraws. Later
        // notifications carrying the already rendered mode are skipped.
        if (RenderedMode == Model.Mode) return;
        RenderedMode = Model.Mode;
        Content.Invalidate(true);
        UpdatePreviews(true);
      };
    }

    private SvgStyles.CurrentMode? RenderedMode { get; set; } = null;

   

    public void UpdatePreviews(bool includeMask = true)
    {
      // The model is rendered once at 96, and the smaller previews are scaled from that one image.
      // If rendering returns null, every button keeps its previous image.
      var img = ImageUtils.RenderImage(Model, 96);
      if (img == null) return;
      if (Model.Options.PreviewSizes.HasFlag(SvgPreviewSizes.px16))
      {
        // This block runs under the same px16 flag check that decided whether its row was added,
        // and likewise for the 24 and 48 blocks below.
        LowestResToggle.Image = img.WithSize(16, 16);
        LowestResToggle.BackgroundColor = Colors.Transparent;
        LowestResToggle.MaskImageWithBackgroundColorWhenDisabled = includeMask;
      }
      if (Model.Options.PreviewSizes.HasFlag(SvgPreviewSizes.px24))
      {
        LowResToggle.Image = img.WithSize(24, 24);
        LowResToggle.BackgroundColor = Colors.Transparent;
        LowResToggle.MaskImageWithBackgroundColorWhenDisabled = includeMask;
      }
      if (Model.Options.PreviewSizes.HasFlag(SvgPreviewSizes.px48))
      {
        MedResToggle.Image = img.WithSize(48, 48);
        MedResToggle.BackgroundColor = Colors.Transparent;
        MedResToggle.MaskImageWithBackgroundColorWhenDisabled = includeMask;
      }
      HighestResToggle.Image = img;
      HighestResToggle.BackgroundColor = Colors.Transparent;
      HighestResToggle.MaskImageWithBackgroundColorWhenDisabled = includeMask;
    }

    public ImageToggleButton LowestResToggle { get; set; }
    public ImageToggleButton LowResToggle { get; set; }
    public ImageToggleButton MedResToggle { get; set; }
    public ImageToggleButton HighestResToggle { get;set; }

    /// <summary>
    /// A 2-pixel-high strip of automatic width, filled with FrameBackground over the clip
    /// rectangle, which sets its own Enabled to false each time it paints.
    /// </summary>
    private static Control Divider()
    {
      var divider =  new Drawable()
      {
        Size = new Size(-1, 2),
      };

      divider.Paint += (s, e) =>
      {
        e.Graphics.FillRectangle(SvgStyles.Instance.FrameBackground, e.ClipRectangle);
        divider.Enabled = false;
      };
      return divider;
    }
  }
}

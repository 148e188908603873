/*
 * Builds the material column cell of the layer list: a round material preview beside the material
 * name. Static IndirectBinding pairs link each control property to a LayerItem property, so the
 * same binding objects serve every cell. OnCreateCell wires them when a cell control is made.
 * OnConfigureCell pushes the current row's values into the controls each time a control is
 * configured for a row. Text color and font come from delegates that depend on the platform and
 * the layer's state.
 */
using Eto.Forms;
using Eto.Drawing;
using Rhino.UI.Controls;
using Rhino.ApplicationSettings;
using Rhino.Runtime;

#pragma warning disable 1591

namespace Rhino.UI.DialogPanels
{
    class LayerMaterialCell : CustomCell
    {
        /// <summary>
        /// Each control-side binding is paired with a data-side binding in a BindDataContext call:
        /// preview image with dynamic icon, placeholder flag with placeholder flag, label color and
        /// font with the delegates below.
        /// </summary>
        static readonly IndirectBinding<string> s_MaterialNameBinding = Binding.Property<LayerItem, string>(m => m.MaterialName);
        static readonly IndirectBinding<Font> s_LabelFontBinding = Binding.Property<StaticAlignedLabel, Font>(m => m.Font);
        static readonly IndirectBinding<Color> s_LabelTextColorBinding = Binding.Property<StaticAlignedLabel, Color>(m => m.TextColor);
        static readonly IndirectBinding<Image> s_MaterialImageBinding = Binding.Property<LayerRenderMaterialDrawable, Image>(m => m.MaterialImage);
        static readonly IndirectBinding<Image> s_MaterialDynamicIconBinding = Binding.Property<LayerItem, Image>(m => m.MaterialDynamicIcon);
        static readonly IndirectBinding<bool> s_ShowPlaceholderBinding = Binding.Property<LayerRenderMaterialDrawable, bool>(m => m.ShowPlaceholder);
        static readonly IndirectBinding<bool> s_ShowMaterialPlaceholderBinding = Binding.Property<LayerItem, bool>(m => m.ShowMaterialPlaceholder);
        /// <summary>
        /// Reference layers get the disabled text color.
        /// </summary>
        static readonly IndirectBinding<Color> s_TextColorBinding =
          Binding.Delegate<LayerItem, Color>(m => TextColor(!m.IsReferenceLayer));
        static readonly IndirectBinding<Font> s_FontBinding =
          Binding.Delegate<LayerItem, Font>(m => TextFont(m));

        protected override global::Eto.Forms.Control OnCreateCell(CellEventArgs args)
        {
            base.OnCreateCell(args);

            var material = new LayerRenderMaterialDrawable();
            // The drawable's image and placeholder flag follow the row's LayerItem, so the preview
            // changes when the row's data does.
            material.BindDataContext(s_MaterialImageBinding, s_MaterialDynamicIconBinding);
            material.BindDataContext(s_ShowPlaceholderBinding, s_ShowMaterialPlaceholderBinding);

            var label = new StaticAlignedLabel
            {
                VerticalAlignment = VerticalAlignment.Center,
                Wrap = WrapMode.None
            };
            // Name, color and font all read from the row's LayerItem data context.
            label.TextBinding.BindDataContext(s_MaterialNameBinding);
            label.BindDataContext(s_LabelTextColorBinding, s_TextColorBinding);
            label.BindDataContext(s_LabelFontBinding, s_FontBinding);

            // The preview keeps its fixed size, and the label cell is marked to scale so it takes
            // the remaining width; the spacing sets 2 units between them.
            var table = new TableLayout
            {
                Padding = Padding.Empty,
                Spacing = new Size(2, 0),
                Rows =
                {
                    new TableRow(new TableCell(material), new TableCell(label, true))
                }
            };
            return table;
        }

        protected override void OnConfigureCell(CellEventArgs args, Control control)
        {
            base.OnConfigureCell(args, control);
            // Destination mode copies values from the data context into the controls, refreshing a
            // reused control with the new row's data.
            if (control != null)
                control.UpdateBindings(BindingUpdateMode.Destination);
        }

        /// <summary>
        /// macOS uses system colors, while other platforms read the tree view text colors from the
        /// appearance settings.
        /// </summary>
        private static Color TextColor(bool enabled)
        {
            if (HostUtils.RunningOnOSX)
            {
              if (!enabled)
                  return SystemColors.DisabledText;

              return SystemColors.ControlText;
            }
            return ApplicationSettings.AppearanceSettings.GetPaintColor(enabled ? PaintColor.TreeViewText : PaintColor.TreeViewDisabledText).ToEto();
        }

        /// <summary>
        /// Bold marks the current layer, and also a collapsed parent of the current layer; macOS
        /// uses the small fonts and other platforms the normal ones. A null item gets the default
        /// system font.
        /// </summary>
        private static Font TextFont(LayerItem item)
        {
            var font = SystemFonts.Default();
            if (item == null)
                return font;

            if (HostUtils.RunningOnOSX)
            {
                if (item.IsCurrentLayer)
                {
                    font = Rhino.Resources.EtoFonts.SmallBoldFont;
                }
                else
                {
                    if (!item.IsExpanded && item.IsParentOfCurrentLayer)
                        font = Rhino.Resources.EtoFonts.SmallBoldFont;
                    else
                        font = Rhino.Resources.EtoFonts.SmallFont;
                }

            }
            else
            {
                if (item.IsCurrentLayer)
                {
                    font = Rhino.Resources.EtoFonts.NormalBoldFont;
                }
                else
                {
                    if (!item.IsExpanded && item.IsParentOfCurrentLayer)
                        font = Rhino.Resources.EtoFonts.NormalBoldFont;
                    else
                        font = Rhino.Resources.EtoFonts.NormalFont;
                }
            }
            return font;
        }
    }
}

/*
 * Builds an Eto panel for editing a leader annotation: a rich-text editor, a formatting toolbar,
 * and controls for curve type, landing, text gap, alignment, attach style, arrow size, leader
 * scale, arrowheads, mask and draw-forward. Most controls bind two-way to LeaderViewModel
 * properties through the panel's DataContext, so they show values only once a LeaderViewModel is
 * set there. The editor's content moves to and from the view model as an RTF string. The font and
 * bold/italic/underline controls instead read and write the editor's current selection, and they
 * refresh when the selection or text changes.
 */
using Rhino.UI.ViewModels;
using Eto.Drawing;
using Eto.Forms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using DimensionStyle = Rhino.DocObjects.DimensionStyle;
using LeaderStyle = Rhino.DocObjects.LeaderStyle;

namespace Rhino.UI.Controls
{
  public class LeaderPanel : Panel
  {
    private const float FONT_SIZE = 10f;
    private const string DEFAULT_FONT_FAMILY = "Arial";

    /// <summary>
    /// Formatting toolbar row holding the bold, italic, underline and text-field buttons; the
    /// editor's TextChanged handler refreshes its bindings so the toggle states follow the text.
    /// </summary>
    public TableLayout layout_options;

    public LeaderPanel() : base()
    {
        // Wrapping is off and the height is fixed at 100; a width of -1 leaves the width to the
        // layout.
        var textarea = new RichTextArea
        {
          SpellCheck = false,
          Wrap = false,
          Font = new Font(DEFAULT_FONT_FAMILY, FONT_SIZE),
          Size = new Eto.Drawing.Size(-1, 100),
        };

        // Custom binding: the getter serializes the whole buffer to RTF, the setter parses an RTF
        // string back into the buffer, and TextChanged is the event that signals a change.
        textarea.BindDataContext( // binding to get and set value from control
          Binding.Delegate<RichTextArea, string>(
            c =>
            {
              using (MemoryStream ms = new MemoryStream())
              {
                c.Buffer.Save(ms, RichTextAreaFormat.Rtf);
                // Save leaves the stream at its end, so the position is rewound before reading or
                // ReadToEnd would return an empty string.
                ms.Position = 0;
                return new StreamReader(ms).ReadToEnd();
              }
            },
            (c, v) =>
            {
              // A null or empty value clears the buffer instead of being parsed as RTF.
              if (string.IsNullOrEmpty(v))
                c.Buffer.Clear();
              else
                using (MemoryStream ms = new MemoryStream())
                {
                  // Encoded as UTF-8 to match the reader in the getter, so a string taken from the
                  // getter and set back round-trips.
                  byte[] rtf = Encoding.UTF8.GetBytes(v);
                  ms.Write(rtf, 0, rtf.Length);
                  // Rewound after writing so Load reads the RTF from its first byte.
                  ms.Position = 0;
                  c.Buffer.Load(ms, RichTextAreaFormat.Rtf);
                }
            },
            (c, eh) => c.TextChanged += eh,
            (c, eh) => c.TextChanged -= eh
        ),
        Binding.Property((LeaderViewModel m) => m.Text));

        // Lists every installed font family sorted by name; the family name is the item key, which
        // the selected-key binding below matches.
        var font_family_dropdown = new DropDown
        {
          DataStore = Fonts.AvailableFontFamilies.OrderBy(r => r.Name),
          ItemKeyBinding = Binding.Delegate<FontFamily,string>(m => m.Name),
        };
        // The selected key follows the editor's selection: reading returns the selection's family
        // name, and picking an entry applies that family to the selected text.
        font_family_dropdown.SelectedKeyBinding.Bind(
          Binding.Delegate<string>(
             () => textarea.SelectionFamily.Name,
             val =>
             {
               // An empty key is ignored, leaving the selection's font unchanged.
               if (string.IsNullOrEmpty(val))
                 return;
               textarea.SelectionFamily = new FontFamily(val);
               // Focus goes back to the editor so typing can continue after a font is picked.
               textarea.Focus();
             },
             eh => textarea.SelectionChanged += eh,
             eh => textarea.SelectionChanged -= eh
          )
       );

        // Text height shown with three decimals; the arrows step it by 0.5.
        var h_nmrc = new NumericUpDown { DecimalPlaces = 3, Increment = 0.5 };
        h_nmrc.BindDataContext(
          c => c.Value,
          (LeaderViewModel m) => m.TextHeight,
          DualBindingMode.TwoWay
        );
        // Shows the view model's unit-system text next to the height field.
        var label_h_units = new Label(); 
        label_h_units.BindDataContext(
          c => c.Text,
          (LeaderViewModel m) => m.TextHeightUnitSystem,
          DualBindingMode.TwoWay
        );


        // Font and height rows; the font dropdown's cell scales so it takes the spare width.
        var h = new TableLayout
        {
            Spacing = new Size(5,5),
            Rows = 
            {
                new TableRow(new Label { Text=Localization.LocalizeString("Font", 540) }, new TableCell(font_family_dropdown, true)),
                new TableRow(new Label { Text=Localization.LocalizeString("Height", 541) }, h_nmrc, label_h_units),
            }
        };

        // Bold toggle, bound to the selection's bold state rather than to the view model.
        var s = new ImageToggleButton
        {
            ToolTip = Localization.LocalizeString("Bold", 542),
            Image = Bitmap.FromResource("Rhino.UI.Resources.bold-r.png")
        };      
        // Checked is nullable; an indeterminate (null) value is written as not bold. The button
        // re-reads its state when the selection moves.
        s.CheckedBinding.Bind(
           () => textarea.SelectionBold, 
           v => textarea.SelectionBold = v ?? false,
           eh => textarea.SelectionChanged += eh,
           eh => textarea.SelectionChanged -= eh
        );

        var le = new ImageToggleButton
        {
          ToolTip = Localization.LocalizeString("Italic", 543),
          Image = Bitmap.FromResource("Rhino.UI.Resources.italic-r.png")
        };
        // Same pattern as bold, for italic.
        le.CheckedBinding.Bind(
           () => textarea.SelectionItalic, 
           v => textarea.SelectionItalic = v ?? false,
           eh => textarea.SelectionChanged += eh,
           eh => textarea.SelectionChanged -= eh
        );

        var x = new ImageToggleButton
        {
          ToolTip = Localization.LocalizeString("Underline", 544),
          Image = Bitmap.FromResource("Rhino.UI.Resources.underline-r.png")
        };
        // Same pattern as bold, for underline.
        x.CheckedBinding.Bind(
           () => textarea.SelectionUnderline, 
           v => textarea.SelectionUnderline = v ?? false,
           eh => textarea.SelectionChanged += eh,
           eh => textarea.SelectionChanged -= eh
        );

        var insert_text_field = new ImageButton
        {
          ToolTip = Localization.LocalizeString("Text fields", 545),
          Image = Bitmap.FromResource("Rhino.UI.Resources.text_field-r.png")
        };
        // Opens the text-fields form and puts its returned string in place of the current
        // selection; this requires the DataContext to be a LeaderViewModel.
        insert_text_field.Click += (sender,e) => textarea.SelectedText = ((LeaderViewModel)DataContext).ShowTextFieldsForm(this);

        // The trailing null cell takes up the spare width so the buttons stay packed at the left.
        layout_options = new TableLayout
        {
           Spacing = new Size(2,2),
           Rows = 
           {
               new TableRow(s,le,x, new Divider(), insert_text_field, new Divider(), null)
           }
        };
        // After each edit, the toggle buttons re-read bold, italic and underline from the editor.
        // This matters because typing can change the formatting at the caret without raising
        // SelectionChanged.
        textarea.TextChanged += (sender, e) =>
        {
          layout_options.UpdateBindings(BindingUpdateMode.Destination);
        };
        textarea.TextChanged += (sender, e) =>
        {
          // After each edit, the RTF getter runs and the result is pushed into
          // LeaderViewModel.Text.
          textarea.UpdateBindings(BindingUpdateMode.Source);
        };

        // GetText looks labels up by enum value, so every value the radio list shows needs an
        // entry here.
        var curvetype_labels = new Dictionary<LeaderStyle.Curve_Type, string>()
        {
          { LeaderStyle.Curve_Type.Polyline, Localization.LocalizeString("Polyline", 546) },
          { LeaderStyle.Curve_Type.Spline, Localization.LocalizeString("Spline", 547) },
          { LeaderStyle.Curve_Type.No_Curve, LOC.STR("No curve") },
        };
        // SortAlphabetically is false, so the buttons keep the enum's order rather than label
        // order.
        var curvetype_selector = new EnumRadioButtonList<LeaderStyle.Curve_Type>
        {
            Orientation = Orientation.Horizontal,
            GetText = (v) => curvetype_labels[v],
            SortAlphabetically = false
        };
        curvetype_selector.SelectedValueBinding.BindDataContext((LeaderViewModel m) => m.CurveType, DualBindingMode.TwoWay);
        CheckBox check_box = new CheckBox
        {
          Text = Localization.LocalizeString("Use landing", 549),
          ThreeState = false
        };
        // Binds whether a landing is used.
        check_box.CheckedBinding.BindDataContext((LeaderViewModel m) => m.HasLanding, DualBindingMode.TwoWay);

        var lhl = new Label
        {
          Text = Localization.LocalizeString("Length", 550),
          TextAlignment = TextAlignment.Left,
        };
        // Landing length, shown with two decimals.
        var lnmrc = new NumericUpDown { DecimalPlaces = 2 };
        lnmrc.ValueBinding.BindDataContext((LeaderViewModel m) => m.LandingLength, DualBindingMode.TwoWay);

        var tgl = new Label { Text = Localization.LocalizeString("Text gap", 551) };
        // Gap between text and leader, shown with three decimals.
        var tg_nmrc = new NumericUpDown { DecimalPlaces = 3 };
        tg_nmrc.ValueBinding.BindDataContext((LeaderViewModel m) => m.TextGap, DualBindingMode.TwoWay);

        // Landing checkbox and landing length on one row; the trailing null cell absorbs the extra
        // width.
        var group_landing = new TableLayout
        {
            Spacing = new Size(2,2),
            Rows = 
            {
                new TableRow(check_box, new Divider(), lhl, lnmrc, null)
            }
        };

        var group_textgap = new TableLayout
        {
            Spacing = new Size(2,2),
            Rows =
            {
                new TableRow(tgl, tg_nmrc, null)
            }
        };

        // Labels are defined for four alignments, but the AddValue filter below keeps only two of
        // them on screen.
        var alignment_labels = new Dictionary<LeaderStyle.Content_Alignment, string>()
        {
          { LeaderStyle.Content_Alignment.Aligned, Localization.LocalizeString("Aligned", 552) },
          { LeaderStyle.Content_Alignment.Horizontal, Localization.LocalizeString("Horizontal", 553) },
          { LeaderStyle.Content_Alignment.Rotated, Localization.LocalizeString("Rotated", 554) },
          { LeaderStyle.Content_Alignment.HorizontalToScreen, LOC.STR("Horizontal to screen") },
        };
        var contentalignment_selector = new EnumRadioButtonList<LeaderStyle.Content_Alignment>
        {
            Orientation = Orientation.Horizontal,
            GetText = (v) => alignment_labels[v]
        };
        // Rotated and HorizontalToScreen are rejected as the list is built, so only Aligned and
        // Horizontal appear as choices.
        contentalignment_selector.AddValue += (object sender, AddValueEventArgs<LeaderStyle.Content_Alignment> e) => {
          e.ShouldAdd = (e.Value != LeaderStyle.Content_Alignment.Rotated && e.Value != LeaderStyle.Content_Alignment.HorizontalToScreen);
        };
        contentalignment_selector.SelectedValueBinding.BindDataContext((LeaderViewModel m) => m.ContentAlignment, DualBindingMode.TwoWay);

        var attach_labels = new Dictionary<LeaderStyle.Attach_Style, string>()
        {
          { LeaderStyle.Attach_Style.Top, LOC.STR("Top") },
          { LeaderStyle.Attach_Style.First_Line, LOC.STR("First line") },
          { LeaderStyle.Attach_Style.Middle, LOC.STR("Middle") },
          { LeaderStyle.Attach_Style.Last_Line, LOC.STR("Last line") },
          { LeaderStyle.Attach_Style.Bottom, LOC.STR("Bottom") },
          { LeaderStyle.Attach_Style.Underlined, LOC.STR("Underlined") },
        };
        // GetText indexes attach_labels, so each attach style the dropdown lists must have a
        // label.
        var attachstyle_dropdown = new EnumDropDown<LeaderStyle.Attach_Style> {
          GetText = (v) => attach_labels[v]
        };
        attachstyle_dropdown.SelectedValueBinding.BindDataContext((LeaderViewModel m) => m.AttachStyle, DualBindingMode.TwoWay);

        
        var arrow_size_lbl = new Label {Text = LOC.STR("Arrow size")};
        // Arrow size, shown with two decimals.
        var arrow_size_nmrc = new NumericUpDown {DecimalPlaces = 2};
        arrow_size_nmrc.ValueBinding.BindDataContext((LeaderViewModel m) => m.ArrowSize, DualBindingMode.TwoWay);

        var group_arrow_size = new TableLayout
        {
            Spacing = new Size(2,2),
            Rows = 
            {
                new TableRow(arrow_size_lbl, arrow_size_nmrc, null)
            }
        };

        var leader_scale_lbl = new Label {Text = LOC.STR("Leader scale")};
        // Leader scale, shown with three decimals.
        var leader_scale_nmrc = new NumericUpDown{DecimalPlaces=3};
        leader_scale_nmrc.ValueBinding.BindDataContext((LeaderViewModel m) => m.LeaderScale, DualBindingMode.TwoWay);

        var group_leader_scale = new TableLayout {
          Spacing = new Size(2, 2),
          Rows =
          {
            new TableRow(leader_scale_lbl, leader_scale_nmrc, null)
          }
        };

        var arrowblockname_dropdown = new DropDown();
        // The list of block names comes from the view model, and the chosen entry goes back as an
        // index into that list.
        arrowblockname_dropdown.BindDataContext(c => c.DataStore, (LeaderViewModel m) => m.ArrowBlockNames, DualBindingMode.TwoWay);
        arrowblockname_dropdown.SelectedIndexBinding.BindDataContext((LeaderViewModel m) => m.ArrowBlockListSelectedIndex, DualBindingMode.TwoWay);

        var arrowhead_control = new AnnotationArrowheadControl();
        arrowhead_control.SelectedValueBinding.BindDataContext((LeaderViewModel m) => m.ArrowheadType, DualBindingMode.TwoWay);
        // Keeps the block dropdown in step with the arrowhead choice. Because SelectedIndex is
        // bound two-way, the index changes made here also reach ArrowBlockListSelectedIndex.
        arrowhead_control.SelectedIndexChanged += (object sender, EventArgs args) =>
            {
                var panel = sender as AnnotationArrowheadControl;
                var v = panel.SelectedValue;
                // For a user-block arrowhead, the dropdown is enabled. If nothing is selected, the
                // first name is chosen; an empty or null list leaves the index at -1.
                if (DimensionStyle.ArrowType.UserBlock == v)
                {
                    arrowblockname_dropdown.Enabled = true;
                    if (arrowblockname_dropdown.SelectedIndex == -1)
                    {
                        if (arrowblockname_dropdown.DataStore != null && arrowblockname_dropdown.DataStore.Any())
                        {
                            arrowblockname_dropdown.SelectedIndex = 0;
                        }
                    }

                }
                else
                {
                    // Any other arrowhead clears the block choice to -1 and disables the dropdown.
                    arrowblockname_dropdown.SelectedIndex = -1;
                    arrowblockname_dropdown.Enabled = false;
                }
            };

        var user_block_label = new Label { Text =Localization.LocalizeString("User arrow block", 561) , TextAlignment = TextAlignment.Left};

        /// MASK
        var mask_checkbox = new CheckBox { Text = LOC.STR("Mask") };
        mask_checkbox.CheckedBinding.BindDataContext((LeaderViewModel m) => m.DrawMask, DualBindingMode.TwoWay);
        // MinValue 0 keeps the mask offset from going negative.
        var mask_offset = new NumericUpDown { DecimalPlaces = 2, MinValue = 0, Increment = 0 };
        mask_offset.ValueBinding.BindDataContext((LeaderViewModel m) => m.MaskOffset, DualBindingMode.TwoWay);
        var mask_type = new TextMaskControl();
        mask_type.SelectedValueBinding.BindDataContext((LeaderViewModel m) => m.MaskType, DualBindingMode.TwoWay);

        // Mask checkbox, offset and mask type on one row, separated by dividers.
        var mask_control = new TableLayout
        {
          Spacing = new Size(5, 5),
          Rows = { new TableRow
            {
              Cells = { mask_checkbox, new Divider(), mask_offset, new Divider(), mask_type }
            } 
          }
        };
        /// MASK

        /// DRAWFORWARD
        var draw_forward_checkbox = new CheckBox { Text = LOC.STR("Draw forward") };
        draw_forward_checkbox.CheckedBinding.BindDataContext((LeaderViewModel m) => m.DrawForward, DualBindingMode.TwoWay);
        /// DRAWFORWARD

        textarea.Focus();

        // Rows go from top to bottom; only the editor row sets ScaleHeight, so extra vertical
        // space goes to the text. The single-element arrays each become a one-control row.
        Content = new TableLayout
        {
            Spacing = new Size(5,5),
            Rows =
            {
                h,
                layout_options,
                new TextSymbolLayout(textarea),
                new TableRow { ScaleHeight = true, Cells = { textarea } },
                new Divider(),
                new [] {curvetype_selector},
                new Divider(),
                group_landing,
                new Divider(),
                group_textgap,
                new Divider(),
                new [] { contentalignment_selector },
                new Divider(),
                new [] { attachstyle_dropdown },
                new Divider(),
                group_arrow_size,
                new Divider(),
                group_leader_scale,
                new Divider(),
                new[] { arrowhead_control },
                new[] { arrowblockname_dropdown },
                mask_control,
                new TableRow {Cells = {draw_forward_checkbox}}
            }
        };
    }
  }
}

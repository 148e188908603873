/*
 * Builds the property panel for a text dot. Its controls bind to a TextDotViewModel data context:
 * a font drop-down, a whole-pixel height spinner, a text area for the dot text and a second text
 * area for secondary text. The constructor flag changes the label wording and the height row
 * layout, and makes the panel focus the main text box once it has loaded. The main text area's
 * font follows the view model's FontFace through a converter, so the typed text previews in the
 * chosen face.
 */
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.UI.ViewModels;
using System;

namespace Rhino.UI.Controls
{
  class TextDotPanel : Panel
  {

    /// <summary>
    /// Set once by the constructor and read both while building the layout and later in the
    /// LoadComplete handler.
    /// </summary>
    private bool CalledFromDotCommand { get; set; }

    public TextDotPanel(bool calledFromDotCommand = false)
    {
      CalledFromDotCommand = calledFromDotCommand;
      // Items whose text ends with a space plus the not-installed marker get that suffix removed
      // from their key, so the key matches the plain font name.
      var notInstalledSuffix = $" {AnnotationViewModel.NotInstalledString}";
      var font_drop_down = new DropDown
      {
        ItemKeyBinding = Binding.Delegate<object, string>(m =>
        {
          if (m is FontQuartet q)
            return q.QuartetName;

          // Items that are not quartets use their string form, and a null item becomes an empty
          // string instead of throwing.
          var text = (m ?? "").ToString();
          if (!text.EndsWith(notInstalledSuffix))
            return text;

          // Example: an item reading "Foo" plus the suffix gets the key "Foo", while
          // ItemTextBinding still shows the suffix in the list.
          return text.Substring(0, text.Length - notInstalledSuffix.Length);
        }),
        ItemTextBinding = Binding.Delegate<object, string>(m => (m is FontQuartet q) ? q.QuartetName : (m ?? "").ToString()),
        Width = 100,
        ToolTip = Localization.LocalizeString("Font for dot text", 19)
      };

      // The items and the selected key both come from the view model, and FontFaceQuartetKey is
      // matched against the keys that ItemKeyBinding produces.
      font_drop_down.BindDataContext(c => c.DataStore, (TextDotViewModel m) => m.FontDataStore);
      font_drop_down.BindDataContext(c => c.SelectedKey, (TextDotViewModel m) => m.FontFaceQuartetKey);
      font_drop_down.FormatItem += (s, e) => AnnotationPanel.FormatFontDropDownItems(e, font_drop_down);

      // Only whole pixel heights are allowed: no decimals, steps of 1, and values limited to the
      // range 3 to 2048.
      var elevation_height = new NumericUpDownWithUnitParsing(true)
      {
        Width = 64,
        MinValue = 3,
        MaxValue = 2048,
        ToolTip = Localization.LocalizeString("Height in pixels for dot text", 20),
        DecimalPlaces = 0,
        Increment = 1,
        AutoDetectPropertyPanelEmbedding = true
      };
      elevation_height.ValueBinding.BindDataContext((TextDotViewModel m) => m.PixelHeight);

      var label_font = new Label { Text = Localization.LocalizeString("Font:", 21), VerticalAlignment = VerticalAlignment.Center };
      var tc1 = new TableCell(font_drop_down, true);

      var label_height = new Label { Text = Localization.LocalizeString("Height:", 22), VerticalAlignment = VerticalAlignment.Center };

      var tl = new TableLayout
      {
        Spacing = new Eto.Drawing.Size(5, 5)
      };

      // In the dot command variant the labels have no colons, and the spinner sits in a nested
      // table with a trailing empty cell, so the spare width goes to that cell rather than to the
      // spinner.
      if (CalledFromDotCommand)
      {
        label_font.Text = Localization.LocalizeString("Font", 5590);
        label_height.Text = Localization.LocalizeString("Height", 5591);
        tl.Rows.Add(new TableRow(label_font, tc1));
        tl.Rows.Add(new TableRow(label_height, new TableLayout(new TableRow(elevation_height, null))));
      }
      else
      {
        tl.Rows.Add(new TableRow(label_font, tc1));
        tl.Rows.Add(new TableRow(label_height, elevation_height));
      }

      var text_area = new TextArea { SpellCheck = false };
      text_area.ToolTip = Localization.LocalizeString("Text to display in dot", 23);
      text_area.Height = 48;
      text_area.Wrap = true;

      text_area.BindDataContext(c => c.Text, (TextDotViewModel m) => m.Text);
      // Converter: it keeps the current font size when it is positive and otherwise uses 12, and
      // it falls back to Arial when the face is blank. It tries a Rhino regular quartet font first
      // and otherwise makes a plain Eto font by name; any exception gives a null font.
      text_area.BindDataContext(c => c.Font,
        Binding.Property<TextDotViewModel, string>(m => m.FontFace)
          .Convert(ff =>
          {
            try
            {
              var size = text_area.Font?.Size is float s && s > 0 ? s : 12;
              var name = string.IsNullOrWhiteSpace(ff) ? "Arial" : ff;
              var f = Rhino.DocObjects.Font.FromQuartetProperties(name, false, false);
              if (f is not null)
                return f.ToEto(size);
              return new Eto.Drawing.Font(name, size);
            }
            catch
            {
              return null;
            }
          })
    );

      // Despite its name, this is a second multi-line text area bound to Text2, the secondary
      // text.
      var label_dots = new TextArea { SpellCheck = false };
      label_dots.ToolTip = Localization.LocalizeString("Secondary text for dot", 24);
      label_dots.Height = 100;
      label_dots.Wrap = true;
      label_dots.BindDataContext(c => c.Text, (TextDotViewModel m) => m.Text2);

      var primary = new Label { Text = Localization.LocalizeString("Display text", 25) };
      var secondary = new Label { Text = Localization.LocalizeString("Secondary text", 26) };

      // Alignment is set after load. When the panel is opened by the dot command, focus moves to
      // the main text box so typing can start at once.
      LoadComplete += (sender, e) =>
      {
        primary.TextAlignment = TextAlignment.Left;
        secondary.TextAlignment = TextAlignment.Left;

        if (CalledFromDotCommand)
        {
          text_area.Focus();
        }
      };

      // The main text row scales with the panel height, while the secondary text row keeps its
      // fixed height of 100.
      Content = new RhinoPropertiesPageTableLayout
      {
        Rows =
        {
          tl,
          primary,
          new TableRow
          {
            Cells =
            {
              text_area
            },
            ScaleHeight = true
          },
          secondary,
          new TableRow
          {
            Cells =
            {
              label_dots
            },
            ScaleHeight = false
          }
        }
      };
    }
  }
}

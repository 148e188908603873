/*
 * Edits a TextEntity's rich text in an Eto rich text area that starts from the entity's RTF, with
 * a font-quartet drop-down and bold, italic and underline toolbar commands that change the current
 * selection. Every text change, caret move and family change calls log, which copies the editor's
 * raw RTF into the lower text area and fills two read-only boxes: one with the entity's
 * first-character font, the other with the selection font. The entity is not written while the
 * dialog is open; close copies the editor's RTF into it and then ends the dialog.
 */
using System;

using Rhino.Commands;
using Rhino.Geometry;
using Rhino.UI.Annotations;
using Rhino.DocObjects;
using Rhino.Display;

using Eto.Forms;
using Eto.Drawing;

namespace AnnotationsUI
{
  /// <summary>
  /// Modal editor that writes the edited RTF back to the TextEntity only when it is closed through
  /// OK.
  /// </summary>
  class AnnotationTextCommandDialog : Dialog<Result>
  {
    TextEntity textEntity;

    DropDown fontquartetsDropDown;
    RichTextArea textEntityEdit;
    TextArea logTextArea;
    TextBox infoTextBox;
    TextBox infoTextBox2;

    public AnnotationTextCommandDialog(TextEntity textEntity)
    {
      ClientSize = new Eto.Drawing.Size(1000, 800);
      this.textEntity = textEntity;

      // Key and text both bind to the quartet name, so setting SelectedKey to a quartet name
      // selects the matching item.
      fontquartetsDropDown = new DropDown
      {
        ItemKeyBinding = Binding.Delegate<FontQuartet, string>(fq => fq.QuartetName),
        ItemTextBinding = Binding.Delegate<FontQuartet, string>(fq => fq.QuartetName)
      };
      fontquartetsDropDown.DataStore = Functions.FontQuartets;

      // When the entity has no first-character font, the Rhino default font is used, so the
      // drop-down and both text areas always start from some font.
      var currentFont = this.textEntity.FirstCharFont ?? Functions.DefaultRhinoFont;
      fontquartetsDropDown.SelectedKey = currentFont.QuartetName;
      // Only the typeface is taken from the converted Rhino font and the size is given explicitly,
      // for example 20 for the editor and 12 for the log.
      Func<Rhino.DocObjects.Font, float, Eto.Drawing.Font> etoFont = (rf,size) => new Eto.Drawing.Font(Functions.FontToEto(rf).Typeface, size);

      textEntityEdit = new RichTextArea { Font = etoFont(currentFont, 20) };

      // A null or blank RichText leaves the editor empty, keeping the font set above.
      if (!string.IsNullOrWhiteSpace(this.textEntity.RichText))
      {
        textEntityEdit.Rtf = this.textEntity.RichText;
      }

      logTextArea = new TextArea { Font = etoFont(currentFont, 12) };
      infoTextBox = new TextBox { ReadOnly = true };
      infoTextBox2 = new TextBox { ReadOnly = true };

      textEntityEdit.TextChanged += (s, e) => { log(); };
      // Logging on caret moves as well lets the selection-font box follow the caret even when the
      // text does not change.
      textEntityEdit.CaretIndexChanged += (s, e) => { log(); };

      Content = new StackLayout
      {
        Items =
        {
          new StackLayoutItem(fontquartetsDropDown, expand:false),
          new StackLayoutItem(textEntityEdit, expand:false),
          new StackLayoutItem(logTextArea, expand:true),
          new StackLayoutItem(infoTextBox, expand:false),
          new StackLayoutItem(infoTextBox2, expand:false)
        }
       ,HorizontalContentAlignment = HorizontalAlignment.Stretch
      };

      // Changing the family builds a Rhino font from the chosen quartet name and the selection's
      // current bold and italic flags, so the weight and slant carry over. Only the resulting
      // typeface is applied, so the size of 20 passed to etoFont does not change the selection's
      // size.
      fontquartetsDropDown.SelectedKeyChanged += (s, e) =>
      {
        var d = (fontquartetsDropDown.SelectedValue as FontQuartet).QuartetName;
        var nf = (Functions.RhinoFont(d
          , textEntityEdit.SelectionBold
          , textEntityEdit.SelectionItalic
          ));
        var ef = etoFont(nf, 20);
        textEntityEdit.SelectionTypeface = ef.Typeface;
        log();
      };

      Eto.Forms.Command btBoldCommand = new Eto.Forms.Command
      {
        ToolBarText = "B"
      };
      btBoldCommand.Executed += (s, e) => { textEntityEdit.SelectionBold = !textEntityEdit.SelectionBold; };


      Eto.Forms.Command btItalicCommand = new Eto.Forms.Command
      {
        ToolBarText = "I"
      };
      btItalicCommand.Executed += (s, e) => { textEntityEdit.SelectionItalic = !textEntityEdit.SelectionItalic; };


      Eto.Forms.Command btUndelineCommand = new Eto.Forms.Command
      {
        ToolBarText = "U"
      };
      btUndelineCommand.Executed += (s, e) => { textEntityEdit.SelectionUnderline = !textEntityEdit.SelectionUnderline; };


      Eto.Forms.Command btOKCommand = new Eto.Forms.Command
      {
        ToolBarText = "Ok"
      };
      // Only OK goes through close, so the RTF is written back to the entity only on OK.
      btOKCommand.Executed += (s, e) => { close(Result.Success); };

      Eto.Forms.Command btCancelCommand = new Eto.Forms.Command
      {
        ToolBarText = "Cancel"
      };
      // Returns Result.Cancel as the dialog result.
      btCancelCommand.Executed += (s, e) => { Close(Result.Cancel); };


      var toolbar = new ToolBar();
      toolbar.Items.Add(btBoldCommand);
      toolbar.Items.Add(btItalicCommand);
      toolbar.Items.Add(btUndelineCommand);
      toolbar.Items.Add(btOKCommand);
      toolbar.Items.Add(btCancelCommand);

      ToolBar = toolbar;

      // Fills the log and info boxes once before the first edit.
      log();
    }

    void log()
    {
      logTextArea.Text = textEntityEdit.Rtf;

      Rhino.DocObjects.Font currentFont = textEntity.FirstCharFont;
      // When the entity has no first-character font, this box keeps whatever text it already had.
      if (currentFont != null)
      {
        infoTextBox.Text = $"Rhino: fcf qn:{ currentFont.QuartetName}, fam:{ currentFont.FamilyName}, face:{currentFont.FaceName}, " +
          $"b:{ currentFont.Bold }, i:{ currentFont.Italic }, u:{ currentFont.Underlined }";
      }

      Eto.Drawing.Font selectionFont = textEntityEdit.SelectionFont;
      if (selectionFont != null)
      {
        infoTextBox2.Text = $"Eto: selection: fam:{ selectionFont.FamilyName}, face:{selectionFont.Typeface.Name}, " +
          $"b:{ selectionFont.Bold }, i:{ selectionFont.Italic }, u:{ selectionFont.Underline }";
      }
    }

    /// <summary>
    /// Writes the edited RTF to the entity, then closes the dialog with the given result.
    /// </summary>
    void close(Rhino.Commands.Result result)
    {
      textEntity.RichText = textEntityEdit.Rtf;

      Close(result);
    }
  }
}

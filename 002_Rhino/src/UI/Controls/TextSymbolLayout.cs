/*
 * Builds a small picker of special characters (degree, radius, diameter, plus-minus, superscript 2
 * and 3) that inserts the chosen character into a plain or rich text area. Both constructors pass
 * Init an insert action, and Init wires every button, or the single drop-down, to one shared
 * handler. That handler inserts the text, then returns focus to the text control and to this
 * layout.
 */
using System;
using System.Linq;
using Eto.Drawing;
using Eto.ExtendedRichTextArea;
using Eto.Forms;
using Rhino.Runtime;

namespace Rhino.UI.Controls
{
  internal class TextSymbolLayout : TableLayout
  {
    public TextSymbolLayout(TextArea textarea, bool asDropDown)
    {
      if (textarea == null)
        throw new ArgumentNullException(Localization.LocalizeString("TextArea textarea parameter to TextSymbolLayout constructor", 12));

      Init(textarea, text =>
      {
        // Replaces the current selection with the symbol, then places the caret one position past
        // the selection end.
        textarea.SelectedText = text;
        textarea.CaretIndex = textarea.Selection.End + 1;
      },
      asDropDown);
    }

    public TextSymbolLayout(ExtendedRichTextArea richTextArea, bool asDropDown)
    {
      if (richTextArea == null)
      {
        throw new ArgumentNullException("richTextArea");
      }
      // Rich text areas insert through their own InsertText method.
      Init(richTextArea, richTextArea.InsertText, asDropDown);
    }

    private void Init(Control control, Action<string> insertText, bool asDropDown)
    {
      EventHandler<EventArgs> EventHandler = (s, ea) =>
      {
        // In drop-down mode the selected item's key is inserted. In button mode the clicked
        // button's caption is inserted.
        insertText(asDropDown ? ((s as DropDown).SelectedKey) : ((s as Button).Text));
        control.Focus();
        Focus();
      };
      
      if (asDropDown)
      {
        DropDown dropDown = new DropDown();
        dropDown.Items.Add(Rhino.Symbols.DegreeSymbol.ToString());
        dropDown.Items.Add(Rhino.Symbols.RadiusSymbol.ToString());
        dropDown.Items.Add(Rhino.Symbols.DiameterSymbol.ToString());
        dropDown.Items.Add(Rhino.Symbols.PlusMinusSymbol.ToString());
        dropDown.Items.Add('²'.ToString());
        dropDown.Items.Add('³'.ToString());

        // Index 0 is selected before the change handler is attached, so this initial selection
        // does not mark a pending insert.
        dropDown.SelectedIndex = 0;
        var symbolDropDown = dropDown;
        var selectionChanged = false;
        symbolDropDown.SelectedIndexChanged += (s, ea) => { selectionChanged = true; };
        // The symbol is inserted only when the list closes after the selection changed. Moving
        // through items while the list is open therefore inserts at most one symbol.
        symbolDropDown.DropDownClosed += (s, ea) =>
          {
            if (selectionChanged)
            {
              selectionChanged = false;
              EventHandler(s, ea);
            }
          };
        Rows.Add(
          new TableLayout(
            symbolDropDown));

        return;
      }

      // The square button side scales with screen DPI. At 96 DPI it is 96 / 4.8 = 20 pixels.
      float size_in_pixels = Screen.PrimaryScreen.DPI / 4.8f;

      Rows.Add(new TableRow
      {
        Cells =
          {
            new Button {
              ToolTip = Rhino.UI.Localization.LocalizeString("Degree symbol", 13),
              Text = Rhino.Symbols.DegreeSymbol.ToString(),
              Size = new Size((int)(size_in_pixels),
              ((int)(size_in_pixels)))
            },
            new Button {
              ToolTip = Rhino.UI.Localization.LocalizeString("Radius symbol", 14),
              Text = Rhino.Symbols.RadiusSymbol.ToString(),
              Size = new Size((int)(size_in_pixels),
              ((int)(size_in_pixels)))
            },            
            new Button {
              ToolTip = Rhino.UI.Localization.LocalizeString("Diameter symbol", 15),
              Text = Rhino.Symbols.DiameterSymbol.ToString(),
              Size = new Size((int)(size_in_pixels),
              ((int)(size_in_pixels)))
            },            
            new Button {
              ToolTip = Rhino.UI.Localization.LocalizeString("PlusMinus symbol", 16),
              Text = Rhino.Symbols.PlusMinusSymbol.ToString(),
              Size = new Size((int)(size_in_pixels),
              ((int)(size_in_pixels)))
            },
            //"superscript 2"
            new Button {
              ToolTip = Rhino.UI.Localization.LocalizeString("Superscript 2", 678),
              Text = '²'.ToString(),
              Size = new Size((int)(size_in_pixels),
              ((int)(size_in_pixels)))
            },
            //"superscript 3"
            new Button {
              ToolTip = Rhino.UI.Localization.LocalizeString("Superscript 3", 681),
              Text = '³'.ToString(),
              Size = new Size((int)(size_in_pixels),
              ((int)(size_in_pixels)))
            },
            null,
          }
      });

      // Clicks are wired by scanning the first row's cells. The trailing null cell, which absorbs
      // the spare width, is skipped by the Button filter.
      foreach (var buttonCtrl in Rows.First().Cells.Select(cell => cell.Control as Button).Where(c => c != null))
      {
          buttonCtrl.Click += EventHandler;
      }
    }
  }
}

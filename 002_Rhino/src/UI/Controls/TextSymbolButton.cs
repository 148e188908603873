/*
 * Provides a drop-down style button that offers a fixed set of symbols and inserts the chosen one
 * into a text editor. The two public constructors turn either a plain TextArea or an extended rich
 * text area into one shared insert action. Clicking opens a context menu below the button. Picking
 * an item inserts the symbol, shows it on the button face and gives focus back to the editor.
 */
using System;
using Eto.Forms;
using static Rhino.Symbols;

namespace Rhino.UI.Controls
{
    class TextSymbolButton : Button
    {
        readonly Control m_editor;
        readonly Action<string> m_insert_text;

        public TextSymbolButton(TextArea textarea) : this(textarea, text =>
        {
            textarea.SelectedText = text;
            // Move caret to end of text
            textarea.CaretIndex = textarea.Selection.End + 1;
        })
        { }
        /// <summary>
        /// Inserts the symbol at the caret of a rich text editor, replacing any selection.
        /// </summary>
        public TextSymbolButton(Eto.ExtendedRichTextArea.ExtendedRichTextArea textarea) : this(textarea, textarea.InsertText)
        { }
        TextSymbolButton(Control editor, Action<string> insertText)
        {
            // A null editor throws here because every menu item focuses it after inserting.
            m_editor = editor ?? throw new ArgumentNullException(nameof(editor));
            m_insert_text = insertText;
            // The face starts with the degree symbol until the user picks another one.
            SetFace(DegreeSymbol.ToString());
            this.ToolTip = Localization.LocalizeString("Insert symbol", 4742);
            // normal button will expand to fit text, revert back to normal size
            this.MinimumSize = Eto.Drawing.Size.Empty;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            var menu = new ContextMenu
            {
                Items =
                    {
                        MakeItem(DegreeSymbol.ToString()),
                        MakeItem(RadiusSymbol.ToString()),
                        MakeItem(DiameterSymbol.ToString()),
                        MakeItem(PlusMinusSymbol.ToString()),
                        MakeItem('²'.ToString()),
                        MakeItem('³'.ToString())
                    }
            };
            // The menu opens at the button's bottom-left corner, Height pixels below its origin.
            menu.Show(this, new Eto.Drawing.PointF(0, Height));
        }

        void SetFace(string symbol)
        {
            // The chosen symbol is followed by a down-caret marker that hints at the menu.
            Text = $"{symbol} ˅";
        }

        MenuItem MakeItem(string symbol)
        {
            var item = new ButtonMenuItem {Text = symbol};
            // Each item captures its own symbol, so the face always shows the symbol that was last
            // inserted.
            item.Click += (s, e) =>
            {
                m_insert_text(symbol);
                SetFace(symbol);
                m_editor.Focus();
            };
            return item;
        }
    }
}

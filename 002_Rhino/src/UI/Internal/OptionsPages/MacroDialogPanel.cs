using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.Controls;

namespace Rhino.UI.Internal.OptionsPages
{
    //This panel holds all of the custom controls that are shown when the user wants to add or edit
    // a shortcut in the Keyboard shortcuts Options Page
    internal class MacroDialogPanel : TabPanelModalDialogPanel
    {
        private KeyboardShortcutsGridViewNew _parent { get; }
        private MacroPair Macro => (MacroPair)DataContext;
        //drawable field enabling us to update the custom keys
        //within the various methods
        private KeyDrawable KeyDraw { get; set; }

        public IEnumerable<MacroPair> OtherMacros { get; }


        public MacroDialogPanel(KeyboardShortcutsGridViewNew parent, MacroPair macroPair, IEnumerable<MacroPair> otherMacros)
        {
            _parent = parent;
            // The dialog edits a copy, so cancelling leaves the grid row unchanged; the copy is
            // put in the list only on apply.
            DataContext = new MacroPair(macroPair);
            OtherMacros = otherMacros;
            // -1 lets the dialog size the panel to its content.
            Size = new Size(-1, -1);

            InitLayout();
            InitBindings();
        }

        public override bool ValidateOnClose()
        {
            return true;
        }

        private void InitLayout()
        {
            //Drawablebackground clears the area behind the other controls
            Drawable DrawableBackground = new Drawable
            {
                CanFocus = false,
                AllowDrop = false,
            };
            // Clears to transparent so the layered PixelLayout shows no leftover pixels behind the
            // controls.
            DrawableBackground.Paint += (s, e) =>
            {
                e.Graphics.Clear(Colors.Transparent);
            };

            //initializing drawable
            KeyDraw = new KeyDrawable(this)
            {
              DataContext = Macro,
              Height = 60,
              MinimumSize = new Size(60, 50),

            };
            // Clicking anywhere on the panel sends focus back to the key recorder, which only
            // takes keys while focused.
            MouseDown += (s, e) => KeyDraw.Focus();

            //Layout that holds all of the other controls
            DynamicLayout layout = new DynamicLayout
            {
                Padding = new Padding(30, 20, 30, 10),
                Spacing = new Size(20, 20),
                BackgroundColor = Colors.Transparent,
                Width = 600,
                AllowDrop = false,
                Height = 140
            };
            // Preview that shows apply status
            Label shortcutLabel = new Label
            {
                Text = "Shortcut",
                TextAlignment = TextAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Width = -1,
                Height = 30,
                TextColor = SystemColors.ControlText
            };

            KeyDraw.KeyDown += Exit;

            //Updates the text of the shortcut label seen at the top of a new dialog based on validity
            KeyDraw.Paint += (s, e) =>
            {
                KeyCombinationValidity validity = KeyValidation.ValidateKeyCombination(Macro, OtherMacros, out var usedBy);

                shortcutLabel.Text = validity switch
                {
                    KeyCombinationValidity.Empty => "Shortcut is empty, please press a key combination to set the Shortcut",
                    KeyCombinationValidity.Valid => "Shortcut is valid",
                    KeyCombinationValidity.Duplicate => "Shortcut is already in use by : " + string.Join(", ", usedBy),
                    _ => "Shortcut is Invalid. Please use another combination"
                };
            };

            layout.BeginVertical();
            layout.AddRow(shortcutLabel);
            layout.AddRow(KeyDraw);
            layout.AddSpace(true, true);
            layout.EndVertical();

            PixelLayout pixelLayout = new PixelLayout
            {
                BackgroundColor = Colors.Transparent,
                Width = Size.Width, Height = Size.Height,
            };

            //Add the background and the other stuff
            pixelLayout.Add(DrawableBackground, 0, 0);
            pixelLayout.Add(layout, 0, 0);

            Content = pixelLayout;

            // Focus goes to the recorder at once so the first key press is recorded.
            KeyDraw.Focus();
        }

        private void InitBindings()
        {
            KeyDown += Exit;
        }

        private void Exit(object sender, KeyEventArgs e)
        {
        }
    }
}

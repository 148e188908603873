/*
 * Builds a panel with a button that starts an object pick through the view model, with the shared
 * evaluated-result panel below it.
 */
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.Geometry;
using System;

namespace Rhino.UI.Controls
{
    class TextFieldSelectObject : StackLayout
    {
        public TextFieldSelectObject(ViewModels.TextFieldViewModel vm)
        {
            // If no view model is given, the constructor returns early and the panel stays empty,
            // without even the button.
            if (vm == null)
                return;

            var selectObjectButton = new Button { Text = Localization.LocalizeString("Select Object", 444) };
            // The handler reads DataContext at click time, so a TextFieldViewModel must be set
            // there by then.
            selectObjectButton.Click += (sender, e) => ((ViewModels.TextFieldViewModel)DataContext).SelectObjectButtonClicked(this);

            var formatStringControl = new TextFieldEvaluatedResult();

            Spacing = 5;
            Items.Add(selectObjectButton);
            Items.Add(new StackLayoutItem { Control = formatStringControl, HorizontalAlignment = HorizontalAlignment.Stretch, Expand = false });
        }
    }
}

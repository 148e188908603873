/*
 * A panel that shows up to two wrapped messages beside a help icon, with a check box tied to a
 * named warning setting. The setting is read at construction, and the check box updates
 * ShowWarning as it changes. Once the panel is loaded inside a Dialog<DialogResult>, the value is
 * saved when that dialog closes with any result other than Cancel.
 */
using System;
using System.Runtime.CompilerServices;

using Eto.Drawing;
using Eto.Forms;

using Rhino.Resources;
using Rhino.UI.Controls;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal class QuestionPanel : Panel
  {
    public QuestionPanel(string showWarningKey, string text1, string text2)
    {
      ShowWarningKey = showWarningKey;
      ShowWarning = TabPanelSettings.DisplayWarning(showWarningKey);

      Padding = Padding.Empty;

      CreateTextLabel(text1);
      CreateTextLabel(text2);

      var dontShowWarningCheck = new CheckBox
      {
        Text = Localization.LocalizeString("Don't show this message again", 2544),
        Checked = !ShowWarning
      };

      // GetValueOrDefault treats an indeterminate state as unchecked, meaning the warning stays
      // shown.
      dontShowWarningCheck.CheckedChanged += (s, e) => ShowWarning = !dontShowWarningCheck.Checked.GetValueOrDefault();

      var help = new ImageView
      {
        Image = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_namedItemHelpSvg, new Size(60, 60))
      };

      // The null rows above and below the icon take the spare height and centre it vertically.
      var symbolActiveTable = new TableLayout
      {
        Padding = Padding.Empty,
        Spacing = Size.Empty,
        Rows = {
          null,
          help,
          null
        }
      };

      var textContent = new TableLayout
      {
        Padding = Padding.Empty,
        Spacing = new Size(10, RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog).Height),
        Rows =
        {
          null
        }
      };

      // Each non-null text gets its own row followed by a null spacer row.
      if (text1 != null)
      {
        textContent.Rows.Add(text1);
        textContent.Rows.Add(null);
      }

      if (text2 != null)
      {
        textContent.Rows.Add(text2);
        textContent.Rows.Add(null);
      }

      textContent.Rows.Add(dontShowWarningCheck);

      // The text column sits on the left and the help icon column on the right.
      Content = new TableLayout
      {
        Padding = new Padding(0, 0, 0, 20),
        Spacing = new Size(10, 0),
        Rows =
        {
          new TableRow(textContent, symbolActiveTable)
        }
      };
    }

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);

      var window = ParentWindow;

      // Only a Dialog<DialogResult> parent saves the choice; in any other window the check box has
      // no lasting effect.
      if (window is Dialog<DialogResult> dlg)
      {
        dlg.Closing += (s, ea) =>
        {
          // Cancelling discards any change made with the check box.
          if (dlg.Result != DialogResult.Cancel)
          {
            TabPanelSettings.SetDisplayWarning(ShowWarningKey, ShowWarning);
          }
        };
      }
    }

    public bool ShowWarning { get; private set; }

    public string ShowWarningKey { get; }

    private StaticAlignedLabel CreateTextLabel(string text)
    {
      // Null or whitespace-only text yields no label.
      if (string.IsNullOrWhiteSpace(text))
      {
        return null;
      }

      return new StaticAlignedLabel
      {
        Text = text,
        Wrap = WrapMode.Word,
        TextAlignment = TextAlignment.Left
      };
    }
  }
}

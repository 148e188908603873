/*
 * Builds a debug tab with one checkbox per SvgEditorFeatures value, except seven removed values,
 * each followed by a dim hint label, and ends with a wrapped note. Toggling a box rewrites the
 * model's flag set and replaces Model.Options with a new SvgViewOptions built from those flags and
 * the old options. It then raises a change notification for Options and repaints the view.
 * GetString supplies the texts and SvgLayouts.GetTableLayout arranges the rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels.SvgEditor;

class SvgDebugPanel : SvgTabPanel
{
  internal SvgDebugPanel(SvgView view, SvgViewOptions options) : base(view, options) { }

  /// <summary>
  /// Maps a flag to its checkbox text and the hint shown beside it; any value without a case falls
  /// back to the enum's own name and the hint "Unknown".
  /// </summary>
  private static (string, string) GetString(SvgEditorFeatures flag)
  {
    switch (flag)
    {
      case SvgEditorFeatures.Transforms:
        return ("Transforms [80%]", "Matrix capabilities");

      case SvgEditorFeatures.TextElement:
        return ("Text [60%] ", "Enables text features");

      case SvgEditorFeatures.Zoom:
        return ("Zoom [100%]", "Enables zoom features");

      case SvgEditorFeatures.Layers:
        return ("Layers [80%]", "Show the layer panel");

      case SvgEditorFeatures.TextEdit:
        return ("Text Edit [40%]", "Show the text edit panel");

      case SvgEditorFeatures.DebugInfo:
        return ("Debug Info [100%]", "Show debug info");

      case SvgEditorFeatures.ForceNativeDeserialization:
        return ("Force Native [50%]", "Do not use fallbacks");

      case SvgEditorFeatures.JoinCurves:
        return ("Join Curves [20%]", "Enables curve join");
    }

    return (flag.ToString(), "Unknown");
  }

  protected override void InitLayout(SvgView view, SvgViewOptions options)
  {
    // Enum.GetValues lists every declared member, so the removals below are what keep those seven
    // values from getting a checkbox.
    var enumFlags = Enum.GetValues(typeof(SvgEditorFeatures))
      .OfType<SvgEditorFeatures>().ToList();

    enumFlags.Remove(SvgEditorFeatures.Stable);
    enumFlags.Remove(SvgEditorFeatures.Experimental);
    enumFlags.Remove(SvgEditorFeatures.OldDefault);
    enumFlags.Remove(SvgEditorFeatures.ShowEditor);
    enumFlags.Remove(SvgEditorFeatures.Curves);
    enumFlags.Remove(SvgEditorFeatures.PreferBeziers);
    enumFlags.Remove(SvgEditorFeatures.All);

    var flags = new List<(string, Control)>();

    foreach (var flag in enumFlags)
    {
      var (str, tip) = GetString(flag);

      var check = new CheckBox();
      // HasFlag is true only when all bits of flag are set; this local copy, not check.Checked, is
      // what the handler flips on each change.
      var checkStatus = Model.Options.Flags.HasFlag(flag);
      check.Checked = checkStatus;
      check.Text = str;
      check.CheckedChanged += (_, _) =>
      {
        checkStatus = !checkStatus;

        var newFlags = Model.Options.Flags;
        if (checkStatus)
          newFlags |= flag;
        else
          newFlags &= ~flag;

        // Options is replaced rather than mutated, so the explicit RaisePropertyChanged is what
        // lets bindings on Options refresh.
        Model.Options = new SvgViewOptions(newFlags, Model.Options);
        Model.RaisePropertyChanged(nameof(Model.Options));

        view.Invalidate();
      };

      // Each flag adds two rows with empty captions, putting the checkbox and its hint on separate
      // lines.
      flags.Add(("", check));
      flags.Add(("", new Label
      {
        Text = tip,
        TextAlignment = TextAlignment.Left,
        TextColor = Colors.DimGray
      }));
    }

    flags.Add(("", new Label
    {
      Width = 120,
      Height = 120,
      Wrap = WrapMode.Word,
      TextColor = Colors.Gray,
      TextAlignment = TextAlignment.Left,
      Text = $"These settings are for debugging purposes only. " +
        $"You will only see this tab if you are logged in as a TelteRa employee. " +
        $"Users will never see this tab." +
        $"[x%] indicates status of feature. "
    }));

    Content = SvgLayouts.GetTableLayout("", flags.ToArray());
  }

  protected override void InitBindings(SvgView view, SvgViewOptions options) { }
}

/*
 * Shows which fonts could not be found and lets the user choose a substitute for each. HookProc
 * builds the dialog from named parameters and skips it if the user has suppressed the warning;
 * otherwise it shows the dialog modally and then calls CommitChanges. DialogViewModel fills
 * Mappings from the "keys" and "values" lists, filling blank replacements from saved
 * substitutions. CommitChanges writes both lists back to the same parameters and merges non-blank
 * choices into the saved substitutions. The grid edits the same Mappings items that the model
 * later commits.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Eto.Forms;
using Rhino.Runtime;

namespace Rhino.UI.Internal
{
  internal class FontSubstitutionDialog : Forms.CommandDialog
  {
    public DialogViewModel Model { get; }

    public class DialogViewModel : ViewModel
    {
      private string OriginalsKey => "keys";
      private string ReplacemenstKey => "values";

      public string Message { get; }
      public ObservableCollection<FontSubstitutionItem> Mappings { get; } = new ObservableCollection<FontSubstitutionItem>();

      static PersistentSettings Settings => PersistentSettings.RhinoAppSettings?.AddChild("Warnings");
      static string SettingsKey => "MissingFontWarning";

      /// <summary>
      /// The stored setting is true while the warning should appear; it defaults to true when the
      /// setting or the settings object is missing.
      /// </summary>
      bool _dontShowAgain = Settings?.GetBool(SettingsKey, true) ?? true;
      public bool DontShowAgain
      {
        // Exposes the inverse of the stored value, so checking the box stores false.
        get { return !_dontShowAgain; }
        set
        {
          // SetProperty stores the inverted value, and the setting is written only when it
          // actually changed.
          if (SetProperty(!value, ref _dontShowAgain))
          {
            Settings.SetBool(SettingsKey, _dontShowAgain);
          }
        }
      }

      NamedParametersEventArgs Args { get; }

      public DialogViewModel(NamedParametersEventArgs args)
      {
        Args = args;
        args.TryGetString("message", out var mssg);
        Message = mssg ?? string.Empty;
        var settings = new OptionsPages.FontSubstitutionPage.PageViewModel();

        args.TryGetStrings(OriginalsKey, out var keys);
        args.TryGetStrings(ReplacemenstKey, out var values);
        if (keys != null)
        {
          int idx = 0;
          foreach (var key in keys)
          {
            // idx advances only while values remain, so extra keys get an empty replacement. For
            // example, keys ["A", " "] with values ["x"] gives A→x with idx 1, then the blank key
            // gets "" and is labelled "empty font name 1".
            string value = idx >= (values?.Length ?? 0) ? string.Empty : values[idx++];
            if (string.IsNullOrWhiteSpace(value) && !string.IsNullOrWhiteSpace(key))
            {
              // A blank incoming replacement falls back to a saved substitution for the same font
              // name, compared case-insensitively.
              var item = settings.Mappings.FirstOrDefault(i => string.Equals(key, i.Original, StringComparison.OrdinalIgnoreCase));
              if (item != null)
              {
                value = item.Replacement;
              }
            }

            Mappings.Add(new FontSubstitutionItem(string.IsNullOrWhiteSpace(key) ? $"empty font name {idx}" : key, value));
          }
        }
      }

      /// <summary>
      /// Call this to commit changes the dialog may have done to the list of font remappings.
      /// </summary>
      public void CommitChanges()
      {
        // Both lists go back in Mappings order, so keys and values stay paired by position.
        Args.Set(OriginalsKey, Mappings.Select(i => i.Original));
        Args.Set(ReplacemenstKey, Mappings.Select(i => i.Replacement));

        var settings = new OptionsPages.FontSubstitutionPage.PageViewModel();
        foreach (var item in Mappings)
        {
          // Blank choices are not saved, so they never overwrite an existing substitution.
          if (string.IsNullOrWhiteSpace(item.Replacement))
          {
            continue;
          }

          var setting = settings.Mappings.FirstOrDefault(x => string.Equals(item.Original, x.Original, System.StringComparison.OrdinalIgnoreCase));
          if (setting == null)
          {
            settings.Mappings.Add(item);
          }
          else
          {
            setting.Replacement = item.Replacement;
          }
        }
        settings.CommitChanges();
      }
    }

    internal static void HookProc(object sender, NamedParametersEventArgs args)
    {
      var dialog = new FontSubstitutionDialog(args);
      // When the warning is suppressed, this reports success 0 and returns without showing the
      // dialog or changing the lists.
      if(dialog.Model.DontShowAgain)
      {
        args.Set("success", 0);
        return;
      }

      args.Set("success", 0);
      dialog.ShowModal(RhinoEtoApp.MainWindow);
      // Runs however the dialog was closed, so any choice made in the grid is kept.
      dialog.Model.CommitChanges();
    }

    private FontSubstitutionDialog(NamedParametersEventArgs args)
    {
      Title = Localization.LocalizeString("Missing Fonts", 682);

      Model = new DialogViewModel(args);
      DataContext = Model;

      Buttons = ShowButtons.CloseHelp;

      this.SetPositionType(GetType());

      var dontShowAgain = new CheckBox
      {
        Text = Localization.LocalizeString("Don't show this message again", 684)
      };
      // Bound through the model so the setting is saved as soon as the box changes.
      dontShowAgain.CheckedBinding.BindDataContext((DialogViewModel m) => m.DontShowAgain);


      var layout = new Rhino.UI.Controls.RhinoTableLayout(Rhino.UI.Controls.RhinoLayout.PaddingType.Dialog, Rhino.UI.Controls.RhinoLayout.SpacingType.Dialog)
      {
        Rows =
        {
          new TableRow(new TableCell(new Eto.Forms.Label { Wrap = WrapMode.Word, VerticalAlignment = VerticalAlignment.Top, Text = Model.Message }, true))
          , Localization.LocalizeString("Select replacement font", 685)
          , new TableRow(new MappingGridView(Model)) { ScaleHeight = true }
        }
      };

      layout.Rows.Add(dontShowAgain);

      Content = layout;
    }

    class MappingOptionsList : Controls.OptionsList
    {
      /// <summary>
      /// Builds one labelled drop-down row per mapping, using the original font name as the label.
      /// </summary>
      public MappingOptionsList(DialogViewModel model)
        : base(true)
      {
        foreach (var item in model.Mappings)
        {
          AddItem(new Controls.OptionsListLabelControlItem(item.Original, new FontSubstitutionDropDown(item) { DataContext = item }, 0, ShowToolTips));
        }
      }
    }

    class MappingGridView : GridView
    {
      public MappingGridView(DialogViewModel model)
      {
        ShowHeader = true;
        Border = BorderType.Line;
        // The grid shows the model's own collection, so edits in the replacement cells land in the
        // items that CommitChanges reads.
        DataStore = model.Mappings;

        var original = new GridColumn
        {
          HeaderText = Localization.LocalizeString("Original", 687),
          DataCell = new TextBoxCell { Binding = Binding.Property<FontSubstitutionItem, string>(r => r.Original) },
          AutoSize = false,
          Editable = false,
          Width = 200
        };
        Columns.Add(original);

        var replacement = new GridColumn
        {
          HeaderText = Localization.LocalizeString("Substitute", 780),
          DataCell = new FontSubstitutionCustomCell(),
          AutoSize = false,
          Editable = false,
          Width = 200
        };
        Columns.Add(replacement);

        SizeChanged += (s, e) =>
        {
          if (s is MappingGridView g && g.Loaded)
          {
            // Two pixels are reserved, and the remainder goes to the replacement column so odd
            // widths still add up: a width of 401 gives columns of 199 and 200.
            int w = (g.Bounds.Width - 2) / 2;
            original.Width = w;
            replacement.Width = g.Bounds.Width - (w + 2);
          }
        };
      }
    }
  }
}

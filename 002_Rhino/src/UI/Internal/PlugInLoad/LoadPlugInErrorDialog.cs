/*
 * Builds the modal plug-in load error dialog from a LoadPlugInError. The constructor stacks the
 * pieces top to bottom: a bold summary, optional details, the clickable path, report links, help
 * links, then either a developer contact group or fallback text, and finally the never-load
 * checkbox. After ShowModal returns, the caller reads the checkbox through NeverLoad. The
 * developer rows also collect plain-text copies of their values in a shared list, so every Copy
 * All menu can include all of the rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;

namespace Rhino.UI.Internal.PlugInLoad
{
  class LoadPlugInErrorDialog : Dialog
  {
    readonly CheckBox m_never_load;

    public LoadPlugInErrorDialog(LoadPlugInError error)
    {
      Title = Localization.LocalizeString("Rhino Plug-in Error", 5605);
      Padding = 10;
      Resizable = false;

      Width = 480;

      // The checkbox starts from the error's current choice. NeverLoad reads it even when it is
      // hidden, so a hidden box returns that initial value.
      m_never_load = new CheckBox
      {
        Text = Localization.LocalizeString("Never load this plug-in again", 5606),
        Checked = error.NeverLoad,
        Visible = error.ShowNeverLoad
      };

      var ok = new Button
      {
        Text = Localization.LocalizeString("OK", 5607)
      };
      ok.Click += (s, e) =>
      {
        Close();
      };
      // OK is both the default and the abort button, so Enter and Escape both close the dialog the
      // same way as clicking OK.
      DefaultButton = ok;
      AbortButton = ok;
      PositiveButtons.Add(ok);

      Shown += (s, e) =>
      {
        // Focus is set on Shown because the button must be on screen before it can take focus.
        ok.Focus();
      };

      // The report path may be null. When it is not, it removes matching lines from the message
      // and adds the report links.
      var report = Rhino.PlugIns.PlugIn.GetCompatibilityReport(error.Path);
      SplitMessage(error.Message, report, out var summary, out var details);

      var layout = new DynamicLayout { Spacing = new Size(5, 8) };
      layout.Add(new Label
      {
        Text = summary,
        Font = SystemFonts.Bold(),
        Wrap = WrapMode.Word
      });
      // When the message has only a summary line, no empty details label is added.
      if (!string.IsNullOrEmpty(details))
      {
        layout.Add(new Label
        {
          Text = details,
          Wrap = WrapMode.Word
        });
      }
      layout.Add(PathLabel(error.Path));
      if (report != null) layout.Add(ReportLinks(report));
      if (!string.IsNullOrEmpty(error.HelpUrl))
      {
        layout.Add(PlugInLoadDialogs.Link(Localization.LocalizeString("Learn how to run Rhino in .NET Framework compatibility mode", 5608), error.HelpUrl));
      }
      if (!string.IsNullOrEmpty(error.DetailsUrl))
      {
        layout.Add(PlugInLoadDialogs.Link(Localization.LocalizeString("Learn how to unblock this plug-in", 5609), error.DetailsUrl));
      }
      var developer = DeveloperDetails(error);
      // DeveloperDetails returns null when no contact field has non-blank text, and the fallback
      // advice is shown instead.
      if (developer is not null)
      {
        layout.Add(new GroupBox
        {
          Text = Localization.LocalizeString("Developer", 5610),
          Content = developer
        });
      }
      else
      {
        layout.Add(
          new Label
          {
            Text = Localization.LocalizeString("The developer did not include any contact details. Look for an updated version where you got the plug-in, such as the Package Manager or food4Rhino, or uninstall it if you no longer use it.", 5611),
            Wrap = WrapMode.Word
          }
        );
      }
      layout.Add(m_never_load);

      Content = layout;
      this.UseRhinoStyle();
    }

    /// <summary>
    /// Get the value of the Never Load checkbox.
    /// </summary>
    public bool NeverLoad => m_never_load.Checked ?? false;

    // The first line of the message is the summary; the remaining lines are the details,
    // with "- " items shown as bullets. Lines that mention the report are dropped.
    static void SplitMessage(string message, string report, out string summary, out string details)
    {
      // Splitting on '\n' and then trimming '\r' handles both CRLF and LF messages. A null or
      // empty message yields one empty line, so the summary is "".
      var lines = (message ?? string.Empty).Trim().Split('\n').Select(l => l.TrimEnd('\r')).ToList();
      // Lines that contain the report file path are dropped, because the report links take their
      // place.
      if (report is not null) lines.RemoveAll(l => l.Contains(report));
      summary = lines.FirstOrDefault() ?? string.Empty;
      // For example, "Failed\r\n- a\r\nb" gives the summary "Failed" and the details "• a\nb".
      details = string.Join("\n", lines.Skip(1).Select(l => l.StartsWith("- ") ? "• " + l.Substring(2) : l)).Trim();
    }

    static Label PathLabel(string path)
    {
      var label = new Label
      {
        Text = path ?? string.Empty,
        Font = SystemFonts.Default(SystemFonts.Default().Size - 1),
        TextColor = ThemeSettings.Content.Text.Disabled,
        ToolTip = Localization.LocalizeString("Copy to Clipboard", 5612),
        Wrap = WrapMode.Character,
        Cursor = Cursors.Pointer
      };
      // A click anywhere on the label copies the full path; an empty path leaves the clipboard
      // untouched.
      label.MouseDown += (s, e) =>
      {
        if (!string.IsNullOrEmpty(label.Text)) Clipboard.Instance.Text = label.Text;
      };
      return label;
    }

    static Control ReportLinks(string report)
    {
      var copy = new LinkButton { Text = Localization.LocalizeString("Copy report", 5613) };
      copy.Click += (s, e) =>
      {
        // The file is read at click time. If the read fails, the exception is reported and the
        // link keeps its "Copy report" text.
        try { Clipboard.Instance.Text = File.ReadAllText(report); copy.Text = Localization.LocalizeString("Copied", 5614); }
        catch (Exception ex) { HostUtils.ExceptionReport(ex); }
      };

      var open = new LinkButton
      {
        Text = HostUtils.RunningOnOSX ? Localization.LocalizeString("Show in Finder", 5615) : Localization.LocalizeString("Show in Explorer", 5616)
      };
      open.Click += (s, e) => ShowFile(report);

      return new StackLayout
      {
        Orientation = Orientation.Horizontal,
        Spacing = 12,
        Items = {
          new Label { Text = Localization.LocalizeString("Report for the developer:", 5617) },
          copy, open
        }
      };
    }

    static void ShowFile(string file)
    {
      try
      {
        // Windows selects the file in Explorer and macOS reveals it with "open -R". Other
        // platforms open the containing folder through OpenUrl.
        if (HostUtils.RunningOnWindows) System.Diagnostics.Process.Start("explorer.exe", "/select,\"" + file + "\"");
        else if (HostUtils.RunningOnOSX) System.Diagnostics.Process.Start("open", "-R \"" + file.Replace("\"", "\\\"") + "\"");
        else PlugInLoadDialogs.OpenUrl(Path.GetDirectoryName(file));
      }
      catch (Exception ex) { HostUtils.ExceptionReport(ex); }
    }

    static TableLayout DeveloperDetails(LoadPlugInError error)
    {
      Control Text(string value) => new Label { Text = value, Wrap = WrapMode.Word };

      var fields = new List<string>();
      var table = new TableLayout { Padding = 8, Spacing = new Size(10, 4) };
      // Blank or whitespace values add no row. Each value is trimmed before it is shown and
      // copied. Both cells get the same copy menu, and its Copy All lambda reads the fields list
      // when clicked, so it includes rows added after this one.
      void row(string label, string value, Func<string, Control> control)
      {
        if (string.IsNullOrWhiteSpace(value)) return;
        value = value.Trim();
        // For example, label "Address:" with value "A\nB" is stored as "Address: A", a newline,
        // nine spaces and "B".
        fields.Add(FieldText(label, value));
        var valueControl = control(value);
        valueControl.ContextMenu = CopyMenu(value, () => AllText(error, fields));
        table.Rows.Add(new TableRow(
          new TableCell { Control = new Label { Text = label, VerticalAlignment = VerticalAlignment.Top, ContextMenu = CopyMenu(value, () => AllText(error, fields)) } },
          new TableCell(valueControl, true)
        ));
      }

      row(Localization.LocalizeString("Name:", 5618), error.Organization, Text);
      row(Localization.LocalizeString("Address:", 5619), error.Address, Text);
      row(Localization.LocalizeString("Country:", 5620), error.Country, Text);
      row(Localization.LocalizeString("Telephone:", 5621), error.Phone, Text);
      row(Localization.LocalizeString("Fax:", 5622), error.Fax, Text);
      row(Localization.LocalizeString("E-mail:", 5623), error.Email, v => PlugInLoadDialogs.Link(v, "mailto:" + v));
      row(Localization.LocalizeString("Web site:", 5624), error.WebSite, v => PlugInLoadDialogs.Link(v, WebUrl(v)));
      
      // Entirely empty tables are rendered as an unnecessary border region even if the table itself has no border.
      return table.Rows.Count > 0 ? table : null;
    }

    static ContextMenu CopyMenu(string value, Func<string> all)
    {
      var copy = new ButtonMenuItem { Text = Localization.LocalizeString("Copy", 5654) };
      // Newlines are converted at copy time, so the label text keeps plain '\n' while the pasted
      // text uses the OS line ending.
      copy.Click += (s, e) => Clipboard.Instance.Text = NativeNewLines(value);
      var copyAll = new ButtonMenuItem { Text = Localization.LocalizeString("Copy All", 5655) };
      copyAll.Click += (s, e) => Clipboard.Instance.Text = NativeNewLines(all());
      return new ContextMenu(copy, copyAll);
    }

    /// <summary>All copyable text: message, plug-in path, and developer details.</summary>
    static string AllText(LoadPlugInError error, IEnumerable<string> fields) => string.Join("\n\n",
      new[]
      {
        error.Message?.Trim(),
        error.Path?.Trim(),
        Localization.LocalizeString("Developer", 5610) + "\n" + string.Join("\n", fields)
      }.Where(s => !string.IsNullOrEmpty(s))
    );

    /// <summary>One developer field as plain text with multi-line values aligned under their label.</summary>
    static string FieldText(string label, string value) => label + " " + value.Replace("\r\n", "\n").Replace("\n", "\n" + new string(' ', label.Length + 1));

    /// <summary>Line endings in the form the OS expects when pasting.</summary>
    static string NativeNewLines(string text) => text.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);

    /// <summary>Prefixes http:// unless the site already starts with http:// or https://.</summary>
    static string WebUrl(string site) => site.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || site.StartsWith("https://", StringComparison.OrdinalIgnoreCase) ? site : "http://" + site;
  }
}

/*
 * Shows a dialog that edits a hyperlink URL as a scheme dropdown plus a text box. The starting
 * text is, in order of preference: the given URL, well-formed clipboard text, or the entry at
 * index 5 followed by "//". Picking a scheme strips any recognised prefix from the text and puts
 * the chosen one in its place. When the dialog closes, URL is set to the text box contents.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;

namespace Rhino.UI.Forms.Internal
{
  internal class HyperlinkDialog : CommandDialog
  {
    DropDown m_type_drop_down = new DropDown();
    TextBox m_text_box_url = new TextBox();
    private string m_slashes = "//";

    /// <summary>
    /// Position in this list is meaningful. Index 0 means no scheme. Indices 1–5 get "//" after the
    /// prefix when chosen, and the rest do not. Prefix matching uses each entry's localized text.
    /// </summary>
    private readonly List<IListItem> UrlTypeList = new List<IListItem>()
    {
      new ImageListItem() { Text = Localization.LocalizeString("(other)", 1200) },
      new ImageListItem() { Text = Localization.LocalizeString("file:", 1201) },
      new ImageListItem() { Text = Localization.LocalizeString("ftp:", 1202) },
      new ImageListItem() { Text = Localization.LocalizeString("gopher:", 1203) },
      new ImageListItem() { Text = Localization.LocalizeString("http:", 1204) },
      new ImageListItem() { Text = Localization.LocalizeString("https:", 1205) },
      new ImageListItem() { Text = Localization.LocalizeString("mailto:", 1206) },
      new ImageListItem() { Text = Localization.LocalizeString("news:", 1207) },
      new ImageListItem() { Text = Localization.LocalizeString("nntp:", 1208) },
      new ImageListItem() { Text = Localization.LocalizeString("prospero:", 1209) },
      new ImageListItem() { Text = Localization.LocalizeString("telnet:", 1210) },
      new ImageListItem() { Text = Localization.LocalizeString("wais:", 1211) }
    };

    public HyperlinkDialog() : this(null)
    {
    }

    public HyperlinkDialog(string url)
    {
      CreateUi(url);
    }

    void CreateUi(string url)
    {
      Title = Localization.LocalizeString("Hyperlink", 1196);
      Width = 400;
      ShowHelpButton = false;


      var rootLayout = new TableLayout() { Spacing = new Size(8, 8) };

      var label_layout = new TableLayout() { Spacing = new Size(8, 8) };
      label_layout.Rows.Add(new TableRow(
        new TableCell(new LabelSeparator() { Text = Localization.LocalizeString("Hyperlink Information", 1197) }, false)));


      //Create DropDown List for url prefix
      m_type_drop_down.Items.AddRange(UrlTypeList);

      //Create and configure URL text box
      m_text_box_url = new TextBox();

      // Try to initialize url value and type index based on clipboard data if a valid uri is in the clipboard
      var url_to_load = url;
      // The clipboard is only looked at when no URL was passed in. Its text is used only if it
      // forms a well-formed relative or absolute URI.
      if (string.IsNullOrEmpty(url_to_load) && Clipboard.Instance.ContainsText && Uri.IsWellFormedUriString(Clipboard.Instance.Text, UriKind.RelativeOrAbsolute))
      {
        url_to_load = Clipboard.Instance.Text;
      }

      if (!string.IsNullOrEmpty(url_to_load))
      {
        m_type_drop_down.SelectedIndex = UrlTypeIndex(url_to_load);
        m_text_box_url.Text = url_to_load;
      }
      else
      {
        m_type_drop_down.SelectedIndex = 5;
        m_text_box_url.Text = (m_type_drop_down.Items[5].Text + m_slashes);
      }

      var hyperlink_layout = new TableLayout() { Spacing = new Size(8, 8) };
      hyperlink_layout.Rows.Add(new TableRow(
        new TableCell(m_type_drop_down, false),
        new TableCell(null, true)));

      var url_layout = new TableLayout() { Spacing = new Size(8, 8) };
      url_layout.Rows.Add(new TableRow(
        new TableCell(new Label() { Text = Localization.LocalizeString("Type:", 1198) }),
        new TableCell(hyperlink_layout)));

      url_layout.Rows.Add(new TableRow(
        new TableCell(new Label() { Text = Localization.LocalizeString("URL:", 1199) }),
        new TableCell(m_text_box_url)));

      rootLayout.Rows.Add(new TableRow(label_layout));
      rootLayout.Rows.Add(new TableRow(url_layout));

      Content = rootLayout;

      m_type_drop_down.SelectedIndexChanged += (sender, args) =>
      {
        // This detect if the url exists using the prefix, Ex: (http://)
        var temp_url = m_text_box_url.Text; 
        foreach (var it in UrlTypeList)
        {
          if (m_text_box_url.Text.StartsWith(it.Text, true, CultureInfo.InvariantCulture))
          {
            temp_url = m_text_box_url.Text.Substring(it.Text.Length, temp_url.Length - it.Text.Length);
            if (temp_url.StartsWith("//"))
            {
              temp_url = temp_url.Replace("//", "");
            }
            break;
          }
        }

        // Replace/add prefix, Ex: (http://) or (file:///)
        if (m_type_drop_down.SelectedIndex <= 5)
        {
          // Index 0 leaves the text as typed. Indices 1–5 rebuild it as prefix + "//" + remainder.
          // Later entries use prefix + remainder, giving for example "mailto:" followed by the
          // address.
          m_text_box_url.Text = m_type_drop_down.SelectedIndex == 0 ?
            m_text_box_url.Text :
            m_type_drop_down.Items[m_type_drop_down.SelectedIndex].Text + "//" + temp_url;
        }
        else
        {
          m_text_box_url.Text = m_type_drop_down.Items[m_type_drop_down.SelectedIndex].Text + temp_url;
        }

        // URL holds the stripped remainder only until Closing replaces it with the full text box
        // contents.
        URL = temp_url;
      };

      Shown += (sender, args) => m_text_box_url.Focus();
    
      Closing += (sender, args) => URL = m_text_box_url.Text;
    }

    public string URL { get; set; }

    /// <summary>
    /// Tries to find the index of the url prefix, Ex: (http://)
    /// Returns 0 (other) if not found
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    int UrlTypeIndex(string url)
    {
      // The search starts at 1, so "(other)" is never matched as a prefix; a URL with no known
      // prefix maps to index 0.
      for (int i = 1; i < UrlTypeList.Count; i++)
      {
        if (url.StartsWith(UrlTypeList[i].Text, true, CultureInfo.InvariantCulture))
        {
          return i;
        }
      }
      return 0;
    }
  }
}

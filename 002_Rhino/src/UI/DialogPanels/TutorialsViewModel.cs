/*
 * Builds a two-level tutorial tree from an XML index fetched asynchronously, then downloads a
 * chosen tutorial file into a per-locale cache folder and opens it according to its extension.
 * PopulateTopics shows a placeholder row and starts the index request, and DownloadTopicsCompleted
 * replaces Topics with the parsed tree or a single message row. OpenSelectedFile derives the
 * target path from the selected item's parent topic, and StartDownload writes to a sibling ".tmp"
 * file while progress events update ProgressValue. On completion the temp file is renamed to
 * FileToOpen and passed to OpenFile. DoneDownloading resets the shared state, and TopicsSelectable
 * blocks selection while loading or downloading.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Xml;
using Eto.Forms;
using Eto.Drawing;
using Rhino;
using Rhino.ApplicationSettings;
using Rhino.Runtime;
using System.Net;
using System.IO;

namespace Rhino.UI.DialogPanels
{
  #region ViewModel

  /// <summary>
  /// Tree node used both for topic folders, which have an empty file name and no image, and for
  /// downloadable leaves; a leaf's extension is appended to its description, so "Intro" with
  /// "x/intro.pdf" shows as "Intro (.pdf)".
  /// </summary>
  internal class TutorialItem : TreeGridItem
  {
    public TutorialItem(TutorialItem parent, string description, string fileName, TutorialsImages iconCache)
    {
      Parent = parent;
      Description = description;
      FileName = fileName;
      if (!string.IsNullOrEmpty(fileName))
      {
        var ext = System.IO.Path.GetExtension(fileName);
        if (!string.IsNullOrWhiteSpace(ext))
          Description = Description + " (" + ext + ")";
      }
      // iconCache is only used when fileName is non-empty, so message rows built with an empty
      // name and a null cache never dereference it.
      Image = string.IsNullOrEmpty(fileName) ? null : iconCache.IconFromFilename(fileName);
    }

    public string Description { get; }
    public string FileName { get; }
    public Image Image { get; }
  }

  internal class TutorialsViewModel : ViewModel
  {
    /// <summary>
    /// Computed on first access and cached for the rest of the process; later language changes are
    /// not picked up.
    /// </summary>
    static string _localeName;
    static string LocaleName
    {
      get
      {
        if (_localeName == null)
        {
          var lcid = AppearanceSettings.LanguageIdentifier;
          if (HostUtils.RunningOnOSX && 0x040a == lcid) // == 1034 spanish in mac is different than windows!
            _localeName = "es-es";
          else
          {
            // The CultureInfo constructor throws if the identifier is not a supported culture, and
            // that exception reaches whichever caller first reads LocaleName.
            var cinfo = new System.Globalization.CultureInfo(lcid);
            _localeName = cinfo.Name;
          }
        }
        return _localeName;
      }
    }

    static string IndexURL()
    {
      var suffix = HostUtils.RunningOnOSX ? "mac" : "win";

      // The index address is built from a fixed version number, the lower-cased locale name and a
      // "mac" or "win" platform suffix.
      return string.Format("https://docs.vendor.example/rhino/{0}/training-command/{1}/index.xml?platform={2}", 9, LocaleName.ToLower(), suffix);
    }

    /// <summary>
    /// Returns null for a null topic, a blank description or a missing profile folder, and callers
    /// treat null as "do not download". The topic description is used verbatim as the last path
    /// segment.
    /// </summary>
    static string CacheDirectory(TutorialItem topic)
    {
      if (topic == null || string.IsNullOrWhiteSpace(topic.Description))
        return null;
      var appdata = FileSettings.LocalProfileDataFolder;

      if (String.IsNullOrEmpty(appdata))
        return null;
      return System.IO.Path.Combine(appdata, "Tutorials", LocaleName.ToLower(), "Downloads", topic.Description);
    }

    /// <summary>
    /// Only a leaf with a file name proceeds. Its parent topic names the cache folder, so files
    /// from the same topic share one directory.
    /// </summary>
    internal void OpenSelectedFile()
    {
      var fileUrl = SelectedFileUrl;
      if (SelectedTutorialItem == null || string.IsNullOrEmpty(fileUrl))
        return;
      var dir = CacheDirectory(SelectedTutorialItem.Parent as TutorialItem);
      var fileName = System.IO.Path.GetFileName(fileUrl);
      if (string.IsNullOrWhiteSpace(dir) || string.IsNullOrWhiteSpace(fileName))
        return;
      // Selection is disabled before the download starts and is re-enabled by DoneDownloading,
      // either in the catch below or in the completion handler.
      TopicsSelectable = false;
      if (!System.IO.Directory.Exists(dir))
        System.IO.Directory.CreateDirectory(dir);
      FileToOpen = System.IO.Path.Combine(dir, fileName);
      try
      {
        StartDownload();

      }
      catch (Exception ex)
      {
        // Resets progress and selectability before reporting, so the dialog is usable again after
        // a synchronous failure such as a malformed file URL.
        DoneDownloading();
        HostUtils.ExceptionReport(ex);
        MessageBox.Show(string.Format(Localization.LocalizeString("Error downloading file: \n{0}", 270), ex.Message),
          Localization.LocalizeString("Download Error", 271), MessageBoxButtons.OK, MessageBoxType.Error);
      }

    }

    /// <summary>
    /// Returns Cancel when there is no active document and Yes when it is unmodified, so the
    /// caller's next step only prompts when needed.
    /// </summary>
    static DialogResult DocumentSaveModified()
    {
      var doc = RhinoDoc.ActiveDoc;
      if (doc == null) return DialogResult.Cancel;
      if (!doc.Modified) return DialogResult.Yes;

      var prompt = doc.Name;
      if (string.IsNullOrEmpty(prompt))
        prompt = Localization.LocalizeString("Untitled", 1584);
      var result = MessageBox.Show(string.Format(Localization.LocalizeString("Save changes to {0}?", 3220), prompt),
        null, MessageBoxButtons.YesNoCancel, MessageBoxType.Question, MessageBoxDefaultButton.Default);
      if (result == DialogResult.Yes)
      {
        // Use a script to save for now.
        RhinoApp.RunScript("_Save", true);
        // If the scripted save leaves the document still modified, for example because the save
        // dialog was dismissed, Yes is turned into Cancel so the caller stops.
        if (doc.Modified)
          result = DialogResult.Cancel;
      }
      else if (result == DialogResult.No)
        doc.Modified = false;
      return result;
    }

    /// <summary>
    /// Dispatches on a case-insensitive extension. A .3dm file opens as a new model through a
    /// command script, .pdf and .html/.htm go to the shell's default handler, and any other file is
    /// revealed in Finder or Explorer.
    /// </summary>
    static void OpenFile(string fileToOpen)
    {
      if (string.IsNullOrWhiteSpace(fileToOpen))
        return;

      var fileExtension = System.IO.Path.GetExtension(fileToOpen);

      try
      {
        if (".3dm".Equals(fileExtension, StringComparison.OrdinalIgnoreCase))
        {
          // The unsaved-changes prompt is only shown on Windows; on other platforms the script
          // runs directly.
          if (HostUtils.RunningOnWindows && DocumentSaveModified() == DialogResult.Cancel)
            return;

          // The path is wrapped in quotes so spaces in the cache folder survive command parsing.
          RhinoApp.RunScript("_-New \"" + fileToOpen + "\"", true);
        }
        else if (".pdf".Equals(fileExtension, StringComparison.OrdinalIgnoreCase))
        {
          RhinoApp.WriteLine(String.Format(Localization.LocalizeString("Opening {0}", 1858), fileToOpen));
          System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(fileToOpen)
          {
            UseShellExecute = true
          });
        }
        else if (".html".Equals(fileExtension, StringComparison.OrdinalIgnoreCase) || ".htm".Equals(fileExtension, StringComparison.OrdinalIgnoreCase))
        {
          RhinoApp.WriteLine(String.Format(Localization.LocalizeString("Opening {0}", 3221), fileToOpen));
          System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(fileToOpen)
          {
            UseShellExecute = true
          });
        }
        else
        {
          RhinoApp.WriteLine(String.Format(Localization.LocalizeString("Opening {0}", 3222), fileToOpen));
          if (HostUtils.RunningOnOSX)
            System.Diagnostics.Process.Start("open", $"--reveal \"{fileToOpen}\"");
          else
          {
            System.Diagnostics.Process.Start("explorer.exe", $"/select,\"{fileToOpen}\"");
          }
        }

      }
      catch (Exception ex)
      {
        HostUtils.ExceptionReport(ex);
        Dialogs.ShowMessage(ex.Message, Localization.LocalizeString("Error Opening File", 272), ShowMessageButton.OK, ShowMessageIcon.Exclamation);
      }
    }

    /// <summary>
    /// Expects HelpTopic elements under TopicList, each with a Topic text and optional Items
    /// children. HelpTopics without a Topic are skipped, and a missing Description or FileName
    /// becomes empty. LoadXml throws on malformed XML, and DownloadTopicsCompleted catches that.
    /// </summary>
    static TutorialItem ParseXmlFile(string xml, TutorialsImages tutorialImages)
    {
      var document = new XmlDocument();
      document.LoadXml(xml);

      var nodes = document.SelectNodes("/TopicList/HelpTopic");
      if (nodes == null)
        return null;

      var rootTopic = new TutorialItem(null, "root node", string.Empty, tutorialImages);

      foreach (XmlNode node in nodes)
      {
        var topic = node.SelectSingleNode("Topic");
        if (topic == null)
          continue;
        var topicText = topic.InnerText;
        var folderItem = new TutorialItem(rootTopic, topicText, string.Empty, tutorialImages);

        var items = node.SelectSingleNode("Items");
        if (items != null)
        {
          foreach (XmlNode itemNode in items)
          {
            var itemDescriptionNode = itemNode.SelectSingleNode("Description");
            var description = itemDescriptionNode == null ? string.Empty : itemDescriptionNode.InnerText;

            var fileNode = itemNode.SelectSingleNode("FileName");
            var fileName = fileNode == null ? string.Empty : fileNode.InnerText;

            folderItem.Children.Add(new TutorialItem(folderItem, description, fileName, tutorialImages));
          }
        }
        rootTopic.Children.Add(folderItem);
      }
      return rootTopic;
    }

    /// <summary>
    /// A single icon cache is shared by every item parsed into this view model.
    /// </summary>
    private readonly TutorialsImages m_icon_cache = new TutorialsImages();

    /// <summary>
    /// The initial root uses a null icon cache, which is fine because its file name is empty.
    /// </summary>
    TutorialItem m_topics = new TutorialItem(null, "root item", string.Empty, null);
    TutorialItem m_selected_tutorial_item;


    #region Progress

    static Assembly Assembly => typeof(TutorialsViewModel).Assembly;

    public void PopulateTopics()
    {
      Topics.Children.Clear();
      // we'll clear this out when the download completes
      Topics.Children.Add(new TutorialItem(null, Localization.LocalizeString("Loading...", Assembly, 273), string.Empty, null));
      TopicsSelectable = false;
      var url = IndexURL();
      var uri = new Uri(url);
      // When internet access is not allowed, no request is made and the placeholder is replaced
      // with an explanatory row.
      if (!RhinoApp.IsInternetAccessAllowed)
      {
        Topics.Children.Clear();
        Topics.Children.Add(new TutorialItem(null, Localization.LocalizeString("Internet Access Disabled. Contact your IT Department.", 347), string.Empty, null));
        return;
      }

      var wc = new WebClient();
      wc.DownloadStringCompleted += DownloadTopicsCompleted;
      // Revalidate makes any cached copy of the index get checked with the server before it is
      // used.
      wc.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.Revalidate);
      // The Mac OSX server response uses UTF-8 but does not include the charset in the header content.
      // Manually specify UTF-8 to make sure we handle the character form correctly.
      wc.Encoding = System.Text.Encoding.UTF8;
      try
      {
        // Only synchronous start failures reach the catch below; network errors arrive later
        // through DownloadTopicsCompleted.
        wc.DownloadStringAsync(uri);
      }
      catch (Exception ex)
      {
        HostUtils.ExceptionReport(ex);
        Topics.Children.Clear();
        Topics.Children.Add(new TutorialItem(null, string.Format(Localization.LocalizeString("Error contacting {0}", Assembly, 274), IndexURL()), string.Empty, null));
      }
    }

    /// <summary>
    /// Each outcome leaves either the parsed tree or exactly one message row. Selection is
    /// re-enabled only after a successful parse, so message rows cannot start a download.
    /// </summary>
    private void DownloadTopicsCompleted(object sender, DownloadStringCompletedEventArgs e)
    {
      TopicsSelectable = false;
      Topics.Children.Clear();
      if (e.Cancelled)
      {
        Topics.Children.Add(new TutorialItem(null, Localization.LocalizeString("Download cancelled", Assembly, 275), string.Empty, null));
        return;
      }

      if (e.Error != null)
      {
        Topics.Children.Add(new TutorialItem(null, string.Format(Localization.LocalizeString("Error contacting {0}", Assembly, 276), IndexURL()), string.Empty, null));
        return;
      }

      try
      {
        // Assigning Topics replaces the whole root and raises the change notification that
        // refreshes the tree.
        Topics = ParseXmlFile(e.Result, m_icon_cache);
        TopicsSelectable = true;
      }
      catch (Exception ex)
      {
        var msg = string.Format(Localization.LocalizeString("Error: unable to read tutorials at {0}", Assembly, 277), IndexURL());
        Topics.Children.Add(new TutorialItem(null, msg, string.Empty, null));
        HostUtils.ExceptionReport(ex);
      }
    }
    #endregion

    #region props

    #region IsLoading Properties

    bool m_show_progress;
    public bool ShowProgress
    {
      get => m_show_progress;
      set => SetProperty(value, ref m_show_progress);
    }

    string m_progress_message;
    public string ProgressMessage
    {
      get => m_progress_message ?? "";
      set => SetProperty(value, ref m_progress_message);
    }

    int m_progress_value;
    /// <summary>
    /// Text form of the percentage, so 42 becomes "42 %". It is re-announced only when SetProperty
    /// reports that ProgressValue actually changed.
    /// </summary>
    public string ProgressValueString => $"{m_progress_value} %";
    public int ProgressValue
    {
      get => m_progress_value;
      set
      {
        if (SetProperty(value, ref m_progress_value))
          RaisePropertyChanged(nameof(ProgressValueString));
      }
    }

    #endregion

    /// <summary>
    /// Final local path of the current download; set by OpenSelectedFile, cleared by
    /// DoneDownloading, and the basis of TempFileName.
    /// </summary>
    public string FileToOpen { get; set; }

    public TutorialItem Topics
    {
      get => m_topics;
      set
      {
        m_topics = value;
        this.RaisePropertyChanged(() => Topics);
      }
    }

    public TutorialItem SelectedTutorialItem
    {
      get => m_selected_tutorial_item;
      set
      {
        if (value == m_selected_tutorial_item) return;
        m_selected_tutorial_item = value;
        this.RaisePropertyChanged(() =>SelectedTutorialItem);
      }
    }

    /// <summary>
    /// A leaf's FileName is used directly as its download URL.
    /// </summary>
    string SelectedFileUrl => SelectedTutorialItem?.FileName;

    bool m_topics_selectable;
    public bool TopicsSelectable
    {
      get => m_topics_selectable;
      set => SetProperty(value, ref m_topics_selectable);
    }

    /// <summary>
    /// Downloads land in a sibling file, for example "a.pdf.tmp", so an incomplete transfer never
    /// sits at the final path.
    /// </summary>
    string TempFileName => FileToOpen + ".tmp";

    /// <summary>
    /// Failures are reported rather than thrown, so a locked temp file does not stop a new download
    /// from starting.
    /// </summary>
    void DeleteTempFile()
    {
      try
      {
        if (System.IO.File.Exists(TempFileName))
          System.IO.File.Delete(TempFileName);
      }
      catch (Exception ex)
      {
        HostUtils.ExceptionReport(ex);
      }
    }
    #endregion

    #region Customer Downloads

    WebClient m_web_client;

    public void StartDownload()
    {
      DeleteTempFile();

      ProgressMessage = String.Format(Localization.LocalizeString("Downloading file \"{0}\"", 278), Path.GetFileNameWithoutExtension(FileToOpen));
      ShowProgress = true;

      // Use WebClient (which uses WebRequest) to download file from internet
      if (RhinoApp.IsInternetAccessAllowed)
      {
        m_web_client = new WebClient();
        m_web_client.DownloadFileCompleted += WebClientDownloadFileCompleted;
        m_web_client.DownloadProgressChanged += WebClientDownloadProgressChanged;
        m_web_client.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.Revalidate);

        ProgressValue = 0;

        // new Uri throws for a relative or malformed FileName, and that exception propagates to
        // OpenSelectedFile's catch.
        var uri = new Uri(SelectedFileUrl);
        m_web_client.DownloadFileAsync(uri, TempFileName);
      }
    }

    /// <summary>
    /// Does nothing when no transfer is running; otherwise the completion handler later sees
    /// Cancelled set.
    /// </summary>
    public void CancelDownload()
    {
      if (!(m_web_client?.IsBusy ?? false)) return;
      m_web_client.CancelAsync();
    }

    void WebClientDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
    {
      ProgressValue = e.ProgressPercentage;
    }

    /// <summary>
    /// The client is disposed and cleared first, so CancelDownload becomes a no-op. Failure or
    /// cancellation deletes the temp file, and only real errors are logged.
    /// </summary>
    void WebClientDownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
    {
      m_web_client?.Dispose();
      m_web_client = null;

      try
      {
        if (e.Cancelled || e.Error != null || !File.Exists(TempFileName))
        {
          DeleteTempFile();
          if (!e.Cancelled && e.Error != null)
          {
            // Prefers the server's response address, which reflects redirects, and falls back to
            // the item's file URL.
            var response = (e.Error as WebException)?.Response as HttpWebResponse;
            var msg = string.Format(Localization.LocalizeString("Could not find remote file, \"{0}\".", 322), response?.ResponseUri?.AbsoluteUri ?? SelectedFileUrl);
            RhinoApp.WriteLine(msg);
          }
          DoneDownloading();
          return;
        }

        // Delete the old file in case it exists
        if (File.Exists(FileToOpen))
          File.Delete(FileToOpen);
        // Any existing copy is deleted first so the move does not fail on an existing file.
        File.Move(TempFileName, FileToOpen);

        OpenFile(FileToOpen);

      }
      catch (Exception ex)
      {
        HostUtils.ExceptionReport(ex);
      }
      // Runs after both success and a caught exception, so the dialog always becomes selectable
      // again.
      DoneDownloading();
    }

    void DoneDownloading()
    {
      FileToOpen = string.Empty;
      TopicsSelectable = true;
      ShowProgress = false;
      ProgressValue = 0;
    }

    #endregion
  }

  #endregion
}

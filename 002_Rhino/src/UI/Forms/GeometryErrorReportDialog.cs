/*
 * Collects geometry calculation errors as they are raised, then previews them in a modal dialog
 * and uploads the saved model fragments as one multipart POST. LogGeometryError adds each error to
 * a shared static bag and hooks ShowAndSendGeometryErrors to run at the next idle or when the
 * active command ends. That handler unhooks itself, builds the dialog unless internet access is
 * off, and shows it unless the stored preference is 2. It then swaps in a fresh bag. The dialog
 * pages through the errors, loading each file into its conduit for display, and Send calls
 * UploadGeometryErrorAsync. That method zips the files when there are several or any stack dump,
 * writes version and command notes into each model, and deletes the local copies it archives.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.IO.Compression;
using System.Threading.Tasks;
using Rhino.Display;
using Rhino.UI.Controls;
using Rhino.FileIO;

namespace Rhino.UI.Forms
{
  /// <summary>
  /// Modal preview of the queued model fragments, with controls to page through them, send them, or
  /// change the stored send preference.
  /// </summary>
  class GeometryErrorReportDialog : Eto.Forms.Dialog
  {
    readonly ViewportControl _viewportControl;
    /// <summary>
    /// Draws _model into _viewportControl only; the dialog sets its Model and ViewportId.
    /// </summary>
    GeometryErrorReportDialogConduit _conduit;
    /// <summary>
    /// The model currently previewed; ShowFileIndex replaces it each time it loads a file.
    /// </summary>
    File3dm _model;
    Eto.Forms.Label _filenameLabel = new Eto.Forms.Label();
    string _rhinoVersion;
    string _commandName = string.Empty;
    /// <summary>
    /// A snapshot taken at construction, so errors added to the bag later are not paged through.
    /// </summary>
    GeometryError[] _errors;
    public GeometryErrorReportDialog(
      ConcurrentBag<GeometryError> errors)
    {
      _errors = errors.ToArray();

      // With no errors the constructor stops here, so no controls, conduit or content are created.
      if (_errors.Length < 1)
        return;

      int selectedFileIndex = 0;
      // Only the first error's command name is used, for the title, the message and the upload
      // fields.
      _commandName = _errors[0].CommandName;
      _rhinoVersion = RhinoApp.Version.ToString();

      if (string.IsNullOrWhiteSpace(_commandName))
      {
        Title = Localization.LocalizeString("Send Geometry Calculation Error", 1487);
      }
      else
      {
        Title = string.Format(Localization.LocalizeString("Send {0} Error", 3285), _commandName);
      }

      Padding = 10;
      Resizable = false;

      _viewportControl = new ViewportControl {Size = new Eto.Drawing.Size(200, 200)};
      _conduit = CreateConduit(_viewportControl);
      // The conduit compares each viewport's id with this one, so it draws only into the preview
      // and not into document views.
      _conduit.ViewportId = _viewportControl.Viewport.Id;

      var closeButton = new Eto.Forms.Button { Text = Localization.LocalizeString("Don't Send", 1489) };
      closeButton.Click += (s, e) => { Close(); };

      var sendButton = new Eto.Forms.Button { Text = Localization.LocalizeString("Send to TelteRa", 1490) };
      // SaveAndSend is async and its task is discarded; it catches its own exceptions and shows
      // them in a message box.
      sendButton.Click += (s, e) => { SaveAndSend(s, e); };
      DefaultButton = sendButton;

      var nextButton = new Eto.Forms.Button {Text = ">", Width = 20};
      nextButton.Click += (s, e) =>
      {
        // Clamped at the last index; with 3 errors, pressing > at index 2 keeps index 2 and
        // reloads that file.
        selectedFileIndex = Math.Min(selectedFileIndex + 1, _errors.Length - 1);
        ShowFileIndex(selectedFileIndex);
      };

      var previousButton = new Eto.Forms.Button { Text = "<", Width = 20 };
      previousButton.Click += (s, e) =>
      {
        selectedFileIndex = Math.Max(selectedFileIndex - 1, 0);
        ShowFileIndex(selectedFileIndex);
      };

      var layout = new Eto.Forms.DynamicLayout
      {
        Spacing = new Eto.Drawing.Size(8, 8),
        Padding = new Eto.Drawing.Padding(0)
      };
      var title = Localization.LocalizeString(
        "You found a geometry calculation bug.\n\nPlease send this part of your model to help us fix it:", 1491);
      if (!string.IsNullOrWhiteSpace(_commandName))
      {
        title = string.Format(Localization.LocalizeString("You found a bug in {0}.\n\nPlease send this part of your model to help us fix it:", 3288), _commandName);
      }
      var text = new Eto.Forms.Label
      {
        Text = title,
        TextAlignment = Eto.Forms.TextAlignment.Left
      };
      layout.Add(text);
      layout.Add(_viewportControl, yscale: false);
      // The < and > buttons are added only when there is more than one error to page through.
      if (_errors.Length > 1)
        layout.AddSeparateRow(_filenameLabel, null, previousButton, nextButton);
      else
        layout.AddSeparateRow(_filenameLabel, null);

      var sendOptions = new Eto.Forms.DropDown();
      sendOptions.Items.Add(Localization.LocalizeString("Prompt every time a bug happens", 4959));
      sendOptions.Items.Add(Localization.LocalizeString("Always send geometry without notification", 4960));
      sendOptions.Items.Add(Localization.LocalizeString("Never ask me to send geometry", 4961));
      // The dropdown index is stored directly as the setting: 0 prompt, 1 send automatically, 2
      // never ask. A missing setting defaults to 0.
      sendOptions.SelectedIndex = Rhino.PersistentSettings.RhinoAppSettings.GetInteger("SendModelFragmentsToTelteRa", 0);
      sendOptions.DropDownClosed += (s, e) =>
      {
        Rhino.PersistentSettings.RhinoAppSettings.SetInteger("SendModelFragmentsToTelteRa", sendOptions.SelectedIndex);
        // Button states change only when the dropdown closes, not when the dialog opens. Auto-send
        // disables Don't Send, never disables Send, and prompt enables both.
        switch (sendOptions.SelectedIndex)
        {
          case 1:
            sendButton.Enabled = true;
            closeButton.Enabled = false;
            break;
          case 2:
            sendButton.Enabled = false;
            closeButton.Enabled = true;
            break;
          default:
            {
              sendButton.Enabled = true; closeButton.Enabled = true; break;
            }
        }
      };
      layout.Add(sendOptions);


      layout.AddSeparateRow(null, sendButton, closeButton, null);
      Content = layout;

      // With the auto-send setting, the upload starts here during construction, before the dialog
      // has been shown.
      if ( 1 == sendOptions.SelectedIndex )
      {
        sendButton.PerformClick();
      }

      ShowFileIndex(0);
      // The camera is framed again once the dialog is shown, in addition to the framing
      // ShowFileIndex already did.
      Shown += (s, e) =>
      {
        Zoom();
      };
    }

    protected override void Dispose(bool disposing)
    {
      // Stops the conduit drawing before the viewport it targets is disposed.
      _conduit.Enabled = false;
      _viewportControl.Dispose();
      base.Dispose(disposing);
    }

    void ShowFileIndex(int index)
    {
      // The index is clamped to the valid range. If the file no longer exists, the previous model
      // and label stay on screen.
      index = Math.Max(Math.Min(index, _errors.Length - 1), 0);
      if (File.Exists(_errors[index].Filename))
      {
        _model = File3dm.Read(_errors[index].Filename);
        _conduit.Model = _model;
        if (_errors.Length > 1)
        {
          // For the second of three errors this reads, for example, "part.3dm (2 of 3)".
          _filenameLabel.Text = string.Format("{0} ({1} of {2})", Path.GetFileName(_errors[index].Filename), index + 1, _errors.Length);
        }
        else
        {
          _filenameLabel.Text = Path.GetFileName(_errors[index].Filename);
        }
        Zoom();
      }
    }

    void Zoom()
    {
      var vp = _viewportControl.Viewport;
      vp.Name = "Preview";
      // Symmetric frustum with a 50 mm lens length.
      vp.ChangeToPerspectiveProjection(true, 50);
      // Looks from above, along -X, +Y and -Z, for an isometric-style view.
      vp.SetCameraDirection(new Geometry.Vector3d(-1, 1, -1), false);
      // Targets the centre of the conduit's model bounds and then zooms to fit that same box.
      vp.SetCameraTarget(_conduit.ModelBounds().Center, true);
      vp.ZoomBoundingBox(_conduit.ModelBounds());
      _viewportControl.Refresh();
      RhinoDoc.ActiveDoc.Views.Redraw();
    }

    /// <summary>
    /// Disables the clicked button while uploading so it cannot be pressed again. On failure the
    /// dialog stays open with the message shown, and finally re-enables the button either way.
    /// </summary>
    async Task SaveAndSend(object sender, EventArgs e)
    {
      var sendButton = sender as Eto.Forms.Button;
      try
      {
        if (sendButton != null)
        {
          sendButton.Enabled = false;
        }
        // Sends the static bag rather than the _errors snapshot; the response text returned is not
        // used.
        await UploadGeometryErrorAsync(GeometryErrors, _commandName, _rhinoVersion);
        Close();
      }
      catch (Exception ex)
      {
        Eto.Forms.MessageBox.Show(this, string.Format(Localization.LocalizeString("Failed to send error report:\n{0}", 4399), ex.Message), Eto.Forms.MessageBoxType.Information);
      }
      finally
      {
        if (sendButton != null)
        {
          sendButton.Enabled = true;
        }
      }
    }
    
    /// <summary>
    /// True only when the stored preference is 2 ("never ask"); ShowAndSendGeometryErrors then
    /// skips showing the dialog.
    /// </summary>
    public bool FeatureDisabled
    {
      get
      {
        if (2 == Rhino.PersistentSettings.RhinoAppSettings.GetInteger("SendModelFragmentsToTelteRa", 0))
        {
          return true;
        }
        return false;
      }
    }

    /// <summary>
    /// Shared queue filled by LogGeometryError. ShowAndSendGeometryErrors replaces it with a new
    /// bag instead of clearing it.
    /// </summary>
    static ConcurrentBag<GeometryError> GeometryErrors = new ConcurrentBag<GeometryError>();

    /// <summary>
    /// Returns a message without sending when internet access is disallowed or the bag is empty.
    /// Otherwise it returns the response body, and it throws HttpRequestException on a non-success
    /// status.
    /// </summary>
    public static async Task<string> UploadGeometryErrorAsync(ConcurrentBag<GeometryError> errors, string commandName, string rhinoVersion)
    {
       
      if (!RhinoApp.IsInternetAccessAllowed)
        return "Internet access is disabled";

      var endpoint = new Uri("https://bug-reports.example/www-api/no-cache/youtrack/log_geometry_error");

      using var http = new HttpClient();
      {
      using var form = new MultipartFormDataContent();
      {
        string assignee = null;
        string subsystem = null;

        // ConcurrentBag gives no ordering guarantee, so the report numbering need not match the
        // order the errors were logged.
        var allFiles = errors.ToArray();
        if (allFiles.Length == 0)
        {
          return ("File list is empty");
        }

        var bodyText = new StringBuilder();

        bodyText
          .Append("Reported by: ")
          .Append(RhinoApp.IsLoggedInAsTelteRaUser ? RhinoApp.LoggedInUserName : "Anonymous User")
          .Append("\n\n");

        // Three layouts: any stack dump gives a zip with one folder per error, several errors
        // without dumps give a flat zip, and a single error is sent as the raw file.
        if (allFiles.Any(e => !string.IsNullOrEmpty(e.StackDumpPath)))
        {

            // Add event source from each file
            var fileStream = new MemoryStream();
            // leaveOpen is true so disposing the archive, which finalises the zip, leaves the
            // MemoryStream readable for the upload.
            using (var archive = new ZipArchive(fileStream, ZipArchiveMode.Create, true))
            {
              int rpt_number = 0;               
              foreach( var file in allFiles ) {
                rpt_number++;
                // The third error, for example, becomes the folder "error_003/".
                var report_index = $"error_{rpt_number:D3}/";
                bodyText.Append("**").Append(report_index).Append("** ").Append(Path.GetFileName(file.Filename)).Append("\n");
                bodyText.Append(file.Source).Append("\n\n");
                // first non-empty values are used
                assignee = assignee ?? file.Developer;
                subsystem = subsystem ?? file.Subsystem;

                if( File.Exists(file.Filename ))
                {
                  var geometryFile = File3dm.Read(file.Filename);
                  geometryFile.Notes.Notes = "RhinoVersion: " + rhinoVersion + "\n" + "Command: " + commandName;
                  // Rewrites the file in place, with the notes and a version argument of 9, before
                  // its bytes are copied into the archive.
                  geometryFile.Write(file.Filename, 9);

                  using ( Stream entryStream = archive.CreateEntry(report_index + Path.GetFileName(file.Filename), CompressionLevel.Optimal).Open() )
                  {
                    using (var geometry3dmFile = File.OpenRead(file.Filename))
                    {
                      geometry3dmFile.CopyTo(entryStream);
                    }
                  }
                  // Delete failures are ignored and the file is left on disk.
                  try { File.Delete(file.Filename); } catch { };
                }
                // The stack dump is archived even when the model file for that error is missing.
                if (!string.IsNullOrEmpty(file.StackDumpPath) && File.Exists(file.StackDumpPath) )
                {
                  using ( Stream entryStream = archive.CreateEntry(report_index + Path.GetFileName(file.StackDumpPath), CompressionLevel.Optimal).Open() )
                  {
                    using (var stackDumpFile = File.OpenRead(file.StackDumpPath))
                    {
                      stackDumpFile.CopyTo(entryStream);
                    }
                  }
                  try   { File.Delete(file.StackDumpPath); }  catch {}; 
                }
              }
            }

          // Rewinds the stream so StreamContent uploads the zip from its first byte.
          fileStream.Position = 0;
            var stackDumpContent = new StreamContent(fileStream);
            stackDumpContent.Headers.ContentType = new MediaTypeHeaderValue("application/zip");          
            // name & filename
            form.Add(stackDumpContent, "upload", "geometry_error.zip");
        }
        else if (allFiles.Length > 1)
        {
            var fileStream = new MemoryStream();
            using (var archive = new ZipArchive(fileStream, ZipArchiveMode.Create, true))
            {
              foreach( var file in allFiles )
              {
                // Entries sit at the archive root here, with no per-error folder.
                bodyText.Append("**").Append(Path.GetFileName(file.Filename)).Append("**\n");
                bodyText.Append(file.Source).Append("\n\n");
                  
                if (File.Exists(file.Filename))
                {
                  var geometryFile = File3dm.Read(file.Filename);
                  geometryFile.Notes.Notes = "RhinoVersion: " + rhinoVersion + "\n" + "Command: " + commandName;
                  // first non-empty values are used
                  assignee = assignee ?? file.Developer;
                  subsystem = subsystem ?? file.Subsystem;

                  geometryFile.Write(file.Filename, 9);

                  using ( Stream entryStream = archive.CreateEntry(Path.GetFileName(file.Filename), CompressionLevel.Optimal).Open() )
                  {
                    using (var geometry3dmFile = File.OpenRead(file.Filename))
                    {
                      geometry3dmFile.CopyTo(entryStream);
                    }
                  }
                  try { File.Delete(file.Filename); } catch { };
                }
              }
            }

          fileStream.Position = 0;
            var stackDumpContent = new StreamContent(fileStream);
            stackDumpContent.Headers.ContentType = new MediaTypeHeaderValue("application/zip");          
            // name & filename
            form.Add(stackDumpContent, "upload", "geometry_error.zip");
        }
        else if (allFiles.Length == 1)
        {
            // The single file is uploaded as it is: no notes are written into it and it is not
            // deleted. File.OpenRead throws if the file is missing.
            var file = allFiles[0];
            var fileName = Path.GetFileName(file.Filename);

            // first non-empty values are used
            assignee = assignee ?? file.Developer;
            subsystem = subsystem ?? file.Subsystem;

            var fileContent = new StreamContent(File.OpenRead(file.Filename));
            fileContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            form.Add(fileContent, "upload", fileName);
            }

        // Null values are sent as empty form fields.
        form.Add(new StringContent(commandName ?? string.Empty), "CommandName");
        form.Add(new StringContent(rhinoVersion ?? string.Empty), "RhinoVersion");
        form.Add(new StringContent(assignee  ?? string.Empty), "Assignee");
        form.Add(new StringContent(subsystem ?? string.Empty), "Subsystem");
        form.Add(new StringContent(bodyText.ToString()), "Body");

        // Send
        using var request = new HttpRequestMessage(HttpMethod.Post, endpoint) { Content = form };
        // ResponseHeadersRead completes once the headers arrive; the body is read on the next
        // line.
        using var response = await http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);

        var responseBody = await response.Content.ReadAsStringAsync();

        if (!response.IsSuccessStatusCode)
          throw new HttpRequestException($"Upload failed: {(int)response.StatusCode} {response.ReasonPhrase}\n{bodyText}");

        return responseBody;
      }
    }
    }

    /// <summary>
    /// Returns null when no viewport control is given.
    /// </summary>
    GeometryErrorReportDialogConduit CreateConduit(ViewportControl viewportControl)
    {
        GeometryErrorReportDialogConduit conduit = null;
        if (null != viewportControl)
            conduit = new GeometryErrorReportDialogConduit(viewportControl.Viewport);
        return conduit;
    }

    /// <summary>
    /// Event handler that queues one error. It ignores events lacking Filename or Source;
    /// Developer, Subsystem and StackDumpPath are optional.
    /// </summary>
    internal static void LogGeometryError(object sender, Rhino.Runtime.NamedParametersEventArgs args)
    {

      var filename = string.Empty;
      var source = string.Empty;
      var developer = string.Empty;
      var subsystem = string.Empty;
      var stackDumpPath = string.Empty;

      if (!args.TryGetString("Filename", out filename)) return;
      if (!args.TryGetString("Source", out source)) return;

      args.TryGetString("Developer", out developer);
      args.TryGetString("Subsystem", out subsystem);
      args.TryGetString("StackDumpPath", out stackDumpPath);

      var error = new GeometryError
      {
        Filename = filename,
        Source = source,
        Developer = developer,
        Subsystem = subsystem,
        StackDumpPath = stackDumpPath
      };

      // Outside a command the dialog waits for the next idle. Inside one it waits for the command
      // to end and records that command's name.
      if (RhinoApp.InCommand() == 0) // 0 = no command is active
      {
        RhinoApp.Idle += OnShowErrorUIHandler;
      }
      else
      {
        Commands.Command.EndCommand += OnShowErrorUIHandler;
        var doc = RhinoDoc.ActiveDoc;
        if (null != doc)
        {
          var commandName = Commands.Command.LookupCommandName(doc.ActiveCommandId, true);
          error.CommandName = commandName;
        }
      }

      // Errors raised during one command pile up in the bag and are shown together in a single
      // dialog.
      GeometryErrors.Add(error);
    }

    static void OnShowErrorUIHandler(object sender, EventArgs e)
    {
      ShowAndSendGeometryErrors();
    }

    internal static void ShowAndSendGeometryErrors()
    {
      // Unhooks both triggers first, so one batch of errors opens the dialog only once.
      RhinoApp.Idle -= OnShowErrorUIHandler;
      Commands.Command.EndCommand -= OnShowErrorUIHandler;

      if (GeometryErrors.IsEmpty)
        return;

      // When internet access is disallowed, the queued errors are dropped without any dialog.
      if (RhinoApp.IsInternetAccessAllowed)
      {
        using (var dialog = new GeometryErrorReportDialog(GeometryErrors))
        {
          if (!dialog.FeatureDisabled)
            dialog.ShowModal(RhinoEtoApp.MainWindow);
        }
      }

      GeometryErrors = new ConcurrentBag<GeometryError>();
    }
  }
}

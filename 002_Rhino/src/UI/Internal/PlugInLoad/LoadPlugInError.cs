/*
 * Carries the details of a failed plug-in load (path, message, help links, developer contact
 * fields and the never-load choice) from named-callback arguments to the error dialog. FromArgs
 * fills it, LoadPlugInErrorDialog reads it, and PlugInLoadDialogs.Show writes the checkbox result
 * back into NeverLoad after the dialog closes.
 */
using Rhino.Runtime;

namespace Rhino.UI.Internal.PlugInLoad
{
  class LoadPlugInError
  {
    public string Path { get; set; }
    public string Message { get; set; }
    public string HelpUrl { get; set; }
    public string DetailsUrl { get; set; }

    public string Organization { get; set; }
    public string Address { get; set; }
    public string Country { get; set; }
    public string Phone { get; set; }
    public string Fax { get; set; }
    public string Email { get; set; }
    public string WebSite { get; set; }

    public bool ShowNeverLoad { get; set; }
    public bool NeverLoad { get; set; }

    /// <summary>
    /// For a path such as "a/b/Tool.dll" this gives "Tool"; a null path gives an empty name rather
    /// than throwing.
    /// </summary>
    public string Name => Path is not null ? System.IO.Path.GetFileNameWithoutExtension(Path) : "";

    public static LoadPlugInError FromArgs(NamedParametersEventArgs args)
    {
      // A missing key or a null value becomes an empty string, so every string property set here
      // is non-null.
      string Get(string key)
      {
        args.TryGetString(key, out var value);
        return value ?? string.Empty;
      }

      args.TryGetBool("showNeverLoad", out var showNeverLoad);

      // NeverLoad is not read from the arguments, so it starts false.
      return new LoadPlugInError
      {
        Path = Get("path"),
        Message = Get("message"),
        HelpUrl = Get("helpUrl"),
        DetailsUrl = Get("detailsUrl"),
        Organization = Get("organization"),
        Address = Get("address"),
        Country = Get("country"),
        Phone = Get("phone"),
        Fax = Get("fax"),
        Email = Get("email"),
        WebSite = Get("website"),
        ShowNeverLoad = showNeverLoad
      };
    }
  }
}

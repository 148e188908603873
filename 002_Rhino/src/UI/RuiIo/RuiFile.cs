/*
 * Loads UI definition documents from disk files or from resources embedded in assemblies, parses
 * them as XML into a set of section collections, and writes them back out. Every load path ends in
 * FromStream, which checks the root element's attributes and then hands each known top-level
 * section to the matching collection's parser. Loaded files are cached in three static
 * dictionaries: by lower-cased path, by assembly, and by the Id from the root element, which
 * GetOpenFile reads. Failures are caught, stored in LastExceptionCaught, written to debug output
 * and reported to callers as null or a WriteResult value.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Text;
using System.Reflection;

namespace Rhino.UI.RuiIo
{
  internal class RuiFile
  {
    /// <summary>
    /// Holds one array per assembly, empty arrays included, so each assembly's resources are
    /// scanned only once.
    /// </summary>
    static Dictionary<Assembly, RuiFile[]> Assemblies { get; } = new Dictionary<Assembly, RuiFile[]>();
    static Dictionary<string, RuiFile> FileNames { get; } = new Dictionary<string, RuiFile>();
    /// <summary>
    /// Keyed by file Id; a later file with the same Id replaces the earlier entry.
    /// </summary>
    static Dictionary<Guid, RuiFile> OpenFiles { get; } = new Dictionary<Guid, RuiFile>();


    internal static RuiFile FromFileName(string fullPathToFile)
    {
      try
      {
        RuiFile result;
        // The path is lower-cased for both lookup and storage, so "C:\A.rui" and "c:\a.rui" share
        // one cache entry.
        FileNames.TryGetValue(fullPathToFile.ToLower(), out result);
        if (result != null)
          return result;
        using (FileStream stream = new FileStream(fullPathToFile, FileMode.OpenOrCreate, FileAccess.Read, FileShare.Read))
        {
          result = FromStream(stream, fullPathToFile, null);
          // A file that fails to parse is not cached, so a later call with the same path reads the
          // file again.
          if (result != null)
          {
            FileNames[fullPathToFile.ToLower()] = result;
            OpenFiles[result.Id] = result;
          }
          return result;
        }
      }
      catch (Exception ex)
      {
        // Any failure, from opening the stream through parsing, ends here and is returned as null,
        // with the exception kept in LastExceptionCaught.
        ExceptionHandler(ex);
        return null;
      }
    }

    internal static RuiFile[] FromAssembly(Assembly assembly)
    {
      if (assembly == null)
        throw new ArgumentNullException("assembly");

      RuiFile[] result;
      if (Assemblies.TryGetValue(assembly, out result))
        return result;

      var manifestResourceNames = assembly.GetManifestResourceNames();
      // This early return stores nothing in Assemblies, so the next call scans the assembly again.
      if (manifestResourceNames == null)
        return new RuiFile[0];

      var files = new List<RuiFile>();
      foreach (var item in manifestResourceNames)
      {
        // Only resource names ending in ".rui", in any letter case, are read; resources that fail
        // to parse are left out of the array.
        if (item.EndsWith(".rui", StringComparison.OrdinalIgnoreCase))
        {
          RuiFile f = FromResource(item, assembly);
          if (f != null)
          {
            files.Add(f);
            OpenFiles[f.Id] = f;
          }
        }
      }
      Assemblies[assembly] = files.ToArray();
      return Assemblies[assembly];
    }

    static RuiFile FromResource(string resourceName, Assembly assembly)
    {
      try
      {
        using (var stream = assembly.GetManifestResourceStream(resourceName))
        {
          // The resource name is recorded as Source and the assembly is kept, whereas files loaded
          // by path get a null Assembly.
          return FromStream(stream, resourceName, assembly);
        }
      }
      catch (Exception ex)
      {
        ExceptionHandler(ex);
        return null;
      }
    }

    static RuiFile FromStream(Stream stream, string source, Assembly assembly)
    {
      try
      {
        // Cleared at the start so that, after a null result, LastExceptionCaught describes a
        // failure from this load.
        ClearLastExceptionCaught();
        var rv = new RuiFile(source, assembly);
        using (var reader = XmlReader.Create(stream))
        {
          // A null return discards the new object; the root must be a RhinoUI element with a
          // positive major version, a non-negative minor version and a non-empty guid.
          if (!rv.ReadRootElement(reader))
            return null;

          // After the root attributes are read, the reader sits on an attribute, which the else
          // branch steps past; each section parser is handed the reader on its start element, and
          // the loop runs until the reader reaches end of file.
          do
          {
            if (reader.NodeType == XmlNodeType.Element)
            {
              switch (reader.Name)
              {
                case "macros":
                  rv.Macros.Parse(reader);
                  break;
                case "tool_bars":
                  rv.ToolBars.Parse(reader);
                  break;
                case "tool_bar_groups":
                  rv.ToolBarGroups.Parse(reader);
                  break;
                case "scripts":
                  rv.ScriptToRunWhenLoading = reader.GetTextValue();
                  break;
                case "menus":
                  rv.Menus.Parse(reader);
                  break;
                case "extend_rhino_menus":
                  rv.ExtendMenus.Parse(reader);
                  break;
                case "bitmaps":
                  rv.Bitmaps.Parse(reader);
                  break;
                case "icons":
                  rv.Icons.Parse(reader);
                  break;
                // Unrecognised elements are advanced one node at a time, so the loop walks into
                // their children instead of skipping them whole.
                default:
                  reader.Read();
                  break;
              }
            }
            else
              reader.Read();
          } while (!reader.EOF);
        }
        return rv;
      }
      catch (Exception ex)
      {
        ExceptionHandler(ex);
        return null;
      }
    }

    internal static void ExceptionHandler(Exception exception)
    {
      // Only the most recent exception is kept; the debug output lists the outer exception and
      // then each inner exception in turn.
      LastExceptionCaught = exception;
      for (Exception ex = exception; ex != null; ex = ex.InnerException)
        System.Diagnostics.Debug.WriteLine(ex.ToString());
    }


    /// <summary>
    /// Element and attribute names used in the file; FromStream and the writers use literal strings
    /// with the same values, so renaming a key means changing those literals too.
    /// </summary>
    public static class Key
    {
      public const string Root = "RhinoUI";
      public const string Guid = "guid";
      public const string MajorVer = "major_ver";
      public const string MinorVer = "minor_ver";
      public const string Localize = "localize";
      public const string Sidebar = "sidebar_one";
      public const string DpiScale = "dpi_scale";
      public const string PlugInId = "plug_in_guid";
      public const string DefaultLanguage = "default_language_id";
      public const string Macros = "macros";
      public const string ToolBars = "tool_bars";
      public const string ToolBarGroups = "tool_bar_groups";
      public const string Menus = "menus";
      public const string ExtendRhinoMenus = "extend_rhino_menus";
      public const string Bitmaps = "bitmaps";
      public const string ScriptToRunWhenLoading = "scripts";
      public const string Icons = "icons";
    }

    public Guid Id { get; private set; } = Guid.Empty;
    public Guid SideBar { get; private set; } = Guid.Empty;
    /// <summary>
    /// 100 is kept when the root has no dpi_scale attribute.
    /// </summary>
    public int DpiScale { get; private set; } = 100;
    public Guid PlugInId { get; private set; } = Guid.Empty;
    public string Source { get; }
    public Assembly Assembly { get; }
    /// <summary>
    /// Left at 0 when major_ver is missing, which ReadRootElement treats as invalid.
    /// </summary>
    public int MajorVersion { get; private set; } = 0;
    public int MinorVersion { get; private set; } = 0;
    public bool Localize { get; private set; }
    public string ScriptToRunWhenLoading { get; set; }
    public uint DefaultLocale { get; set; } = 1033;
    public RuiToolBarCollection ToolBars { get; }
    public RuiToolBarGroupCollection ToolBarGroups { get; }
    public RuiMacroCollection Macros { get; }
    public RuiMenuCollection Menus { get; }
    public RuiMenuCollection ExtendMenus { get; }
    public RuiBitmapCollections Bitmaps { get; }
    public RuiVectorImageCollection Icons { get; }
    /// <summary>
    /// Static and shared by every RuiFile and every load and write, so it only describes the latest
    /// failure on any file.
    /// </summary>
    internal static Exception LastExceptionCaught { get; private set; } = null;

    /// <summary>
    /// Every collection is created here with a back reference to this file, so each one exists,
    /// empty, even when the file has no matching section.
    /// </summary>
    private RuiFile(string source, Assembly assembly)
    {
      Source = source;
      Assembly = assembly;
      Macros = new RuiMacroCollection(this);
      ToolBars = new RuiToolBarCollection(this);
      ToolBarGroups = new RuiToolBarGroupCollection(this);
      Menus = new RuiMenuCollection(this);
      ExtendMenus = new RuiMenuCollection(this);
      Bitmaps = new RuiBitmapCollections(this);
      Icons = new RuiVectorImageCollection(this);
    }
    private bool ReadRootElement(XmlReader reader)
    {
      if (!reader.IsStartElement())
        return false;
      if (!reader.NameEquals(Key.Root))
        return false;

      // Attributes may come in any order; unknown names are ignored, and a repeated name
      // overwrites the earlier value.
      while (reader.MoveToNextAttribute())
      {
        switch (reader.Name)
        {
          case Key.Guid:
            Id = reader.ValueToGuid();
            break;
          case Key.MajorVer:
            MajorVersion = reader.ValueToInt(-1);
            break;
          case Key.MinorVer:
            MinorVersion = reader.ValueToInt(-1);
            break;
          case Key.Localize:
            Localize = reader.ValueToBool(false);
            break;
          case Key.Sidebar:
            SideBar = reader.ValueToGuid();
            break;
          case Key.DpiScale:
            DpiScale = reader.ValueToInt(100);
            break;
          case Key.PlugInId:
            PlugInId = reader.ValueToGuid();
            break;
          case Key.DefaultLanguage:
            DefaultLocale = reader.ValueToUInt(1033);
            break;
        }
      }
      // Example: major_ver="5" minor_ver="0" with a non-empty guid passes; a file with no
      // major_ver keeps MajorVersion 0 and is rejected.
      return MajorVersion > 0 && MinorVersion >= 0 && Id != Guid.Empty;
    }


    public enum WriteResult
    {
      Success,
      NullOutputStream,
      UnableToOpenFileForWriting,
      ExceptionCaught
    };


    /// <summary>
    /// Highest version the writer accepts; WriteRootElement allows versions 4 through this value.
    /// </summary>
    const int CURRENT_RUI_VERSION = 5;

    internal WriteResult Write(string fileName)
    {
      return Write(fileName, CURRENT_RUI_VERSION);
    }

    /// <summary>
    /// Writes the current Rui file to the specified file name.
    /// </summary>
    /// <param name="fileName">Name of the file to save to. Fully qualified file name required.</param>
    /// <returns>Success if write completed successfully</returns>
    internal WriteResult Write(string fileName, int majorVersion)
    {
      // FileMode.Create truncates an existing file before writing starts, so a failed write can
      // leave it empty or partly written.
      using (FileStream outputStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
      {
        return Write(outputStream, majorVersion);
      }
    }

    internal WriteResult Write(Stream outputStream)
    {
      return Write(outputStream, CURRENT_RUI_VERSION);
    }

    /// <summary>
    /// Writes the current Rui file to the specified stream.
    /// </summary>
    /// <param name="outputStream">Outputstream to write to</param>
    /// <returns>Success if write completed successfully</returns>
    internal WriteResult Write(Stream outputStream, int majorVersion)
    {
      // Cleared first so that, after an ExceptionCaught result, the property holds the exception
      // from this write.
      ClearLastExceptionCaught();
      if (outputStream == null)
        return WriteResult.NullOutputStream;

      try
      {
        using (var writer = XmlWriterExtension.Create(outputStream, Encoding.UTF8))
        {
          writer.WriteStartDocument();
          WriteResult rc = Write(writer, majorVersion);
          writer.WriteEndDocument();
          writer.Flush();
          writer.Close();
          return rc;
        }
      }
      catch (UnauthorizedAccessException)
      {
        // Access failures bypass ExceptionHandler, so LastExceptionCaught stays null for this
        // result.
        return WriteResult.UnableToOpenFileForWriting;
      }
      catch (Exception ex)
      {
        ExceptionHandler(ex);
        // Also reached when WriteRootElement rejects the version: for example, Write(stream, 3)
        // returns ExceptionCaught with an InvalidDataException stored.
        return WriteResult.ExceptionCaught;
      }
      finally
      {
        // The finally block flushes and closes the caller's stream whatever the result, so the
        // stream cannot be used after Write returns.
        outputStream.Flush();
        outputStream.Close();
      }
    }

    private WriteResult Write(XmlWriter writer, int majorVersion)
    {
      // Sections are always written in this fixed order, while FromStream accepts them in any
      // order.
      WriteRootElement(writer, majorVersion);
      ExtendMenus.Write(writer, "extend_rhino_menus");
      Menus.Write(writer, "menus");
      ToolBarGroups.Write(writer);
      ToolBars.Write(writer);
      Macros.Write(writer);
      Icons.Write(writer);
      // Only the bitmap section receives majorVersion, so only its output can vary with the
      // requested version.
      Bitmaps.Write(writer, majorVersion);
      // The scripts element is written even when ScriptToRunWhenLoading is null, in which case it
      // is empty.
      writer.WriteElementString("scripts", ScriptToRunWhenLoading);
      return WriteResult.Success;
    }

    private void WriteRootElement(XmlWriter writer, int majorVersion)
    {
      // Example: 4 and 5 pass, while 3 or 6 throw before the root element is started.
      if (majorVersion < 4 || majorVersion > CURRENT_RUI_VERSION)
        throw new InvalidDataException($"Invalid file version: {majorVersion}");

      // The root element stays open here; the section writers add children under it, and
      // WriteEndDocument closes it.
      writer.WriteStartElement("RhinoUI");
      writer.WriteAttributeValue("major_ver", majorVersion);
      // minor_ver is always written as 0, whatever MinorVersion was read.
      writer.WriteAttributeValue("minor_ver", 0);
      writer.WriteAttributeValue("guid", Id);
      writer.WriteAttributeValue("plug_in_guid", PlugInId);
      writer.WriteAttributeValue("localize", this.Localize);
      writer.WriteAttributeValue("default_language_id", DefaultLocale);
      WriteSideBarAttribute(writer);
      writer.WriteAttributeValue("dpi_scale", GetDpiScale());
    }

    private void WriteSideBarAttribute(XmlWriter writer)
    {
      if (this.SideBar == Guid.Empty)
        return;

      RuiToolBarGroup grp;
      // The sidebar attribute is kept only when SideBar names a group present in ToolBarGroups, so
      // an id with no matching group is dropped on save.
      ToolBarGroups.Collection.TryGetValue(this.SideBar, out grp);
      if (grp != null)
        writer.WriteAttributeValue("sidebar_one", SideBar);
    }

    private static int GetDpiScale()
    {
      // Returns a fixed 100, which is the value WriteRootElement writes as dpi_scale.
      return 100;
    }

    internal static void ClearLastExceptionCaught()
    {
      LastExceptionCaught = null;
    }

    /// <summary>Gets the RuiFile from a file Id. Note - the Id for a file is not unique, but is consistent for a file.</summary>
    /// <param name="fileId">Id to be tested.</param>
    /// <returns>RuiFile for Id or null if not opened.</returns>
    internal static RuiFile GetOpenFile(Guid fileId)
    {
      // Returns null when no file with this Id has been loaded by path or from an assembly.
      RuiFile file;
      OpenFiles.TryGetValue(fileId, out file);
      return file;
    }
  }
}

/*
 * Loads toolbar (.rui) and workspace files, choosing a reader by the major version on the RhinoUI
 * root element. The path overloads open a read-only stream and pass it to the stream overloads.
 * Those first read the version with an XmlReader and rewind the stream. Major versions above 5 go
 * to RuiSerialization. Lower versions go through the legacy pipeline: parse, resolve references,
 * then translate into current structures with RuiTranslation or WorkspaceTranslation. Exceptions
 * thrown inside the public methods are caught and returned as a Failure result carrying the
 * exception message.
 */
using System;
using System.IO;
using System.Xml;

using Rhino.Toolbars.IO;
using Rhino.Toolbars.IO.Legacy;
using Rhino.Toolbars.IO.Structures;

namespace Rhino.Toolbars;

/// <summary>
/// Provides helper for (de)serialization.
/// </summary>
internal class AssembledSerialization
{
  /// <summary>
  /// Root element whose major_ver and minor_ver attributes give the file format version.
  /// </summary>
  private const string VersionNodeName = "RhinoUI";

  /// <summary>
  /// Try to parse the supplied file in an .rui file format.
  /// </summary>
  public static SerializerResult TryDeserialize(RuiCache cache, string filePath, out RuiFile? ruiFile)
  {
    // A null or empty path converts to a Failure result with no error message.
    if (string.IsNullOrEmpty(filePath))
    {
      ruiFile = null;
      return false;
    }

    try
    {
      // The stream is disposed when this method returns, after the stream overload has finished
      // reading it.
      using var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
      return TryDeserialize(cache, stream, out ruiFile);
    }
    catch (Exception e)
    {
      ruiFile = null;
      return new SerializerResult(e);
    }
  }

  /// <summary>
  /// Try to parse the supplied file in an .rui file format.
  /// </summary>
  public static SerializerResult TryDeserialize(RuiCache cache, string filePath, out WorkspaceData? workspace)
  {
    if (string.IsNullOrEmpty(filePath))
    {
      workspace = null;
      return false;
    }

    try
    {
      using var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
      return TryDeserialize(cache, stream, out workspace);
    }
    catch (Exception e)
    {
      workspace = null;
      return new SerializerResult(e);
    }
  }

  /// <summary>
  /// Try to parse the supplied <paramref name="stream"/> in .rui file format.
  /// </summary>
  public static SerializerResult TryDeserialize(RuiCache cache, Stream stream, out RuiFile? ruiFile)
  {
    ruiFile = null;

    try
    {
      // TryGetVersion rewinds the stream after a successful read, so whichever deserializer runs
      // next starts at byte 0.
      if (!TryGetVersion(stream, out var version))
        return false;

      if (version.Major <= 0)
      {
        return false;
      }

      // Major 6 and up use the current reader, and majors 1 through 5 fall through to the legacy
      // path; AsResult rebuilds the code from the errors in that reader's result.
      if (version.Major > 5)
      {
        return RuiSerialization.TryDeserialize(cache, stream, out ruiFile).AsResult();
      }

      var ruiSerializer = new LegacyRuiFileSerializer();

      // Parsing and reference resolution must both succeed, because translation reads the resolved
      // toolbar references.
      if (!ruiSerializer.TryDeserialize(stream, out LegacyRuiFile legacyFile))
      {
        return false;
      }

      if (!ruiSerializer.TryResolveReferences(legacyFile))
      {
        return false;
      }

      var transOutcome = new RuiTranslation(cache, legacyFile).Translate(out ruiFile);

      if (!transOutcome)
        return false;

      // This result is built fresh from whether ruiFile was produced, so it carries no messages
      // logged during translation.
      var result = new SerializerResult
      {
        Result = ruiFile == null
        ? SerializerResultCode.Failure
        : SerializerResultCode.Success,
      };

      return result;
    }
    catch (Exception e)
    {
      ruiFile = null;
      return new SerializerResult(e);
    }
  }

  /// <summary>
  /// Try to parse the supplied <paramref name="stream"/> in .rui file format.
  /// </summary>
  public static SerializerResult TryDeserialize(RuiCache cache, Stream stream, out WorkspaceData? workspace)
  {
    workspace = null;

    try
    {
      if (!TryGetVersion(stream, out var version))
        return false;

      if (version.Major <= 0)
      {
        return false;
      }

      if (version.Major > 5)
      {
        return RuiSerialization.TryDeserialize(cache, stream, out workspace).AsResult();
      }

      var ruiSerializer = new LegacyWorkspaceFileSerializer();

      if (!ruiSerializer.TryDeserialize(stream, out LegacyWorkspaceFile legacyFile))
      {
        return false;
      }

      if (!ruiSerializer.TryResolveReferences(legacyFile))
      {
        return false;
      }

      var transOutcome = new WorkspaceTranslation(cache, legacyFile).Translate(out workspace);

      if (!transOutcome)
        return false;

      var result = new SerializerResult
      {
        Result = workspace == null
          ? SerializerResultCode.Failure
          : SerializerResultCode.Success,
      };

      return result;
    }
    catch (Exception e)
    {
      workspace = null;
      return new SerializerResult(e);
    }
  }

  /// <summary>
  /// Reads only as far as the first RhinoUI element and leaves the stream rewound for the real
  /// parse.
  /// </summary>
  private static bool TryGetVersion(Stream stream, out Version? version)
  {
    version = new Version(0, 0, 0, 0);

    try
    {
      var settings = new XmlReaderSettings
      {
        IgnoreWhitespace = true,
        IgnoreComments = true,
        DtdProcessing = DtdProcessing.Ignore
      };

      // CloseInput keeps its default of false, so disposing the reader leaves the stream open for
      // the caller.
      using (var reader = XmlReader.Create(stream, settings))
      {
        // Read until the first element (<RhinoUI>)
        while (reader.Read())
        {
          if (reader.NodeType == XmlNodeType.Element && reader.Name == VersionNodeName)
          {
            string major = reader.GetAttribute("major_ver");
            string minor = reader.GetAttribute("minor_ver");
            string versionString = $"{major}.{minor}.0.0";

            bool success = Version.TryParse(versionString, out version);

            // XmlReader reads ahead in blocks, so the stream position is past the root element
            // here and has to be reset.
            stream.Seek(0, SeekOrigin.Begin);
            stream.Position = 0;

            return success && version is not null;
          }
        }
      }

      stream.Seek(0, SeekOrigin.Begin);
      stream.Position = 0;
    }
    catch (Exception e)
    {
      // The exception's Failure result converts to false through the implicit bool operator.
      return new SerializerResult(e);
    }

    return false;
  }
}

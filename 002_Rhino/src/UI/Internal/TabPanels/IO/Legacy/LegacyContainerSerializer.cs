/*
 * Reads a combined RhinoUI XML file that embeds referenced RUI files and dock bars, and collects
 * the results in the two lists exposed by Files and Containers. TryDeserialize hands the root's
 * child elements to handlers by name: referenced_rui_files becomes one RuiFilePacket per rui_file,
 * and dock_bars is passed to LegacyWorkspaceFileSerializer. Each packet records the guids that its
 * modifications name in source_file_guid attributes. OrderPackets puts each packet after the
 * packets it depends on, and LegacyRuiFileSerializer then turns each packet into a LegacyRuiFile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy;

internal class LegacyContainerSerializer : LegacyRhinoXmlFileSerializer
{
  #region static methods

#pragma warning disable SYSLIB1045 // Convert to 'GeneratedRegexAttribute'.
  /// <summary>
  /// Captures the guid text of each source_file_guid attribute in a modifications block;
  /// GetDependencies reads it as group 1.
  /// </summary>
  private const string SOURCE_FILE_GUID = @"source_file_guid=""([\d\w-]+)""";
#pragma warning restore SYSLIB1045 // Convert to 'GeneratedRegexAttribute'.

  /// <summary>
  /// Holds one embedded rui_file entry: its source path, its guid, the inner XML of source_rui_file
  /// and of modifications, and the guids that modifications refer to.
  /// </summary>
  public record struct RuiFilePacket(string Path, Guid Id, string RuiXml, string DiffXml, List<Guid> Dependencies)
    : IEquatable<RuiFilePacket>
  {
    public string Path { readonly get; set; } = Path;
    public Guid Id { readonly get; set; } = Id;
    public string RuiXml { readonly get; set; } = RuiXml;
    public string DiffXml { readonly get; set; } = DiffXml;
    public List<Guid> Dependencies { readonly get; set; } = Dependencies;

    /// <summary>
    /// Gives every member a non-null value, so GetPacket can add to Dependencies, and absent
    /// elements leave empty strings.
    /// </summary>
    public RuiFilePacket() : this(string.Empty, Guid.Empty, string.Empty, string.Empty, new List<Guid>())
    {
    }
  }

  #endregion

  #region properties

  public IReadOnlyList<LegacyRuiFile> Files { get => PrivateFiles; }

  public IReadOnlyList<LegacyDockBar> Containers { get => PrivateContainers; }

  private List<LegacyRuiFile> PrivateFiles { get; } = [];

  private List<LegacyDockBar> PrivateContainers { get; } = [];

  #endregion

  #region functions

  #region serialize
  #endregion

  #region deserialize

  /// <summary>
  /// deserialize .rui file with embedded ui files
  /// </summary>
  public SerializerResult TryDeserialize(string filePath, out List<LegacyRuiFile> files, out List<LegacyDockBar> containers)
  {
    files = [];
    containers = [];

    try
    {
      if (!File.Exists(filePath))
        return SerializerResult.Failure("File does not exist");

      var doc = new XmlDocument();
      doc.Load(filePath);

      if (doc.SelectSingleNode("RhinoUI") is not XmlNode root)
        return SerializerResult.Failure("No RhinoUI node in xml");

      // The handlers that do nothing only accept those names. The two real handlers fill
      // PrivateFiles and PrivateContainers, which are then copied into the out lists.
      DeserializeWithInstructions(root, new Dictionary<string, Action<XmlAttribute>>
      {
        { "major_ver", n => { } },
        { "minor_ver", n => { } },
        { "created_on_platform", n => { } },
        { "created_on_rhino_version", n => { } },
        { "name", n => { } },
      }, new Dictionary<string, Action<XmlNode>>
      {
        { "name", n => { } },
        { "referenced_rui_files", EmbeddedRuiFiles },
        { "dock_bars", DockBars },
      });

      files.AddRange(Files);
      containers.AddRange(Containers);

      return SerializerResult.Success();
    }
    catch (Exception ex)
    {
      return SerializerResult.Failure(ex.Message);
    }
  }

  /// <summary>
  /// The new workspace file serves only as a target for DeserializeDockBars; that serializer's
  /// errors are forwarded to this log and its dock bars are kept.
  /// </summary>
  private void DockBars(XmlNode node)
  {
    var s = new LegacyWorkspaceFileSerializer();

    var f = new LegacyWorkspaceFile();

    s.DeserializeDockBars(f, node);

    foreach (var e in s.Errors)
      Log(e);

    PrivateContainers.AddRange(f.DockBarRegister);
  }

  private void EmbeddedRuiFiles(XmlNode refNode)
  {
    List<RuiFilePacket> packets = [];

    DeserializeWithInstructions(refNode, null, new Dictionary<string, Action<XmlNode>>
    {
      { "rui_file", n => packets.Add(GetPacket(n)) },
    });

    DeserializeRuiFiles(packets);
  }

  private SerializerResult DeserializeRuiFiles(List<RuiFilePacket> packets)
  {
    var result = SerializerResult.Success();

    // A packet is handled only after the packets whose guids its modifications name, unless a
    // cycle forces an earlier pick.
    foreach (var (Path, Id, RuiXml, DiffXml, _) in OrderPackets(packets))
    {
      if (string.IsNullOrEmpty(RuiXml) && string.IsNullOrEmpty(DiffXml))
        continue;

      // A packet that has modifications but no embedded RUI is applied to the file previously
      // registered under the same guid, read again from its original path.
      if (string.IsNullOrEmpty(RuiXml))
      {
        if (!LegacyRuiFileSerializer.PreviousFiles.TryGetValue(Id, out var existingFile))
          result.Log("Could not apply modification to any existing RUI", Severity.Err);
        else if (!File.Exists(existingFile.OriginalPath))
          result.Log($"File {existingFile.OriginalPath} does not exist", Severity.Err);
        else
        {
          var ruiXml = File.ReadAllText(existingFile.OriginalPath);
          result.Push(LegacyRuiFileSerializer.TryDeserializeLegacy(GetStream(ruiXml), GetDiffStream(), existingFile.OriginalPath, out var file, out var _));
          PrivateFiles.Add(file);
        }
      }
      else
      {
        result.Push(LegacyRuiFileSerializer.TryDeserializeLegacy(GetRuiStream(), GetDiffStream(), Path, out var file, out var _));
        PrivateFiles.Add(file);
      }

      #region local methods

      // These local functions capture the current loop variables, so each call builds a fresh
      // stream from this packet's text.
      MemoryStream? GetRuiStream() => GetStream(RuiXml);
      MemoryStream? GetDiffStream() => GetStream(DiffXml);

      #endregion

    }

    return result;
  }

  private static MemoryStream? GetStream(string data)
  {
    // Never yields null here; an empty string gives an empty stream.
    return new MemoryStream(Encoding.UTF8.GetBytes(data));
  }

  /// <summary>
  /// Repeatedly yields the first remaining packet with no dependency still waiting; if every
  /// remaining packet has one, the packet with the fewest is taken. Example: A depends on B, and B
  /// on nothing, so B counts 0 and comes first, then A. If A and B depend on each other, both count
  /// 1 and the earlier one, A, is taken.
  /// </summary>
  public static IEnumerable<RuiFilePacket> OrderPackets(IEnumerable<RuiFilePacket> packets)
  {
    var unsortedPackets = new List<RuiFilePacket>(packets);

    while (unsortedPackets.Count > 0)
    {
      var unsortedIds = new HashSet<Guid>(unsortedPackets.Select(p => p.Id));

      int i = unsortedPackets.FindIndex(p => CountUnsortedReferences(p, unsortedIds) == 0);

      if (i < 0)
        i = IndexOfLeastEntangled(unsortedPackets, unsortedIds);

      yield return unsortedPackets[i];
      unsortedPackets.RemoveAt(i);
    }
  }

  /// <summary>
  /// Ties keep the lowest index, because only a strictly smaller count replaces the choice.
  /// </summary>
  private static int IndexOfLeastEntangled(IReadOnlyList<RuiFilePacket> packets, HashSet<Guid> unsortedIds)
  {
    int selected = 0;
    int minimumSortedReferenceCount = int.MaxValue;

    for (int i = 0; i < packets.Count; i++)
    {
      int sortedReferenceCount = CountUnsortedReferences(packets[i], unsortedIds);

      if (sortedReferenceCount < minimumSortedReferenceCount)
      {
        selected = i;
        minimumSortedReferenceCount = sortedReferenceCount;
      }
    }

    return selected;
  }

  /// <summary>
  /// A self reference is not counted; a guid listed twice counts twice.
  /// </summary>
  private static int CountUnsortedReferences(RuiFilePacket packet, HashSet<Guid> unsortedIds)
  {
    int unsortedReferences = 0;

    foreach (var id in packet.Dependencies)
      if (id != packet.Id && unsortedIds.Contains(id))
        unsortedReferences++;

    return unsortedReferences;
  }

  private RuiFilePacket GetPacket(XmlNode combinedRuiNode)
  {
    // The handler lambdas assign to this captured local, so their writes are visible after
    // DeserializeWithInstructions returns.
    RuiFilePacket packet = new();

    // Both backslashes and forward slashes in source are changed to the platform's directory
    // separator.
    DeserializeWithInstructions(combinedRuiNode, new Dictionary<string, Action<XmlAttribute>>
    {
      { "guid", n => packet.Id = XmlUtils.GetGuid(n, Guid.Empty) },
      { "source", n => packet.Path = n.Value.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar) },
    }, new Dictionary<string, Action<XmlNode>>
    {
      { "source_rui_file", n => packet.RuiXml = n.InnerXml },
      { "modifications", n => packet.DiffXml = n.InnerXml },
    });

    // packet is a struct copied into GetDependencies, but Dependencies is a shared list reference,
    // so the guids added there reach the returned packet.
    GetDependencies(packet, packet.DiffXml);

    return packet;
  }

  private static void GetDependencies(RuiFilePacket packet, string xml)
  {
    // Skips unparseable text and empty, default-RUI and self guids; duplicates are kept.
    if (!string.IsNullOrEmpty(xml))
      foreach (System.Text.RegularExpressions.Match match in System.Text.RegularExpressions.Regex.Matches(xml, SOURCE_FILE_GUID))
        if (match.Groups.Count == 2
          && Guid.TryParse(match.Groups[1].Value, out var guid)
          && guid != Guid.Empty
          && guid != LegacyRuiFile.DefaultRuiId
          && guid != packet.Id)
          packet.Dependencies.Add(guid);
  }

  #endregion

  #endregion
}

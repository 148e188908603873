/*
 * Reads and writes RuiFile and WorkspaceData as XML through XmlSerializer, and turns every
 * exception into a SerializerResult instead of letting it escape. Each path overload opens a
 * FileStream and hands it to the matching stream overload. The stream overloads own the XmlWriter
 * or XmlReader but, with default settings, leave the stream open for the caller to dispose. Every
 * deserialize overload leaves its out parameter null on any exception or empty-path return.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels.IO {
  internal class RuiSerialization {
    public static SerializerResult TrySerialize(string filePath, RuiFile ruiFile)
    {
      try {
        // Create makes the file when it is missing and truncates it otherwise; errors from opening
        // the file become a failed result below.
        using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write)) {
          // The stream is disposed after the writer inside the stream overload, so all XML has
          // been flushed before the file is closed.
          return TrySerialize(stream, ruiFile);
        }
      }
      catch (Exception e) {
        return new SerializerResult (e);
      }
    }

    public static SerializerResult TrySerialize(Stream stream, RuiFile ruiFile)
    {
      try {
        var serializer = new XmlSerializer(typeof(RuiFile));
        // Disposing the writer flushes buffered XML into the stream before success is reported.
        using (var writer = XmlWriter.Create(stream)) {
          serializer.Serialize(writer, ruiFile);
        }
        return SerializerResult.Success();
      }
      catch (Exception e) {
        return new SerializerResult (e);
      }
    }

    public static SerializerResult TryDeserialize(string filePath, out RuiFile ruiFile)
    {
      // A null or empty path fails at once, without touching the file system.
      if (string.IsNullOrEmpty(filePath)) {
        ruiFile = null;
        return SerializerResult.Failure("filePath is empty");
      }
      
      try {
        // FileMode.Open needs an existing file, so a missing path throws and is reported through
        // the catch below.
        using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read)) {
          return TryDeserialize(stream, out ruiFile);
        }
      }
      catch (Exception e) {
        ruiFile = null;
        return new SerializerResult(e);
      }
    }
    
    public static SerializerResult TryDeserialize(Stream stream, out RuiFile ruiFile)
    {
      ruiFile = null;
      try {
        using (var reader = XmlReader.Create(stream)) {
          var serializer = new XmlSerializer(typeof(RuiFile));
          ruiFile = serializer.Deserialize(reader) as RuiFile;
        }
      }
      catch (Exception e) {
        return new SerializerResult(e);
      }

      // The outcome is left to SerializerResult.IfNotNull, given a value that may be null.
      return SerializerResult.IfNotNull(ruiFile);
    }

    public static SerializerResult TryDeserialize(string filePath, out WorkspaceData workspaceFile)
    {
      if (string.IsNullOrEmpty(filePath)) {
        workspaceFile = null;
        return SerializerResult.Failure("filePath is null or empty");
      }
      
      try {
        using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read)) {
          var result = TryDeserialize(stream, out workspaceFile);
          if (result.IsSuccess) {
            // The stream overload has no path to record, so FilePath is set here, and only after a
            // successful read.
            workspaceFile.FilePath = filePath;
          }
          return result;
        }
      }
      catch (Exception e) {
        workspaceFile = null;
        return new SerializerResult(e);
      }
    }
    
    public static SerializerResult TryDeserialize(Stream stream, out WorkspaceData workspaceFile)
    {
      workspaceFile = null;
      try {
        using (var reader = XmlReader.Create(stream)) {
          var serializer = new XmlSerializer(typeof(WorkspaceData ));
          workspaceFile = serializer.Deserialize(reader) as WorkspaceData;
        }
      }
      catch (Exception e) {
        return new SerializerResult(e);
      }

      return SerializerResult.IfNotNull(workspaceFile);
    }
  }
}

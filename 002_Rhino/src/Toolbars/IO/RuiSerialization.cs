/*
 * Converts RuiFile and WorkspaceData objects to and from XML with XmlSerializer. Each path
 * overload opens a FileStream, passes it to the matching stream overload, and turns any exception,
 * including one thrown by that overload, into a false result. The results are
 * global::SerializerResult values produced here from plain true and false.
 */
using Rhino.Toolbars.IO.Structures;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Rhino.Toolbars.IO
{
    class RuiSerialization
    {
        #region -|  File I/O  |-
        public static global::SerializerResult TrySerialize(string filePath, RuiFile ruiFile)
        {
            // FileMode.Create replaces any existing file content before anything is written.
            try
            {
                using FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                return TrySerialize(fs, ruiFile);
            }
            catch
            {
                return false;
            }
        }

        public static global::SerializerResult TrySerialize(Stream stream, RuiFile ruiFile)
        {
            try
            {
                // A new serializer is built on each call. Disposing the writer flushes the XML.
                // With default settings it does not close the stream, which stays with the caller.
                XmlSerializer serializer = new(typeof(RuiFile));

                using XmlWriter writer = XmlWriter.Create(stream);
                serializer.Serialize(writer, ruiFile);

                return true;
            }
            catch
            {
                return false;
            }
        }

        public static global::SerializerResult TryDeserialize(RuiCache cache, string filePath, out RuiFile? ruiFile)
        {
            // A null or empty path fails before the file system is touched.
            if (string.IsNullOrEmpty(filePath))
            {
                ruiFile = null;
                return false;
            }

            try
            {
                using FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                return TryDeserialize(cache, fs, out ruiFile);
            }
            catch
            {
                ruiFile = null;
                return false;
            }
        }

        /// <summary>
        /// Has no try/catch, so malformed XML throws to the caller. The path overload above turns
        /// that into false.
        /// </summary>
        public static global::SerializerResult TryDeserialize(RuiCache cache, Stream stream, out RuiFile? ruiFile)
        {
            ruiFile = null;
            using XmlReader reader = XmlReader.Create(stream);
            XmlDocument doc = new XmlDocument();
            doc.ReadNode(reader);

            var serializer = new XmlSerializer(typeof(RuiFile));
            ruiFile = serializer.Deserialize(reader) as RuiFile;

            return ruiFile != null;
        }

        public static global::SerializerResult TryDeserialize(RuiCache cache, string filePath, out WorkspaceData? workspaceFile)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                workspaceFile = null;
                return false;
            }

            try
            {
                using FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                return TryDeserialize(cache, fs, out workspaceFile);
            }
            catch
            {
                workspaceFile = null;
                return false;
            }
        }
        /// <summary>
        /// Has no try/catch, so parse errors propagate to the caller. Disposing the reader leaves
        /// the stream open by default, and the path overload's using closes the file.
        /// </summary>
        public static global::SerializerResult TryDeserialize(RuiCache cache, Stream stream, out WorkspaceData? workspaceFile)
        {
            workspaceFile = null;
            using XmlReader reader = XmlReader.Create(stream);

            var serializer = new XmlSerializer(typeof(WorkspaceData));
            // A null result here, or an exception caught by the path overload, ends up as a false
            // result.
            workspaceFile = serializer.Deserialize(reader) as WorkspaceData;

            return workspaceFile != null;
        }
        #endregion
    }
}

/*
 * Reads the Files.xml manifest embedded in this assembly into a list of ResourceFile entries. Load
 * walks the root files element and hands each file_name element to ReadFileName. ReadFileName
 * takes the element's text as the resource name, then dispatches its children to ReadChildKey or
 * ReadScales. Each helper must leave the XmlReader on the end tag of the element it consumed,
 * because every caller's loop treats the next end tag it meets as the end of its own element.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Rhino.Commands;

#pragma warning disable 1591

namespace Rhino.Resources
{
    class FilesXml
    {
        // reads the contents of .\Resources\Files.xml
        public static List<ResourceFile> Load()
        {
            List<ResourceFile> list = new List<ResourceFile>();
            // Any exception, including malformed XML, stops reading and returns the entries
            // collected so far; a missing resource stream gives an empty list.
            try
            {
              // read xml from embedded data
              using (var stream = typeof(FilesXml).Assembly.GetManifestResourceStream("Rhino.Resources.Files.xml"))
              {
                if (null == stream)
                  return list;
                using (var reader = XmlReader.Create(stream))
                {
                  if (!reader.Read()) return list;
                  reader.ReadStartElement("files");
                  while (!reader.EOF && reader.Read())
                  {
                    if (reader.IsStartElement() && StringComparer.Ordinal.Equals(reader.Name, "file_name"))
                    {
                      // Attributes must be read before ReadStartElement moves past the start tag.
                      // A missing obsolete attribute counts as false.
                      var obsolete = reader["obsolete"] ?? "False";
                      var propertyName = reader["propertyname"];

                      reader.ReadStartElement("file_name");
                      ReadFileName(reader, propertyName, obsolete, ref list);
                    }
                  }
                  return list;
                }
              }
            }
            catch 
            {
              return list;
            }
        }

        static string MakeResourcePath(string s)
        {
            // For example, file_name text rhino.png becomes the manifest path
            // Rhino.UI.Resources.rhino.png.
            return $"Rhino.UI.Resources.{s}";
        }

        // called after an element start has been read and just before the text is read
        static void ReadFileName(XmlReader reader, string propname, string obsoleteString, ref List<ResourceFile> dictionary)
        {
            // The name must be a text node directly after the start tag. An empty element, or one
            // whose first node is a child element or whitespace, is skipped and adds no
            // ResourceFile.
            if (reader.NodeType != XmlNodeType.Text)
            {
                reader.ReadEndElement();
                return;
            }

            var fileName = reader.Value;

            bool obsolete;
            // A value that bool.TryParse rejects leaves obsolete false.
            bool.TryParse(obsoleteString ?? "False", out obsolete);

            var file = new ResourceFile(MakeResourcePath(fileName), propname, obsolete);
            dictionary.Add(file);


            // The first end tag reached here belongs to file_name itself, because each child
            // handler stops on its child's end tag.
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        // Unlike the Windows and Mac names, a dark_mode_file value is stored as
                        // written, without the resource prefix. Unknown child elements are read
                        // through and discarded.
                        if (StringComparer.Ordinal.Equals(reader.Name, "win_file_name"))
                            ReadChildKey(reader, file, (rf, s) => rf.WindowsResourceName = MakeResourcePath(s));
                        else if (StringComparer.Ordinal.Equals(reader.Name, "mac_file_name"))
                            ReadChildKey(reader, file, (rf, s) => rf.MacResourceName = MakeResourcePath(s));
                        else if (StringComparer.Ordinal.Equals(reader.Name, "dark_mode_file"))
                            ReadChildKey(reader, file, (rf, s) => rf.DarkModeResourceName = s);
                        else if (StringComparer.Ordinal.Equals(reader.Name, "scales"))
                            ReadScales(reader, file);
                        else
                            ReadChildKey(reader, file, (rf, s) => { }); // Action<ResourceFile, string>
                        break;
                    case XmlNodeType.EndElement:
                        return;
                }
            }
        }

        static void ReadScales(XmlReader reader, ResourceFile file)
        {
            // Stops at the end tag of scales, skipping whitespace and other non-element nodes; a
            // scale path that repeats is added only once.
            while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (StringComparer.Ordinal.Equals(reader.Name, "file_name"))
                        ReadChildKey(reader, file, (rf, s) =>
                        {
                            var scalePath = MakeResourcePath(s);
                            if (!file.ScalePropertyNames.Contains(scalePath))
                                file.ScalePropertyNames.Add(scalePath);
                        });
                    else
                        ReadChildKey(reader, file, (rf, s) => { }); // Action<ResourceFile, string>
                }
            }
        }

        // called at the start element
        static void ReadChildKey(XmlReader reader, ResourceFile file, Action<ResourceFile, string> setValue)
        {
            // KeyChildren are assumed to follow this format:
            // <win_file_name>Rhino16_win-32.png\xml  win_file_name rhino.png</win_file_name>        

            // 1) read until next start or end element
            // Scroll until the next element or content
            do { }
            while (reader.Read() && reader.NodeType != XmlNodeType.Text && reader.NodeType != XmlNodeType.EndElement);

            // If a text node, then we just read an actual windows file name like win-32.png
            if (XmlNodeType.Text == reader.NodeType && file != null)
            {
                // Only the first text node is passed on, and a child with no text leaves the file
                // unchanged.
                setValue(file, reader.Value);
            }

            // 2) Scroll through anything that's not the end element <foo> -> </foo>
            do { } while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement && reader.Read());
        }
    }
}

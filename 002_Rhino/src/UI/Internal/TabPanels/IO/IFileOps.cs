/*
 * File system operations behind one interface: open, create, flush, replace, move, delete,
 * existence checks and a nullable write stamp.
 */
using System.IO;

namespace Rhino.UI.Internal.TabPanels.IO;

interface IFileOps
{
  Stream OpenRead(string path);
  Stream CreateNew(string path);
  void FlushToDisk(Stream stream);

  void Replace(string source, string destination);
  void Move(string source, string destination);
  bool Exists(string path);
  WriteStamp? Stat(string path);

  void Delete(string path);
}

// Stand-in for the scripting platform's storage services: embedded resources and packages, zip extraction and path helpers.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Rhino.Runtime.Code.Environments;
using Rhino.Runtime.Code.Text;

namespace Rhino.Runtime.Code.Storage
{
  public sealed class PackageExtractResult : Result
  {
    public string Value { get; }
    PackageExtractResult(bool ok, string message, string value, Exception e) : base(ok, message, e) { Value = value; }
    public static PackageExtractResult Extracted(string path) => new PackageExtractResult(true, "Extracted to " + path, path, null);
    public static PackageExtractResult Failed(string message, Exception e = null) => new PackageExtractResult(false, message, null, e);
  }

  public sealed class PackageExtractZipResult : Result
  {
    PackageExtractZipResult(bool ok, string message, Exception e) : base(ok, message, e) { }
    public static PackageExtractZipResult Extracted(string dir) => new PackageExtractZipResult(true, "Extracted to " + dir, null);
    public static PackageExtractZipResult Failed(string message, Exception e = null) => new PackageExtractZipResult(false, message, e);
  }

  /// <summary>A resource embedded in an assembly (a file or a zip).</summary>
  public class EmbeddedResource
  {
    public Assembly Assembly { get; }
    public string ResourceKey { get; }

    public EmbeddedResource(Assembly assembly, string key) { Assembly = assembly; ResourceKey = key; }

    static Stream Open(Assembly assembly, string key)
    {
      var name = assembly.GetManifestResourceNames().FirstOrDefault(n => n == key || n.EndsWith("." + key, StringComparison.Ordinal));
      return name is null ? null : assembly.GetManifestResourceStream(name);
    }

    public static Result ExtractTo(Assembly assembly, string key, string directory, string fileName)
    {
      try
      {
        using (var s = Open(assembly, key))
        {
          if (s is null) return Result.Fail($"Missing resource \"{key}\" in {assembly.GetName().Name}");
          System.IO.Directory.CreateDirectory(directory);
          using (var f = File.Create(Path.Combine(directory, fileName))) s.CopyTo(f);
          return Result.Ok;
        }
      }
      catch (Exception e) { return Result.Fail($"Error extracting \"{key}\" | {e.Message}", e); }
    }

    /// <summary>
    /// Extracts a zip resource into a folder. Unix modes kept in the entries are applied, and
    /// entries marked as symbolic links become links (as Info-ZIP stores them).
    /// </summary>
    public PackageExtractZipResult ExtractZipTo(string directory, bool overwrite)
    {
      try
      {
        using (var s = Open(Assembly, ResourceKey))
        {
          if (s is null) return PackageExtractZipResult.Failed($"Missing resource \"{ResourceKey}\" in {Assembly.GetName().Name}");
          using (var zip = new ZipArchive(s, ZipArchiveMode.Read))
          {
            var root = Path.GetFullPath(directory);
            foreach (var entry in zip.Entries)
            {
              var target = Path.GetFullPath(Path.Combine(root, entry.FullName));
              if (!target.StartsWith(root)) continue;
              if (entry.FullName.EndsWith("/")) { System.IO.Directory.CreateDirectory(target); continue; }
              System.IO.Directory.CreateDirectory(Path.GetDirectoryName(target));
              var mode = (entry.ExternalAttributes >> 16) & 0xFFFF;
              if (overwrite && (File.Exists(target) || System.IO.Directory.Exists(target) || Posix.IsLink(target))) Posix.Remove(target);
              if ((mode & 0xF000) == 0xA000 && Posix.Available)
              {
                using (var r = new StreamReader(entry.Open(), Encoding.UTF8)) Posix.Symlink(r.ReadToEnd(), target);
                continue;
              }
              entry.ExtractToFile(target, overwrite);
              if ((mode & 0x1FF) != 0 && Posix.Available) Posix.Chmod(target, mode & 0xFFF);
            }
            return PackageExtractZipResult.Extracted(directory);
          }
        }
      }
      catch (Exception e) { return PackageExtractZipResult.Failed($"Error extracting \"{ResourceKey}\" | {e.Message}", e); }
    }
  }

  /// <summary>An embedded package: a resource with an id, a version and an architecture.</summary>
  public class EmbeddedPackage : EmbeddedResource
  {
    public string Id { get; protected set; }
    public PackageVersion Version { get; protected set; } = new PackageVersion("0.0");
    public TargetArchitecture Architecture { get; protected set; } = TargetArchitecture.None;

    public EmbeddedPackage(string id, Assembly assembly, string key) : base(assembly, key) { Id = id; }

    /// <summary>Extracts the resource to a temporary folder, under its key as file name.</summary>
    public PackageExtractResult Extract()
    {
      var dir = Path.Combine(Path.GetTempPath(), "rhinocode-packages", Guid.NewGuid().ToString("N"));
      var r = ExtractTo(Assembly, ResourceKey, dir, ResourceKey);
      return r.Success ? PackageExtractResult.Extracted(Path.Combine(dir, ResourceKey)) : PackageExtractResult.Failed(r.Message, r.Exception);
    }
  }

  static class Posix
  {
    public static bool Available => !RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
    [DllImport("libc", EntryPoint = "symlink", SetLastError = true)] static extern int symlink(string target, string link);
    [DllImport("libc", EntryPoint = "chmod", SetLastError = true)] static extern int chmod(string path, int mode);
    [DllImport("libc", EntryPoint = "unlink", SetLastError = true)] static extern int unlink(string path);
    [DllImport("libc", EntryPoint = "readlink", SetLastError = true)] static extern long readlink(string path, byte[] buf, long size);
    public static void Symlink(string target, string link) { if (symlink(target, link) != 0) throw new IOException($"symlink {link} -> {target} failed ({Marshal.GetLastWin32Error()})"); }
    public static void Chmod(string path, int mode) => chmod(path, mode);
    public static bool IsLink(string path) => Available && readlink(path, new byte[4], 4) >= 0;
    public static void Remove(string path)
    {
      if (IsLink(path)) { unlink(path); return; }
      if (System.IO.Directory.Exists(path)) System.IO.Directory.Delete(path, true); else File.Delete(path);
    }
  }
}

namespace Rhino.Runtime.Code
{
  /// <summary>Path, text and value helpers the platform offers.</summary>
  public static class PlatformExtensions
  {
    public static void EnsureDirectory(this string path) => Directory.CreateDirectory(path);

    public static void EnsureFile(this string path)
    {
      Directory.CreateDirectory(Path.GetDirectoryName(path));
      if (!File.Exists(path)) File.WriteAllText(path, string.Empty);
    }

    /// <summary>Deletes what a folder holds (links are removed, not followed); the folder stays.</summary>
    public static void DeleteContents(this string path, bool recursive)
    {
      var dir = new DirectoryInfo(path);
      if (!dir.Exists) return;
      foreach (var f in dir.GetFiles()) f.Delete();
      foreach (var d in dir.GetDirectories())
      {
        if (Storage.PosixAccess.IsLink(d.FullName)) { Storage.PosixAccess.Unlink(d.FullName); continue; }
        if (recursive) { d.FullName.DeleteContents(true); d.Delete(false); }
      }
    }

    public static bool TryDeleteFile(this string path)
    {
      try { if (File.Exists(path)) File.Delete(path); return true; }
      catch { return false; }
    }

    public static bool WaitPathExists(this string path, TimeSpan timeout) => Wait(() => File.Exists(path) || Directory.Exists(path), timeout);
    public static bool WaitPathNotExists(this string path, TimeSpan timeout) => Wait(() => !File.Exists(path) && !Directory.Exists(path), timeout);

    static bool Wait(Func<bool> done, TimeSpan timeout)
    {
      var end = DateTime.Now + timeout;
      while (!done()) { if (DateTime.Now > end) return false; Thread.Sleep(10); }
      return true;
    }

    /// <summary>True when the path was not written after <paramref name="time"/>; gives its last write time.</summary>
    public static bool IsLastWriteTimeCurrent(this string path, DateTime time, out DateTime lastWrite)
    {
      lastWrite = Directory.Exists(path) ? Directory.GetLastWriteTime(path) : File.Exists(path) ? File.GetLastWriteTime(path) : DateTime.MinValue;
      return lastWrite <= time && time != DateTime.MinValue;
    }

    public static Uri ToUri(this string path)
    {
      if (string.IsNullOrWhiteSpace(path)) return null;
      return Uri.TryCreate(path, UriKind.Absolute, out var uri) ? uri : null;
    }

    public static IEnumerable<string> ToLinesLazy(this string text)
    {
      using (var r = new StringReader(text ?? string.Empty))
        for (var l = r.ReadLine(); l != null; l = r.ReadLine())
          yield return l;
    }

    public static bool ContainsIgnoreCase(this string text, string value) => text?.IndexOf(value ?? string.Empty, StringComparison.OrdinalIgnoreCase) >= 0;

    /// <summary>Line (1-based) and column of a character index in a text.</summary>
    public static bool TryGetPosition(this string text, int index, out TextPosition position)
    {
      position = default;
      if (text is null || index < 0 || index > text.Length) return false;
      int line = 1, col = 0;
      for (int i = 0; i < index; i++) { if (text[i] == '\n') { line++; col = 0; } else col++; }
      position = new TextPosition(line, col);
      return true;
    }

    public static Version ToVersion(this Version version) => version;

    public static string GetValueName(this Enum value) => Enum.GetName(value.GetType(), value) ?? value.ToString();
  }
}

namespace Rhino.Runtime.Code.Storage
{
  static class PosixAccess
  {
    [DllImport("libc", EntryPoint = "unlink", SetLastError = true)] static extern int unlink(string path);
    [DllImport("libc", EntryPoint = "readlink", SetLastError = true)] static extern long readlink(string path, byte[] buf, long size);
    public static bool IsLink(string path) => !RuntimeInformation.IsOSPlatform(OSPlatform.Windows) && readlink(path, new byte[4], 4) >= 0;
    public static void Unlink(string path) { if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) Directory.Delete(path); else unlink(path); }
  }
}

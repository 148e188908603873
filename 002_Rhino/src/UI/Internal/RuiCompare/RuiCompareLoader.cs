using System;
using System.IO;
using System.Linq;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;

namespace Rhino.UI.Internal.RuiCompare
{
  /// <summary>
  /// Loads one .rui file into both readers and projects each into a CompareNode tree.
  /// Each reader is isolated in its own try/catch so one reader failing still leaves
  /// the other side showing, which is often more useful than an all-or-nothing result.
  /// </summary>
  internal static class RuiCompareLoader
  {
    /// <summary>
    /// Returns true if at least one reader produced a tree. On failure
    /// (both readers threw) error is a short human-readable summary.
    /// </summary>
    public static bool TryLoad(string path, out CompareNode oldRoot, out CompareNode newRoot,
      out string error)
    {
      oldRoot = null;
      newRoot = null;

      if (string.IsNullOrEmpty(path))
      {
        error = "No RUI file path supplied.";
        return false;
      }

      if (!File.Exists(path))
      {
        error = $"RUI file not found: {path}";
        return false;
      }

      // Both readers always run, even if the first one fails, so each side's result is
      // independent.
      var oldError = TryLoadOld(path, out oldRoot);
      var newError = TryLoadNew(path, out newRoot);

      if (oldRoot == null && newRoot == null)
      {
        // Joins only the non-empty messages, one per line; the fixed text covers the case where
        // neither reader gave a reason.
        error = string.Join(Environment.NewLine, new[] { oldError, newError }.Where(s => !string.IsNullOrEmpty(s)));
        if (string.IsNullOrEmpty(error))
        {
          error = "Failed to load RUI file on both old and new readers.";
        }
        return false;
      }

      error = string.Empty;
      return true;
    }

    private static string TryLoadOld(string path, out CompareNode oldRoot)
    {
      oldRoot = null;
      try
      {
        // FileShare.Read lets other readers keep the .rui open while it is compared.
        using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
          if (!RuiDeserializer.TryGetFromStream(RuiFileSource.File, Guid.Empty, stream, path, null, out var file))
          {
            return "Old reader: failed to deserialize the RUI file.";
          }

          oldRoot = OldRuiProjector.Project(file);
          return string.Empty;
        }
      }
      catch (Exception ex)
      {
        // Reset in case the projector threw after a partial assignment, so a failure always means
        // a null root.
        oldRoot = null;
        return $"Old reader: {ex.Message}";
      }
    }

    private static string TryLoadNew(string path, out CompareNode newRoot)
    {
      newRoot = null;
      try
      {
        var result = AssembledSerialization.TryDeserialize(path, out Rhino.UI.Internal.TabPanels.IO.RuiFile file);
        if (result.IsFailure)
        {
          // A failure with no messages gets a generic text so the caller never shows an empty
          // error.
          var messages = string.Join("; ", result.Messages.Select(m => m.ToString()));
          return string.IsNullOrEmpty(messages)
            ? "New reader: failed to deserialize the RUI file."
            : $"New reader: {messages}";
        }

        newRoot = NewRuiProjector.Project(file);
        return string.Empty;
      }
      catch (Exception ex)
      {
        newRoot = null;
        return $"New reader: {ex.Message}";
      }
    }
  }
}

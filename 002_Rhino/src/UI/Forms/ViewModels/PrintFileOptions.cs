/*
 * Builds output filenames for a print-to-file job, one per page entry. ComposeFileNames makes a
 * stem for each entry from an optional prefix and the enabled page and group parts taken in
 * NamePartOrder. It then runs three passes that append numbers to stems still shared by several
 * entries, and finally adds the extension.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Rhino.Display;

namespace Rhino.UI.Forms.ViewModels
{
  /// <summary>
  /// Per-output controls for a print-to-file job.
  /// </summary>
  public class PrintFileOptions
  {
    public bool IncludeFilePrefix { get; set; }
    public string PrefixString { get; set; }
    public bool OpenAfterSave { get; set; }
    public bool EnableMultiFileSaving { get; set; }
    public bool UsePageNumber { get; set; }
    public bool UsePageName { get; set; }
    public bool UseGroupPageNumber { get; set; }
    public bool UseGroupName { get; set; }
    public string PageName { get; set; }
    public int PageNumber { get; set; }
    public string GroupName { get; set; }
    public int GroupPageNumber { get; set; }
    public ViewCaptureSettings Vcs { get; set; }
    public IList<PrintFileNamePart> NamePartOrder { get; set; }

    public static PrintFileNamePart[] DefaultNamePartOrder => new[]
    {
      PrintFileNamePart.PageNumber,
      PrintFileNamePart.PageName,
      PrintFileNamePart.GroupName,
      PrintFileNamePart.GroupPageNumber
    };

    /// <summary>
    /// Composes the final filenames, one per options entry, appending <paramref name="extension"/>.
    /// </summary>
    public static string[] ComposeFileNames(
      IList<PrintFileOptions> options, string prefixOverride, string extension)
    {
      // A null list gives count 0 and an empty result; a null entry gets its 1-based position as
      // its stem.
      int count = options?.Count ?? 0;
      var stems = new string[count];

      for (int i = 0; i < count; i++)
      {
        var o = options[i];
        if (o is null)
        {
          stems[i] = (i + 1).ToString();
          continue;
        }

        // A non-null prefixOverride applies to every entry, even those with IncludeFilePrefix off.
        string prefix = prefixOverride ?? (o.IncludeFilePrefix ? o.PrefixString : null);
        stems[i] = o.ComposeStem(prefix, i + 1);
      }

      // Passes run in order 0, 1, 2, and each one regroups the stems it receives, so a later pass
      // only touches stems that are still shared. Example: two entries named Plan, with
      // UsePageName on, UsePageNumber off, no group page number and page numbers 1 and 2, both
      // give Plan; pass 0 adds nothing, pass 1 makes Plan_1 and Plan_2, and pass 2 finds no clash.
      for (int pass = 0; pass <= 2; pass++)
        AppendOrdinalsWhereColliding(options, stems, pass);

      var names = new string[count];
      for (int i = 0; i < count; i++)
        names[i] = stems[i] + extension;
      return names;
    }

    private string ComposeStem(string prefix, int index)
    {
      var stemParts = new List<string>();

      prefix = SanitizeFileNamePart(prefix);
      if (!string.IsNullOrEmpty(prefix))
        stemParts.Add(prefix);

      int partsBeforePrimaryComponents = stemParts.Count;
      // Parts follow NamePartOrder when it is set, otherwise the default order: page number, page
      // name, group name, group page number.
      IList<PrintFileNamePart> order = NamePartOrder ?? DefaultNamePartOrder;
      foreach (var part in order)
      {
        switch (part)
        {
          case PrintFileNamePart.PageNumber:
            // PageNumber is written even when it is zero, whereas the group page number needs a
            // positive value.
            if (UsePageNumber)
              stemParts.Add(PageNumber.ToString());
            break;
          case PrintFileNamePart.GroupName:
          {
            string group = SanitizeFileNamePart(GroupName);
            if (UseGroupName && !string.IsNullOrEmpty(group))
              stemParts.Add(group);
            break;
          }
          case PrintFileNamePart.GroupPageNumber:
            if (UseGroupPageNumber && GroupPageNumber > 0)
              stemParts.Add(GroupPageNumber.ToString());
            break;
          case PrintFileNamePart.PageName:
          {
            string page = SanitizeFileNamePart(PageName);
            if (UsePageName && !string.IsNullOrEmpty(page))
              stemParts.Add(page);
            break;
          }
        }
      }

      // When no page or group part was added, the stem falls back to PageNumber if positive, else
      // the 1-based index, so a stem is never just the prefix. Example: prefix Job with all flags
      // off and PageNumber 3 gives Job_3.
      if (stemParts.Count == partsBeforePrimaryComponents)
        stemParts.Add(PageNumber > 0 ? PageNumber.ToString() : index.ToString());

      return string.Join("_", stemParts);
    }

    private static void AppendOrdinalsWhereColliding(
      IList<PrintFileOptions> options, string[] stems, int pass)
    {
      // Grouping ignores letter case, so Plan and plan count as the same name.
      var byStem = new Dictionary<string, List<int>>(StringComparer.OrdinalIgnoreCase);
      for (int i = 0; i < stems.Length; i++)
      {
        if (!byStem.TryGetValue(stems[i], out var indices))
          byStem[stems[i]] = indices = new List<int>();
        indices.Add(i);
      }

      foreach (var group in byStem.Values)
      {
        if (group.Count < 2)
          continue;

        // Null entries count as page number 0; a shared stem is changed only when its entries span
        // at least two page numbers.
        int uniqueLayouts = group.Select(index => options[index]?.PageNumber ?? 0).Distinct().Count();
        if (uniqueLayouts < 2)
          continue;

        foreach (var index in group)
        {
          var o = options[index];
          if (o is null)
            continue;

          int ordinal = 0;
          if (pass == 0 && !o.UseGroupPageNumber)
            ordinal = o.GroupPageNumber;   // 1: differentiate group page numbers first
          else if (pass == 1 && !o.UsePageNumber)
            ordinal = o.PageNumber;        // 2: then same-named layouts by page number
          else if (pass == 2)
            ordinal = index + 1;           // 3: final in-memory safety fallback

          if (ordinal > 0)
            stems[index] = $"{stems[index]}_{ordinal}";
        }
      }
    }

    private static string SanitizeFileNamePart(string part)
    {
      // Null or empty input is returned unchanged; whitespace-only input trims to empty, which
      // ComposeStem then skips.
      if (string.IsNullOrEmpty(part))
        return part;
      foreach (char c in Path.GetInvalidFileNameChars())
        part = part.Replace(c, '-');
      // Drop surrounding whitespace
      return part.Trim();
    }
  }
}

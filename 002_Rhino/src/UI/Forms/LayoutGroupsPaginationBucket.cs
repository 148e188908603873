using System;
using System.Collections.Generic;
using Rhino.UI.DialogPanels;

namespace Rhino.UI.Forms
{
  /// <summary>
  /// The checked pages under one top-level row of the print dialog's layout tree: a group with its
  /// checked pages, or a lone page. The pagination steps through buckets, then their pages.
  /// </summary>
  internal class LayoutGroupsPaginationBucket
  {
    public string BucketKey { get; set; }
    public string GroupName { get; set; }
    public Guid GroupId { get; set; }
    /// <summary>True when the bucket is a group, so the group navigator is shown.</summary>
    public bool HasGroupContext { get; set; }
    public List<PageItem> Pages { get; set; } = new List<PageItem>();
  }
}

/*
 * Points at a toolbar by its id, the file it was found in and a file it is linked to, and finds
 * that toolbar through the global RUI cache. Equality and hashing use the id, source file and
 * style, but not the link file.
 */
using Eto.Drawing;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using System;

namespace Rhino.UI.Internal.TabPanels.IO.Structures
{
  internal class ToolBarLink : IEquatable<ToolBarLink>
  {
    public Guid Id { get; set; }

    public Guid SourceFileId { get; set; }
    
    public Guid LinkFileId { get; set; }

    public LinkStyle Style { get; set; }

    /// <summary>
    /// Searches the source file first, then the default file, then the link file, then every other
    /// cached file. When a fallback finds the toolbar, SourceFileId is rewritten so later calls go
    /// straight to that file.
    /// </summary>
    public bool TryGetToolbar(out NewToolBar? toolBar)
    {
      toolBar = null;
      if (Id == Guid.Empty)
        return false;

      // Once a source file is set and cached, a miss there returns false without trying any other
      // file.
      if (SourceFileId != Guid.Empty && RuiCache.GlobalInstance.TryGetRuiFile(SourceFileId, out RuiFile? source))
      {
        source.TryGet(Id, out toolBar);
        return !(toolBar is null);
      }

      if (RuiCache.GlobalInstance.TryGetDefaultRuiFile(out RuiFile? a) && a.TryGet(Id, out toolBar) && !(toolBar is null))
      {
        SourceFileId = RuiFile.DefaultRuiId;
        return true;
      }
      
      if (RuiCache.GlobalInstance.TryGetRuiFile(LinkFileId, out RuiFile? b) && b.TryGet(Id, out toolBar) && !(toolBar is null))
      {
        SourceFileId = LinkFileId;
        return true;
      }
      
      foreach (var item in RuiCache.GlobalInstance.Files)
      {
        // Files already tried above are skipped, so each file is searched at most once per call.
        if(item.Id != SourceFileId && item.Id != LinkFileId && item.Id != RuiFile.DefaultRuiId && item.TryGet(Id, out toolBar) && !(toolBar is null))
        {
          SourceFileId = item.Id;
          return true;
        }
      }

      return false;
    }

    public ToolBarLink ReturnCopy()
    {
      return new ToolBarLink()
      {
        Id = Id,
        SourceFileId = SourceFileId,
        LinkFileId = LinkFileId,
        Style = this.Style,
      };
    }

    public override int GetHashCode() => (Id, SourceFileId, Style).GetHashCode();

    public override bool Equals(object obj)
    {
      return obj is ToolBarLink tb && Equals(tb);
    }

    public bool Equals(ToolBarLink other)
    {
      if (Id != other?.Id)
        return false;
      if (SourceFileId != other?.SourceFileId)
        return false;
      if (Style != other?.Style)
        return false;

      return true;
    }

    public bool IsEmpty()
    {
      return Id == Guid.Empty;
    }
  }
}

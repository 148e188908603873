using System;

namespace Rhino.UI.Internal.TabPanels.IO.Structures
{
  [Flags]
  /// <summary>
  /// Indicates the depth of scrutiny which <see cref="IToolbarEquatable{T}"/> uses during comparison
  /// of two records, similar to <see cref="IEquatable{T}"/> but allows open ended document comparisons
  /// </summary>
  enum ToolbarEquality
  {
    /// <summary>
    /// Checks only the <see cref="IGuid.Id"/> property
    /// </summary>
    Id = 0x01,

    /// <summary>
    /// Checks all properties except those belonging to <see cref="IGuid.Id"/> and <see cref="IToolbarNode.Parent"/>
    /// </summary>
    Content = 0x02,

    /// <summary>
    /// Checks all unique properites inside the record
    /// </summary>
    Deep = Id | Content
  }
}

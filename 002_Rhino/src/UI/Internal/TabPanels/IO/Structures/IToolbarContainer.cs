using System;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels.IO.Structures;

/// <summary>
/// Generic container node used to store one unique object within it.
/// Can be stored in an object of <see cref="ITabPanelCollection"/> or in an object
/// of <see cref="ITabPanelCollectionContainer"/>.
/// </summary>
interface IToolbarContainer : IToolbarNode
{
  /// <summary>
  /// The Container's "UserAttribute" for qualifying the contained item
  /// </summary>
  Guid SelectedId { get; set; }

  /// <summary>
  /// Get the item from the container that is currently available
  /// </summary>
  Option<IToolbarOrPanel> SelectedItem { get; }
}

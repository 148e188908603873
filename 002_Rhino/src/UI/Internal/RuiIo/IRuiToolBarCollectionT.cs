using System;
using System.Collections.Generic;

namespace Rhino.UI.Internal.RuiIo;

/// <summary>
/// Items are keyed by Guid, so the Guid overloads identify an item by key rather than by position.
/// </summary>
interface IRuiToolBarCollectionT<TItem> : IRuiToolBarCollection, IEnumerable<TItem>
{
  /// <summary>
  /// Gets the item with the given Id or null if not found
  /// </summary>
  /// <param name="itemId">Item Id to find</param>
  /// <returns>the item or null if not found</returns>
  TItem GetItem(Guid itemId);

  /// <summary>
  /// Gets the first item or null if no items
  /// </summary>
  /// <returns>The first item or null if no items</returns>
  TItem GetFirstItem();

  /// <summary>
  /// Iterates all ids and their corresponding items for this toolbar collection
  /// </summary>
  /// <param name="func">Action with id and item</param>
  void Iterate(Action<Guid, TItem> func);

  /// <summary>
  /// Iterates all ids and their corresponding items for this toolbar collection
  /// Func return of false stops the iteration
  /// </summary>
  /// <param name="func">Function with id and item</param>
  void Iterate(Func<Guid, TItem, bool> func);

  /// <summary>
  /// Add a new item to the toolbar collection by Id
  /// </summary>
  /// <param name="itemId">Id of the item to add to toolbar</param>
  /// <param name="item">Item to add to toolbar</param>
  void AddItem(Guid itemId, TItem item);

  /// <summary>
  /// Add a new item to the toolbar collection
  /// </summary>
  /// <param name="item">Item to add to toolbar</param>
  void AddItem(TItem item);

  /// <summary>
  /// Remove an item from the toolbar collection
  /// </summary>
  /// <param name="itemId">Id of item to remove</param>
  /// <returns>true if the item was found and successfully removed</returns>
  bool RemoveItem(Guid itemId);

  /// <summary>
  /// Returns if this toolbar collection contains the given item Id
  /// </summary>
  /// <param name="itemId">Item Id to check</param>
  /// <returns>true if this ToolbarCollection contains an item by that Id</returns>
  bool ContainsItem(Guid itemId);

  /// <summary>
  /// Gets the count of items in this toolbar collection
  /// </summary>
  int Count { get; }

  /// <summary>
  /// Empty toolbar has no items
  /// </summary>
  bool IsEmpty { get; }
}

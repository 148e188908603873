/*
 * Declares the contract for a layout row or column that holds its child controls as a mutable
 * collection.
 */
using System.Collections.ObjectModel;

namespace ExtendedXeto;

public interface IRowOrColumn
{
    Collection<object> Controls { get; }
}

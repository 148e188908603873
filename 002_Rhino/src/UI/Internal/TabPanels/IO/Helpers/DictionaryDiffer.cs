/*
 * Compares two dictionaries by key alone and reports which keys were added and which were removed.
 * Values are never compared, so an entry whose value changed under the same key is not reported.
 */
using System;
using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.IO.Helpers;

internal static class DictionaryDiffer
{
    public record struct Differences<TId>( HashSet<TId> ToAdd, HashSet<TId> ToRemove )
        where TId : IEquatable<TId>
    {
        public bool None => ToAdd.Count <= 0 && ToRemove.Count <= 0;
        public bool Some => None is false;
    }

    public static Differences<TId> Diff<TNewThing, TOldThing, TId>(
        Dictionary<TId, TNewThing> newThings,
        Dictionary<TId, TOldThing> oldThings
    ) where TId : IEquatable<TId>
      where TNewThing : IGuid
    {
        HashSet<TId> toAdd = new();
        HashSet<TId> toRemove = new();

        // For example, new keys {a, b} and old keys {b, c} give ToAdd {a} and ToRemove {c}, so
        // Some is true.
        foreach( var pair in newThings )
            if( oldThings.ContainsKey( pair.Key ) is false )
                toAdd.Add( pair.Key );
        foreach( var pair in oldThings )
            if( toAdd.Contains( pair.Key ) is false )
                if( newThings.ContainsKey( pair.Key ) is false )
                    toRemove.Add( pair.Key );

        return new Differences<TId>( toAdd, toRemove );
    }
}

/*
 * Copies icons and toolbar nodes through their own ReturnCopy methods, then casts each result to
 * the type the caller asks for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels.IO.Helpers;

internal static class Copier
{
    /// <summary>
    /// Dispatches on the concrete icon type, and resource icons are copied without the new id. Any
    /// other icon type, including an empty one, yields a default EmptyIcon.
    /// </summary>
    public static IIcon ReturnCopy( this IIcon icon, Guid newId = default )
    {
        return icon switch
        {
            SvgIcon svg            => svg.ReturnCopy( newId ),
            SvgResourceIcon sresic => sresic.ReturnCopy(),
            BitmapIcon bitic       => bitic.ReturnCopy( newId ),
            _                      => default( EmptyIcon ),
        };
    }

    public static TNode? ReturnCopy<TNode>( IToolbarNode? node, bool recursive = true, bool maintainIds = true )
        where TNode : IToolbarNode
    {
        // A null node gives null, and a copy that is not a TNode makes the cast throw.
        return (TNode?)node?.ReturnCopy( recursive, maintainIds );
    }

    public static bool TryReturnCopy<TNode>(
        IToolbarNode? node,
        bool recursive,
        out TNode? copy,
        bool maintainIds
    ) where TNode : IToolbarNode
    {
        copy = default;
        if( node == null )
            return false;

        var ret = node.ReturnCopy( recursive, maintainIds );

        // Unlike ReturnCopy<TNode>, a copy of the wrong type returns false with copy left at
        // default, so no exception is thrown.
        if( ret is TNode tnode )
            copy = tnode;
        else
            return false;

        return copy is not null;
    }

    public static List<TData> CopyMany<TData>( IEnumerable<TData> items, bool recursive, bool maintainIds )
        where TData : IToolbarNode
    {
        // Count() may enumerate items an extra time just to size the list.
        List<TData> copies = new( items.Count() );
        foreach( var thing in items )
        {
            var copy = (TData)thing.ReturnCopy( recursive, maintainIds );
            copies.Add( copy );
        }

        return copies;
    }
}

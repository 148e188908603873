/*
 * A grid row that links one view to a set of clipping plane objects in a document. Changing
 * IsSelected adds the view's Id to each plane's clipped-viewport list, or removes it, inside one
 * undo record, then redraws the document's views.
 */
using System;
using System.Collections.Generic;
using Rhino.DocObjects;

namespace Rhino.UI.ViewModels
{
    internal class ClippingPlaneGridViewItem : ViewModel
    {
        public uint DocumentSerialNumber { get; set; }
        public string ViewName { get; set; }
        public Guid ViewId { get; set; }
        public List<Guid> ClippingPlaneObjectIds { get; set; } = new List<Guid>( );
        public bool IsLayoutView { get; set; }

        bool? m_is_selected = false;
        public bool? IsSelected
        {
            get { return m_is_selected; }
            set
            {
                // SetProperty returns false when the value is unchanged, so the document is
                // changed only on a real toggle.
                if( !SetProperty( value, ref m_is_selected, nameof( IsSelected ) ) )
                    return;

                // Convert.ToBoolean turns a null value into false, so the indeterminate state
                // removes the view from the planes.
                UpdateClippingPlaneView( Convert.ToBoolean( m_is_selected ) );
            }
        }

        void UpdateClippingPlaneView(bool selected)
        {
            var doc = RhinoDoc.FromRuntimeSerialNumber( DocumentSerialNumber );
            // One undo record wraps every plane, so a single undo restores them all.
            var undo_serial_number = doc.BeginUndoRecord( "ApplyClippingPlane" );

            foreach( var id in ClippingPlaneObjectIds )
            {
                // Ids that no longer resolve to a clipping plane object are skipped.
                if( doc.Objects.Find( id ) is ClippingPlaneObject clip )
                {
                    if (selected)
                        clip.ClippingPlaneGeometry.AddClipViewportId( ViewId );
                    else
                        clip.ClippingPlaneGeometry.RemoveClipViewportId( ViewId );

                    clip.CommitChanges( );
                }
            }

            // The record is closed only when BeginUndoRecord returned a nonzero serial number.
            if( undo_serial_number > 0 )
                doc.EndUndoRecord( undo_serial_number );

            doc.Views.Redraw( );
        }
    }
}

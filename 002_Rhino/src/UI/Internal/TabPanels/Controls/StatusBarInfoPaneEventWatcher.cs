/*
 * Keeps a lazily filled cache of facts about the current selection (count, common object type,
 * open or closed state, common layer) for a status bar info pane, and throws that cache away
 * whenever Rhino document events say the selection or objects may have changed. Setting Enabled
 * attaches or detaches the static RhinoDoc handlers. Each handler first drops events for documents
 * that do not belong, then calls InvalidateCachedData. Each public property sees a sentinel in its
 * field, queries the document found by the stored runtime serial number, and keeps the answer
 * until the next invalidation.
 */
using Rhino.DocObjects;
using Rhino.Geometry;
using System;

namespace Rhino.UI.Internal.TabPanels.Controls
{
    // WARNING! For use by Rhino.UI.Internal.TabPanels.Controls.StatusBarInfoPane type only.
    //   The purpose of this type is to use Rhino SDK events to monitor selected object count, type, etc.
    class StatusBarInfoPaneEventWatcher : IDisposable
    {
        /// <summary>
        /// Undefined doubles as the "not computed yet" sentinel and as the result for objects that
        /// are none of the curve, mesh, SubD, extrusion or brep kinds; Varies means the selection
        /// mixes Open and Closed.
        /// </summary>
        internal enum SelectedObjectClosedOption { Open = 0, Closed = 1, Varies = -1, Undefined = -2 }

        private readonly StatusBarInfoPane _infoPane;
        /// <summary>
        /// Serial number of the document the cache describes; every getter resolves the document
        /// through it, and only OnSelectObjects updates it after construction.
        /// </summary>
        private uint _docRuntimeSerialNumber;
        private bool _enabled;

        //cached data for status text
        private int _selectedObjectCount = -1;
        /// <summary>
        /// None is the sentinel that makes SelectedObjectType recompute; -1 in the count and -2 in
        /// the layer play the same role.
        /// </summary>
        private ObjectType _selectedObjectType = ObjectType.None;
        private SelectedObjectClosedOption _selectedObjectsAreClosed = SelectedObjectClosedOption.Undefined;
        private int _selectedObjectLayer = -2;

        /// <summary>
        /// Starts true because no handlers are attached yet; Enabled and the Windows-only document
        /// events flip it.
        /// </summary>
        public bool IsParalyzed { get; private set; } = true;

        public StatusBarInfoPaneEventWatcher(StatusBarInfoPane infoPane)
        {
            _infoPane = infoPane;
            // _enabled is already false here, so the setter returns at once; nothing is subscribed
            // until a caller sets Enabled to true.
            Enabled = false;
            _docRuntimeSerialNumber = _infoPane.DocumentRuntimeSerialNumber;
        }

        /// <summary>
        /// Detaches the document events and the selection and object handlers.
        /// </summary>
        public void Dispose()
        {
            // Turning Enabled off already removes every handler, and removing a delegate that is
            // not attached is a no-op for C# events, so the three removals below cannot fail.
            Enabled = false;
            Rhino.RhinoDoc.CloseDocument               -= OnCloseDocument;
            Rhino.RhinoDoc.NewDocument                 -= OnNewDocument;
            Rhino.RhinoDoc.EndOpenDocument             -= OnEndOpenDocument;
        }

        private void InvalidateCachedData()
        {
            _selectedObjectCount         = -1;
            _selectedObjectType          = ObjectType.None;
            _selectedObjectsAreClosed    =  SelectedObjectClosedOption.Undefined;
            _selectedObjectLayer         = -2;                                        // can be -1, indicating a mix of layers
        }

        public bool Enabled
        {
            get => _enabled;

            set
            {
                // Without this guard a second true would subscribe each handler twice, so every
                // event would invalidate twice and one false would leave a copy attached.
                if (value == _enabled)
                    return;

                _enabled = value;

                if (value)
                {
                    IsParalyzed = false;

                    // CloseDocument, NewDocument, and EndOpenDocument only handled on Windows
                    if (StatusBarInfoPane.RunningOnWindows)
                    {
                        Rhino.RhinoDoc.CloseDocument += OnCloseDocument;
                        Rhino.RhinoDoc.NewDocument += OnNewDocument;
                        Rhino.RhinoDoc.EndOpenDocument += OnEndOpenDocument;
                    }

                    // all other Document events are now handled on both Mac and Windows
                    Rhino.RhinoDoc.SelectObjects                += OnSelectObjects;
                    Rhino.RhinoDoc.DeselectAllObjects           += OnDeselectAllObjects;
                    Rhino.RhinoDoc.DeselectObjects              += OnDeselectObjects;
                    Rhino.RhinoDoc.ReplaceRhinoObject           += OnReplaceRhinoObject;
                    Rhino.RhinoDoc.ModifyObjectAttributes       += OnModifyObjectAttributes;
                }
                else
                {
                    IsParalyzed = true;

                    // Removed unconditionally even on Mac, where they were never added; the
                    // removal is then a no-op.
                    Rhino.RhinoDoc.CloseDocument -= OnCloseDocument;
                    Rhino.RhinoDoc.NewDocument -= OnNewDocument;
                    Rhino.RhinoDoc.EndOpenDocument -= OnEndOpenDocument;

                    Rhino.RhinoDoc.SelectObjects    -= OnSelectObjects;
                    Rhino.RhinoDoc.DeselectAllObjects -= OnDeselectAllObjects;
                    Rhino.RhinoDoc.DeselectObjects  -= OnDeselectObjects;

                    Rhino.RhinoDoc.ReplaceRhinoObject -= OnReplaceRhinoObject;
                    Rhino.RhinoDoc.ModifyObjectAttributes -= OnModifyObjectAttributes;
                }
            }
        }

        // does not do anything on Mac
        private bool ResetAsNecessary(Rhino.RhinoDoc doc)
        {
            // On Mac this returns false, so callers fall into their own InvalidateCachedData
            // branch; either way the cache ends up cleared.
            if (!StatusBarInfoPane.RunningOnWindows)
                return false;

            // A null document or one whose serial differs from the cached one clears the cache and
            // reports true.
            if (doc == null
            ||  (doc.RuntimeSerialNumber != _docRuntimeSerialNumber))
            {
                InvalidateCachedData();
                return true;
            }

            return false;
        }

        // on Windows, always valid
        private bool IsValidDoc(Rhino.RhinoDoc doc)
        {
            // Windows accepts every document, including null, and relies on ResetAsNecessary; Mac
            // accepts only the document the pane currently shows.
            return StatusBarInfoPane.RunningOnWindows || doc != null && doc.RuntimeSerialNumber == _infoPane.DocumentRuntimeSerialNumber;
        }

        // on Mac, does not do anything
        private void OnCloseDocument(object sender, Rhino.DocumentEventArgs e) // Windows only, needed because of CRhinoDoc:SelectedObjectTypes ()
        {
            // A closing document marks the watcher paralyzed until a new or opened document
            // arrives.
            IsParalyzed = true;

            InvalidateCachedData();
        }

        // on Mac, does not do anything
        private void OnNewDocument(object sender, Rhino.DocumentEventArgs e) // Windows only, needed because of CRhinoDoc:SelectedObjectTypes ()
        {
            IsParalyzed = false;

            InvalidateCachedData();
        }

        // on Mac, does not do anything
        private void OnEndOpenDocument(object sender, Rhino.DocumentOpenEventArgs e) // Windows only, needed because of CRhinoDoc:SelectedObjectTypes ()
        {
            IsParalyzed = false;
        }

        private void OnSelectObjects(object sender, Rhino.DocObjects.RhinoObjectSelectionEventArgs e)
        {
            //bypass if not valid Document (e.g. could be a preview)
            if (!IsValidDoc(e.Document))
                return;

            // on Mac, ResetAsNecessary is a no-op
            if (!ResetAsNecessary(e.Document))
            {
                InvalidateCachedData();
            }

            // Adopts the event's document as the cache source; a null document stores 0, so later
            // lookups and ObjectDocMatches compare against 0.
            _docRuntimeSerialNumber = e.Document?.RuntimeSerialNumber ?? 0;
        }

        /// <summary>
        /// Unlike OnSelectObjects, this leaves the stored serial number unchanged.
        /// </summary>
        private void OnDeselectObjects(object sender, Rhino.DocObjects.RhinoObjectSelectionEventArgs e)
        {
            //bypass if not valid Document (e.g. could be a preview)
            if (!IsValidDoc(e.Document))
                return;

            // on Mac, ResetAsNecessary is a no-op
            if (!ResetAsNecessary(e.Document))
            {
                InvalidateCachedData();
            }
        }

        private void OnDeselectAllObjects(object sender, Rhino.DocObjects.RhinoDeselectAllObjectsEventArgs e)
        {
            //bypass if not valid Document (e.g. could be a preview)
            if (!IsValidDoc(e.Document))
                return;

            // we don't call ResetAsNecessary, since the call to Invalidate will take care of resetting the doc
            InvalidateCachedData();
        }

        /// <summary>
        /// Classifies one object: curves by Curve.IsClosed, meshes, SubDs and extrusions by
        /// IsSolid, breps by SolidOrientation, where Outward or Inward counts as Closed and any
        /// other orientation as Open; null and other kinds give Undefined.
        /// </summary>
        private static SelectedObjectClosedOption InfoPaneObjectIsClosed(Rhino.DocObjects.RhinoObject obj)
        {
            var result = SelectedObjectClosedOption.Undefined;

            if (obj == null)
                return result;

            if (obj is CurveObject curveObj)
            {
                var c = curveObj.CurveGeometry;
                if (c != null)
                    result = c.IsClosed ? SelectedObjectClosedOption.Closed : SelectedObjectClosedOption.Open;
            }
            else if ((obj.ObjectType & (ObjectType.Mesh | ObjectType.SubD | ObjectType.Extrusion)) != 0)
            {
                // ObjectType is a flags enum, so the bitwise AND tests membership in any of the
                // three kinds.
                result = obj.IsSolid ? SelectedObjectClosedOption.Closed : SelectedObjectClosedOption.Open;
            }
            else if ((obj.ObjectType & (ObjectType.Brep)) != 0)
            {
                if (obj is BrepObject brepObj)
                {
                    var solOrientation = brepObj.BrepGeometry.SolidOrientation;
                    result = BrepSolidOrientation.Outward == solOrientation || BrepSolidOrientation.Inward == solOrientation ? SelectedObjectClosedOption.Closed : SelectedObjectClosedOption.Open;
                }
            }

            return result;
        }

        private void OnModifyObjectAttributes(object sender, Rhino.DocObjects.RhinoModifyObjectAttributesEventArgs e)
        {
            //bypass if not valid Document (e.g. could be a preview)
            if (!IsValidDoc(e.Document))
                return;

            InvalidateCachedData();
        }

        private void OnReplaceRhinoObject(object sender, Rhino.DocObjects.RhinoReplaceObjectEventArgs e)
        {
            //bypass if not valid Document (e.g. could be a preview)
            if (IsValidDoc(e.Document))
                InvalidateCachedData();
        }

        /// <summary>
        /// On Windows the cache is checked against the active document; on Mac against the pane's
        /// own document.
        /// </summary>
        public bool ObjectDocMatches => StatusBarInfoPane.RunningOnWindows
            ? (Rhino.RhinoDoc.ActiveDoc != null && Rhino.RhinoDoc.ActiveDoc.RuntimeSerialNumber == _docRuntimeSerialNumber)
            : _infoPane.DocumentRuntimeSerialNumber == _docRuntimeSerialNumber;

        public int SelectedObjectCount
        {
            get
            {
                // When the document cannot be found, 0 is returned without caching, so the next
                // read retries the lookup.
                if (_selectedObjectCount < 0)
                {
                    var rdoc = Rhino.RhinoDoc.FromRuntimeSerialNumber(_docRuntimeSerialNumber);
                    if (rdoc == null)
                        return 0;

                    _selectedObjectCount = (int)rdoc.Objects.GetSelectedObjectCount (false);
                }

                return _selectedObjectCount;
            }
        }

        public ObjectType SelectedObjectType
        {
            get
            {
                if (_selectedObjectType == ObjectType.None)
                {
                    var rdoc = Rhino.RhinoDoc.FromRuntimeSerialNumber(_docRuntimeSerialNumber);
                    if (rdoc != null)
                    {
                        // The native call returns the union of the selected types' bits; a single
                        // kind is a defined member and is kept, while a mix such as curve plus
                        // mesh is not defined and becomes all bits set. A result of None is
                        // defined but leaves the sentinel in place, so the query repeats on each
                        // read.
                        var selectedTypes = (ObjectType)(int)global::UnsafeNativeMethods.CRhinoDoc_SelectedObjectTypes(_docRuntimeSerialNumber, true);
                        _selectedObjectType = Enum.IsDefined(typeof(ObjectType), selectedTypes) ? selectedTypes : unchecked((ObjectType)(-1));
                    }
                }

                return _selectedObjectType;
            }
        }

        public SelectedObjectClosedOption SelectedObjectsAreClosed
        {
            get
            {
                // With 100000 or more objects selected the scan is skipped and Undefined is
                // returned. Example: Closed, Closed, Open sets Closed, keeps it, then becomes
                // Varies and stops. Undefined results before the first defined one are
                // overwritten, but one after a defined result counts as a difference and gives
                // Varies.
                if (_selectedObjectsAreClosed == SelectedObjectClosedOption.Undefined && SelectedObjectCount < 100000)
                {
                    var rdoc = Rhino.RhinoDoc.FromRuntimeSerialNumber(_docRuntimeSerialNumber);
                    if (rdoc != null)
                    {
                        foreach (var obj in rdoc.Objects.GetSelectedObjects(false, false))
                        {
                            var tmpClosed = InfoPaneObjectIsClosed(obj);

                            if (_selectedObjectsAreClosed == SelectedObjectClosedOption.Undefined)
                            {
                                _selectedObjectsAreClosed = tmpClosed;
                            }
                            else
                            {
                                if (_selectedObjectsAreClosed != tmpClosed)
                                {
                                    _selectedObjectsAreClosed = SelectedObjectClosedOption.Varies;
                                    break;
                                }
                                // else no-op -- multiple objects with same ClosedType, continue looking
                            }
                        }
                    }
                }

                return _selectedObjectsAreClosed;
            }
        }

        public int SelectedObjectLayer
        {
            get
            {
                // Only values below -1 trigger the native query, so both a real index and -1 stay
                // cached until invalidation.
                if (_selectedObjectLayer < -1)
                {
                    _selectedObjectLayer = global::UnsafeNativeMethods.CRhinoDoc_SelectedObjectLayerIndex(_docRuntimeSerialNumber);
                }


                return _selectedObjectLayer;
            }
        }

        public string SelectedObjectTypeString
        {
            get
            {
                // Not cached: every read looks up the document again and describes only the first
                // selected object, returning on the first loop pass; no selection or no document
                // gives an empty string.
                var rdoc = Rhino.RhinoDoc.FromRuntimeSerialNumber(_docRuntimeSerialNumber);
                if (rdoc != null)
                {
                    foreach (var obj in rdoc.Objects.GetSelectedObjects(false, false))
                    {
                        // usually the common objectType, so report on it thusly
                        return obj.ShortDescription(false);
                    }
                }

                return string.Empty;
            }
        }

        public string LayerNameString
        {
            get
            {
                // Only a single layer index of 0 or more yields a name; -1 and any other negative
                // value fall through to the empty string.
                var layerIndex = SelectedObjectLayer;
                if (layerIndex >= 0)
                {
                    var rdoc = Rhino.RhinoDoc.FromRuntimeSerialNumber(_docRuntimeSerialNumber);
                    if (rdoc != null)
                    {
                        // The indexer result is null-checked before its full path is read.
                        var layer = rdoc.Layers[layerIndex];
                        if (layer != null)
                        {
                            return layer.FullPath;
                        }
                    }
                }

                return string.Empty;
            }
        }
    }
}

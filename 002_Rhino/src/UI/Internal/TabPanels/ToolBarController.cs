/*
 * Wraps one toolbar as an editable runtime object: a lock-guarded list of item controllers built
 * from a RUI toolbar, copied from another controller, created from a new-toolbar dialog, or read
 * back from XML. Adding, deleting, merging and drag-drop edits change the list and then set the
 * modified flag, which raises ContentListChanged. The modified state drives output: ToRui reuses
 * the source RUI toolbar unless something changed, and WriteItem writes XML only when changed. The
 * XML lists deleted item ids so that ReadItemController does not re-add those items from the RUI
 * source. The toolbar whose Id is the MRU id keeps a recently-used list, deduplicated against
 * other toolbars and trimmed to a size set in the settings.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Internal.TabPanels.Controls;
using DrawingSize = Eto.Drawing.Size;
using PointF = Eto.Drawing.PointF;

namespace Rhino.UI.Internal.TabPanels
{
    /// <summary>
    /// This is the main toolbar object for the Toolbar system. Each toolbars
    /// defined in the RUI's are turned into one of these with all the RUI
    /// stuff pulled out into the Model objects and ToolBarItemController
    /// </summary>
    internal sealed class ToolBarController : ToolBarObjectWithText, IEnumerable<ToolBarItemController>
    {
        /// <summary>
        /// Shared counter for every instance; the pre-increment in RuntimeSerialNumber means the
        /// first controller gets 1 and none gets 0.
        /// </summary>
        private static uint _runtimeSerialNumber;
        /// <summary>
        /// Stored only when non-empty and non-zero; both the reader and the LastTornOffSize setter
        /// map empty or zero sizes to null.
        /// </summary>
        private DrawingSize? _lastTornOffSize;
        /// <summary>
        /// Null means no local override, so ItemDisplayStyle falls back to the source RUI toolbar
        /// and then to Bitmap.
        /// </summary>
        private ItemDisplayStyle? _itemDisplayStyle;
        /// <summary>
        /// Set after the first ValidateAndCleanMRUItems pass, so that scan runs at most once per
        /// controller instance.
        /// </summary>
        private bool _mruListValidated;
        private Guid _bitmapId;

        /// <summary>
        /// Identifies this instance at runtime, separate from the persisted Id. Drag-drop and
        /// DeleteItem compare it to tell whether an item belongs to this same toolbar object.
        /// </summary>
        public uint RuntimeSerialNumber { get; } = ++_runtimeSerialNumber;

        // The locker used when iterating through, adding or removing items from the Collection
        private  object CollectionLock { get; } = new object();
        // All of the toolbar items (buttons and separators)
        private  List<ToolBarItemController> Collection { get; } = new List<ToolBarItemController>();
        // A list of deleted items. This is used on read to see if items were
        // deleted to avoid adding them back in.
        private ConcurrentBag<Guid> DeletedItems { get; } = new ConcurrentBag<Guid>();

        /// <summary>
        /// Creates an empty controller for ReadItemController and NewController, which fill in the
        /// id, text and items themselves.
        /// </summary>
        private ToolBarController()
        { }

        #region public methods
        /// <summary>
        /// Popup a toolbar at a specified location
        /// </summary>
        /// <param name="location"></param>
        /// <param name="middleMouseIsDown">
        /// If true the middle mouse button is considered to be down.
        /// A right click to touch mouse click is a Windows concept and is not valid on Mac.
        /// If middleMouseIsDown == true, the middle mouse is considered to be down.
        /// </param>
        public void PopUp(PointF location, bool middleMouseIsDown)
        {
            // Uses the currently active document when the caller has none to pass.
            PopUp(RhinoDoc.ActiveDoc, location, middleMouseIsDown);
        }

        /// <summary>
        /// Popup a toolbar at a specified location
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="location"></param>
        /// <param name="middleMouseIsDown">
        /// If true the middle mouse button is considered to be down.
        /// A right click to touch mouse click is a Windows concept and is not valid on Mac.
        /// If middleMouseIsDown == true, the middle mouse is considered to be down.
        /// </param>
        public void PopUp(RhinoDoc doc, PointF location, bool middleMouseIsDown)
        {
            PopUpToolBarForm.PopUp(doc, this, location, middleMouseIsDown);
        }
        #endregion

        #region internal methods
        /// <summary>
        /// Each NewItem overload and NewSeparator appends at the end of the list and marks the
        /// toolbar modified, so the change is written out and listeners are notified.
        /// </summary>
        internal ToolBarItemController NewItem(NewToolbarButtonViewModel newButton)
        {
            var item = new ToolBarItemController(newButton);
            Collection.Add(item);
            Modified = true;
            return item;
        }

        internal ToolBarItemController NewItem(MacroController macro)
        {
            // A null macro adds nothing, and the caller receives null instead of an item.
            if (macro == null)
            {
                return null;
            }
            var item = new ToolBarItemController(this, macro);
            Collection.Add(item);
            Modified = true;
            return item;
        }

        internal ToolBarItemController NewSeparator()
        {
            var item = ToolBarItemController.NewSeparator(this);
            Collection.Add(item);
            Modified = true;
            return item;
        }

        /// <summary>
        /// Keeps the source RUI toolbar and file ids so that SourceToolBar, ToRui and WriteItem can
        /// later compare against the original definition.
        /// </summary>
        internal ToolBarController(RuiToolBar toolBar) : base()
        {
            if (toolBar == null)
            {
                throw new ArgumentNullException(nameof(toolBar));
            }

            SourceId = toolBar.Id;
            SourceFileId = toolBar.File.Id;
            Text.CopyFrom(toolBar.Text);
            _bitmapId = toolBar.BitmapId;
            // Wraps every RUI item in a controller whose parent is this toolbar, keeping the RUI
            // order.
            toolBar.Iterate((key, value) =>
                Collection.Add(new ToolBarItemController(this, value)));
        }

        /// <summary>
        /// Looks up the original RUI toolbar by SourceId in the source file; null when the file or
        /// toolbar list is missing.
        /// </summary>
        public RuiToolBar SourceToolBar => SourceFile?.ToolBars?.GetItem(SourceId);

        // Covers copying in two ways:
        // Copy for a floating toolbar
        // Copy for a detached child toolbar
        // This should always copy everything that can change at runtime.
        internal ToolBarController(ToolBarController source)
        {
            // Copies the base state first, then the fields the base copy does not cover: the
            // bitmap and any local display-style override.
            CopyFrom(source);
            _bitmapId = source.BitmapId;
            _itemDisplayStyle = source._itemDisplayStyle;
            // Items are re-created with this controller as their parent, so the copy does not
            // share item objects with the source.
            source.Iterate((key, value) =>
                Collection.Add(new ToolBarItemController(this, value)));
        }

        internal static ToolBarController NewController(NewToolBarDialogViewModel model, IEnumerable<MacroController> macros)
        {
            // Prefers the first macro that has a bitmap, so the new toolbar gets an icon;
            // otherwise it takes the first macro. A null or empty macro list returns null.
            var macro = macros?.FirstOrDefault(m => !m.BitmapId.IsEmpty())
                      ?? macros?.FirstOrDefault();
            if (macro == null)
            {
                return null;
            }
            var fileController = model?.FileController ?? macro.FileController;
            if (fileController == null)
            {
                return null;
            }
            // When the dialog gives no image but the chosen macro has one, the macro's stock image
            // is loaded into a temporary view model and cloned before that model is disposed.
            var bitmap = (PreviewImageViewModel) model;
            if (bitmap == null && !macro.BitmapId.IsEmpty())
            {
                using (var itemBitmap = new PreviewImageViewModel(macro.FileController))
                {
                    itemBitmap.SetStockImage(false, macro.BitmapId);
                    bitmap = itemBitmap.Clone(true);
                }
            }

            if (bitmap != null)
            {
                // Any image that is used is cloned again and added to the file's icon table, so
                // the toolbar's _bitmapId refers to an icon that the file holds.
                bitmap = bitmap.Clone(bitmap.BitmapId.IsEmpty());
                fileController.Icons.TryAdd(bitmap);
            }
            // The name comes from the dialog if it is not blank, then from the macro's button
            // text, then from a localized default. It is then made unique within the file's
            // toolbars.
            var name = string.IsNullOrWhiteSpace(model?.ToolBarName)
                ? macro.ButtonText
                : model.ToolBarName;
            if (string.IsNullOrEmpty(name))
            {
                name = Localization.LocalizeString("Toolbar", typeof(ToolBarController).Assembly, 2084);
            }
            name = fileController.ToolBars.MakeToolBarNameUnique(name);

            var newToolBar = new ToolBarController
            {
                Text = {Text = name},
                _bitmapId = bitmap?.BitmapId ?? Guid.Empty
            };
            // The new toolbar gets a fresh id tied to the target file; it has no RUI source, so it
            // is always written as modified.
            newToolBar.CreateNewId(fileController.FileId);

            if (model != null)
            {
                newToolBar.ItemDisplayStyle = model.ItemDisplayStyle;
            }

            // Every macro becomes a button, including the one whose bitmap became the toolbar
            // icon.
            foreach (var m in macros)
            {
                newToolBar.NewItem(m);
            }

            newToolBar.Modified = true;
            return newToolBar;
        }

        public void BuildReferencedList(List<Guid> toolBarFileList)
        {
            // Collects each distinct RUI file id that this toolbar depends on, starting with its
            // own file.
            AddToReferencedFileList(toolBarFileList, FileId);
            Iterate((id, ic) =>
            {
                if (ic.FileId != FileId)
                {
                    AddToReferencedFileList(toolBarFileList, ic.FileId);
                }
                // Both mouse-button macros are checked; a macro counts only when it has both an id
                // and a file id, and only if its file differs from this toolbar's.
                foreach (var macro in new[] { ic.LeftMacro, ic.RightMacro })
                {
                    if (!macro.Id.IsEmpty() && !macro.FileId.IsEmpty())
                    {
                        if (macro.FileId != FileId)
                        {
                            AddToReferencedFileList(toolBarFileList, macro.FileId);
                        }
                    }
                }
                // Recurses into linked toolbars, so files referenced by nested flyouts are
                // collected as well.
                var linkedTb = ic.LinkedToolBar.ToolBar;
                linkedTb?.BuildReferencedList(toolBarFileList);
            });
        }

        private static void AddToReferencedFileList(List<Guid> toolBarFileList, Guid fileId)
        {
            // Keeps the list free of duplicates, which lets one list be shared across recursive
            // calls.
            if (!toolBarFileList.Contains(fileId))
            {
                toolBarFileList.Add(fileId);
            }
        }

        public DrawingSize CalculateSizeToContent(bool addFloatingPadding, DrawingSize? hintSize)
        {
            var totalCount = 0;
            int separatorCount = 0;
            bool anyText = false;
            bool sameSizeButtons = false;

            // Counts only items supported on this platform. Separators are counted but later
            // excluded from the button grid, and any visible text switches the layout to a single
            // column.
            foreach (var item in Collection)
            {
                if (!item.IsSupportedOnThisPlatform)
                {
                    continue;
                }
                ++totalCount;
                if (item.IsSeparator)
                {
                    ++separatorCount;
                    continue;
                }
                // The item follows the toolbar's style unless it carries its own display style.
                var itemDisplayMode = item.DisplayModeFromParent ? ItemDisplayStyle : item.DisplayStyle;
                // Text counts only when the item would actually draw it, that is, when its style
                // is not Bitmap only.
                if (!anyText && !string.IsNullOrWhiteSpace(item.ButtonTextString))
                {
                    anyText = itemDisplayMode != ItemDisplayStyle.Bitmap;
                }
                if (!sameSizeButtons &&
                    itemDisplayMode == ItemDisplayStyle.BitmapAndText &&
                    !string.IsNullOrWhiteSpace(item.ButtonTextString))
                {
                    sameSizeButtons = true;
                }
            }

            // Lays buttons out in a near-square grid. For example, 7 buttons give hint = ceil(sqrt
            // 7) = 3 columns, and the loop below yields 3 rows, so the size is 3 by 3 button
            // cells.
            var dockSize = totalCount - separatorCount;
            var hint = Math.Max(1, (int)Math.Ceiling(Math.Sqrt(dockSize)));
            var down = Math.Max(1, dockSize / hint);
            var across = Drawing.ToolBarButtonSize;
            // With text or bitmap-and-text buttons, the layout is one column that is as wide as
            // the widest item's optimal width, rounded to the nearest pixel.
            if (anyText || sameSizeButtons)
            {
                down = dockSize;
                hint = 1;
                var maxWidth = 0.0f;
                foreach (var item in Collection)
                {
                    var optimalWidth = item.OptimalWidth();
                    maxWidth = Math.Max(maxWidth, optimalWidth);
                }
                across.Width = (int)(maxWidth + 0.5f);
            }
            else if (hintSize != null)
            {
                // A hint size sets the column count from the available width and clamps it to 1
                // through the button count. For example, a width of 100 with 30-pixel buttons
                // gives 3 columns.
                hint = hintSize.Value.Width / across.Width;
                hint = hint < 1 ? 1 : hint;
                hint = hint > dockSize ? dockSize : hint;
            }
            // Rows are recomputed as the smallest count that fits all buttons in hint columns.
            // With no buttons and a hint size, hint becomes 0, so the result is zero wide and one
            // row high.
            down = 1;
            while (hint * down < dockSize)
            {
                ++down;
            }

            var result = new DrawingSize(across.Width * hint, across.Height * down);
            if (addFloatingPadding)
            {
                // A floating window adds room for two tab strips plus one extra button cell in
                // each direction.
                result.Height += BaseTabControl.CalculateTabHeight(TabControlDisplayStyle.BitmapAndText) * 2;
                result += Drawing.ToolBarButtonSize;
            }
            return result;
        }

        internal string NameWithAlias
        {
            get
            {
                // Prefixes the file alias and a dot when the file has a non-blank alias, so an
                // alias "Std" with text "Main" gives "Std.Main".
                var alias = File?.Alias ?? string.Empty;
                if (!string.IsNullOrWhiteSpace(alias))
                {
                    alias += ".";
                }
                return alias + Text?.Text;
            }
        }

        internal string GetNameWithAlias(int locale)
        {
            var alias = File?.Alias ?? string.Empty;
            if (!string.IsNullOrWhiteSpace(alias))
            {
                alias += ".";
            }
            
            var name = Text?.GetText(locale);
            // Falls back to the default text when the requested locale has no translation.
            if (string.IsNullOrEmpty(name))
            {
                name = Text?.Text;    
            }
            
            return alias + name;
        }

        internal RuiToolBar ToRui(RuiToolBarCollection collection, out bool newItem)
        {
            newItem = false;
            var sourceItem = File?.ToolBars.GetItem(SourceId);
            // An unchanged toolbar that still has its RUI source is cloned whole into the target
            // file instead of being rebuilt from the controllers.
            if (!Modified && sourceItem != null)
            {
                return sourceItem.Clone(collection.File);
            }
            
            // A toolbar with no bitmap of its own keeps the source toolbar's bitmap.
            var bitmapId = _bitmapId;
            if (bitmapId.IsEmpty() && sourceItem != null)
            {
                bitmapId = sourceItem.BitmapId;
            }

            var clone = RuiToolBar.CloneHead(Id, collection.File, Text, bitmapId, sourceItem?.Icon, ItemDisplayStyle);

            // Items whose conversion returns null are left out of the rebuilt toolbar.
            Iterate((id, item) =>
            {
                var newRuiItem = item.ToRuiToolBarItem(clone);
                if (newRuiItem != null)
                {
                    clone.AddItem(newRuiItem.Id, newRuiItem);
                }
            });
            // Set only on the rebuild path, so callers can tell a newly built toolbar from a clone
            // of the source.
            newItem = true;
            return clone;
        }

        /// <summary>
        /// Toolbars with no matching RUI definition are treated as supported everywhere.
        /// </summary>
        public bool IsSupportedOnThisPlatform =>
            File?.ToolBars.GetItem(Id) == null ||
            RuiCurrentSupportedPlatform.IsSupported(File.ToolBars.GetItem(Id).SupportedPlatforms);

        internal void SetModified()
        {
            Modified = true;
        }

        internal override void ClearModified()
        {
            base.ClearModified();
            // Empties the deleted-id bag one entry at a time, so the next save starts with no
            // pending deletions.
            while (!DeletedItems.IsEmpty)
            {
                DeletedItems.TryTake(out var _);
            }

            // Clears each item's flag under the lock, so the list cannot change while the flags
            // are reset.
            lock (CollectionLock)
            {
                foreach (var item in Collection)
                {
                    item.ClearModified();
                }
            }
        }


        internal void WriteItem(XmlWriter writer, Guid fileId)
        {
            // Unmodified toolbars write nothing, since their state can be rebuilt from the RUI
            // source when read back.
            if (Modified)
            {
                var item = SourceFile?.ToolBars.GetItem(Id);
                writer.WriteStartElement("tool_bar");

                Write(writer, fileId);

                // These attributes come before the text and item child elements because XmlWriter
                // accepts attributes only while the start tag is still open. Each one is written
                // only when it differs from the source toolbar, or when there is no source.
                if (item == null || item.BitmapId != _bitmapId)
                {
                    writer.WriteAttributeValue("bitmap_guid", _bitmapId);
                }

                if (item == null || item.ItemDisplayStyle != ItemDisplayStyle)
                {
                    writer.WriteAttributeValue("item_display_style", ItemDisplayStyle);
                }

                // The torn-off size is written whenever it is set, whether or not it matches the
                // source.
                if (LastTornOffSize.HasValue)
                {
                    writer.WriteAttributeValue("LastTornOffSize", LastTornOffSize.Value);
                }

                if (item == null || !item.Text.Equals(Text))
                {
                    RuiSerializer.WriteText(writer, Text, "text");
                }

                // Deleted ids let ReadItemController skip those RUI items on the next load. The
                // MRU toolbar writes none, because its list is rebuilt from source ids.
                if (DeletedItems.Count > 0 && !IsMruToolbar)
                {
                    writer.WriteStartElement("deleted_items");
                    foreach (var deletedGuid in DeletedItems)
                    {
                        writer.WriteStartElement("delete_item");
                        writer.WriteAttributeValue("guid", deletedGuid);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }

                writer.WriteStartElement("tool_bar_items");

                lock (CollectionLock)
                {
                    // MRU entries store only the id of the item they point to;
                    // ValidateAndCleanMRUItems rebuilds them from other toolbars after loading.
                    if (IsMruToolbar)
                    {
                        foreach (var item2 in Collection)
                        {
                            writer.WriteStartElement("tool_bar_item");
                            writer.WriteAttributeValue("source_guid", item2.SourceId);
                            writer.WriteEndElement();
                        }
                    }
                    else
                    {
                        foreach (var item2 in Collection)
                        {
                            item2.WriteItem(writer, fileId);
                        }
                    }
                }

                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        internal static ToolBarController ReadItemController(XmlReader reader, ToolBarFileController file)
        {
            // Reads the saved state first, then merges in the RUI toolbar with the same Id, so
            // saved edits win over the RUI definition.
            var controller = new ToolBarController();
            controller.Read(reader, file);
            var ruiToolBar = controller.File?.ToolBars.GetItem(controller.Id);
            if (ruiToolBar != null)
            {
                // For replace new mode the toolbar bitmap desc text do not get updated.
                if (!controller.HasNewId)
                {
                    // When the id was kept, blank text and an empty bitmap are filled from the RUI
                    // toolbar; a toolbar read with a new id keeps what was saved.
                    if (controller.Text.IsEmpty)
                    {
                        controller.Text.CopyFrom(ruiToolBar.Text);
                    }

                    if (controller._bitmapId.IsEmpty())
                    {
                        controller._bitmapId = ruiToolBar.BitmapId;
                    }
                }

                // Each RUI item is handled once. Deleted ids are skipped, items already present
                // from the same file and source are kept, and an unmodified sourceless placeholder
                // with the same Id is replaced by a fresh controller. Anything else is appended at
                // the end.
                ruiToolBar.Iterate((key , value) =>
                {
                    if (controller.DeletedItems.Contains(key))
                    {
                        return;
                    }

                    for (var ii = 0; ii < controller.Collection.Count; ii++)
                    {
                        var item = controller.Collection[ii];
                        if (item == null)
                        {
                            continue;
                        }

                        if (item.SourceFileId == ruiToolBar.File.Id && item.SourceId == key)
                        {
                            return;
                        }

                        if (item.SourceFileId == Guid.Empty && item.SourceId == Guid.Empty &&
                            item.Id == key && !item.Modified)
                        {
                            controller.Collection[ii] = new ToolBarItemController(controller, value);
                            return;
                        }
                    }

                    controller.Collection.Add(new ToolBarItemController(controller, value));
                });
            }
            // A toolbar that read no id is discarded, and the caller receives null.
            if (controller.Id.IsEmpty())
            {
                return null;
            }
            return controller;
            // Not saving this to the collection just yet. We need
            // to know all the other item details in "forced
            // replacement" mode.
        }

        protected override bool Read(XmlReader reader, ToolBarFileController file)
        {
            return base.Read(reader, file);
        }

        protected override void ReadAttribute(XmlReader reader, ToolBarFileController file)
        {
            switch (reader.Name)
            {
                case "bitmap_guid":
                    _bitmapId = reader.ValueToGuid();
                    break;
                case "item_display_style":
                    // The item display style is read with Bitmap passed as the fallback value.
                    ItemDisplayStyle = reader.ValueToEnum(ItemDisplayStyle.Bitmap);
                    break;
                case "LastTornOffSize":
                    var size = reader.ValueToEtoDrawingSize(DrawingSize.Empty);
                    // An empty or zero size is stored as null, matching the rule of the
                    // LastTornOffSize property.
                    if (size.IsEmpty || size.IsZero)
                    {
                        _lastTornOffSize = null;
                    }
                    else
                    {
                        _lastTornOffSize = size;
                    }
                    break;
                default:
                    base.ReadAttribute(reader, file);
                    break;
            }
        }

        protected override void ReadElement(XmlReader reader, ToolBarFileController file)
        {
            if (reader.Name == "tool_bar_item")
            {
                var item = ToolBarItemController.ReadItemController(this, reader, file);
                // In order to recreate the RuiId correctly in the RUI write
                // mode we need to know the full state of this container item.
                // Keep track of the controller in the container item until the
                // read is complete. (Look at the ToolBarFileController.ReadItemController
                // and ToolBarController.ReadItemController to see where the new item
                // replaces the one just read in.)
                if (item != null)
                {
                    lock (CollectionLock)
                    {
                        // Items that are read mark the toolbar modified, and the list is changed
                        // under the lock like every other list edit.
                        _modified = true;
                        Collection.Add(item);
                    }
                }
            }
            else
            {
                base.ReadElement(reader, file);
            }
        }

        protected override void DeletedItemRead(Guid id)
        {
            // Empty ids are ignored, so they never reach the deleted-items list that WriteItem
            // writes.
            if (!id.IsEmpty())
            {
                DeletedItems.Add(id);
            }
        }

        internal bool DeleteItem(ToolBarItemController item, bool disposeOfTag)
        {
            var count = Count;
            // Acts only on items whose parent is this exact instance, checked by runtime serial
            // number, and only if the item is still in the list.
            if (item != null && item.ToolBar != null && item.ToolBar.RuntimeSerialNumber == RuntimeSerialNumber)
            {
                lock (CollectionLock)
                {
                    if (Collection.Contains(item))
                    {
                        // Only items that came from this toolbar's own RUI definition are recorded
                        // as deleted, since those are the ones a later read would otherwise bring
                        // back.
                        RemoveCollectionItem(item, item.SourceFileId == FileId && item.SourceToolBarId == Id);
                        SetModified();
                    }
                }
            }
            // Compares the platform-filtered Count, so removing an item that is unsupported on
            // this platform still returns false.
            return count != Count;
        }

        internal void Merge(ToolBarController other)
        {
            var me = this;

            var changed = 0;
            // Go through all other top tabs and add to me
            lock (other.CollectionLock)
            {
                // Copies each item from the other toolbar whose Id is not already here. Existing
                // Ids are left as they are, so merging the same toolbar twice adds nothing the
                // second time.
                foreach (var item in other.Collection)
                {
                    if (me.GetItem(item.Id) == null)
                    {
                        Collection.Add(new ToolBarItemController(this, item));
                        ++changed;
                    }
                }
            }

            if (changed > 0)
            {
                SetModified();
            }
        }

        internal void RaiseChangedEvent()
        {
            ContentListChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnModified()
        {
            base.OnModified();
            ContentListChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler ContentListChanged;
        #endregion 

        #region Drop handling
        public void OnDragDrop(DragEventArgs e, ToolBarItemController itemDroppedOn)
        {
            var data = ToolBarControlItemDragData.FromDragEventArgs(e);
            var draggedItem = data?.ToolBarItem;
            if (draggedItem == null)
            {
                return;
            }

            // Marks the source toolbar so the drag origin can tell the drop landed on a toolbar.
            // DeleteDraggedItem starts false and is set true only by a move between two different
            // toolbars.
            draggedItem.ToolBar.WasDroppedOntoToolBar = true;
            draggedItem.ToolBar.DeleteDraggedItem = false;
            switch (data.Effect)
            {
                case DragEffects.Copy:
                    DragCopyItem(draggedItem, itemDroppedOn);
                    break;
                case DragEffects.Move:
                    DragMoveItem(draggedItem, itemDroppedOn);
                    break;
                case DragEffects.Link:
                    // Linking an item into its own toolbar is ignored.
                    if (data.ToolBarRuntimeSerialNumber != RuntimeSerialNumber)
                    {
                        DragLinkItem(draggedItem, itemDroppedOn);
                    }
                    break;
            }
        }

        private void DragCopyItem(ToolBarItemController draggedItem, ToolBarItemController itemDroppedOn)
        {
            var clone = draggedItem.Clone(TabPanelControllerSource.Copy, this);
            if (clone == null)
            {
                return;
            }
            // The copy goes in at the index of the item it was dropped on. A null target, or a
            // target not in this list, gives -1, and the copy is appended.
            var position = itemDroppedOn == null ? -1 : Collection.IndexOf(itemDroppedOn);
            if (position >= 0 && position < Collection.Count)
            {
                Collection.Insert(position, clone);
            }
            else
            {
                Collection.Add(clone);
            }
            SetModified();
        }

        private void DragMoveItem(ToolBarItemController draggedItem, ToolBarItemController itemDroppedOn)
        {
            lock (CollectionLock)
            {
                // The index is taken before the dragged item is removed. In A B C D, dropping D on
                // B gives A D B C, while dropping A on C gives B C A D, and dropping on the last
                // item appends.
                var position = itemDroppedOn == null ? -1 : Collection.IndexOf(itemDroppedOn);
                if (draggedItem.ToolBar.RuntimeSerialNumber == RuntimeSerialNumber)
                {
                    // A move within one toolbar is not recorded as a deletion, because the item
                    // stays in the toolbar.
                    RemoveCollectionItem(draggedItem, false);
                    if (position >= 0 && position < Collection.Count)
                    {
                        Collection.Insert(position, draggedItem);
                    }
                    else
                    {
                        Collection.Add(draggedItem);
                    }
                    SetModified();
                    return;
                }
                // This is a move between ToolBars
                var clone = draggedItem.Clone(TabPanelControllerSource.Move, this);
                if (clone != null)
                {
                    if (position >= 0 && position < Collection.Count)
                    {
                        Collection.Insert(position, clone);
                    }
                    else
                    {
                        Collection.Add(clone);
                    }
                    SetModified();
                    // Tells the source toolbar to remove its original item, since only a clone was
                    // inserted here.
                    draggedItem.ToolBar.DeleteDraggedItem = true;
                }
            }
        }

        private void DragLinkItem(ToolBarItemController draggedItem, ToolBarItemController itemDroppedOn)
        {
            // The same check as in OnDragDrop, so a direct call also refuses to link an item into
            // its own toolbar.
            if (draggedItem.ToolBar.RuntimeSerialNumber == RuntimeSerialNumber)
            {
                return;
            }
            var clone = draggedItem.CloneLinked(this, ToolbarItemLinkStyle.Normal, draggedItem.ToolBar);
            if (clone != null)
            {
                var position = itemDroppedOn == null ? -1 : Collection.IndexOf(itemDroppedOn);
                if (position >= 0 && position < Collection.Count)
                {
                    Collection.Insert(position, clone);
                }
                else
                {
                    Collection.Add(clone);
                }
                SetModified();
            }
        }
        #endregion Drop handling

        #region Properties
        internal bool WasDroppedOntoToolBar { get; set; }
        internal bool DeleteDraggedItem { get; set; }
        public Guid BitmapId
        {
            get { return _bitmapId; }
            set
            {
                // Marks the toolbar modified only when SetProperty reports the value changed.
                if (SetProperty(value, ref _bitmapId))
                {
                    SetModified();
                }
            }
        }

        public Icon CreateImage(DrawingSize size)
        {
            var preview = new PreviewImage(this);
            return preview.CreateImage(FileController, size.Width, size.Height, HostUtils.RunningInDarkMode);
        }

        public ItemDisplayStyle ItemDisplayStyle
        {
            get
            {
                // A local override wins; otherwise the style comes from the source RUI toolbar,
                // and Bitmap is used when there is no source.
                if (_itemDisplayStyle != null)
                {
                    return _itemDisplayStyle.Value;
                }
                var sourceItem = SourceToolBar;
                return sourceItem?.ItemDisplayStyle ?? ItemDisplayStyle.Bitmap;
            }
            set
            {
                // Compares against the effective value, so setting the style the toolbar already
                // inherits does not create a local override.
                if (ItemDisplayStyle == value)
                {
                    return;
                }
                if (SetProperty(value, ref _itemDisplayStyle))
                {
                    SetModified();
                }
            }
        }
        #endregion Properties
        #region Dispose
        public void Dispose()
        { }
        #endregion Dispose
        #region IEnumerable<ToolBarItemController> members
        public int Count
        {
            get
            {
                // Counts only platform-supported items, so it can be smaller than the list's
                // length. ItemAt uses the same filtered numbering.
                lock (CollectionLock)
                {
                    int result = 0;
                    foreach (var item in Collection)
                    {
                        if (item.IsSupportedOnThisPlatform)
                        {
                            ++result;
                        }
                    }
                    return result;
                }
            }
        }

        public void Iterate(Func<Guid, ToolBarItemController, bool> func)
        {
            lock (CollectionLock)
            {
                foreach (var item in Collection)
                {
                    // Stops early when the callback returns false. The lock is held during
                    // callbacks, and because C# locks are reentrant, callbacks on the same thread
                    // can still call locked members here.
                    if (!func(item.Id, item))
                    {
                        break;
                    }
                }
            }
        }

        public void Iterate(Action<Guid, ToolBarItemController> func)
        {
            lock (CollectionLock)
            {
                foreach (var item in Collection)
                {
                    func(item.Id, item);
                }
            }
        }

        public ToolBarItemController GetItem(Guid id)
        {
            if (id.IsEmpty())
            {
                return null;
            }
            lock (CollectionLock)
            {
                // Returns the first match, so with duplicate Ids the earliest item wins. An empty
                // id returns null without searching.
                return Collection.FirstOrDefault(item => item.Id == id);
            }
        }

        public ToolBarItemController ItemFromRuntimeSerialNumber(uint runtimeSerialNumber)
        {
            // Zero is rejected without searching.
            if (runtimeSerialNumber < 1)
            {
                return null;
            }
            lock (CollectionLock)
            {
                return Collection.FirstOrDefault(item => item.RuntimeSerialNumber == runtimeSerialNumber);
            }
        }

        public ToolBarItemController ItemAt(int index)
        {
            lock (CollectionLock)
            {
                // The bounds check uses the full list length, but the index counts only supported
                // items; an index past the supported count falls through and returns null.
                if (index < 0 || index >= Collection.Count)
                {
                    return null;
                }

                var ii = -1;
                foreach (var item in Collection)
                {
                    if (!item.IsSupportedOnThisPlatform)
                    {
                        continue;
                    }
                    ++ii;
                    if (ii == index)
                    {
                        return item;
                    }
                }
                return null;
            }
        }

        private void RemoveCollectionItem(ToolBarItemController item, bool addToDeletedItemList)
        {
            if (Collection.Contains(item))
            {
                Collection.Remove(item);
                // Records a deleted id once even when the same item is removed again.
                if (addToDeletedItemList && !DeletedItems.Contains(item.Id))
                {
                    DeletedItems.Add(item.Id);
                }
                SetModified();
            }
        }

        IEnumerator<ToolBarItemController> IEnumerable<ToolBarItemController>.GetEnumerator()
        {
            // As an iterator, this holds the lock from the first MoveNext until the foreach ends
            // or the enumerator is disposed.
            lock (CollectionLock)
            {
                foreach (var item in Collection)
                {
                    yield return item;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            lock (CollectionLock)
            {
                foreach (var item in Collection)
                {
                    yield return item;
                }
            }
        }
        #endregion IEnumerable<ToolBarItemController> members

        public DrawingSize? LastTornOffSize
        {
            // Empty and zero sizes read as null, so callers only ever see a usable size or
            // nothing.
            get { return (_lastTornOffSize == null || _lastTornOffSize.Value.IsEmpty || _lastTornOffSize.Value.IsZero) ? null : _lastTornOffSize; }
            set
            {
                var oldValue = _lastTornOffSize;
                if (value == null || value.Value.IsEmpty || value.Value.IsZero) { _lastTornOffSize = null; }
                else { _lastTornOffSize = value; }
                // Marks the toolbar modified only when the normalized value really changes.
                if (oldValue != _lastTornOffSize)
                {
                    Modified = true;
                }
            }
        }

        #region MRU methods and code
        /// <summary>
        /// Exactly one toolbar, the one with the default MRU id, gets the recently-used behavior
        /// below.
        /// </summary>
        public bool IsMruToolbar => Id == RuiDefaultRui.MRUId;

        public void ValidateAndCleanMRUItems()
        {
            if (!IsMruToolbar)
            {
                return;
            }
            // The scan runs once per instance; later calls return straight away.
            if (_mruListValidated)
            {
                return;
            }

            // First remove dups
            var itemsFound = new Dictionary<Guid, bool>();
            // The first pass nulls out later entries with the same Id and keeps the first one, so
            // the backward pass below removes them.
            for (var index = 0; index < Collection.Count; index++)
            {
                var item = Collection[index];
                if (itemsFound.ContainsKey(item.Id))
                {
                    Collection[index] = null;
                    continue;
                }
                itemsFound.Add(item.Id, true);
            }

            // Update any items that differ from the source, remove missing items            
            for (var index = Collection.Count - 1; index >= 0; index--)
            {
                // Walks backward so that RemoveAt does not shift entries that have not been
                // visited yet.
                var item = Collection[index];
                if (item == null)
                {
                    Collection.RemoveAt(index);
                    continue;
                }
                var targetGuid = item.SourceId;
                var foundIt = false;
                // Searches file by file. In each file it checks the tab-panel child toolbars,
                // skipping this one, before that file's RUI toolbars, and it stops at the first
                // match.
                foreach (var ruiFile in ToolBarFileController.AllFileControllers())
                {
                    if (foundIt)
                    {
                        break;
                    }

                    // Search all tabpanel/toolbars first
                    foreach (var toolBar in ruiFile.ToolBars.ChildToolbars())
                    {
                        if (ReferenceEquals(toolBar, this))
                        {
                            continue;
                        }

                        var foundItem = toolBar.GetItem(targetGuid);
                        if (foundItem == null)
                        {
                            continue;
                        }
                        // A match in a live toolbar replaces the MRU entry with a fresh clone
                        // parented to this toolbar, so the entry reflects that item's current
                        // state.
                        var updatedItem = foundItem.Clone(TabPanelControllerSource.Original, this);
                        Collection[index] = updatedItem;
                        foundIt = true;
                        break;
                    }

                    if (foundIt)
                    {
                        // Only search the other rui files if not found in the active rui TabPanel/ToolBars
                        break;
                    }
                    
                    // Search all toolbars in RUI File
                    foreach (var toolBar in ruiFile.File.ToolBars)
                    {
                        var foundItem = toolBar.GetItem(targetGuid);
                        if (foundItem == null)
                        {
                            continue;
                        }
                        // A match found only in the RUI definition is wrapped directly as a new
                        // item controller.
                        var updatedItem = new ToolBarItemController(this, foundItem);
                        Collection[index] = updatedItem;
                        foundIt = true;
                        break;
                    }
                }

                // Entries whose source item no longer exists anywhere are dropped.
                if (!foundIt)
                {
                    Collection.RemoveAt(index);
                }
            }

            _mruListValidated = true;
        }

        public void AddMruItem(ToolBarItemController item)
        {
            if (!IsMruToolbar || item == null)
            {
                return;
            }

            // When an item with the same actions is already listed, only its last-used time is
            // updated; its position and stored command values stay as they are.
            foreach (var x in Collection)
            {
                if (x != null && x.ContainsSameActionsAs(item))
                {
                    // Found this item - update the used time, but keep the command values
                    // from what is in the toolbar - need to add in all the binding info.
                    x.MruUsedTime = DateTime.Now;
                    return;
                }
            }
            // Stale and duplicate entries are cleaned before a new entry is added, so the trim
            // below counts only valid items.
            ValidateAndCleanMRUItems();
            var cloneItem = item.Clone(TabPanelControllerSource.Original, this);
            if (cloneItem != null)
            {
                cloneItem.MruUsedTime = DateTime.Now;
                // Both branches place the new entry at the front of the list.
                if (Collection.Count < 1)
                {
                    Collection.Add(cloneItem);
                }
                else
                {
                    Collection.Insert(0, cloneItem);
                }
            }

            // Remove any extra items that push the number over the limit
            var deleteCount = Collection.Count - TabPanelSettings.MaxMruItems;
            // Removes as many entries as the list exceeds the MRU limit. For example, with a limit
            // of 10 and 11 entries, one entry goes.
            for (var index = 0; index < deleteCount; index++)
            {
                var oldestItem = Collection[Collection.Count - 1];
                // Scans from the end toward the front for the oldest last-used time; on a tie, the
                // entry nearer the end is removed.
                for (var index2 = Collection.Count - 2; index2 >= 0; index2--)
                {
                    var item2 = Collection[index2];
                    if (item2.MruUsedTime < oldestItem.MruUsedTime)
                    {
                        oldestItem = item2;
                    }
                }
                // Removal goes through DeleteItem, which only acts on items parented to this
                // instance, as clones made here are.
                DeleteItem(oldestItem, true);
            }
            SetModified();
        }
        #endregion MRU methods and code

        public override string ToString()
        {
            // Shows the alias-prefixed name wherever the controller is turned into text.
            return NameWithAlias;
        }
    }
}

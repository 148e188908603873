/*
 * Carries a toolbar item through an Eto drag-and-drop operation. The constructor takes the dragged
 * item's serial numbers, text, file id and mode, and maps the mode to a drag effect. GetDataObject
 * wraps the instance in a DataObject under a fixed key, and the static helpers read it back from
 * drag events. ISerializable support stores the same values by name so the payload can be rebuilt.
 * ToolBar and ToolBarItem look up the live controllers again from the stored serial numbers.
 */
using System;
using System.Runtime.Serialization;
using Eto.Forms;
namespace Rhino.UI.Internal.TabPanels.Controls
{
    /// <summary>
    /// Used to drag toolbar items
    /// </summary>
    [Serializable]
    class ToolBarControlItemDragData : ISerializable
    {
        readonly Guid _fileId;
        DataObject _dataObject;

        public Guid ItemFileId => _fileId;

        /// <summary>
        /// A mode other than Move, Copy or Link matches no case, which leaves Effect at its default
        /// value.
        /// </summary>
        public ToolBarControlItemDragData(ToolBarItemController controller, ToolBarControlItem.ButtonDownMode buttonDownMode)
        {
            RuntimeSerialNumber = controller.RuntimeSerialNumber;
            ToolBarRuntimeSerialNumber = controller.ToolBar.RuntimeSerialNumber;
            Mode = buttonDownMode;
            Text = controller.TextString;
            _fileId = controller.FileId;

            switch (buttonDownMode)
            {
                case ToolBarControlItem.ButtonDownMode.Move:
                    Effect = DragEffects.Move;
                    break;
                case ToolBarControlItem.ButtonDownMode.Copy:
                    Effect = DragEffects.Copy;
                    break;
                case ToolBarControlItem.ButtonDownMode.Link:
                    Effect = DragEffects.Link;
                    break;
            }
        }

        /// <summary>
        /// Built once and cached, so every call returns the same DataObject. A null Text is stored
        /// as an empty string, and the instance itself is stored under Key, where IsDragging and
        /// the From methods look for it.
        /// </summary>
        public DataObject GetDataObject()
        {
            if (_dataObject is null)
            {
                _dataObject = new DataObject { Text = Text ?? "" };
                _dataObject.SetObject(this, Key);
            }
            return _dataObject;
        }

        static string Key => "EF666E1C-9D0B-4C00-83F6-DCB48BC3B4BB";

        /// <summary>
        /// Gets the text associated with the dragged item.
        /// </summary>
        public string Text { get; }

        public uint ToolBarRuntimeSerialNumber { get; }
        public uint RuntimeSerialNumber { get; }
        public DragEffects Effect { get; }
        public ToolBarControlItem.ButtonDownMode Mode { get; }

        /// <summary>
        /// Null when no toolbar currently has the stored serial number.
        /// </summary>
        public ToolBarController ToolBar => ToolBarFileController.ToolBarFromRuntimeSerialNumber(ToolBarRuntimeSerialNumber);

        /// <summary>
        /// Null whenever ToolBar is null, because of the null-conditional call.
        /// </summary>
        public ToolBarItemController ToolBarItem => ToolBar?.ItemFromRuntimeSerialNumber(RuntimeSerialNumber);

        /// <summary>
        /// Reads back the names that GetObjectData writes, so the two must stay in step. Each value
        /// is assigned only when it comes back with the expected type. Mode is not among the stored
        /// values, so here it keeps its default.
        /// </summary>
        public ToolBarControlItemDragData(SerializationInfo info, StreamingContext context)
        {
            if (info.GetValue("ToolBarRuntimeSerialNumber", typeof(uint)) is uint runtimeSerialNumber)
            {
                ToolBarRuntimeSerialNumber = runtimeSerialNumber;
            }
            if (info.GetValue("Text", typeof(string)) is string text)
            {
                Text = text;
            }
            if (info.GetValue("ItemFileId", typeof(Guid)) is Guid fileId)
            {
                _fileId = fileId;
            }
            if (info.GetValue("RuntimeSerialNumber", typeof(uint)) is uint forgettableRuntimeSerialNumber)
            {
                RuntimeSerialNumber = forgettableRuntimeSerialNumber;
            }
            if (info.GetValue("Effect", typeof(DragEffects)) is DragEffects effect)
            {
                Effect = effect;
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ToolBarRuntimeSerialNumber", ToolBarRuntimeSerialNumber, typeof(uint));
            info.AddValue("Text", Text, typeof(string));
            info.AddValue("ItemFileId", _fileId, typeof(Guid));
            info.AddValue("RuntimeSerialNumber", RuntimeSerialNumber, typeof(uint));
            info.AddValue("Effect", Effect, typeof(DragEffects));
        }

        public static bool IsDragging(DragEventArgs e)
        {
            return e.Data.Contains(Key);
        }

        public static ToolBarControlItemDragData FromDragEventArgs(DragEventArgs e)
        {
            return e.Data.GetObject(Key) as ToolBarControlItemDragData;
        }

        public static ToolBarControlItemDragData FromDragObject(DataObject e)
        {
            return e?.GetObject(Key) as ToolBarControlItemDragData;
        }

        /// <summary>
        /// Prefers the effect carried by the payload. When the drag holds no payload, the event's
        /// current Effects are returned unchanged.
        /// </summary>
        public static DragEffects GetDragEffects(DragEventArgs e)
        {
            return FromDragEventArgs(e)?.Effect ?? e.Effects;
        }

        /// <summary>
        /// Refuses a Link drop onto the toolbar the item came from. Dragging from toolbar 7 over
        /// toolbar 7 gives None, while dragging over toolbar 9 keeps Link. When overController is
        /// null, the source serial number is compared against 0.
        /// </summary>
        internal static void OnDragging(DragEventArgs e, ToolBarController overController)
        {
            if (IsDragging(e))
            {
                e.Effects = GetDragEffects(e);
                if (e.Effects == DragEffects.Link)
                {
                    var d = FromDragEventArgs(e);
                    if (d != null)
                    {
                        if (d.ToolBarRuntimeSerialNumber == (overController?.RuntimeSerialNumber ?? 0u))
                        {
                            e.Effects = DragEffects.None;
                        }
                    }
                }
            }
        }
    }
}

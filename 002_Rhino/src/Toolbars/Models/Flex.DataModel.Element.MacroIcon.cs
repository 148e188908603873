/*
 * View model for one toolbar icon. ClickLeft and ClickRight fetch a copy of the icon through
 * TryGetData and read its Left or Right macro. Edit fetches a copy and hands it to
 * RaiseDataChanged, so listeners get ReturnCopy's result rather than the node in the tree.
 * ElementIsDraggable is a flag set by BeginMove and cleared by EndMove.
 */
#nullable enable

using Rhino.Toolbars.IO.Structures;

namespace Rhino.Toolbars.Models
{
    internal class MacroIconViewModel : DataNodeViewModel
    {
        public bool ElementIsDraggable { get; private set; }

        public ToolbarIcon? Macro { get => Data as ToolbarIcon; }

        public MacroIconViewModel(ToolbarIcon data) : base (data) { }

        public void ClickLeft()
        {
            if (!TryGetData(out ToolbarIcon? icon)) return;

            var left = icon!.Left;
            if (left is null)
            {

            }
        }

        public void ClickRight()
        {
            if (!TryGetData(out ToolbarIcon? icon)) return;

            var right = icon!.Right;
            if (right is null)
            {

            }
        }

        public void BeginMove()
        {
            ElementIsDraggable = true;
        }
        public void EndMove()
        {
            ElementIsDraggable = false;
        }

        internal void BeginCopy()
        {
        }

        internal void EndCopy()
        {
        }

        /// <summary>
        /// Nothing happens once this model is disabled, because TryGetData then fails.
        /// </summary>
        public void Edit()
        {
            if (!TryGetData(out ToolbarIcon? data)) return;

            bool result = true;

            if (!result) return;

            RaiseDataChanged(data!);
        }
    }
}

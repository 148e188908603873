/*
 * Records an undo step for edits made while a control has focus. On GotFocus the handler copies
 * the global RuiCache and reads the bound value; on LostFocus, if the value now differs, that copy
 * is committed as the undo snapshot, and then both are cleared.
 */
using Eto.Forms;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;

namespace Rhino.UI.Internal.Extensions
{
    static class UndoExtensions
    {
        const string KEY = "ControlUndoHandler";

        public static void WrapFocusWithUndo<T>(this Control control, DualBinding<T> binding)
        {
            // The handler is stored in the control's Properties, so a second call does not hook
            // the focus events twice.
            if (control.Properties.ContainsKey(KEY)) return;

            control.Properties[KEY] = new ControlUndoHandler<T>(control, binding);
        }

        private class ControlUndoHandler<T>
        {
            private RuiCache? Snapshot { get; set; }
            private T? ValueOnFocus { get; set; }
            private DualBinding<T> Binding { get; }
            public Control Control { get; }

            public ControlUndoHandler(Control control, DualBinding<T> binding)
            {
                Control = control;
                Binding = binding;
                Init();
            }

            private void Init()
            {
                Control.GotFocus += (_, _) =>
                {
                    Snapshot = RuiCache.GlobalInstance.ReturnCopy(true);
                    ValueOnFocus = Binding.Destination.DataValue;
                };

                Control.LostFocus += (_, _) =>
                {
                    // Snapshot is null when focus is lost without a prior GotFocus; the static
                    // object.Equals handles null values.
                    if(Snapshot is not null && !Equals(ValueOnFocus, Binding.Destination.DataValue))
                    {
                        UIInstance.State.CommitUndoSnapshot(Snapshot);
                    }

                    Snapshot = null;
                    ValueOnFocus = default;
                };
            }
        }
    }
}

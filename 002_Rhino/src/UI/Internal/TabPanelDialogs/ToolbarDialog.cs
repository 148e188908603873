/*
 * A base dialog for editing toolbars that can roll its edits back. On first show it snapshots the
 * document's toolbar containers and opens an undo record. On close with any result other than
 * Success it restores that snapshot and rolls the undo state back. Either way it then syncs and
 * refreshes the toolbars and clears the current locale, so derived dialogs keep their edits only
 * by setting Result to Success.
 */
using Eto.Forms;
using Rhino.Commands;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Result = Rhino.Commands.Result;

namespace Rhino.UI.Internal.TabPanelDialogs
{
    abstract class ToolbarDialog : Dialog<Result>
    {
        #region UI
        protected ToolbarDialog(UIInstance instance)
        {
            Instance = instance;
            this.Padding = new(8);
        }

        protected UIInstance Instance { get; }
        #endregion

        #region State dirty indication
        Dictionary<Guid, ContainerData> Containers { get; set; } = [];
        protected uint? UndoSerialNumber { get; private set; }
        #endregion

        #region Events
        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);
        }

        /// <summary>
        /// Moves the dialog on screen only before it is first shown; later resizes by the user
        /// never move it.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // ensures dialog is on screen.
            if (HasBeenShown)
                return;

            if (this.TryGetOnScreen(out var rect))
                this.Location = (Eto.Drawing.Point)rect.Location;

        }

        bool HasBeenShown { get; set; } = false;
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            HasBeenShown = true;

            // The snapshot and undo record are taken once, so a repeated OnShown cannot replace
            // the state to roll back to.
            if (!UndoSerialNumber.HasValue)
            {
                Containers = OldCodeExtensions.GetCurrentContainers(Instance.DocumentSerialNumber);
                UndoSerialNumber = UIInstance.State.BeginUndoRecord();
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // Results such as Cancel discard every edit made while the dialog was open.
            if (this.Result != Result.Success)
            {
                // Apply the stored document toolbar
                OldCodeExtensions.ResetContainers(Instance.DocumentSerialNumber, Containers);

                if (UndoSerialNumber.HasValue)
                    UIInstance.State.SetUndoStateTo(UndoSerialNumber.Value);
            }

            // Runs after both the commit and the rollback, so the displayed toolbars match the
            // restored or edited data.
            OldCodeExtensions.SyncToolbars(Instance.DocumentSerialNumber);
            OldCodeExtensions.RefreshToolbars();
            LocaleText.CurrentLocale = Locale.None;
        }
        #endregion
    }
}

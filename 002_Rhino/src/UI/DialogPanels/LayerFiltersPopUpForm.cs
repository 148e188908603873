/*
 * Shows a borderless pop-up of checkboxes that picks which layer filter the layers panel view
 * model applies: one All Layers box and seven individual filter boxes. The constructor seeds each
 * box from the view model's current LayerFilter. Three handlers then keep the boxes consistent:
 * All clears every other box, unchecking the last filter falls back to All, and a right-click
 * makes one filter the only one checked. A shared m_bUpdating flag stops the handlers from
 * reacting to Checked values changed by code. Each change reaches the view model through
 * Application.Instance.AsyncInvoke, which queues it rather than running it inside the handler.
 */
using System;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Controls;
using Rhino.UI.Controls;

namespace Rhino.UI.DialogPanels
{
    // <summary>
    // LayerFiltersPopUpForm class.
    // </summary>
    class LayerFiltersPopUpForm : BorderlessPopUpForm
    {
        /// <summary>
        /// Read once in the constructor for the starting state, then written from every handler
        /// through its SetLayerFilterType methods.
        /// </summary>
        private readonly LayersPanelViewModel m_viewModel;

        /// <summary>
        /// Has its own CheckedChanged handler and no MouseUp handler, so the right-click behaviour
        /// applies only to the seven individual boxes.
        /// </summary>
        readonly CheckBox m_checkAll;
        /// <summary>
        /// Each individual box's ID holds LayerFilter.FilterTypeId of its type. The handlers map
        /// the ID back with FilterTypeById, and the right-click handler compares IDs to find the
        /// clicked box.
        /// </summary>
        readonly CheckBox m_checkOn;
        readonly CheckBox m_checkOff;
        readonly CheckBox m_checkLock;
        readonly CheckBox m_checkUnlock;
        readonly CheckBox m_checkOccupied;
        readonly CheckBox m_checkEmpty;
        readonly CheckBox m_checkSelected;

        /// <summary>
        /// Reentrancy guard. Setting Checked from code raises CheckedChanged, and while this is
        /// true both CheckedChanged handlers return at once. Without it, the seven resets in
        /// OnCheckAllChanged would each start a filter update.
        /// </summary>
        bool m_bUpdating;

        public LayerFiltersPopUpForm(LayersPanelViewModel viewModel)
         : base(false)
        {
            this.UseRhinoStyle();

            this.m_viewModel = viewModel;

            TableLayout control = new TableLayout
            {
                Padding = RhinoLayout.Padding(RhinoLayout.PaddingType.Dialog),
                Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel)
            };

            LayerFilter layerFilter = m_viewModel.LayerFilter;
            // Individual boxes start checked only when All is not active. If the filter reports
            // both All and On, only the All box starts checked.
            bool isAllLayers        = layerFilter.IsFiltering(LayerFilter.FilterType.All);

            m_checkAll = new CheckBox 
                { Text = Localization.LocalizeString("All Layers", 842), 
                  ID = LayerFilter.FilterTypeId(LayerFilter.FilterType.All), 
                  ThreeState = false, 
                  Checked = isAllLayers 
                };
            m_checkAll.CheckedChanged += this.OnCheckAllChanged;
            control.Rows.Add(m_checkAll);

            control.Rows.Add(new LabelSeparator());

            m_checkOn = new CheckBox 
                { Text = Localization.LocalizeString("On Layers", 843), 
                  ID = LayerFilter.FilterTypeId(LayerFilter.FilterType.On), 
                  ThreeState = false, 
                  Checked = !isAllLayers && layerFilter.IsFiltering(LayerFilter.FilterType.On) 
                };
            m_checkOn.CheckedChanged += this.OnCheckFilterChanged;
            m_checkOn.MouseUp += this.OnCheckMouseUp;
            control.Rows.Add(m_checkOn);

            m_checkOff = new CheckBox
                { Text = Localization.LocalizeString("Off Layers", 844), 
                  ID = LayerFilter.FilterTypeId(LayerFilter.FilterType.Off),
                  ThreeState = false, 
                  Checked = !isAllLayers && layerFilter.IsFiltering(LayerFilter.FilterType.Off),
                };
            m_checkOff.CheckedChanged += this.OnCheckFilterChanged;
            m_checkOff.MouseUp += this.OnCheckMouseUp;
            control.Rows.Add(m_checkOff);

            m_checkLock = new CheckBox 
                { Text = Localization.LocalizeString("Locked Layers", 845), 
                  ID = LayerFilter.FilterTypeId(LayerFilter.FilterType.Lock),
                  ThreeState = false,
                  Checked = !isAllLayers && layerFilter.IsFiltering(LayerFilter.FilterType.Lock) 
                };
            m_checkLock.CheckedChanged += this.OnCheckFilterChanged;
            m_checkLock.MouseUp += this.OnCheckMouseUp;
            control.Rows.Add(m_checkLock);

            m_checkUnlock = new CheckBox
                { Text = Localization.LocalizeString("Unlocked Layers", 846), 
                  ID = LayerFilter.FilterTypeId(LayerFilter.FilterType.Unlock),
                  ThreeState = false, 
                  Checked = !isAllLayers && layerFilter.IsFiltering(LayerFilter.FilterType.Unlock) 
                };
            m_checkUnlock.CheckedChanged += this.OnCheckFilterChanged;
            m_checkUnlock.MouseUp += this.OnCheckMouseUp;
            control.Rows.Add(m_checkUnlock);

            m_checkOccupied = new CheckBox
                { Text = Localization.LocalizeString("Layers with Objects", 847), 
                  ID = LayerFilter.FilterTypeId(LayerFilter.FilterType.Occupied),
                  ThreeState = false, 
                  Checked = !isAllLayers && layerFilter.IsFiltering(LayerFilter.FilterType.Occupied) 
                };
            m_checkOccupied.CheckedChanged += this.OnCheckFilterChanged;
            m_checkOccupied.MouseUp += this.OnCheckMouseUp;
            control.Rows.Add(m_checkOccupied);

            m_checkEmpty = new CheckBox 
                { Text = Localization.LocalizeString("Empty Layers", 848), 
                  ID = LayerFilter.FilterTypeId(LayerFilter.FilterType.Empty),
                  ThreeState = false, 
                  Checked = !isAllLayers && layerFilter.IsFiltering(LayerFilter.FilterType.Empty) 
                };
            m_checkEmpty.CheckedChanged += this.OnCheckFilterChanged;
            m_checkEmpty.MouseUp += this.OnCheckMouseUp;
            control.Rows.Add(m_checkEmpty);

            m_checkSelected = new CheckBox
                { Text = Localization.LocalizeString("Selected Layers", 849), 
                  ID = LayerFilter.FilterTypeId(LayerFilter.FilterType.Selected),
                  ThreeState = false, 
                  Checked = !isAllLayers && layerFilter.IsFiltering(LayerFilter.FilterType.Selected) 
                };
            m_checkSelected.CheckedChanged += this.OnCheckFilterChanged;
            m_checkSelected.MouseUp += this.OnCheckMouseUp;
            control.Rows.Add(m_checkSelected);

            Panel panel1 = new Panel
                { Content = control, 
                  BackgroundColor = TabPanelColors.BackgroundColor };

            // The outer panel's EdgeColor shows through its 1-pixel padding as a one-pixel frame
            // around the inner panel.
            Panel panel2 = new Panel
                { BackgroundColor = TabPanelColors.EdgeColor, 
                  Content = panel1, 
                  Padding = (Padding)1};
                             
            this.Content = panel2;
        }

        // <summary>
        // AreAllFiltersDisabled - are all filters unchecked.
        // </summary>
        private bool AreAllFiltersDisabled()
        {
            // The chain stops testing once a checked box is found. Checked is bool?, so a null
            // value makes null == false evaluate to false and counts as enabled; ThreeState =
            // false keeps the values to true or false.
            bool bAllDisabled = true;

            if (bAllDisabled)
                bAllDisabled = m_checkOn.Checked == false;

            if (bAllDisabled)
                bAllDisabled = m_checkOff.Checked == false;

            if (bAllDisabled)
                bAllDisabled = m_checkLock.Checked == false;

            if (bAllDisabled)
                bAllDisabled = m_checkUnlock.Checked == false;

            if (bAllDisabled)
                bAllDisabled = m_checkOccupied.Checked == false;

            if (bAllDisabled)
                bAllDisabled = m_checkEmpty.Checked == false;

            if (bAllDisabled)
                bAllDisabled = m_checkSelected.Checked == false;

            return bAllDisabled;
        }

        // <summary>
        // OnCheckAllChanged
        // </summary>
        private void OnCheckAllChanged(object sender, EventArgs e)
        {
            // Returns when the change came from another handler setting m_checkAll.
            if (m_bUpdating)
                return;

            m_bUpdating = true;

            // A null value is treated like unchecked and falls to the else branch.
            if (m_checkAll.Checked.HasValue && m_checkAll.Checked.Value)
            {
                // These run while m_bUpdating is true, so OnCheckFilterChanged ignores each of
                // them.
                m_checkOn.Checked       = false;
                m_checkOff.Checked      = false;
                m_checkLock.Checked     = false;
                m_checkUnlock.Checked   = false;
                m_checkOccupied.Checked = false;
                m_checkEmpty.Checked    = false;
                m_checkSelected.Checked = false;

                // The view model is updated only after the boxes already show the new state.
                Application.Instance.AsyncInvoke(() =>
                {
                    m_viewModel.SetLayerFilterType(LayerFilter.FilterType.All, true);
                });
            }
            else
            {
                // The All Layers button cannot be unchecked directly
                m_checkAll.Checked = true;
            }

            m_bUpdating = false;
        }

        // <summary>
        // OnCheckFilterChanged - handles check value for button;
        // </summary>
        private void OnCheckFilterChanged(object sender, EventArgs args)
        {
            // Also returns for the nested event raised when another handler sets m_checkAll.
            if (m_bUpdating)
                return;

            // If the user has unchecked the only remaining filter,
            // just show all the layers
            if (this.AreAllFiltersDisabled())
            {
                m_checkAll.Checked = true;
                return;
            }

            // Apply the filter of the clicked button asynchronously
            if (sender is CheckBox button)
            {
                // Set before touching m_checkAll, so OnCheckAllChanged returns early instead of
                // forcing All back to checked.
                m_bUpdating = true;

                m_checkAll.Checked = false;

                // The filter type is resolved here and captured by the queued lambda.
                var tableEntry = LayerFilter.FilterTypeById(button.ID);

                Application.Instance.AsyncInvoke(() =>
                {
                    // The box's new Checked value is not passed; the view model receives only the
                    // clicked type and true.
                    m_viewModel.SetLayerFilterType(tableEntry, true);
                });

                m_bUpdating = false;
            }
        }

        // <summary>
        // OnCheckMouseUp - special behavior for right click.
        // </summary>
        private void OnCheckMouseUp(object sender, MouseEventArgs args)
        {
            // Only the alternate button is handled here; ordinary clicks are handled through
            // CheckedChanged alone.
            if (args.Buttons != MouseButtons.Alternate)
                return;

            if (sender is CheckBox button)
            {
                // Set before any Checked change, so neither CheckedChanged handler reacts to the
                // changes below.
                m_bUpdating = true;

                var sClicked = button.ID;

                var tableEntry = LayerFilter.FilterTypeById(sClicked);

                // The clicked box is forced checked even if it was unchecked, and all others are
                // cleared. For example, right-clicking Locked while On and Off are checked leaves
                // only Locked checked.
                button.Checked = true;
                m_checkAll.Checked = false;

                // The ID comparison skips the clicked box, so it keeps the checked state set
                // above.
                if (m_checkOn.ID != sClicked)
                    m_checkOn.Checked = false;

                if (m_checkOff.ID != sClicked)
                    m_checkOff.Checked = false;

                if (m_checkLock.ID != sClicked)
                    m_checkLock.Checked = false;

                if (m_checkUnlock.ID != sClicked)
                    m_checkUnlock.Checked = false;

                if (m_checkOccupied.ID != sClicked)
                    m_checkOccupied.Checked = false;

                if (m_checkEmpty.ID != sClicked)
                    m_checkEmpty.Checked = false;

                if (m_checkSelected.ID != sClicked)
                    m_checkSelected.Checked = false;

                // Uses SetLayerFilterTypeEx, a separate view-model entry point that takes only the
                // filter type.
                Application.Instance.AsyncInvoke(() =>
                {
                    m_viewModel.SetLayerFilterTypeEx(tableEntry);
                });

                // Cleared only after every box has its final value, so later user clicks are
                // handled normally.
                m_bUpdating = false;
            }
        }
    }
}

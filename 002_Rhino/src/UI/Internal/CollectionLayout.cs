using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal;

/// <summary>
/// Implementation of a collection layout for a the <see cref="Dialog"/>'s.
/// </summary>
class CollectionLayout : Panel
{
    /// <summary>
    /// Gets or sets the datastore for the layout.
    /// </summary>
    public ObservableCollection<object>? DataStore { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether multiple controls are placed side by side in rows.
    /// </summary>
    public bool MultipleColumns { get; set; }

    /// <summary>
    /// Gets or sets a filter predicate to control which items are generated.
    /// </summary>
    public Func<object, bool> Filter { get; set; } = _ => true;


    /// <summary>
    /// Gets or sets the spacing between controls.
    /// </summary>
    public Size? Spacing { get; set; }

    /// <summary>
    /// Gets or sets the constructor to create <see cref="Control"/>'s based on the items in a <see cref="DataStore"/>
    /// element.
    /// </summary>
    public Func<object, Control?>? ControlConstructor { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="CollectionLayout"/> class.
    /// </summary>
    public CollectionLayout()
    {
        Layout = new DynamicLayout
        {
            Spacing = new(8, 8),
        };
        Content = Layout;
    }

    #region Backing Properties

    /// <summary>
    /// Becomes true only on the first size change after loading. Until then RecalculateLayout does
    /// nothing, so no layout is built before the panel has a real width.
    /// </summary>
    bool HasShown { get; set; }

    DynamicLayout Layout { get; }

    List<Control> CreatedControls { get; } = new();

    #endregion

    #region Event Handling Methods

    /// <summary>
    /// Handles a size change event for recalculating the control's layout.
    /// </summary>
    /// <param name="e">Unused event args.</param>
    protected override void OnSizeChanged(EventArgs e)
    {
        base.OnSizeChanged(e);

        if (!Loaded)
            return;

        HasShown = true;

        // With no items there is nothing to re-flow. The "No items found." message is also skipped
        // here.
        if (DataStore is null || DataStore.Count() == 0)
            return;

        RecalculateLayout();
    }

    /// <summary>
    /// Handles the shown event, for when the control has been rendered for the first time.
    /// </summary>
    /// <param name="e">Unused event args.</param>
    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        // HasShown may still be false at this point, in which case this call returns without
        // building anything.
        RecalculateLayout();
    }

    /// <summary>
    /// Handle a DataContext changed event, for when the data context of a control is changed.
    /// </summary>
    /// <param name="e">Unused event args.</param>
    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);

        if (!Loaded)
            return;

        // Deferred so that the new data context has finished propagating before controls are
        // rebuilt. The disposed check covers the panel closing in between.
        Application.Instance.AsyncInvoke(() =>
        {
            if (IsDisposed)
                return;
            RecalculateControls();
            RecalculateLayout();
        });
    }

    #endregion

    #region Methods

    /// <summary>
    /// Re-generates the <see cref="Control"/>'s for the given control.
    /// </summary>
    void RecalculateControls()
    {
        if (ControlConstructor is null)
            return;

        if (DataStore is null)
            return;

        if (!Loaded)
            return;

        // Old controls are only dropped from the list here. Layout.RemoveAll in RecalculateLayout
        // detaches them from the layout.
        CreatedControls.Clear();

        foreach
        (
            var item
            in from data
                in DataStore
                where Filter?.Invoke(data)
                    ?? true
                where data is not null
                let control
                    = ControlConstructor
                        .Invoke(data)
                where control is not null
                select new { Data = data, Control = control }
        )
        {
            // Each control receives its item as data context, which is also what the Filter is
            // given in RecalculateLayout.
            item.Control.DataContext = item.Data;
            CreatedControls.Add(item.Control);
        }
    }

    /// <summary>
    /// Re-calculates the layout of a <see cref="Control"/> collection, usually invoked after adding or removing items from <see cref="DataStore"/>.
    /// </summary>
    public void RecalculateLayout()
    {
        if (!Visible)
            return;

        if (!Enabled)
            return;

        if (!Loaded)
            return;

        if (!HasShown)
            return;

        if (DataStore is null)
            return;

        // Controls are rebuilt whenever they no longer match the items in the datastore.
        if (!CreatedControls.Select(c => c.DataContext).SequenceEqual(DataStore.Where(d => d is not null && (Filter?.Invoke(d) ?? true))))
            RecalculateControls();

        Layout.RemoveAll();
        Layout.Clear();
        var totalShownControls = 0;

        try
        {
            var widthCount = 0;

            Layout.BeginVertical(null, Spacing, true, true);

            var currentRow = new List<Control>();

            foreach
            (
                var control
                in from control
                    in CreatedControls
                    where Filter?.Invoke(control.DataContext)
                        ?? true
                    select control
            )
            {
                try
                {
                    if (MultipleColumns)
                    {
                        // A row is closed once the summed widths reach the client width, so the
                        // control that crosses the limit still stays on that row. Widths are read
                        // before layout, so a not-yet-measured control adds little or nothing to
                        // the sum.
                        if (widthCount >= ClientSize.Width)
                        {
                            widthCount = 0;
                            Layout.AddSeparateRow(null, null, false, false, currentRow);
                            totalShownControls++;

                            currentRow.Clear();
                            currentRow.Add(control);
                        }
                        else
                        {
                            currentRow.Add(control);
                            totalShownControls++;
                        }

                        widthCount += control.Width;
                    }
                    else
                    {
                        Layout.Add(control, true, false);
                        totalShownControls++;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }

            if (currentRow.Count > 0)
            {
                // The trailing null cell takes up the spare width so the last row stays
                // left-aligned.
                currentRow.Add(null);
                Layout.AddSeparateRow(null, null, false, false, currentRow);
            }

            if (totalShownControls == 0)
            {
                Layout.AddSpace(true, true);
                // The null cells on both sides centre the message horizontally.
                Layout.AddSeparateRow(null, null, true, true, new Control[] { null, Localization.LocalizeString("No items found.", 4515), null });
            }

            Layout.AddSpace(true, true);
            Layout.EndVertical();
        }
        catch (Exception e)
        {
            Console.WriteLine(e.Message);
        }
        finally
        {
            // Create runs even after an exception, so whatever rows were added are still shown.
            Layout.Create();
        }
    }

    #endregion
}

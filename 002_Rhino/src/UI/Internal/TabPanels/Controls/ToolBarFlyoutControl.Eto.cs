/*
 * Shows either one toolbar or a whole tab-panel collection inside a borderless pop-up, normally
 * reusing the flyout instance already registered under SeenApplicationFlyout. Both static entry
 * points fetch or create that instance and replace or reconfigure its Content between
 * SuspendLayout and ResumeLayout. They then stamp a fresh Id, visit the source control's toolbar
 * items, subscribe to the hosting collection's border colour changes, and only then call
 * FlyOutControl. When loading completes, SetupToolBarItems hooks run-script notifications so that
 * runs not started from a flyout reach HandleItemClick. Escape, and primary clicks outside the
 * client area, call CloseForm(true), while mouse movement stops the hide timer.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.UI.Internal.TabPanels.Controls;
using System;
using System.Diagnostics;
using System.Linq;
using static Rhino.UI.Internal.TabPanels.Controls.TabPanelCollectionControl;

namespace Rhino.UI.Internal.TabPanels.Controls;

partial class ToolBarFlyoutControl : BorderlessPopUpForm
{
    /// <summary>
    /// The collection's run-script handler reads this field each time the event fires instead of
    /// capturing a callback, so a later fly-out can swap the callback without adding a second
    /// handler.
    /// </summary>
    private Action<Object, ToolBarControl.RunScriptEventArgs, bool> collectionOnRunScript;

    /// <summary>
    /// Flys out a tool bar control to the target flyout.
    /// </summary>
    public static void FlyOutToolBarControl( ToolBarControl fromControl, ToolBarController toolBar, RectangleF itemScreenRectangle, bool centered, Action<Object, ToolBarControl.RunScriptEventArgs, bool> onRunScript )
    {
        if( TabPanelsPanelManager.TryGet<ToolBarFlyoutControl>( TabPanelsPanelManager.SeenApplicationFlyout, out var controlInstance ) == false )
        {
            // When no registered instance is found, a new one is created here so the fly-out still
            // proceeds.
            Debug.Assert( false, "Expected to be found already be created and visible." );

            controlInstance = new ToolBarFlyoutControl();
        }

        controlInstance.SuspendLayout();

        // The run-script handler captures this id and it is also assigned to Id, so both refer to
        // the same showing.
        var id = Guid.NewGuid();

        // On first use the toolbar is built and controlSetId is recorded from the controller's
        // runtime serial number, which the assert in the else branch checks against.
        if( controlInstance.Content == null )
        {
            var toolbarControlTemplate = new ToolBarControl( toolBar, false );
            // Running a script first calls Close with reason RunCommand and this id, then forwards
            // to the caller's callback with true as the third argument.
            toolbarControlTemplate.OnRunScript += ( e, s ) => { controlInstance.Close( FormCloseReasons.RunCommand, id: id ); onRunScript?.Invoke( e, s, true ); };

            controlInstance.Content = toolbarControlTemplate;
            controlInstance.controlSetId = toolBar.Instance().RuntimeSerialNumber;
        }
        else
        {
            Debug.Assert( controlInstance.controlSetId == toolBar.Instance().RuntimeSerialNumber, "Need to handle the case where this becomes out of sync." );
            // On reuse only the content is replaced; the new toolbar control gets its own
            // close-and-forward handler.
            var toolbarControl = new ToolBarControl( toolBar, false );
            toolbarControl.OnRunScript += ( e, s ) => { controlInstance.Close( FormCloseReasons.RunCommand, id: id ); onRunScript?.Invoke( e, s, true ); };
            controlInstance.Content = toolbarControl;
        }

        controlInstance.Id = id;

        controlInstance.assignedFromControl = fromControl;
        
        controlInstance.ResumeLayout();

        // Hands each toolbar item's ItemId and ItemDescription to the visitor's callback; the
        // lambda returns false for every item.
        fromControl.ForEachInHierarchy<IToolbarItemControl>( ( item, o ) =>
        {
            o( item.ItemId, item.ItemDescription );
            return false;
        } );

        // parent stays null when fromControl is not inside a TabPanelCollectionControl, and then
        // no border-colour subscription is made.
        fromControl.TryGetParent<TabPanelCollectionControl>( out var parent );

        if( parent != null )
            parent.OnBorderColorChanged += controlInstance.OnInheritedChanged;

        // Called last, after content, Id and subscriptions are in place.
        controlInstance.FlyOutControl( fromControl, itemScreenRectangle, centered );
    }

    /// <summary>
    /// Flys out a tool bar container control to the target flyout.
    /// </summary>
    public static void FlyOutToolBarContainerControl( ToolBarControl fromControl, Rhino.RhinoDoc doc, TabPanelCollection collection, RectangleF itemScreenRectangle, bool centered, Action<Object, ToolBarControl.RunScriptEventArgs, bool> onRunScript )
    {
        if( TabPanelsPanelManager.TryGet<ToolBarFlyoutControl>( TabPanelsPanelManager.SeenApplicationFlyout, out var controlInstance ) == false )
        {
            Debug.Assert( false, "Expected to be found already be created and visible." );

            controlInstance = new ToolBarFlyoutControl();
        }

        controlInstance.SuspendLayout();

        var id = Guid.NewGuid();

        // ContentCollectionControl is null when Content is empty or holds a toolbar, so toolbar
        // content is replaced by a new collection control here.
        if( controlInstance.ContentCollectionControl == null )
        {
            var controlTemplate = new TabPanelCollectionControl( doc, collection );

            controlInstance.collectionOnRunScript = onRunScript;
            controlTemplate.OnRunScriptEvent += ( e, s ) => controlInstance.collectionOnRunScript?.Invoke( e, s, true );

            controlInstance.Content = controlTemplate;
        }
        else
        {
            // Within this file only the toolbar path sets controlSetId; when it has a value, it is
            // expected to equal the document's serial number.
            if( controlInstance.controlSetId.HasValue )
            {
                Debug.Assert( controlInstance.controlSetId == doc.RuntimeSerialNumber, "Concating controls to popup ui creation, need to handle this case." );
            }

            // On reuse the existing collection control is reconfigured instead of replaced, and
            // its single handler forwards to the callback of the latest fly-out.
            controlInstance.ContentCollectionControl.ConfigureForCollection( collection );

            controlInstance.collectionOnRunScript = onRunScript;
        }

        controlInstance.Id = id;
        
        controlInstance.ResumeLayout();

        fromControl.ForEachInHierarchy<IToolbarItemControl>( ( item, o ) =>
        {
            o( item.ItemId, item.ItemDescription );
            return false;
        } );

        fromControl.TryGetParent<TabPanelCollectionControl>( out var parent );

        if( parent != null )
            parent.OnBorderColorChanged += controlInstance.OnInheritedChanged;

        controlInstance.FlyOutControl( fromControl, itemScreenRectangle, centered );
    }

    public TabPanelCollectionState CollectionState
    {
        // Requires Content to be a TabPanelCollectionControl, because ContentCollectionControl is
        // dereferenced without a null check.
        get { return TabPanelCollectionState.FromCollection( ContentCollectionControl.Collection ); }
    }
    /// <summary>
    /// Used when the full collection form is being shown on flyout.
    /// </summary>
    public TabPanelCollection Collection => ContentCollectionControl?.Collection;

    public TabPanelCollectionControl ContentCollectionControl => Content as TabPanelCollectionControl;

    /// <summary>
    /// True only when Content is a collection control whose Collection is non-null.
    /// </summary>
    public bool IsCollection => Collection != null;

    /// <summary>
    /// Null whenever the content is a toolbar rather than a collection.
    /// </summary>
    public Rhino.RhinoDoc Document => IsCollection ? ContentCollectionControl.Document : null;

    public ToolBarController ContentToolBar => ContentToolBarControl?.Controller;

    public ToolBarControl ContentToolBarControl
    {
        get => Content as ToolBarControl;
    }

    protected override void OnShown( EventArgs e )
    {
        base.OnShown( e );
    }

    protected override void OnLoadComplete( EventArgs e )
    {
        base.OnLoadComplete( e );

        // Toolbar content only needs the click hooks; collection content first has the items of
        // every tab panel visited.
        if( ContentToolBarControl != null )
        {
            SetupToolBarItems();
        }
        else if( Content is TabPanelCollectionControl )
        {
            Collection.ForEachTabPanel(( z, r ) =>
                z.ForEachInHierarchy<IToolbarItemControl>((item, o) =>
                {
                    o(item.ItemId, item.ItemDescription);
                    return false;
                })
            );

            SetupToolBarItems();
        }

        // This check is independent of the branches above: a DockPanel with a current control also
        // has that control's toolbar items visited.
        if( Content is DockPanel p && p.CurrentControl != null )
            p.CurrentControl.ForEachInHierarchy<IToolbarItemControl>((item, o) =>
            {
                o(item.ItemId, item.ItemDescription);
                return false;
            });
    }
    
    private void SetupToolBarItems()
    {
        if (Content is null)
            return;

        void onPointerInteraction(object s, EventArgs e)
        {
            HandleItemClick();
        };

        // For toolbars, HandleItemClick runs for automated runs and for user-interface runs not
        // started from a flyout; every other combination is ignored.
        if( Content is ToolBarControl toolBarControl)
            toolBarControl.OnToolbarRunScript( (s, runScriptArgs) =>
            {
                if( runScriptArgs.RunCommandType == RunCommandAsType.Automated || ( runScriptArgs.RunCommandType == RunCommandAsType.UserInterface && runScriptArgs.RunFromFlyOut == false ) )
                    onPointerInteraction( s, EventArgs.Empty );
            } );
        else if( Content is TabPanelCollectionControl tabCollectionControl )
            tabCollectionControl.OnRunScriptEvent += ( s, runScriptArgs ) =>
            {
                // Collection runs are filtered only on RunFromFlyOut, whatever their command type.
                if( runScriptArgs.RunFromFlyOut == false )
                    onPointerInteraction( s, EventArgs.Empty );
            };
    }

    #region transition for interactive states
    protected override void OnKeyDown( KeyEventArgs e )
    {
        base.OnKeyDown( e );

        // The base handler runs first, then Escape calls CloseForm(true).
        if( e.Key == Keys.Escape )
            CloseForm( true );
    }

    protected override void OnMouseDown( MouseEventArgs e )
    {
        // Uses the current Mouse.Position rather than the event location; a primary press outside
        // the screen client rectangle calls CloseForm before base handling, while OnMouseUp makes
        // the same check after base handling.
        if( e.Buttons == MouseButtons.Primary && ScreenClientRectangle.Contains( Mouse.Position ) == false )
            CloseForm( true );

        base.OnMouseDown( e );
    }

    protected override void OnMouseUp( MouseEventArgs e )
    {
        base.OnMouseUp( e );

        if( e.Buttons == MouseButtons.Primary && ScreenClientRectangle.Contains( Mouse.Position ) == false )
            CloseForm( true );
    }
    
    protected override void OnMouseMove( MouseEventArgs e )
    {
        // Mouse movement stops hideTimer when it is a UITimer; the pattern match also skips a null
        // timer.
        if( hideTimer is UITimer t )
            t.Stop();

        base.OnMouseMove( e );
    }

    #endregion transition for interactive states
}

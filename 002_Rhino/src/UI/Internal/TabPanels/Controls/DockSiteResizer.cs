#define USING_SOFT_SNAP

using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Internal.TabPanels.Flex;
using Size = Eto.Drawing.Size;

namespace Rhino.UI.Internal.TabPanels.Controls
{
 #region DockSiteResizer
 /// <summary>
 /// Provides a control-bar dock site resizing bar.  Used to change the sizes of dock
 /// site bands (tool bars) and panels.
 /// </summary>
 internal sealed class DockSiteResizer : BaseDrawable
 {
  bool _mouseDownDrag;
   Eto.Forms.Form _dragForm;
  float _minDragPoint, _maxDragPoint;
  PanelSnapMode _snapMode;
  float _snapInterval = 48f;

  private enum PanelSnapMode
  {
   None,      // no snapping
   HardSnap,  // always snaps
   SoftSnap   // snaps when close to the snap point
  }

  // Constructor for a dock site band splitter
  public DockSiteResizer( DockSiteBand band ) : base( true )
  {
   Band = band;
   Orientation = TabPanelDockBars.IsDockedOnSide( DockSite.DockLocation )
    ? Orientation.Vertical
    : Orientation.Horizontal;
   _resizeAllowed = !Band.DockSite.AutoHide;
   Construct();
  }

  // Constructor for a dock site band item splitter
  public DockSiteResizer( DockSiteBandItem bandItem ) : base( true )
  {
   BandItem = bandItem;
   Orientation = TabPanelDockBars.IsDockedOnSide( DockSite.DockLocation )
    ? Orientation.Horizontal
    : Orientation.Vertical;
   _resizeAllowed = !BandItem.Band.DockSite.AutoHide;
   Construct();
  }

  bool _resizeAllowed = true;
  bool ResizeAllowed => _resizeAllowed && ( !RhinoApp.IsParentDesktop || ParentWindow?.HasFocus == true );
  private void Construct()
  {
   BackgroundColor = NormalColor;
   if( Orientation == Orientation.Horizontal )
    Height = ResizerWidth;
   else
    Width = ResizerWidth;
  }
 
  private DockSiteBand Band { get; }
  private DockSiteBandItem BandItem { get; }
  private TabPanelDockSite DockSite => Band?.DockSite ?? BandItem?.Band.DockSite;

  protected override void OnMouseEnter( MouseEventArgs e )
  {
   base.OnMouseEnter( e );

   e.Handled = true;
   if( ResizeAllowed )
   {
    IsHot = true;
    if( Cursor != ResizeCursor )
     Cursor = ResizeCursor;

    BackgroundColor = HotColor;
   }
  }

  protected override void OnMouseLeave( MouseEventArgs e )
  {
   base.OnMouseLeave( e );

   e.Handled = true;
   IsHot = false;
   if( ResizeAllowed )
   {
    Cursor = Cursors.Default;

    if( HostUtils.RunningOnWindows )
    {
     Mouse.SetCursor( Cursors.Default );
     EndDrag( e );
    }

    BackgroundColor = NormalColor;
   }
  }

  protected override void OnPaint( PaintEventArgs e )
  {
   base.OnPaint( e );
  }

 public static Color HotColor => TabPanelColors.EdgeColor;
 public static Color NormalColor => TabPanelColors.FrameBackgroundColor;
 public static Color DragColor => TabPanelColors.EdgeColor;

  public static bool IsHot { get; private set; }

 #region Events

  /// <summary>
  /// Marks the start of a possible drag when the primary mouse button goes down.
  /// </summary>
  protected override void OnMouseDown( MouseEventArgs e )
  {
   base.OnMouseDown( e );

   e.Handled = true;
   if( ResizeAllowed && (e.Buttons & MouseButtons.Primary) != 0 )
   {
    _mouseDownDrag = true;
   }
  }

  protected override void OnMouseUp( MouseEventArgs e )
  {
   base.OnMouseUp( e );
   
   e.Handled = true;
   if( ResizeAllowed && (e.Buttons & MouseButtons.Primary) != 0 )
   {
     EndDrag( e );
   }
  }

  protected override void OnMouseMove( MouseEventArgs e )
  {
   base.OnMouseMove( e );
   
   e.Handled = true;
   if( ResizeAllowed )
   {
    // If the drag form hasn't been opened yet, start the drag operation
    if( _mouseDownDrag && _dragForm == null ) StartDrag( e );
    else Drag( e ); // Otherwise drag the resizer's drag bar
   }
  }
 #endregion Events

 #region Internal Functions

  /// <summary>
  /// Drags the resizer bar according to the mouse location.
  /// </summary>
  private void Drag( MouseEventArgs e )
  {
   if( _dragForm != null )
   {
    if( Cursor != ResizeCursor ) Cursor = ResizeCursor;

    PointF ptScreen = PointToScreen( e.Location );
    PointF ptNewLoc = PointToScreen( new PointF( 0, 0 ) );

    // If the band already has a location....
    if( Band != null || BandItem != null )
    {
     // Get the current dock location and the mouse's current location
     ControlBarDockLocation dockLocation = DockSite.DockLocation;

     // If the resizer is on the bottom or top
     if( Orientation == Orientation.Horizontal )
     {
      // Adjust the mouse's position with the constraints of the band
      float dragPoint = Math.Min( Math.Max( _minDragPoint, ptScreen.Y ), _maxDragPoint );

      // Do the snapping (if needed to)
      if( _snapInterval > 0 && ( _snapMode != PanelSnapMode.None ) )
      {
       float currPos = dragPoint - _minDragPoint;
                    
       // Check if we have reverse snap
       if( dockLocation == ControlBarDockLocation.Bottom ) currPos = _maxDragPoint - dragPoint;

       float numIntervals = (float)Math.Round( currPos / _snapInterval );
       float potentialSnapPoint = _minDragPoint + ( numIntervals * _snapInterval );

       // Check if we have reverse snap
       if( dockLocation == ControlBarDockLocation.Bottom )
        potentialSnapPoint = _maxDragPoint - ( numIntervals * _snapInterval );

       if( _snapMode == PanelSnapMode.HardSnap || ( _snapMode == PanelSnapMode.SoftSnap && Math.Abs( potentialSnapPoint - dragPoint ) < 4.1f ) ) dragPoint = potentialSnapPoint;
      }

      // Set the new location of the drag bar
      ptNewLoc.Y = dragPoint;
     }

     // Else the resizer is on the left or right
     else
     {
      // Adjust the mouse's position with the constraints of the band
      float dragPoint = Math.Min( Math.Max( _minDragPoint, ptScreen.X ), _maxDragPoint );

      // Do the snapping (if needed to)
       if( _snapInterval > 0 && ( _snapMode != PanelSnapMode.None ) )
      {
       float currPos = dragPoint - _minDragPoint;

       // Check if we have reverse snap
       if( dockLocation == ControlBarDockLocation.Right ) currPos = _maxDragPoint - dragPoint;

       float numIntervals = (float)Math.Round( currPos / _snapInterval );
       float potentialSnapPoint = _minDragPoint + ( numIntervals * _snapInterval );
                    
                    // Check if we have reverse snap
                    if( dockLocation == ControlBarDockLocation.Right ) potentialSnapPoint = _maxDragPoint - ( numIntervals * _snapInterval );

                    if( _snapMode == PanelSnapMode.HardSnap || ( _snapMode == PanelSnapMode.SoftSnap && Math.Abs( potentialSnapPoint - dragPoint ) < 4.1f ) ) dragPoint = potentialSnapPoint;
                }

                // Set the new location of the drag bar
                ptNewLoc.X = dragPoint;
            }
     }

     // Else the band doesn't have a location, the mouse has complete control over
     // the drag's bar's location
     else
     {
      if( Orientation == Orientation.Horizontal ) ptNewLoc.Y = ptScreen.Y;
      else ptNewLoc.X = ptScreen.X;
     }

    // Move the drag form to the new location
      _dragForm.Location = new Point( (int)ptNewLoc.X, (int)ptNewLoc.Y );
   }
  }

  /// <summary>
  /// Starts the drag operation by showing a borderless form over the resizer,
  /// with a starting position according to the mouse's location.
  /// </summary>
  private void StartDrag( MouseEventArgs e )
  {
   DockSiteBandControl ctrl = null;

   // Get the settings for the panel snapping mode
   int panelSnapMode = PersistentSettings.RhinoAppSettings.GetInteger( "PanelSnappingMode", 2 );
   _snapMode = PanelSnapMode.None;

   if( panelSnapMode == 1 ) _snapMode = PanelSnapMode.HardSnap;
#if USING_SOFT_SNAP
   if( panelSnapMode == 2 ) _snapMode = PanelSnapMode.SoftSnap;
#endif

   PointF ptScreen = PointToScreen( e.Location );
   _dragForm = new Form()
   {
    CanFocus = false,
    WindowStyle = WindowStyle.None,
    ShowActivated = false,
    ShowInTaskbar = false,
    BackgroundColor = DragColor,
    Resizable = false,
    Size = Size,
    Location = new Point( (int)ptScreen.X, (int)ptScreen.Y )
   };

   #region If this is a resizer between bands

   _snapInterval = 0;
   int fudge = 1;
   if( Band != null )
   {
    ctrl = Band.Control;
    #region Find tool bar heights for snapping

    Control toolBarControlItem = ToolbarSettings.UseNewToolbars ? ctrl.FindChild<FlexiContainer>() : (Eto.Forms.Control)ctrl.FindChild<ToolBarControlItem>();
    TabPanelCollectionNavigationControl collectionNavigationControl = ctrl.FindChild<TabPanelCollectionNavigationControl>();
    if (toolBarControlItem == null)
    {
        Band.Iterate( ( int index, int count, DockSiteBandItem item ) =>
        {
            TabPanelDockBar bar = item.DockBar;
            if( bar != null )
            {
                if( bar.Id == PanelIds.MacCommandPrompt ) _snapInterval = Drawing.ToolBarButtonSize.Height;
                fudge = 7 + 1;
                if( bar.Id == PanelIds.MacHistoryPanel || ( CommandPanels.UseEtoCommandUI && bar.Id == PanelIds.CommandHistory && CommandPanels.PromptLocation != CommandPromptLocation.Docked ) )
                {
                    _snapInterval = 1;
                    fudge = HostUtils.RunningOnOSX ? 8 : 16;
                    ctrl.MinimumSize = new Size( 7 * 4, 16 );
                }
            }
            
        } );
    }

    if( toolBarControlItem != null )
    {
      if( ToolbarSettings.UseNewToolbars )
        _snapInterval = ( ( FlexiContainer )toolBarControlItem ).Child.Settings.Buttons.TotalButtonSize;
      else
        _snapInterval = toolBarControlItem.Height;

     fudge = 1;
     if( DockSite.DockLocation == ControlBarDockLocation.Right )
      fudge = 4;
    }
    #endregion
    
    RectangleF rcCurr = ctrl.ControlRectangleToScreen();
    switch( DockSite.DockLocation )
    {
    case ControlBarDockLocation.Right:
     {
      RectangleF rcLeft = DockSite.DockSites.Left.Control.ControlRectangleToScreen();
      if( _snapInterval > 0 ) _maxDragPoint = rcCurr.Right - _snapInterval - fudge;
      else _maxDragPoint = rcCurr.Right - (7 * 4);
      _minDragPoint = Math.Min( _maxDragPoint, rcLeft.Right + 50 );
     }
     break;

    case ControlBarDockLocation.Left:
    {
     RectangleF rcRight = DockSite.DockSites.Right.Control.ControlRectangleToScreen();
     if( _snapInterval > 0 ) _minDragPoint = rcCurr.Left + _snapInterval + fudge;
     else _minDragPoint = rcCurr.Left + (7 * 4);
     _maxDragPoint = Math.Max( _minDragPoint, rcRight.Left - 50 );
    }
    break;

    case ControlBarDockLocation.Top:
    {
     RectangleF rcBottom = DockSite.DockSites.Bottom.Control.ControlRectangleToScreen();
     if( _snapInterval > 0 )
     {
        _minDragPoint = rcCurr.Top + _snapInterval + fudge;
      if( collectionNavigationControl != null )
        _minDragPoint += collectionNavigationControl.Height;
     }
     else _minDragPoint = rcCurr.Top + 24;
     _maxDragPoint = Math.Max( _minDragPoint, rcBottom.Top - 50 );
    }
    break;

    case ControlBarDockLocation.Bottom:
    {
     RectangleF rcTop = DockSite.DockSites.Top.Control.ControlRectangleToScreen();
     if( _snapInterval > 0 )
     {
      _maxDragPoint = rcCurr.Bottom - _snapInterval - ( fudge * 2 );
      if( collectionNavigationControl != null )
       _maxDragPoint -= collectionNavigationControl.Height;
     }
     else _maxDragPoint = rcCurr.Bottom - 24;
     _minDragPoint = Math.Min( _maxDragPoint, rcTop.Bottom + 50 );
    }
    break;
    }
   }

   #endregion If this is a resizer between bands
   
   #region If this is a dock site band item resizer

   if( BandItem != null )
   {
    RectangleF rcCurrDockSite = DockSite.Control.ControlRectangleToScreen();

    RectangleF rcBeforeResizer, rcResizer, rcAfterResizer;
    BandItem.Band.GetBandItemResizeRects( BandItem, out rcBeforeResizer, out rcResizer, out rcAfterResizer );
    switch( DockSite.DockLocation )
    {
    case ControlBarDockLocation.Left:
    case ControlBarDockLocation.Right:
     {
      _maxDragPoint = ( rcAfterResizer.IsEmpty ? rcCurrDockSite.Bottom : rcAfterResizer.Bottom - ResizerWidth ) - 16;
      _minDragPoint = rcResizer.Top + 16;
     }
     break;

     case ControlBarDockLocation.Top:
     case ControlBarDockLocation.Bottom:
     {
      _maxDragPoint = ( rcAfterResizer.IsEmpty ? rcCurrDockSite.Right : rcAfterResizer.Right - ResizerWidth ) - 16;
      _minDragPoint = rcResizer.Left + 16;
     }
     break;
    }
   }

   #endregion If this is a dock site band item resizer

   _dragForm.Show();

   Drag( e );
  }

  /// <summary>
  /// Ends the drag operation by calculating the difference between the start
  /// and ending positions.  Also, it resizes the docksite band according
  /// to the dragged distance.
  /// </summary>
  private void EndDrag( MouseEventArgs e )
  {
   if( _dragForm != null )
   {
    Drag( e );

    RectangleF resizerRect = this.ControlRectangleToScreen();
    RectangleF dragRect = _dragForm.ControlRectangleToScreen();
    _dragForm.Close();
    _dragForm.Dispose();
    _dragForm = null;

    if( Band != null )
    {
     float resizeSize = 0;
     switch( Band.DockSite.DockLocation )
     {
     case ControlBarDockLocation.Left:
      resizeSize = dragRect.Left - resizerRect.Left;
      break;
     case ControlBarDockLocation.Right:
      resizeSize = resizerRect.Left - dragRect.Left;
      break;
     case ControlBarDockLocation.Top:
      resizeSize = dragRect.Top - resizerRect.Top;
      break;
     case ControlBarDockLocation.Bottom:
      resizeSize = resizerRect.Top - dragRect.Top;
      break;
     }

     Band.ResizeBand( resizeSize );

    }
    else if( BandItem != null )
    {
     float resizeSize = 0;
     switch( BandItem.Band.DockSite.DockLocation )
     {
     case ControlBarDockLocation.Left:
     case ControlBarDockLocation.Right:
      resizeSize = resizerRect.Top - dragRect.Top;
      break;
     case ControlBarDockLocation.Top:
     case ControlBarDockLocation.Bottom:
      resizeSize = resizerRect.Left - dragRect.Left;
      break;
     }

     BandItem.Band.ResizeBandItem( BandItem, resizeSize );
    }
   }

   _mouseDownDrag = false;
  }
 #endregion Internal Functions

 #region Properties
  private Cursor ResizeCursor => ( Orientation == Orientation.Vertical ) ? Cursors.VerticalSplit : Cursors.HorizontalSplit;
  private Orientation Orientation { get; }
  public static int ResizerWidth => 2;
 #endregion Properties
 }
 #endregion DockSiteResizer
}

using System;
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.TabPanelForms;

namespace Rhino.UI.Internal.TabPanels.Flex
{
	/// <summary>
	/// Drives button drag and drop. The start of a drag opens an undo record and, for a move,
	/// removes the node right away, so any cancel path must undo to restore it.
	/// </summary>
	internal class DragHandler : IInteractivityHandler
	{
		/// <summary>
		/// Gets the UI state associated with this panel.
		/// </summary>
		private UIState State { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="DragHandler"/> class.
		/// </summary>
		public DragHandler(UIState state)
		{
			State = state;
		}

		/// <summary>
		/// Internal use only. Updates the context based on the event calls.
		/// </summary>
		public void Update(FlexiContainer sender, DragEventArgs args, string name)
		{
			// Ignore drags on flexi's that are static
			if (!sender.Options.AllowDrag) return;
			// Only drags that this handler started are accepted; outside drag data is ignored.
			if (State.DragData is null) return;
			if (name == nameof(Control.DragEnter) || name == nameof(Control.DragOver))
			{
				args.Effects = DragEffects.Copy;
				State.CurrentMouseLocation = ScreenPointF.FromLocal(sender, args.Location);
			}
			else if (name == nameof(Control.DragLeave))
			{
				State.CurrentMouseLocation = ScreenPointF.OffScreen;
			}
			else if (name == nameof(Control.DragDrop))
			{
				args.Effects = DragEffects.Copy;
				State.CurrentMouseLocation = ScreenPointF.FromLocal(sender, args.Location);
				FlexLayoutHandler.Layout(sender, true);
				FinishDrag(sender);
				ClearDrag();
			}
		}

		/// <summary>
		/// Internal use only. Updates the context based on the event calls.
		/// </summary>
		public void Update(FlexiContainer sender, KeyEventArgs args, string name)
		{
			if (args.Key == Keys.Escape && args.KeyEventType == KeyEventType.KeyDown)
			{
				if (State.DragData is not null)
				{
					CancelDrag();
					// Escape cancels while the button may still be down, so the next mouse-up must
					// not register as a click.
					State.ClickHandler.IgnoreMouseUp = true;
				}
				return;
			}
		}

		public static Icon? GetPreviewImage(
			FlexiContainer flexi,
			IToolbarNode node,
			bool withDeleteMark = false)
		{
			var screen = flexi.Screen ?? Screen.PrimaryScreen;
			// When no screen can be found, the scale falls back to 2, giving a high-resolution
			// preview.
			var scale = screen?.LogicalPixelSize ?? 2;

			var ogBtnSize = ToolbarSettings.Instance.Buttons.TotalButtonSize;
			var thresholdNatural = (int)(ToolbarSettings.Instance.Buttons.TotalButtonSize * scale);

			var dragItem = new DropControl(null, flexi)
			{
				DataModel = DataNodeViewModel.NodeToModel(node, null),
				Scale = scale,
				Settings = new ToolbarSettings(true)
				{
					Buttons =
					{
						ButtonSize = (int)(ToolbarSettings.Instance.Buttons.ButtonSize * scale),
						ButtonPadding = (int)(ToolbarSettings.Instance.Buttons.ButtonPadding * scale),
					},
				},
			};

			dragItem.Sizing = DropControl.GetDragPreviewSizing(node, dragItem.Settings, scale, thresholdNatural);

			var img = new Bitmap(dragItem.Bounds.Size, PixelFormat.Format32bppRgba);
			using (var g = new Graphics(img))
			{
				dragItem.Draw(new PaintEventArgs(g, new Rectangle(Point.Empty, dragItem.Bounds.Size)));
				if (withDeleteMark) DrawDeleteMark(g, dragItem.Bounds.Size);
			}
			var frames = new List<IconFrame>
			{
				new IconFrame(scale, img),
			};

			if (scale > 1)
			{
				// Adds a 1x frame scaled back to the logical width, so the icon also draws
				// correctly on standard-density displays.
				var scaled = new Bitmap(img, (int?) Math.Round(img.Width / scale), ogBtnSize, ImageInterpolation.Default);
				frames.Add(new IconFrame(1, scaled));
			}
			return new Icon(frames);
		}

		private static void DrawDeleteMark(Graphics graphics, Size bounds)
		{
			var size = (int)(Math.Min(bounds.Width, bounds.Height) * 0.6f);
			// Below 8 pixels the mark would be unreadable, so the preview is left without it.
			if (size < 8) return;
			var delIcon = ImageResources.CreateEtoIcon(
				Resources.ResourceIds.Svg_namedItemDeleteHotSvg,
				typeof(DragHandler).Assembly,
				size, size,
				Rhino.Runtime.HostUtils.RunningInDarkMode
			);
			if (delIcon is null) return;
			graphics.DrawImage(delIcon, (bounds.Width - size) / 2f, (bounds.Height - size) / 2f);
		}

		/// <summary>
		/// Internal use only. Updates the context based on the event calls.
		/// </summary>
		public void Update(FlexiContainer sender, MouseEventArgs args, string name)
		{
			if (!sender.Options.AllowDrag) return;
			if (sender.Child?.Data is null) return;
			State.Modifiers = args.Modifiers;
			State.Buttons = args.Buttons;
			if (name == nameof(Control.MouseLeave))
			{
				State.DragNeedsRelayout = true;
				FlexLayoutHandler.Layout(sender, true);
				sender.Invalidate(true, true);
				return;
			}
			// The drag state is set up only once, on the first event after the drag threshold,
			// while DragData is still empty.
			var shouldInitializeDraggingState = State.DragStarted && State.DragData is null;
			var shouldFinishDrag = !State.MouseIsDown && State.DragData is not null;
			if (shouldInitializeDraggingState)
			{
				ToolTipForm.HideAll();
				if (sender.Child.Data.TryGetParent<RuiFile>(out var rui))
				{
					// Read-only files never start a drag; a file without permission asks the user
					// for it and drops the gesture.
					if (rui.IsReadOnly) return;
					if (!rui.HasUserPermissionToModify)
					{
						AssembledSerialization.ObtainUserPermissionToEdit(sender, [rui]);
						State.Clear();
						return;
					}
				}
				FlexLayoutHandler.CalculateUpwardsConditional(sender.Child, (control) =>
				{
					if (control is not InteractiveFlexControl ifc) return false;
					if (!ifc.MouseIsOver) return false;
					var effect = ifc.CanDrag(args);
					// Returning true stops the search at the first hovered control even when it
					// refuses the drag, so a parent does not start one in its place.
					if (!ifc.Options.AllowDrag || effect == DragEffects.None) return true;
					if (ifc.Data?.Parent is null) return true;
					// The undo record must begin before TryRemove below, so that PerformUndo in
					// CancelDrag puts a moved node back.
					State.UndoSerialNumber = UIInstance.State.BeginUndoRecord();
					var isCopy = effect == DragEffects.Copy;
					// When the second flag is set, which happens on a move and not a copy, the
					// copy keeps the original identity, so the dropped item stays the same button.
					State.DragData = ifc.Data.ReturnCopy(true, !isCopy);  // Set to false will cause the dropped widget get a new instead of keeping the original.
					State.DragData.Parent = ifc.Data.Parent;
					State.DragNeedsRelayout = true;
					State.DraggingId = State.DragData.Id;
					// A dragged tab is put back into its container instead of into its data
					// parent.
					State.DragDataParent = ifc is TabIcon tab ? tab.Container : ifc.Data?.Parent;
					if (!isCopy)
					{
						State.DragDataParent?.TryRemove(State.DragData);
					}
					State.DragPreview ??= GetPreviewImage(sender, State.DragData!);
					Cached ??= CreateCursor(sender);
					var localPoint = State.MouseDownLocation.ToLocal(sender);
					// The offset from the grab point to the control's origin keeps the preview at
					// the same position relative to the cursor.
					var screenPosition = (PointF)ifc.Location - localPoint;
					State.DragOffset = screenPosition;
					return true;
				});
			}
			else if (shouldFinishDrag)
			{
				FinishDrag(sender);
				ClearDrag();
			}
			if (State.DragData is not null && State.MouseIsDown)
			{
				// The custom cursor is shown only outside every container; inside them the
				// in-place drop preview shows the drag instead.
				if (!sender.Instance.TryGetFlexiAtPoint(State.CurrentMouseLocation, out _)) Eto.Forms.Mouse.SetCursor(Cached ?? (Cached = CreateCursor(sender)));
				ClearStaleDropPreview(sender);
				sender.Invalidate(true, true);
			}
			// Simply re-layout when mouse moves during a drag to a different drop target.
			if (name == nameof(Control.MouseMove) && State.ActiveDragging && DropTargetChanged())
			{
				State.DragNeedsRelayout = true;
			}
		}

		/// <summary>
		/// The flexi that received the last drag event, used to detect cross-flexi hover.
		/// </summary>
		private FlexiContainer? LastDragFlexi { get; set; }

		/// <summary>
		/// When the drag hovers a different flexi than the one it last hovered, the drop preview
		/// left behind in the other flexi would otherwise persist. Re-layout it to clear that preview.
		/// </summary>
		private void ClearStaleDropPreview(FlexiContainer current)
		{
			var last = LastDragFlexi;
			LastDragFlexi = current;
			if (last is null) return;
			if (ReferenceEquals(last, current)) return;
			if (last.IsDisposed) return;
			FlexLayoutHandler.Layout(last, true);
			last.Invalidate(true, true);
		}

		/// <summary>
		/// Whether the most recently hovered drop target differs from the one the last re-layout
		/// was based on.
		/// </summary>
		private bool DropTargetChanged()
		{
			var tracked = State.Info.MouseOver;
			// DropControl rects move with the layout so we can't track their identity, but
			// we don't need to since moving within a slot won't change the result
			if (tracked.ControlType == typeof(DropControl)) return false;
			if (tracked.Id == LastDropKey) return false;
			LastDropKey = tracked.Id;
			return true;
		}

		/// <summary>
		/// The id of the node currently being hovered during a drag, used to detect target changes.
		/// </summary>
		private Guid LastDropKey { get; set; } = Guid.Empty;

		/// <summary>
		/// Guards against re-entrant execution of <see cref="FinishDrag"/>.
		/// </summary>
		private bool DragFinishing { get; set; }

		/// <summary>
		/// Confirms the drag action execution at the last hovered item.
		/// </summary>
		private void FinishDrag(FlexiContainer sender)
		{
			if (!sender.Options.AllowDrag) return;
			// Prevent re-entrant execution
			if (DragFinishing) return;
			if (State.DragData is null) return;
			if (State.DragDataParent is null) return;
			DragFinishing = true;
			if (!State.CurrentMouseLocation.IsInside(sender))
			{
				WarnBeforeDragDelete(sender);
				return;
			}
			FlexControl? fc = null;
			if (sender.TryGetChild<DropControl>(out var dropControl) && dropControl.MouseIsOver)
			{
				fc = dropControl;
				if (dropControl.IsReadOnly)
				{
					CancelDrag();
					ClearDrag();
					return;
				}
			}
			else if (sender.TryGetChild<OverflowControl>(out var overflow) && overflow.MouseIsOver)
			{
				fc = overflow;
			}
			else if (sender.TryGetChild<DropControl>(out var dc))
			{
				fc = dc;
				if (dc.IsReadOnly)
				{
					CancelDrag();
					ClearDrag();
					return;
				}
			}
			else if (sender.TryGetChild<ToolbarTabContents>(out var tabContents))
			{
				fc = tabContents;
			}
			if (fc is not null)
			{
				var index = fc switch
				{
					OverflowControl => State.DragDataParent?.Children.Count ?? -1,
					DropControl => fc.Parent?.Children.IndexOf(fc) ?? -1,
					ToolbarTabContents => State.DragDataParent?.Children.Count ?? -1,
					_ => -1
				};
				var newIndex = index;
				var dragNode = State.DragData;
				var dragParent = fc.Parent?.Data ?? State.DragDataParent;
				if (newIndex > -1 && dragNode is not null && dragParent is not null)
				{
					dragParent.TryInsertAt(dragNode, newIndex);
					ClearDrag();
				}
				else CancelDrag();
				return;
			}
			WarnBeforeDragDelete(sender);
		}

		/// <summary>
		/// Deletes a dragged control.
		/// </summary>
		private void WarnBeforeDragDelete(FlexiContainer sender)
		{
			// Deleting only happens for a move confirmed with Yes. Copies and declined moves undo
			// instead, which brings back the removed original.
			var dragEffect = ToolbarIconControl.GetIconEffects(State.Modifiers, State.Buttons);
			if (sender.Options.WarnBeforeDragDelete
				&& dragEffect == DragEffects.Move
				&& MessageBox.Show(Localization.LocalizeString("Delete?", 4528), MessageBoxButtons.YesNo, MessageBoxType.Error, MessageBoxDefaultButton.Default) == DialogResult.Yes)
			{
				// For a move, the node was already removed at drag start, so keeping that removal
				// deletes it.
				ClearDrag();
				return;
			}
			CancelDrag();
		}

		private void CancelDrag()
		{
			UIInstance.State.PerformUndo();
			ClearDrag();
		}

		/// <summary>
		/// Clears the dragging state
		/// </summary>
		public void ClearDrag()
		{
			State.DragPreview = null;
			State.DragData = null;
			State.DragDataParent = null;
			State.DraggingId = Guid.Empty;
			State.DragOffset = (PointF)Point.Empty;
			State.Key = Keys.None;
			State.Modifiers = Keys.None;
			State.Buttons = MouseButtons.None;
			State.MouseDownLocation = ScreenPointF.OffScreen;
			State.UndoSerialNumber = 0;
			State.DragNeedsRelayout = false;
			LastDropKey = Guid.Empty;
			LastDragFlexi = null;
			DragFinishing = false;
			Cached = null;
			// Clearing resets every field that the drag start or drop tracking set, so the next
			// drag starts from a clean state, and it restores the default cursor.
			OldCodeExtensions.RefreshIcons();
			Mouse.SetCursor(Cursors.Default);
		}

		private Cursor? Cached { get; set; } = null;

		private Cursor CreateCursor(FlexiContainer sender)
		{
			if (State.DragData is null) return Cursors.Default;
			var img = GetPreviewImage(sender, State.DragData, withDeleteMark: true);
			if (img is null) return Cursors.Default;
			// Center the preview on the cursor the same way as the natural-size path.
			var pt = ToolbarSettings.Instance.Buttons.TotalButtonSize / 2f;
			return new Cursor(img, new PointF(pt, pt));
		}
	}
}

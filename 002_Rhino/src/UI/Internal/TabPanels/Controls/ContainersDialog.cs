/*
 * Implements the container tree as a TreeGridView of CollectionItem rows: a container row per tab
 * panel collection, with a child row per tab it holds. A custom cell draws container rows as a
 * visibility checkbox with an editable name, and tab rows as an icon with a label. The tree is a
 * drag source for tabs and a drop target for tabs and for toolbars or panels dragged from the
 * TabGridView lists. Each accepted drop reloads the affected container rows. CollectionItem writes
 * renames and visibility changes straight through to its collection.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using Rhino.UI.Internal.RuiIo;
using DragEventArgs = Eto.Forms.DragEventArgs;
using Rhino.Resources;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  partial class ContainersDialog
  {
    class ContainersCustomCell : CustomCell
    {
      public TreeGridView GridView
      {
        get;
        set;
      }

      /// <summary>
      /// Gives container rows and tab rows different identifiers, so the grid reuses a cell control
      /// only for rows of the same kind. Items that are not CollectionItem use the base identifier.
      /// </summary>
      protected override string OnGetIdentifier(CellEventArgs args)
      {
        switch(args.Item as CollectionItem)
        {
          case ContainersDialog.CollectionItem ci:
            if(ci.Container != null)
              return "container";
            return "tab";
        }
        return base.OnGetIdentifier(args);
      }

      /// <summary>
      /// Container rows get a checkbox bound to IsContainerVisible and a borderless, transparent
      /// text box bound to Text, so toggling or renaming runs CollectionItem's setters. All other
      /// rows get a 16x16 icon and a label.
      /// </summary>
      protected override Control OnCreateCell(CellEventArgs args)
      {
        if(args.Item is CollectionItem i && i.IsContainer)
        {
          var checkbox = new CheckBox();
          checkbox.CheckedBinding.BindDataContext((CollectionItem m) => m.IsContainerVisible);

          var text = new TextBox {ShowBorder = false};
          text.BackgroundColor = Colors.Transparent;
          text.TextColor = TabPanelColors.TextColor(true);
          text.TextBinding.BindDataContext((CollectionItem m) => m.Text);
          // On Windows the text box is highlighted while focused, and right-clicks are taken over
          // by these handlers. The press is swallowed, and the release selects this row before
          // showing the tree's menu, so the menu rebuilt on opening reflects this row.
          if(HostUtils.RunningOnWindows)
          {
            text.GotFocus += (s, e) =>
            {
              text.BackgroundColor = ApplicationSettings.AppearanceSettings.GetPaintColor(ApplicationSettings.PaintColor.ActiveEditorControlBack).ToEto();
            };
            text.LostFocus += (s, e) =>
            {
              text.BackgroundColor = Colors.Transparent;
            };
            text.MouseDown += (s, e) =>
            {
              if(e.Buttons == MouseButtons.Alternate)
                e.Handled = true;
            };
            text.MouseUp += (s, e) =>
            {
              if(e.Buttons == MouseButtons.Alternate)
              {
                // Only a release inside the text box's own local rectangle counts. Moving off the
                // box before releasing shows no menu.
                if((new Rectangle(text.Size)).Contains(Point.Round(e.Location)))
                {
                  if(GridView != null)
                    GridView.SelectedItem = text.DataContext as CollectionItem;
                  GridView?.ContextMenu?.Show();
                  e.Handled = true;
                }
              }
            };
          }
          
          var layout = new TableLayout
            {
              Padding = 0,
              Spacing = new Size(2, 0),
              Rows =
              {
                new TableRow(
                  new TableCell(checkbox),
                  new TableCell(text, true)
                ),
              }
            };
          return layout;
        }

        var image = new StaticAlignedLabel();
        image.TextBinding.BindDataContext((CollectionItem m) => m.Text);

        var icon = new ImageView {Width = 16, Height = 16};
        icon.BindDataContext(c => c.Image, (CollectionItem m) => m.Image);
        {
          var layout = new TableLayout
            {
              Padding = 0,
              Spacing = new Size(2, 0),
              Rows =
              {
                new TableRow(
                  new TableCell(icon),
                  new TableCell(image, true)
                ),
              }
            };
          return layout;
        }
      }
    }

    public class ContainersTreeView : TreeGridView
    {
      ContainersDialog _dialog;

      ContextMenu ItemContextMenu
      {
        get;
      } = new ContextMenu();

      /// <summary>
      /// The single editable column uses a ContainersCustomCell that points back at this tree, so
      /// cells can select rows and show its menu. Editing is switched on only while a container row
      /// is selected, which keeps tab rows read-only.
      /// </summary>
      public ContainersTreeView()
      {
        var col = new GridColumn
        {
          Editable = true,
          DataCell = new ContainersCustomCell
          {
            GridView = this,
          },
        };
        ShowHeader = false;
        Border = BorderType.Line;
        AllowDrop = true;
        Columns.Add(col);

        SelectedItemChanged += (s,e) =>
        {
          col.Editable = (SelectedItem as CollectionItem)?.Container != null;
        };

        // The menu is rebuilt on every opening, because its items depend on the current selection.
        this.ContextMenu = ItemContextMenu;
        ItemContextMenu.Opening += (s,e) =>
        {
          SetContextMenuContent();
        };
      }

      /// <summary>
      /// Widens the only column to the control's width on each resize, so it always spans the whole
      /// tree.
      /// </summary>
      protected override void OnSizeChanged(EventArgs e)
      {
        base.OnSizeChanged(e);
        if (this.Columns.Count > 0 && this.Width > 0)
          this.Columns[0].Width = this.Width;
      }

      /// <summary>
      /// Walks up the parent chain on first use until it finds the enclosing ContainersDialog, then
      /// caches it. Later calls return the cached dialog without walking.
      /// </summary>
      ContainersDialog Dialog
      {
        get
        {
          var p = Parent;
          while (_dialog == null)
          {
            _dialog = p as ContainersDialog;
            p = p.Parent;
          }
          return _dialog;
        }
      }

      /// <summary>
      /// A tab row gets only a Remove item, disabled when its collection's Count is 1, so this menu
      /// never removes the last tab. Any other selection, including none, gets Create and Delete,
      /// with Delete enabled only for a container row.
      /// </summary>
      void SetContextMenuContent()
      {
        ItemContextMenu.Items.Clear();

        var selected = SelectedItem as CollectionItem;
        if(selected?.ContainerItem != null)
        {
          // create remove menu item
          var del = new ButtonMenuItem
          {
            Text = Localization.LocalizeString("Remove item from container", this, 1766),
            Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_namedItemDeleteHotSvg, new Size(16, 16)),
          };
          del.Click += (s, e) =>
          {
            RemoveTab(selected);
          };
          ItemContextMenu.Items.Add(del);
          del.Enabled = selected.ContainerItem.Collection.Count > 1; 
          return;
        }

        // add new item
        var newContainer = new ButtonMenuItem
        {
          Text = Localization.LocalizeString("Create new container", this, 1767),
          Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.AddSvg, new Size(16, 16)),
        };
        newContainer.Click += (s, e) =>
        {
          Dialog?.AddNew();
        };
        ItemContextMenu.Items.Add(newContainer);

        // delete container
        var delContainer = new ButtonMenuItem
        {
          Text = Localization.LocalizeString("Delete container", this, 1768),
          Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_namedItemDeleteHotSvg, new Size(16, 16)),
          Enabled = selected?.Container != null,
        };
        delContainer.Click += (s, e) =>
        {
          Dialog?.Remove();
        };
        ItemContextMenu.Items.Add(delContainer);
        ItemContextMenu.Items.Add(new SeparatorMenuItem());
      }


      /// <summary>
      /// Acts only when the item's parent is a container row and the user confirms. The tab is
      /// removed from its collection by id, then the parent's children are rebuilt and the parent
      /// is reloaded in the view. A null item or a top-level row does nothing.
      /// </summary>
      void RemoveTab(CollectionItem item)
      {
        var container = item?.Parent as CollectionItem;

        if(item != null && container != null && YesNoMessageBox.Show(ParentWindow, 
          Localization.LocalizeString("Remove Tab", this, 1769),
          string.Format(Localization.LocalizeString("Remove '{0}' from container '{1}'", this, 1770),
                        item.Text, container.Text),
          "",
          "RemoveTabWarning"
        ) == DialogResult.Yes)
        {
          item.ContainerItem.Collection.RemoveTabPanel(item.ContainerItem.Id, true);
          container.ReloadCollectionItems();
          this.ReloadItem(container);
        }
      }

      /// <summary>
      /// A press on a tab row arms a drag by remembering the row and the press point. Container
      /// rows arm nothing, so containers cannot be dragged.
      /// </summary>
      protected override void OnMouseDown(MouseEventArgs e)
      {
        base.OnMouseDown(e);
        var cell = GetCellAt(e.Location);
        if(cell != null && cell.Item is CollectionItem item && item.ContainerItem != null)
        {
          _dragCell = item;
          _dragMouseDownPoint = e.Location;
        }
      }

      protected override void OnMouseUp(MouseEventArgs e)
      {
        base.OnMouseUp(e);
        if(_dragCell != null)
        {
          _dragCell = null;
        }
      }

      /// <summary>
      /// Once the pointer moves farther than DragTollerance from the press point, starts a
      /// copy-or-move drag of the tab. _droppedOnSomething is cleared first, so OnDragEnd can tell
      /// whether this tree accepted the drop.
      /// </summary>
      protected override void OnMouseMove(MouseEventArgs e)
      {
        base.OnMouseMove(e);
        if(_dragCell != null)
        {
          if(e.Location.Distance(_dragMouseDownPoint) > TabPanelSettings.DragTollerance)
          {
            var dragData = new CollectionItemDragData(_dragCell.ContainerItem);
            var dragImage = _dragCell.Image;
            _droppedOnSomething = false;
            DoDragDrop(dragData.GetDataObject(), DragEffects.Copy | DragEffects.Move, dragImage, new PointF(Drawing.TabIconSize.Width, Drawing.TabIconSize.Height));
          }
        }
      }

      /// <summary>
      /// Set only by an accepted drop in OnDragDrop and read by OnDragEnd. A drop onto any other
      /// target leaves it false.
      /// </summary>
      bool _droppedOnSomething;

      CollectionItem _dragCell;
      PointF _dragMouseDownPoint;

      /// <summary>
      /// If this tree did not accept the drop, the tab is offered for removal from its container.
      /// Either way, the drag state is reset for the next press.
      /// </summary>
      protected override void OnDragEnd(DragEventArgs e)
      {
        base.OnDragEnd(e);
        if(!_droppedOnSomething)
        {
          RemoveTab(_dragCell);
        }

        _droppedOnSomething = false;
        _dragCell = null;
      }

      protected override void OnDragEnter(DragEventArgs e)
      {
        base.OnDragEnter(e);
        OnDragging(e);
      }

      protected override void OnDragOver(DragEventArgs e)
      {
        base.OnDragOver(e);
        OnDragging(e);
      }

      /// <summary>
      /// Resolves the target row through OnDragging, then tries the data as a toolbar or panel and
      /// then as a tab. Each accepted drop reloads the rows whose children changed and selects the
      /// target row.
      /// </summary>
      protected override void OnDragDrop(DragEventArgs e)
      {
        base.OnDragDrop(e);
        var item = OnDragging(e);
        if(item != null)
        {
          _droppedOnSomething = true;

          var info = GetDragInfo(e);
          // For a Before position inside a container, the target becomes the previous sibling,
          // which then supplies the reference tab. A first child (index 0) stays its own target.
          if(info.Position == GridDragPosition.Before)
          {
            // dragging to insert before item instead of adding to it's collection
            // reset item to the item above
            var parent = item.Parent as CollectionItem;
            if(parent != null && parent.Container != null)
            {
              var index = parent.Children.IndexOf(item);
              if(index > 0)
              {
                item = parent.Children[index - 1] as CollectionItem;
              }
            }
          }

          // A container row supplies its own collection and a null reference tab, since its
          // ContainerItem is null. A tab row supplies its tab's collection and itself as the
          // reference.
          var collection = item.Container?.Collection ?? item.ContainerItem?.Collection;
          var after = item.ContainerItem;

          var toolbarData = ToolBarPaenlDragData.FromDragEventArgs(e);
          if(toolbarData != null)
          {
            if(toolbarData.OnDrop(collection, after))
            {
              // item or parent has change, fresh them
              var itemToRefresh = item.Container != null ? item : item.Parent;
              (itemToRefresh as CollectionItem)?.ReloadCollectionItems();
              if(itemToRefresh is CollectionItem ic)
              {
                ic.Expanded = true;
                ReloadItem(ic);
              }
              SelectedItem = item;
            }
          }


          var dragData = CollectionItemDragData.FromDragEventArgs(e);
          if(dragData != null)
          {
            // An accepted tab drop first rebuilds the dragged tab's old parent. A drop on a
            // container rebuilds and expands that container. A drop on a different tab rebuilds
            // and expands that tab's parent. A drop on the dragged tab itself only gets the
            // old-parent refresh.
            if(dragData.OnDrop(e.Effects, collection, after))
            {
              // fresh the old item's parent
              if(_dragCell?.Parent is CollectionItem pitem)
              {
                pitem.ReloadCollectionItems();
                ReloadItem(pitem);
              }

              // if dropped on a container
              if(item.Container != null)
              {
                // item or parent has change, fresh them
                var itemToRefresh = item.Container != null ? item : item.Parent;
                (itemToRefresh as CollectionItem)?.ReloadCollectionItems();
                if(itemToRefresh is CollectionItem ic)
                {
                  ic.Expanded = true;
                  ReloadItem(ic);
                }
              }
              // dropped on a different toolbar
              else if(item != _dragCell)
              {
                // fresh the new item's parent
                if(item.Parent is CollectionItem nitem)
                {
                  nitem.ReloadCollectionItems();
                  nitem.Expanded = true;
                  ReloadItem(nitem);
                }
              }
              SelectedItem = item;
            }
          }
        }
      }

      /// <summary>
      /// Toolbar data gets the first chance to accept the drag, and tab data is tried only if
      /// Effects is still None. Over a row, a drop beside a container row is turned into a drop
      /// onto it, and a drop beside a tab into an insertion. Without a CollectionItem target,
      /// Effects ends as None and null is returned, which OnDragDrop treats as no drop.
      /// </summary>
      CollectionItem OnDragging(DragEventArgs e)
      {
        CollectionItem item = null;

        ToolBarPaenlDragData.OnDragging(e);
        if (e.Effects == DragEffects.None)
          CollectionItemDragData.OnDragging(e);
        if(e.Effects != DragEffects.None)
        {
          var info = GetDragInfo(e);
          if(info == null)
          {
            e.Effects = DragEffects.None;
          }
          else if(info.Item is CollectionItem)
          {
            item = info.Item as CollectionItem;

            // if dragging a toolbar panel
            if(info.Position != GridDragPosition.Over && item.Container != null)
            {
              // always drag over so we can easily add tabs to container
              info.RestrictToOver();
            }
            else if (info.Position != GridDragPosition.Over)
            {
              // always insert
              info.RestrictToInsert();
            }

          }
        }

        if(item == null)
          e.Effects = DragEffects.None;
        return item;
      }
    }

    /// <summary>
    /// A tree row built one of two ways. From a CollectionsItemViewModel it becomes a container
    /// row: Container is set, children are loaded from the collection, and it starts collapsed.
    /// From a TabPanelCollectionItem it becomes a tab row with ContainerItem, Tag, text and image
    /// set.
    /// </summary>
    public class CollectionItem : TreeGridItem, INotifyPropertyChanged
    {
      private string _text;

      public CollectionItem(Control owner, CollectionsItemViewModel item)
      {
        Owner = owner;
        Container = item;
        if(Container != null)
        {
          _text = Container.Text;
          ReloadCollectionItems();
        }
        Expanded = false;
      }

      public bool IsContainer
      {
        get { return Container != null; }
      }

      /// <summary>
      /// Reads visibility from the collection's state in the active document, and is false when any
      /// link in that chain is null. Setting it shows or hides the collection and recalculates the
      /// dock layout if it was docked. When hiding, TornOff is cleared around the Show call and
      /// then restored, so the flag survives the hide.
      /// </summary>
      public bool IsContainerVisible
      {
        get
        {
          return Container?.Collection?.State(Document)?.IsVisible == true;
        }
        set
        {
          if(value != IsContainerVisible)
          {
            if(Container?.Collection != null)
            {
              var doc = Document;
              var wasDocked = Container.Collection.State(doc).IsDocked;
              var wasTorn = Container.Collection.TornOff;
              if(!value)
              {
                Container.Collection.TornOff = false;
              }
              Container.Collection.Show(doc.RuntimeSerialNumber, value);
              if(wasDocked)
              {
                TabPanelDockBars.RecalculateRhinoLayout(doc);
              }
              if(!value && wasTorn)
              {
                Container.Collection.TornOff = wasTorn;
              }
            }
          }
        }
      }

      RhinoDoc Document
      {
        get { return RhinoDoc.ActiveDoc; }
      }

      public CollectionsItemViewModel Container
      {
        get;
      }

      /// <summary>
      /// Rebuilds Children from scratch, one tab row per item in the collection, and clears them
      /// when there is no Container or collection. The callers here follow it with ReloadItem so
      /// the tree view shows the change.
      /// </summary>
      public void ReloadCollectionItems()
      {
        Children.Clear();
        var item = Container;
        if(item != null)
        {
          var tcollection = item.Collection;
          if(tcollection != null)
          {
            foreach(var citem in tcollection.Items)
              Children.Add(new CollectionItem(Owner, citem));
          }
        }
      }

      public CollectionItem(Control owner, TabPanelCollectionItem item)
      {
        Owner = owner;
        ContainerItem = item;

        Tag = item;
        _text = item.LocalizedText;
        Image = item.Image;
      }

      public TabPanelCollectionItem ContainerItem
      {
        get;
      }

      Control Owner
      {
        get;
      }

      /// <summary>
      /// Text equal to the current text is ignored. A blank name shows a message and re-announces
      /// the old text asynchronously, after this setter returns, so the edited cell reverts. A name
      /// in use is replaced by a unique variant, which is written to the collection and
      /// re-announced the same way. Otherwise the name is stored, the collection is marked
      /// CanBeEmpty and renamed, and the change is announced at once.
      /// </summary>
      public string Text
      {
        get
        {
          return _text;
        }
        set
        {
          if(string.Equals(value, _text, StringComparison.Ordinal))
            return;
          var c = Container?.Collection;
          if(string.IsNullOrWhiteSpace(value))
          {
            // failure
            MessageBox.Show(Owner, Localization.LocalizeString("Name can't be blank", this, 1773), MessageBoxType.Information);
            Application.Instance.AsyncInvoke(() =>
            {
              RaisePropertyChanged(nameof(Text));
            });
            return;
          }
          if(TabPanelCollections.NameInUse(c, value))
          {
            // failure
            MessageBox.Show(Owner, Localization.LocalizeString("Name is already in use", this, 1774), MessageBoxType.Information);
            // make sure value is unique
            _text = TabPanelCollections.MakeCollectionNameUnique(Container?.Collection, value);
            if(c != null)
              c.Name = _text;
            Application.Instance.AsyncInvoke(() =>
            {
              RaisePropertyChanged(nameof(Text));
            });
            return;
          }
          // success
          _text = value;
          if(c != null)
          {
            c.CanBeEmpty = true;
            c.Name = _text;
          } 
          RaisePropertyChanged(nameof(Text));
        }
      }

      private void RaisePropertyChanged([CallerMemberName] string propertyName = null)
      {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
      }

      public event PropertyChangedEventHandler PropertyChanged;


      public Image Image
      {
        get;
      }
    }

    /// <summary>
    /// MouseDrag isn't triggered unless we override this
    /// </summary>
    class TabGridView : GridView
    {
      /// <summary>
      /// A single-select list, 150 high, with rows as tall as the preview image. It serves only as
      /// a drag source and never accepts drops.
      /// </summary>
      public TabGridView()
      {
        ShowHeader = false;
        AllowMultipleSelection = false;
        RowHeight = Drawing.PreviewImageSize.Height;
        AllowDrop = false;
        Height = 150;
      }

      GridCell _dragCell;
      PointF _dragMouseDownPoint;

      protected override void OnMouseDown(MouseEventArgs e)
      {
        base.OnMouseDown(e);
        _dragCell = GetCellAt(e.Location);
        if(_dragCell != null)
        {
          _dragMouseDownPoint = e.Location;
        }
      }

      /// <summary>
      /// A release that ends a press on a cell is marked handled and disarms the drag.
      /// </summary>
      protected override void OnMouseUp(MouseEventArgs e)
      {
        base.OnMouseUp(e);
        if(_dragCell != null)
        {
          e.Handled = true;
          _dragCell = null;
        }
      }

      /// <summary>
      /// Past the drag tolerance, builds drag data from the pressed row. A toolbar passes its file
      /// and toolbar ids with true, and a panel passes its id, an empty second id and false. The
      /// press is disarmed before dragging, so one press starts at most one drag, and rows of other
      /// kinds start none.
      /// </summary>
      protected override void OnMouseMove(MouseEventArgs e)
      {
        base.OnMouseMove(e);
        if(_dragCell != null)
        {
          if(e.Location.Distance(_dragMouseDownPoint) > TabPanelSettings.DragTollerance)
          {
            ToolBarPaenlDragData dragData = null;
            if(_dragCell.Item is ToolBarViewModel tb && tb.ToolBar != null)
            {
              dragData = new ToolBarPaenlDragData(tb.Text, tb.ToolBar.FileId, tb.ToolBar.Id, true);
              var dragImage = tb.Image;
            }
            else if(_dragCell.Item is PanelsItemViewModel pvm)
            {
              dragData = new ToolBarPaenlDragData(pvm.Name, pvm.Id, Guid.Empty, false);
              var dragImage = pvm.Image;
            }
            _dragCell = null;

            if(dragData != null)
              DoDragDrop(dragData.GetDataObject(), DragEffects.Copy, null, new PointF(Drawing.PreviewImageSize.Width, Drawing.PreviewImageSize.Height));
          }
        }
      }
    }
  }
}

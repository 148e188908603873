/*
 * Tracks which toolbar item controllers are selected, wrapping each one in an Element that has a
 * creation-order serial number. ItemsSelected and OneItemSelected are recomputed by scanning the
 * list on every read instead of being cached. An Element's IsSelected setter compares them before
 * and after a change and raises notifications on the parent only when they flip. ShiftSelect uses
 * serial order to select a contiguous range.
 */
using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels
{
  sealed class ToolbarControlEditStates : UI.ViewModel
  {
    public bool ItemsSelected
    {
      get
      {
        if (_items == null) return false;
        foreach (var item in _items)
        {
          if (item.IsSelected)
            return true;
        }
        return false;
      }
    }

    public bool OneItemSelected
    {
      get
      {
        if (_items == null) return false;
        int count = 0;
        foreach (var item in _items)
        {
          if (item.IsSelected)
            count++;
        }
        return count == 1;
      }
    }

    public IEnumerable<ToolBarItemController> SelectedItemControllers()
    {
      var list = new List<ToolBarItemController>();
      if (_items != null)
      {
        foreach (var item in _items)
        {
          if (item.IsSelected)
            list.Add(item.Controller);
        }
      }
      return list;
    }

    /// <summary>
    /// Returns null for a null controller. The list is created on the first add, and callers toggle
    /// selection through the returned Element.
    /// </summary>
    public BriroTraEditMode AddItem(ToolBarItemController controller, bool selected)
    {
      if (controller == null)
        return null;
      if (_items == null)
        _items = new List<Element>();
      var element = new Element(this, controller, selected);
      _items.Add(element);
      return element;
    }

    public void ClearItems()
    {
      // With the list dropped, both selection properties read false and SelectedItemControllers
      // returns an empty list.
      _items = null;
    }

    class Element : BriroTraEditMode
    {
      public Element(ToolbarControlEditStates parent, ToolBarItemController controller, bool isSelected)
      {
        _serialNumber = _nextSerialNumber++;
        _parent = parent;
        _selected = isSelected;
        _controller = controller;
      }

      public bool IsSelected
      {
        get
        {
          return _selected;
        }

        set
        {
          if (_selected != value)
          {
            // Both derived values are captured before the assignment because afterward they can
            // only be recomputed from the new state.
            bool itemsSelected = _parent.ItemsSelected;
            bool oneSelected = _parent.OneItemSelected;
            _selected = value;
            if (itemsSelected != _parent.ItemsSelected)
              _parent.RaisePropertyChanged(nameof(ItemsSelected));
            if (oneSelected != _parent.OneItemSelected)
              _parent.RaisePropertyChanged(nameof(OneItemSelected));
          }
        }
      }

      public ToolBarItemController Controller
      {
        get
        {
          return _controller;
        }
      }

      public void UnselectOthers()
      {
        // Clearing every item also clears this one, so its prior state is saved and restored. Each
        // setter call may raise its own notifications.
        bool wasSelected = IsSelected;
        if (_parent != null && _parent._items != null)
        {
          foreach (var item in _parent._items)
          {
            item.IsSelected = false;
          }
        }
        IsSelected = wasSelected;
      }

      public void ShiftSelect()
      {
        if (_parent == null || _parent._items == null)
          return;

        var temp = new List<Element>();
        foreach (var item in _parent._items)
        {
          temp.Add(item);
        }
        // Sorting a copy by serial number makes slot order the same as creation order.
        temp.Sort((a, b) => a.Compare(b));
        int firstSelected = -1;
        int lastSelected = -1;
        int mySlot = -1;
        for (int i = 0; i < temp.Count; i++)
        {
          if (temp[i]._serialNumber == this._serialNumber)
            mySlot = i;
          if (temp[i].IsSelected)
          {
            // firstSelected ends as the lowest selected slot before this item, and lastSelected as
            // the highest selected slot after it.
            if (temp[i]._serialNumber < this._serialNumber && firstSelected == -1)
              firstSelected = i;
            if (temp[i]._serialNumber > this._serialNumber)
              lastSelected = i;
          }
        }
        int minus = firstSelected > -1 ? mySlot - firstSelected : -1;
        int plus = lastSelected > -1 ? lastSelected - mySlot : -1;
        int rangeA = firstSelected > -1 ? firstSelected : mySlot;
        int rangeZ = mySlot;
        // The range reaches toward the nearer anchor and prefers the earlier one on a tie. With
        // this item at slot 3 and selections at slots 1 and 5, minus and plus are both 2, so slots
        // 1..3 are selected. With only slot 4 selected, slots 3..4 are selected. With nothing
        // selected, only this item is.
        if (plus > -1)
        {
          if (minus == -1 || plus < minus)
          {
            rangeA = mySlot;
            rangeZ = lastSelected;
          }
        }
        UnselectOthers();
        for (int i = rangeA; i <= rangeZ; i++)
        {
          temp[i].IsSelected = true;
        }
        _parent.RaisePropertyChanged(nameof(ItemsSelected));
        _parent.RaisePropertyChanged(nameof(OneItemSelected));
      }

      int Compare(Element other)
      {
        if(this._serialNumber < other._serialNumber)
          return -1;
        if (this._serialNumber > other._serialNumber)
          return 1;
        return 0;
      }
      /// <summary>
      /// This counter is static and shared by every Element, so serial numbers keep growing across
      /// all ToolbarControlEditStates instances, not per list.
      /// </summary>
      static uint _nextSerialNumber;
      uint _serialNumber;
      ToolbarControlEditStates _parent;
      bool _selected;
      ToolBarItemController _controller;
    }

    List<Element> _items;
  }
}

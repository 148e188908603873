/*
 * Builds the three content panels that the viewport properties page switches between. Each panel
 * stacks heading labels above a label bound one way to the view model's Text, which it reaches
 * through the inherited data context. The view panel also hosts a tree grid of EditItem rows
 * grouped under category headers. The Title row wraps the holder that the view model keeps under
 * the Name key, while every other row gets a private holder. EditItem re-raises its holder's
 * change notifications, so the grid's property cell, which picks an editor from the row's Type,
 * redraws when a value changes.
 */
using Eto.Drawing;
using Eto.Forms;

using System;
using System.Collections.Generic;

namespace Rhino.UI.ObjectProperties
{
  using Resources;
  using Eto;

  /// <summary>
  /// The host page calls UpdatePage on whichever subclass it has made current, right after
  /// switching to it.
  /// </summary>
  abstract class ViewportPropertiesContentPanel : Eto.Forms.Panel
  {

    public abstract void UpdatePage(ObjectPropertiesPageEventArgs e);
  }

  class ViewPanel : ViewportPropertiesContentPanel
  {
    ViewportObjectPropertiesPanel ParentPanel { get; }

    public ViewPanel(ViewportObjectPropertiesPanel parent)
    {
      ParentPanel = parent;

      var label = new Label()
      {
        TextAlignment = TextAlignment.Center,
      };
      // One-way binding means the label only reads Text and never writes back into the view model.
      label.TextBinding.BindDataContext<ViewportObjectPropertiesPanelViewModel>(m => m.Text, DualBindingMode.OneWay);

      var layout = new TableLayout()
      {
        Spacing = new Size(4, 10),
        Rows =
        {
          new Label()
          {
            Text = "Under construction",
            Font = EtoFonts.BoldHeadingFont,
            TextAlignment = TextAlignment.Center,
          },
          new Label()
          {
            Text = "Viewport Properties",
            TextAlignment = TextAlignment.Center,
          },
          label,
          new TableRow(new TableCell(new ViewportPropertiesGrid(parent.DataContext as ViewportObjectPropertiesPanelViewModel)))
          {
            // ScaleHeight lets the grid row take all remaining vertical space while the label rows
            // keep their natural height.
            ScaleHeight = true
          }
        }
      };
      
      Content = layout;
    }

    public override void UpdatePage(ObjectPropertiesPageEventArgs e)
    {
    }
  }

  class ViewportPropertiesGrid: TreeGridView
  {
    public ViewportPropertiesGrid(ViewportObjectPropertiesPanelViewModel viewModel)
    {
      GridLines = GridLines.None;
      AllowMultipleSelection = false;
      AllowColumnReordering = false;
      AllowDrop = false;
      ShowHeader = false;
      Border = BorderType.Bezel;

      var columns = Columns;

      columns.Add(new GridColumn
      {
        Editable = false,
        AutoSize = true,
        DataCell = new ImageTextCell
        {
          TextBinding = Binding.Property<EditItem, string>(m => m.Text),
        }
      });


      // The cell reads each row's Type through TypeBinding and uses it to choose among the editor
      // types added below.
      var propertyCell = new PropertyCell
      {
        TypeBinding = Binding.Property<EditItem, object>(m => m.Type),

      };

      foreach (var type in CreateTypes())
      {
        propertyCell.Types.Add(type);
      }

      columns.Add(new GridColumn
      {
        Editable = false,
        AutoSize = true,
        DataCell = propertyCell,
      });

      var collection = new EditItemCollection
      {
        GridItems =
        {
          new EditItem("Viewport")
          {
            GridItems =
            {
              new EditItem("Title", viewModel.GetItemValue(ItemValueKey.Name, typeof(string))),
              new EditItem("Width", typeof(string)),
              new EditItem("Height", typeof(string)),
              new EditItem("Projection", typeof(string))
            }
          },
          new EditItem("Camera")
          {
            GridItems =
            {
              new EditItem("Lens Length", typeof(string)),
              new EditItem("Rotation", typeof(string)),
              new EditItem("X Location", typeof(string)),
              new EditItem("Y Location", typeof(string)),
              new EditItem("Z Location", typeof(string)),
              new EditItem("Distance to Target", typeof(string)),
              new EditItem("Location", typeof(string))
            }
          },
          new EditItem("Target")
          {
            GridItems =
            {
              new EditItem("X Location", typeof(string)),
              new EditItem("Y Location", typeof(string)),
              new EditItem("Z Location", typeof(string)),
              new EditItem("Location", typeof(string))
            }
          },
          new EditItem("Wallpaper")
          {
            GridItems =
            {
              new EditItem("Filename", typeof(string)),
              new EditItem("Show", typeof(string)),
              new EditItem("Gray", typeof(string))
            }
          }
        }
      };
      // The store is assigned only after the whole tree is built, so the grid receives the
      // complete hierarchy in one step.
      DataStore = collection;
    }

    /// <summary>
    /// Editor types are yielded in order, boolean first and string second, and each binds to the
    /// matching EditItem accessor.
    /// </summary>
    public static IEnumerable<PropertyCellType> CreateTypes()
    {
      var boolType = new PropertyCellTypeBoolean();
      boolType.ItemBinding = Binding.Property<EditItem, bool?>(m => m.BoolValue);
      yield return boolType;

      var stringType = new PropertyCellTypeString();
      stringType.ItemBinding = Binding.Property<EditItem, string>(m => m.TextValue);
      yield return stringType;
    }

    /// <summary>
    /// Top-level store: its indexer exposes the category header rows, and each header then exposes
    /// its own children.
    /// </summary>
    class EditItemCollection :
      ITreeGridStore<ITreeGridItem>
    {
      public List<EditItem> GridItems { get; } = new List<EditItem>();
      public int Count => GridItems.Count;
      public ITreeGridItem this[int index] => GridItems[index];
    }
    /// <summary>
    /// A row is either a group header built from text alone (expandable, no holder) or a leaf that
    /// wraps an ItemValue.
    /// </summary>
    class EditItem:
      ViewModel,
      ITreeGridItem<ITreeGridItem>
    {
      ItemValue _value;
      /// <summary>
      /// Every group starts expanded. The setter stores true whatever it is given, so Expanded
      /// always reads true.
      /// </summary>
      bool _expanded = true;

      public List<EditItem> GridItems { get; } = new List<EditItem>();

      public EditItem(string text)
      {
        Text = text;
        Expandable = true;
      }

      public EditItem(string text, ItemValue value)
      {
        Text = text;
        Expandable = false;
        _value = value;
        HookValuePropertyChanged();
      }

      public EditItem(string text, Type type)
      {
        Text = text;
        Expandable = false;
        _value = new ItemValue(ItemValueKey.ReadOnlyField, type);
        HookValuePropertyChanged();
      }

      void HookValuePropertyChanged()
      {
        // The property name is forwarded unchanged. This works because EditItem's TextValue and
        // BoolValue share their names with ItemValue's, so grid bindings on the row see holder
        // changes.
        _value.PropertyChanged +=  (sender, e) =>
        {
          RaisePropertyChanged(e.PropertyName);
        };
      }

      public string Text { get; }
      public bool Expanded
      {
        get => _expanded; 
        set => _expanded = true;
      }

      public bool Expandable { get; }
      public ITreeGridItem Parent
      {
        get;
        set;
      }

      public int Count => GridItems.Count;

      public ITreeGridItem this[int index] => GridItems[index];

      public Type Type
      {
        // Headers have no holder and report string, so the property cell still has a type to match
        // for them.
        get => _value?.Type ?? typeof(string);
      }

      public string TextValue
      {
        // Headers read as empty, and writes to them are ignored because there is no holder to
        // receive them.
        get => _value?.TextValue ?? string.Empty;
        set
        {
          if (_value !=null)
            _value.TextValue = value;
        }
      }

      public bool? BoolValue
      {
        get => _value?.BoolValue;
        set
        {
          if (_value != null)
            _value.BoolValue = value;
        }
      }
    }    
  }

  class LayoutViewContentPanel : ViewportPropertiesContentPanel
  {
    ViewportObjectPropertiesPanel ParentPanel { get; }

    public LayoutViewContentPanel(ViewportObjectPropertiesPanel parent)
    {
      ParentPanel = parent;

      var label = new Label()
      {
        TextAlignment = TextAlignment.Center,
      };
      label.TextBinding.BindDataContext<ViewportObjectPropertiesPanelViewModel>(m => m.Text, DualBindingMode.OneWay);

      var layout = new TableLayout()
      {
        Spacing = new Size(4, 10),
        Rows =
        {
          new Label()
          {
            Text = "Under construction",
            Font = EtoFonts.BoldHeadingFont,
            TextAlignment = TextAlignment.Center,
          },
          new Label()
          {
            Text = "Layout Properties",
            TextAlignment = TextAlignment.Center,
          },
          new TableRow(new TableCell(label))
          {
            ScaleHeight = true
          }
        }
      };

      Content = layout;
    }

    public override void UpdatePage(ObjectPropertiesPageEventArgs e)
    {
    }
  }

  class DetailViewContentPanel : ViewportPropertiesContentPanel
  {
    ViewportObjectPropertiesPanel ParentPanel { get; }

    public DetailViewContentPanel(ViewportObjectPropertiesPanel parent)
    {
      ParentPanel = parent;

      var label = new Label()
      {
        TextAlignment = TextAlignment.Center,
      };
      label.TextBinding.BindDataContext<ViewportObjectPropertiesPanelViewModel>(m => m.Text, DualBindingMode.OneWay);

      var layout = new TableLayout()
      {
        Spacing = new Size(4, 10),
        Rows =
        {
          new Label()
          {
            Text = "Under construction",
            Font = EtoFonts.BoldHeadingFont,
            TextAlignment = TextAlignment.Center,
          },
          new Label()
          {
            Text = "Detail Properties",
            TextAlignment = TextAlignment.Center,
          },
          new TableRow(new TableCell(label))
          {
            ScaleHeight = true
          }
        }
      };

      Content = layout;
    }


    public override void UpdatePage(ObjectPropertiesPageEventArgs e)
    {
    }
  }
}

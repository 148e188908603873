/*
 * Base for each tree-grid options row. It keeps a label text and the row's background and
 * foreground colours, and raises PropertyChanged when any of them really changes, so Eto bindings
 * update. Subclasses supply their cell type through NewPropertyCellType, which CellType calls
 * lazily and caches.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  abstract class OptionsTreeGridItem : TreeGridItem, INotifyPropertyChanged
  {
    private string _Text;
    private Color _BackgroundColor = SystemColors.Control;
    private Color _ForegroundColor = SystemColors.ControlText;
    protected PropertyCellType _CellType;

    protected abstract PropertyCellType NewPropertyCellType();

    protected OptionsTreeGridItem(string text)
    {
      _Text = text;
      // Rows start expanded, so their children show without a click.
      Expanded = true;
    }

    public  Type Type => GetType();

    public string Text
    {
      // A null text reads back as an empty string, but the stored field keeps the null.
      get { return _Text ?? string.Empty; }
      set
      {
        // Ordinal comparison, so a change in case alone still counts as a change and raises the
        // event.
        if (string.Equals(_Text, value, StringComparison.Ordinal)) { return; }
        _Text = value;
        RaisePropertyChanged();
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
    {
      if (PropertyChanged != null)
      {
        // It sends the caller's member name, so bindings on that property refresh.
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }


    /// <summary>
    /// A null result is not cached, so when a subclass returns null, NewPropertyCellType runs again
    /// on each access.
    /// </summary>
    public PropertyCellType CellType => _CellType ?? (_CellType = NewPropertyCellType());

    protected void SetProperty<V>(V value, ref V member, [CallerMemberName]string propertyName = null)
    {
      // object.Equals compares the boxed values, so an equal colour raises no event.
      var areEqual = Equals(value, member);

      if (areEqual) { return; }

      member = value;
      RaisePropertyChanged(propertyName);
    }

    public Color BackgroundColor
    {
      get => _BackgroundColor;
      set => SetProperty(value, ref _BackgroundColor);
    }

    public Color ForegroundColor
    {
      get => _ForegroundColor;
      set => SetProperty(value, ref _ForegroundColor);
    }
  }
}

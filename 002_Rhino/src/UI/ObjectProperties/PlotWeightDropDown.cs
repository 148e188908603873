/*
 * A combo box listing plot-weight sources and preset widths that tracks the chosen source and
 * width and raises PropertyChanged when either changes. RefreshPlotWeightList rebuilds the list:
 * an optional "(varies)" entry, then By Layer, By Parent and Default, then the hairline entry, the
 * widths from PlotWidth.GetPlotWidths and No Print. It then selects the entry that matches the
 * current state, appending a custom width entry when no preset matches. Choosing an
 * ObjectPropertySourceItem copies its source and value into the two properties, and OnKeyDown
 * restricts which keys go unhandled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.UI.Controls;
using Rhino.UI.Internal;

namespace Rhino.UI.ObjectProperties
{
  public class PlotWeightDropDown : ComboBox, INotifyPropertyChanged
  {
    #region fields
    /// <summary>
    /// Any key not in this list is marked handled in OnKeyDown. KeyData carries modifiers, so
    /// Shift+D1 is not matched by D1.
    /// </summary>
    readonly List<Keys> m_lst_keys = new List<Keys>
    {

      // numbers
      Keys.D0,Keys.D1,Keys.D2,Keys.D3,Keys.D4,Keys.D5,Keys.D6,Keys.D7,Keys.D8,Keys.D9,

      // numpad
      Keys.Keypad0,Keys.Keypad1,Keys.Keypad2,Keys.Keypad3,Keys.Keypad4,
      Keys.Keypad5,Keys.Keypad6,Keys.Keypad7,Keys.Keypad8,Keys.Keypad9,

      // other
      Keys.Backspace,
      Keys.None,
      Keys.Up,
      Keys.Multiply,
      Keys.Escape
    };

    bool m_print_width_varies;
    double m_plot_weight;
    ObjectPlotWeightSource m_plot_weight_source;
    #endregion

    #region property changed

    public event PropertyChangedEventHandler PropertyChanged;

    void OnPropertyChanged( [System.Runtime.CompilerServices.CallerMemberName] string memberName = null )
    {
      PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( memberName ) );
    }

    /// <summary>
    /// Rebuilt on every read, so each refresh picks up the current plot widths.
    /// </summary>
    Dictionary<string, double> DefaultLineWidths => GetDefaultLineWidths( );

    #endregion

    #region Properties
    public ObjectPlotWeightSource PlotWeightSource
    {
      get => m_plot_weight_source;
      set
      {
        m_plot_weight_source = value;
        OnPropertyChanged( nameof( PlotWeightSource ) );
      }
    }

    public double PlotWeight
    {
      get => m_plot_weight;
      set
      {
        m_plot_weight = value;
        OnPropertyChanged( nameof( PlotWeight ) );
      }
    }

    protected override void OnSelectedIndexChanged( EventArgs e )
    {
      // Indexes below zero, such as -1 when nothing is selected, skip the property update and only
      // raise the base event.
      if( SelectedIndex > Items.Count || SelectedIndex < 0 )
      {
        base.OnSelectedIndexChanged( e );
        return;
      }

      // Entries that are not ObjectPropertySourceItem return here without updating the properties
      // or raising the base event.
      if( !( Items[SelectedIndex] is ObjectPropertySourceItem optem ) )
        return;
      PlotWeightSource = optem.ObjectPlotWeightSource;
      PlotWeight = optem.Value;

      base.OnSelectedIndexChanged( e );
    }

    protected override void OnKeyDown( KeyEventArgs e )
    {
      if( !m_lst_keys.Contains( e.KeyData ) )
        e.Handled = true;

      base.OnKeyDown( e );
    }

    #endregion

    #region methods
    public bool PlotWeightVaries
    {
      get => m_print_width_varies;
      set
      {
        m_print_width_varies = value;
        // The list is rebuilt because adding or removing "(varies)" shifts every later index by
        // one.
        RefreshPlotWeightList( );
        OnPropertyChanged( nameof( PlotWeightVaries ) );
      }
    }

    public void RefreshPlotWeightList( )
    {
      Items.Clear( );
      // With "(varies)" present it sits at index 0 and By Layer moves to 1, so index 0 below
      // selects "(varies)" when PlotWeightVaries is true and By Layer otherwise.
      if( PlotWeightVaries )
        Items.Add( new ObjectPropertySourceItem( ) { Text = LOC.STR( "(varies)" ) } );

      Items.Add( new ObjectPropertySourceItem( ) { Text = LOC.STR( "By Layer" ), ObjectPlotWeightSource = ObjectPlotWeightSource.PlotWeightFromLayer } );
      Items.Add( new ObjectPropertySourceItem( ) { Text = LOC.STR( "By Parent" ), ObjectPlotWeightSource = ObjectPlotWeightSource.PlotWeightFromParent } );
      Items.Add( new ObjectPropertySourceItem( ) { Text = LOC.STR( "Default" ), ObjectPlotWeightSource = ObjectPlotWeightSource.PlotWeightFromObject } );

      foreach( var default_width in DefaultLineWidths )
      {
        Items.Add( new ObjectPropertySourceItem( )
        {
          Text = default_width.Key,
          Value = default_width.Value,
          Key = default_width.Value.ToString( CultureInfo.InvariantCulture ),
          ObjectPlotWeightSource = ObjectPlotWeightSource.PlotWeightFromObject
        } );
      }

      // Set selected index
      if( PlotWeightVaries || PlotWeightSource == ObjectPlotWeightSource.PlotWeightFromLayer )
      {
        SelectedIndex = 0; // By Layer
        return;
      }

      if( PlotWeightSource == ObjectPlotWeightSource.PlotWeightFromParent )
      {
        SelectedIndex = 1; // By Parent
        return;
      }

      // An object-sourced weight of exactly 0 is shown as Default rather than matched against the
      // width entries.
      if( PlotWeightSource == ObjectPlotWeightSource.PlotWeightFromObject && PlotWeight == 0 )
      {
        SelectedIndex = 2; // Default
        return;
      }

      // Widths are matched by their invariant-culture text against each item's Key: a weight of
      // 0.0001 becomes "0.0001" and selects the hairline entry. The fixed source entries have no
      // Key set.
      var found = Items.FirstOrDefault( c => c.Key == PlotWeight.ToString( CultureInfo.InvariantCulture ) );
      if( found != null && Items.ElementAt( Items.IndexOf( found ) ) != null )
        SelectedIndex = Items.IndexOf( found );
      else
      {
        // add custom print width
        Items.Add( PlotWeight.ToString( CultureInfo.InvariantCulture ) );
        // The custom entry is last, so Count - 1 selects it; setting SelectedIndex raises
        // OnSelectedIndexChanged.
        SelectedIndex = Items.Count - 1;
      }
    }

    static Dictionary<string, double> GetDefaultLineWidths( )
    {
      // Hairline comes first at 0.0001 and No Print last at -1.0; Dictionary.Add throws
      // ArgumentException if two widths share the same text.
      var result = new Dictionary<string, double>
      {
        {Internal.PlotWidth.HairlineString, 0.0001}
      };

      PlotWidth.GetPlotWidths( 0, true, out var widths );
      foreach( var width in widths )
        result.Add( width.Text, width.Width );

      result.Add( Internal.PlotWidth.NoPrintString, -1.0 );
      return result;
    }
    #endregion
  }
}

/*
 * Wraps one CommandAlias as a bindable grid row: the Alias and Macro setters write straight
 * through to the wrapped alias, flag the owning AliasesGridView as modified and raise change
 * notification only when the value really differs. Instant drives the CheckIcon image column. Its
 * InstantChanged event is held back while the parent reports a batch update.
 * InstantDefaultToggleState keeps a snapshot of Instant that the parent restores at the end of its
 * header toggle cycle.
 */
using System;
using System.Linq;

using Eto.Drawing;
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.Resources;
using Rhino.Runtime.InteropWrappers;


namespace Rhino.UI.Internal.OptionsPages
{
  class AliasGridItem : ViewModel
  {
    private readonly CommandAlias m_command_alias;
    /// <summary>
    /// Receives the Modified flag on each real edit and is asked whether a batch update is running
    /// before InstantChanged is raised.
    /// </summary>
    private readonly AliasesGridView m_parent;
    private readonly Icon m_check_image;

    public AliasGridItem(CommandAlias alias, AliasesGridView parent)
    {
      m_check_image = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.CheckmarkPng, new Size(16, 16));
      m_command_alias = alias;
      // Seeds the restore snapshot from the alias's current value.
      InstantDefaultToggleState = m_command_alias.Instant;
      m_parent = parent;
    }

    public string Alias
    {
      get { return m_command_alias.Alias; }
      set
      {
        if (!String.Equals(m_command_alias.Alias, value))
        {
          m_command_alias.Alias = value;
          m_parent.Modified = true;
          RaisePropertyChanged(nameof(Alias));
        }
      }
    }

    public string Macro
    {
      get { return m_command_alias.Macro; }
      set
      {
        if (!String.Equals(value, m_command_alias.Macro))
        {
          m_command_alias.Macro = value;
          m_parent.Modified = true;
          RaisePropertyChanged(nameof(Macro));
        }
      }
    }

    public event EventHandler InstantChanged;
    public bool? Instant
    {
      get { return m_command_alias.Instant; }
      set
      {
        // A null value is stored as false, so the wrapped alias always holds a plain boolean.
        var instant = false;
        if (value.HasValue)
          instant = value.Value;

        if (instant != m_command_alias.Instant)
        {
          m_command_alias.Instant = instant;
          m_parent.Modified = true;
        }
        // CheckIcon is announced even when the value did not change, so the image cell repaints
        // after every toggle.
        RaisePropertyChanged(nameof(CheckIcon));
        // During a batch the parent suppresses this event; otherwise each item would make the
        // parent re-snapshot all rows mid-operation.
        if (m_parent.IsBatchUpdating == false)
          InstantChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    private bool? m_instant_default_toggle_state;
    public bool? InstantDefaultToggleState
    {
      get { return m_instant_default_toggle_state; }
      set
      {
        // Here we are being lazy and forcing the icon to update directly
        // when setting this property. This is what is done above for the Instant
        // Property, but default is set from this class at the moment so needs
        // direct dealing with
        SetProperty(value, ref m_instant_default_toggle_state);
        RaisePropertyChanged(nameof(CheckIcon));
      }
    }

    public Image CheckIcon
    {
      get {
        // Only instant aliases show the checkmark; the cell stays blank otherwise.
        if (m_command_alias.Instant == false)
          return null;
        return m_check_image;
      }
    }
  } // AliasGridItem class
} // End Namespace

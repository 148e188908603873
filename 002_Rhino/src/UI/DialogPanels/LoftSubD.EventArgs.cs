/*
 * Serves as the Loft SubD dialog's view model, keeping every value in the shared named-parameter
 * bag under its property name through CallerMemberName. Getters read the key and fall back to a
 * default when it is absent. Setters skip unchanged values, then write the key, raise
 * PropertyChanged and, unless told otherwise, run the command's update callback. Enable flags and
 * the count string are computed on each read.
 */
#nullable enable

using System.Runtime.CompilerServices;

namespace Rhino.UI.DialogPanels
{
  sealed class ArgsLoftSubD : ViewModel
  {
    /// <summary>
    /// Also used by the dialog as the label's initial text.
    /// </summary>
    public string varies_string = Localization.LocalizeString("(varies)", 726);
    public string ShapeNaturalCountString
    {
      get
      {
        // A count of 0 shows "(varies)", and for example 4 shows "4".
        uint naturalseg = ShapeNaturalSegCount;

        if (0 == naturalseg)
          return varies_string;

        return naturalseg.ToString();
      }
    }

    public bool ClosedLoft
    {
      get { return Get(false); }
      set { Set(value); }
    }

    public bool SubDCorners
    {
      get { return Get(false); }
      set {Set(value);}
    }
    public bool SubDCreases
    {
      get { return Get(false); }
      set
      {
        // The early return stops an unchanged value from clearing AdjustPointCount or triggering
        // an update.
        if(value == Get(false)) return;
        // Creases are incompatible with adjust
        if(value) Set(false, nameof(AdjustPointCount), bCallUpdate: false);

        // Turning the other option off passes bCallUpdate false, so only this Set runs the update
        // callback.
        Set(value);
      }
    }


    public bool AdjustPointCount
    {
      get { return Get(false); }
      set 
      {
        if(value == Get(false)) return;
        // Adjust is incompatible with creases
        if(value) Set(false, nameof(SubDCreases), bCallUpdate: false);

        Set(value);
      }
    }

    public uint ShapeSegments
    {
      get { return Get(0); }
      set 
      {
        // Set returns true only on an actual change. A second notification is then queued on the
        // Eto UI thread, so bound controls re-read the value after the current set finishes.
        if(Set(value))
        {
          Eto.Forms.Application.Instance.AsyncInvoke(()=>
          {
            RaisePropertyChanged(nameof(ShapeSegments));
          });
        }
      }
    }

    public uint ShapeNaturalSegCount
    {
      get { return Get(0); }
      set { Set(value); }
    }

    public uint LoftSpanDivisions
    {
      get { return Get(0); }
      set { Set(value); }
    }

    /// <summary>
    /// The &amp;&amp; order means the CanJoinLoft callback runs on every read, even when
    /// CanJoinLoft is false.
    /// </summary>
    public bool EnableJoinLoft => CallCanJoinLoft() && CanJoinLoft;
    public bool EnableSmoothJoin => CanJoinLoft && JoinLoft;
    /// <summary>
    /// Read-only here, defaulting to true when the key is absent.
    /// </summary>
    public bool CanJoinLoft => Get(true);

    public bool JoinLoft
    {
      get { return Get(true); }
      set 
      {
        Set(value);
        // Set only raises JoinLoft, but EnableSmoothJoin also depends on it.
        RaisePropertyChanged(nameof(EnableSmoothJoin));
      }
    }

    public bool SmoothJoin
    {
      get { return Get(true); }
      set { Set(value); }
    }

    public ArgsLoftSubD(Rhino.Runtime.NamedParametersEventArgs args)
    {
      Args = args;
    }

    public Rhino.Runtime.NamedParametersEventArgs Args { get; }

    /// <summary>
    /// A missing key is always written. Passing propertyName explicitly targets another property's
    /// key.
    /// </summary>
    void Set(bool value, [CallerMemberName] string? propertyName = null, bool bCallUpdate = true)
    {
      if(Args.TryGetBool(propertyName, out bool currentvalue) && currentvalue == value) return;

      Args.Set(propertyName, value);
      RaisePropertyChanged(propertyName);
      if(bCallUpdate)
        CallUpdateCommand();
    }

    bool Get(bool defaultValue, [CallerMemberName] string? propertyName = null)
    {
      if(!Args.TryGetBool(propertyName, out bool value))
        return defaultValue;
      return value;
    }
    /// <summary>
    /// Reports whether a write happened, which ShapeSegments uses.
    /// </summary>
    bool Set(uint value, [CallerMemberName] string? propertyName = null, bool bCallUpdate = true)
    {
      if(Args.TryGetUnsignedInt(propertyName, out uint currentvalue) && currentvalue == value) return false;

      Args.Set(propertyName, value);
      RaisePropertyChanged(propertyName);
      if(bCallUpdate)
        CallUpdateCommand();
      return true;
    }

    uint Get(uint defaultValue, [CallerMemberName] string? propertyName = null)
    {
      if(!Args.TryGetUnsignedInt(propertyName, out uint value))
        return defaultValue;
      return value;
    }

    internal void CallUpdateCommand()
    {
      Rhino.Runtime.HostUtils.ExecuteNamedCallback("CCommandLoftSubD::UpdateHook", Args);
    }

    internal bool CallCanJoinLoft()
    {
      // The callback receives the whole parameter bag.
      bool rc = Rhino.Runtime.HostUtils.ExecuteNamedCallback("CCommandLoftSubD::CanJoinLoft", Args);

      // Both enable flags are re-announced after every query.
      RaisePropertyChanged(nameof(EnableJoinLoft));
      RaisePropertyChanged(nameof(EnableSmoothJoin));

      return rc;
    }


  }
}

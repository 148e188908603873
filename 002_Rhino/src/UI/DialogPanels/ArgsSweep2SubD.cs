using HostUtils = Rhino.Runtime.HostUtils;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;
using System;
using System.Runtime.CompilerServices;
#if MAC
using Eto.Mac;
using Eto.Mac.Forms;
using Eto.Mac.Forms.Controls;
using NSObject = Foundation.NSObject;
using ID = System.IntPtr;
using SEL = System.String;
using CGPoint = CoreGraphics.CGPoint;
using Rhino.Runtime.InteropWrappers;
#endif

#pragma warning disable 1591

namespace Rhino.UI.DialogPanels
{
  internal sealed class ArgsSweep2SubD : ViewModel
  {
    public ArgsSweep2SubD(Rhino.Runtime.NamedParametersEventArgs args)
    {
      Args = args;
    }
    public Rhino.Runtime.NamedParametersEventArgs Args { get; }

    public string ShapeNaturalCountString
    {
      get
      {
        uint count = ShapeNaturalSegCount;
        return count == 0 ? Localization.LocalizeString("(varies)", 711) : count.ToString();
      }
    }

    public string RailNaturalCountString
    {
      get
      {
        uint count = RailNaturalSegCount;
        return count == 0 ? Localization.LocalizeString("(varies)", 711) : count.ToString();
      }
    }

    public bool ClosedSweep
    {
      get => Get(false);
      set => Set(value);
    }

    public uint CanClose
    {
      get => Get(0);
    }

    public bool CanChangeClosed
    {
      get => 1 == CanClose;
    }

    public bool SubDCorners
    {
      get => Get(false);
      set => Set(value);
    }

    public bool SweepCreases
    {
      get => Get(false);
      set
      {
        Set(value);
        RaisePropertyChanged("SegmentsSettable");
      }
    }

    public bool SegmentsSettable
    {
      get => !SweepCreases;
    }

    public bool AllowCreases
    {
      get => Get(false);
    }

    public uint RailSegments
    {
      get => Get(1);
      set
      {
        if (Set(value))
        {
          Application.Instance.AsyncInvoke(() => {
            RaisePropertyChanged("RailSegments");
          });
        }
      }
    }

    public uint ShapeSegments
    {
      get => Get((uint)0);
      set
      {
        if (Set(value))
        {
          Application.Instance.AsyncInvoke(() => {
            RaisePropertyChanged("ShapeSegments");
          });
        }
      }
    }

    public uint ShapeNaturalSegCount
    {
      get => Get((uint)0);
      set => Set(value);
    }

    public uint RailNaturalSegCount
    {
      get => Get((uint)0);
      set => Set(value);
    }


    #region Helper methods
    void Set(bool value, [CallerMemberName] string propertyName = null)
    {
      if (Args.TryGetBool(propertyName, out bool v) && v == value)
        return;

      Args.Set(propertyName, value);
      RaisePropertyChanged(propertyName);
      CallUpdateCommand();
    }
    bool Get(bool defaultValue, [CallerMemberName] string propertyName = null) => Args.TryGetBool(propertyName, out bool v) ? v : defaultValue;

    bool Set(uint value, [CallerMemberName] string propertyName = null)
    {
      if (Args.TryGetUnsignedInt(propertyName, out uint v) && v == value)
        return false;

      Args.Set(propertyName, value);
      CallUpdateCommand();
      RaisePropertyChanged(propertyName);
      return true;
    }
    uint Get(uint defaultValue, [CallerMemberName] string propertyName = null) => Args.TryGetUnsignedInt(propertyName, out uint v) ? v : defaultValue;

    internal void CallUpdateCommand()
    {
      HostUtils.ExecuteNamedCallback("CCommandSweep2SubD::UpdateHook", Args);
    }
    #endregion
  }
}
#pragma warning restore 1591

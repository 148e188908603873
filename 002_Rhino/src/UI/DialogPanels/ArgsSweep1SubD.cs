using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;
using System;
using System.Runtime.CompilerServices;
using Rhino.Commands;
using Rhino.Runtime;
using Rhino.Input.Custom;
using Rhino.Input;
using Rhino.Geometry;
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
  internal sealed class ArgsSweep1SubD : ViewModel
  {
    public ArgsSweep1SubD(NamedParametersEventArgs args)
    {
      Args = args;
    }
    public NamedParametersEventArgs Args { get; }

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

    public string FrameAxisString
    {
      get
      {
        var v = FrameAxisDir;
        var s = v.X.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "," + v.Y.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "," + v.Z.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
        return Localization.LocalizeString("Axis: ", 716) + s;
      }
    }

    public void GetAxisDir()
    {
      var v = new Vector3d(0, 0, 1);
      var gp1 = new GetPoint();
      gp1.SetCommandPrompt(Localization.LocalizeString("Basepoint for axis direction", 717));
      gp1.Get();
      if (gp1.Result() == GetResult.Point)
      {
        var pt1 = gp1.Point();
        var gp2 = new GetPoint();
        gp2.DrawLineFromPoint(pt1, false);
        gp2.SetCommandPrompt(Localization.LocalizeString("Axis direction", 718));
        gp2.Get();
        if (gp2.Result() == GetResult.Point)
        {
          var pt2 = gp2.Point();
          v = new Vector3d(pt2 - pt1);
          v.Unitize();
        }
      }

      FrameAxisDir = v;
      RaisePropertyChanged("FrameAxisDir");
    }

    public Vector3d FrameAxisDir
    {
      get => Get(new Vector3d(0, 0, 1));
      set => Set(value);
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
      set {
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
        if( Set(value))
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

    public bool Sweep1FrameIsFreeform
    {
      get => Get(true); 
      set { 
        Set(value);
        RaisePropertyChanged("EnableAxisButton");
      }
    }

    public bool Sweep1FrameIsRoadlike
    {
      get => !Sweep1FrameIsFreeform;
    }

    public bool EnableAxisButton
    {
      get => !Sweep1FrameIsFreeform;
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

    bool Set(Point3d value, [CallerMemberName] string propertyName = null)
    {
      if (Args.TryGetPoint(propertyName, out Point3d v) && v == value)
        return false;

      Args.Set(propertyName, value);
      CallUpdateCommand();
      RaisePropertyChanged(propertyName);
      return true;
    }
    Point3d Get(Point3d defaultValue, [CallerMemberName] string propertyName = null) => Args.TryGetPoint(propertyName, out Point3d v) ? v : defaultValue;

    bool Set(Vector3d value, [CallerMemberName] string propertyName = null)
    {
      if (Args.TryGetVector(propertyName, out Vector3d v) && v == value)
        return false;

      Args.Set(propertyName, value);
      CallUpdateCommand();
      RaisePropertyChanged(propertyName);
      return true;
    }
    Vector3d Get(Vector3d defaultValue, [CallerMemberName] string propertyName = null) => Args.TryGetVector(propertyName, out Vector3d v) ? v : defaultValue;

    internal void CallUpdateCommand()
    {
      HostUtils.ExecuteNamedCallback("CCommandSweep1SubD::UpdateHook", Args);
    }
    #endregion
  }
}
#pragma warning restore 1591

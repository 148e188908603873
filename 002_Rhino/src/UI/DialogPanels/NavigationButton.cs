using System;
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.ObjectProperties;
using Rhino.UI.Runtime;

namespace Rhino.UI.DialogPanels
{
  /// <summary>
  /// Navigation panel button control
  /// </summary>
  class NavigationButton : ImageView
  {
    /// <summary>
    /// Tracks the selection state so the Selected setter only swaps the image when the value
    /// actually changes.
    /// </summary>
    private bool _selected;
    private NavigationIcon _navigationIcon;
    /// <summary>
    /// Set only by a primary-button press and cleared on release, so a click fires only when press
    /// and release both land on this button.
    /// </summary>
    private bool _primaryButtonDown;

    /// <summary>
    /// Constructor for system panels
    /// </summary>
    /// <param name="id">The id of the system panel.</param>
    public NavigationButton(Guid id)
    {
      // No icon is stored here, so Selected and ChangeIcon have nothing to swap until an icon is
      // supplied.
      Id = id;
      Size = NavigationIcon.ItemSize;
    }

    /// <summary>
    /// Constructor for class panels
    /// </summary>
    /// <param name="id">The typeid of the panel (user container)</param>
    /// <param name="icon">the icon for the painel</param>
    public NavigationButton(Guid id, NavigationIcon icon)
    {
      Id = id;
      _navigationIcon = icon;
      Size = NavigationIcon.ItemSize;
      Image = _navigationIcon.NormalIcon(NavigationIcon.ItemSize);
    }

    /// <summary>
    /// Keeps the current normal or selected look while swapping in the new icon; the old icon must
    /// be read before it is replaced.
    /// </summary>
    public void ChangeIcon(NavigationIcon icon)
    {
      // check if normal or selected image
      bool isnormal = _navigationIcon == null ? !_selected : Image == _navigationIcon.NormalIcon(NavigationIcon.ItemSize);
      _navigationIcon = icon;
      if (isnormal)
        Image = _navigationIcon.NormalIcon(NavigationIcon.ItemSize);
      else
        Image = _navigationIcon.SelectedImage(NavigationIcon.ItemSize, true);
    }

    /// <summary>
    /// Constructor for resource id string
    /// </summary>
    /// <param name="resourceIdString">resource id as string  used to create icons</param>
    /// <param name="resourceAssembly">assembly with icons</param>
    public NavigationButton(string resourceIdString, System.Reflection.Assembly resourceAssembly)
    {
      // Resource-based buttons have no panel id, so they share Guid.Empty and cannot be told apart
      // by Id.
      Id = Guid.Empty;
      Size = NavigationIcon.ItemSize;
      var icon = TryLoadIcon(resourceIdString, resourceAssembly);
      // A failed resource load leaves Image null rather than throwing.
      Image = icon?.NormalIcon(NavigationIcon.ItemSize);
    }

    /// <summary>
    /// Shared by all buttons and keyed by assembly and then resource id, so each resource icon is
    /// loaded at most once per assembly.
    /// </summary>
    private static Dictionary<System.Reflection.Assembly, Dictionary<string, NavigationIcon>> Cache
    {
      get;
    } = new Dictionary<System.Reflection.Assembly, Dictionary<string, NavigationIcon>>();

    /// <summary>
    /// Also stores the result in _navigationIcon, which is what later lets Selected swap images for
    /// this button.
    /// </summary>
    private NavigationIcon TryLoadIcon(string resourceIdString, System.Reflection.Assembly resourceAssembly)
    {
      Cache.TryGetValue(resourceAssembly, out Dictionary<string, NavigationIcon> dict);
      if (dict == null)
      {
        dict = new Dictionary<string, NavigationIcon>();
        Cache[resourceAssembly] = dict;
      }
        
      // On a cache miss this sets _navigationIcon to null, which triggers the load below.
      dict.TryGetValue(resourceIdString, out _navigationIcon);
      if (_navigationIcon == null)
      {
        try
        {
          Eto.Drawing.Icon etoIcon = Eto.Drawing.Icon.FromResource(resourceIdString, resourceAssembly);
          dict[resourceIdString] = _navigationIcon = new NavigationIcon(etoIcon, false);
        }
        catch
        {
          // Failures are not cached, so a missing resource is tried again on the next call.
          return null;
        }
      }
      
      return _navigationIcon;
    }

    /// <summary>
    /// Selected
    /// </summary>
    public bool Selected
    {
      get => _selected;
      set
      {
        // Returns early when the value is unchanged, so setting the same state twice never
        // rebuilds the image.
        if (value == _selected)
          return;
        _selected = value;
        if (_navigationIcon != null)
          Image = value ? _navigationIcon.SelectedImage(NavigationIcon.ItemSize, true) : _navigationIcon.NormalIcon(NavigationIcon.ItemSize);
      }
    }

    /// <inheritdoc />
    protected override void OnMouseDown(MouseEventArgs e)
    {
      _primaryButtonDown = (e.Buttons & MouseButtons.Primary) == MouseButtons.Primary;
      // With CallClickOnMouseDown set, the click fires on press and the base handler is skipped
      // for this event.
      if (_primaryButtonDown && CallClickOnMouseDown)
      {
        OnClick();
        _primaryButtonDown = false; // avoid repeated clicks during double clicks
      }
      else
      {
        base.OnMouseDown(e);
      }
    }
    /// <inheritdoc />
    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      // Reads and clears the flag before raising Click, so one press can never raise more than one
      // click.
      var runClick = _primaryButtonDown;
      _primaryButtonDown = false;
      if (!runClick)
        return;

      // A click fires only if the pointer is released inside the button's own bounds, which start
      // at 0,0.
      var r = new Eto.Drawing.RectangleF(new PointF(0,0), new SizeF(Size.Width, Size.Height));
      if (r.Contains(e.Location))
        OnClick();
    }

    /// <summary>Occurs when the button is clicked</summary>
    public event EventHandler Click;

    /// <summary>Raises the <see cref="Click"/> event.</summary>
    public virtual void OnClick()
    {
      Click?.Invoke(this, EventArgs.Empty);
    }

    public bool CallClickOnMouseDown { get; set; }

    /// <summary>
    /// Id
    /// </summary>
    public Guid Id { get; }
  }
}

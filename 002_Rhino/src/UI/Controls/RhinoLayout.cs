using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Controls;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// Provides static elements of the Rhino interface layout scheme.
  /// </summary>
  public static class RhinoLayout
  {
    /// <summary>
    /// Enumerates built-in padding types.
    /// </summary>
    public enum PaddingType
    {
      /// <summary>
      /// Indicates that items have no padding between them.
      /// </summary>
      None,

      /// <summary>
      /// Indicates the default padding around items in a dialog.
      /// </summary>
      Dialog,

      /// <summary>
      /// Indicates the default padding around items in a dialog that is indented relative to surrounding items.
      /// </summary>
      Indented,

      /// <summary>
      /// Indicates the default padding around items in a Rhino panel.
      /// </summary>
      RhinoPanel,

      /// <summary>
      /// Indicates the default padding around items in a Rhino properties page.
      /// </summary>
      RhinoPropertiesPage,

      /// <summary>
      /// Indicates the default padding around items in a button row.
      /// </summary>
      ButtonRow,

      /// <summary>
      /// Indicates the default padding around items in a table.
      /// </summary>
      Table,
    }

    /// <summary>
    /// Enumerates built-in spacing types.
    /// </summary>
    public enum SpacingType
    {
      /// <summary>
      /// Indicates the default spacing between items in a dialog.
      /// </summary>
      Dialog,

      /// <summary>
      /// Indicates the default spacing between items in a Rhino panel.
      /// </summary>
      Panel,

      /// <summary>
      /// Indicates the default spacing between items in a Rhino properties page.
      /// </summary>
      PropertiesPage,

      /// <summary>
      /// Indicates the default spacing between items in a button row.
      /// </summary>
      ButtonRow,

      /// <summary>
      /// Indicates the default spacing between items in a table.
      /// </summary>
      Table,
    }

    /// <summary>
    /// Enumerates built-in control widths.
    /// </summary>
    public enum WidthControlType
    {
      /// <summary>
      /// Indicates a an ordinary numeric item (e.g., a NumericStepper).
      /// </summary>
      Numeric,

      /// <summary>
      /// Indicates a NumericUpDownByOrderOfMagnitude item.
      /// </summary>
      OrderOfMagnitude,

      /// <summary>
      /// Indicates a an ordinary textual item (e.g., a TextBox).
      /// </summary>
      Text,

      /// <summary>
      /// Indicates an item whose size is chosen automatically.
      /// </summary>
      AutoSize,
    }

    /// <summary>
    /// Size of a splitter in Rhino (<c>5</c>).
    /// </summary>
    public static int SplitterWidth => 5;

    /// <summary>
    /// Returns the padding associated with a specified <see cref="PaddingType"/>.
    /// </summary>
    public static Eto.Drawing.Padding Padding(PaddingType paddingType)
    {
      // Values here are in device-independent units; Eto applies the Padding constructor as all
      // sides (one value), horizontal then vertical (two values), or left, top, right, bottom
      // (four values).
      switch (paddingType)
      {
        case PaddingType.None:
          return new Eto.Drawing.Padding(0);

        case PaddingType.Dialog:
          return new Eto.Drawing.Padding(8);

        // Only the left edge is inset, by the same 8 the Dialog padding uses, so indented content
        // lines up one dialog margin in from its surroundings while adding no top, right or bottom
        // gap.
        case PaddingType.Indented:
          return new Eto.Drawing.Padding(8, 0, 0, 0);

        // Panels and properties pages use 8 on OS X and 4 elsewhere; both cases must stay in step
        // if either changes.
        case PaddingType.RhinoPanel:
          if (HostUtils.RunningOnOSX)
            return new Eto.Drawing.Padding(8);
          return new Eto.Drawing.Padding(4);

        case PaddingType.RhinoPropertiesPage:
          if (HostUtils.RunningOnOSX)
            return new Eto.Drawing.Padding(8);
          return new Eto.Drawing.Padding(4);

        case PaddingType.ButtonRow:
          return new Eto.Drawing.Padding(0);

        // Horizontal 0 and vertical 5: rows get breathing room above and below while columns run
        // to the edges.
        case PaddingType.Table:
          return new Eto.Drawing.Padding(0, 5);

        // Values outside the declared members, such as a casted integer, throw instead of falling
        // back to a default.
        default:
          throw new ArgumentException("Unknown PaddingType", nameof(paddingType));
      }
    }

    /// <summary>
    /// Returns the spacing between items associated with a specified <see cref="SpacingType"/>.
    /// </summary>
    public static Size Spacing(SpacingType spacingType)
    {
      // Only ButtonRow yields zero spacing; every other type currently returns 5 in both
      // directions.
      switch (spacingType)
      {
        case SpacingType.Dialog:
          return new Size(5, 5);

        case SpacingType.Panel:
          return new Size(5, 5);

        case SpacingType.PropertiesPage:
          return new Size(5, 5);

        case SpacingType.ButtonRow:
          return new Size(0, 0);

        case SpacingType.Table:
          return new Size(5, 5);

        default:
          throw new ArgumentException("Unknown SpacingType", nameof(spacingType));
      }
    }

    /// <summary>
    /// Returns the spacing between major child layouts of a vertically stacked layout associated with a specified <see cref="SpacingType"/>.
    /// </summary>
    public static int StackedSpacing(SpacingType spacingType)
    {
      // Uses the vertical component, so this overload assumes a top-to-bottom stack.
      return Spacing(spacingType).Height;
    }

    /// <summary>
    /// Returns the spacing between major child layouts of a <see cref="StackLayout"/> (given its <see cref="StackLayout.Orientation"/>)
    /// associated with a specified <see cref="SpacingType"/>.
    /// </summary>
    public static int StackedSpacing(Orientation orientation, SpacingType spacingType)
    {
      // Picks the component along the stacking axis, e.g. Horizontal with Dialog gives the Width
      // 5.
      return (orientation == Orientation.Horizontal) ? Spacing(spacingType).Width : Spacing(spacingType).Height;
    }

    /// <summary>
    /// Returns a fixed width associated with a specified <see cref="WidthControlType"/>.
    /// </summary>
    public static int FixedWidth(WidthControlType controlType)
    {
      switch (controlType)
      {
        case WidthControlType.Numeric:
          return 80;

        case WidthControlType.OrderOfMagnitude:
          return 80;

        case WidthControlType.Text:
          return 80;

        // In Eto a dimension of -1 means unconstrained, so AutoSize lets the control size itself
        // rather than fixing a width.
        case WidthControlType.AutoSize:
          return -1;

        default:
          throw new ArgumentException("Unknown WidthControlType", nameof(controlType));
      }
    }

    /// <summary>
    /// Returns a Size struct with <see cref="Size.Width"/> set by calling <see cref="FixedWidth"/>, and an unconstrained height.
    /// </summary>
    public static Size FixedSize(WidthControlType controlType)
    {
      // Height -1 leaves the height to the control's natural size; for AutoSize both dimensions
      // end up -1.
      return new Size(FixedWidth(controlType), -1);
    }

    /// <summary>
    /// Returns a <see cref="TableRow"/> consisting of a <see cref="Label"/> and a child <see cref="Control"/> (such as a <see cref="TextBox"/>) to serve as an editor.
    /// </summary>
    public static TableRow LabelRow(string text, Control editControl, bool stretch)
    {
      return LabelRow(new Label { Text = text }, editControl, stretch);
    }

    /// <summary>
    /// Returns a <see cref="TableRow"/> consisting of a <see cref="Label"/> and a child <see cref="Control"/> (such as a <see
    /// cref="TextBox"/>) to serve as an editor.
    /// </summary>
    public static TableRow LabelRow(Label label, Control editControl, bool stretch)
    {
      // Mutates the passed label, so callers reusing a label across rows get the same alignment
      // applied each time.
      label.VerticalAlignment = VerticalAlignment.Center;
      // Explicitly specify a text alignment for OS X; previously, the alignment got mapped from
      //  HorizontalAlignment.Left, and we want it to map from VerticalAlignment.Center.
      label.TextAlignment = HostUtils.RunningOnOSX ? TextAlignment.Right : TextAlignment.Left;
      // A trailing null cell in Eto's TableRow absorbs the extra width, so without stretch the
      // editor keeps its own width instead of filling the row.
      return (stretch)
        ? new TableRow(label, editControl)
        : new TableRow(label, editControl, null);
    }

    /// <summary>
    /// Returns a <see cref="TableLayout"/> consisting of a <see cref="LabelRow"/>.
    /// In its full generality, a LabelRow returns a <see cref="TableRow"/>, not a <see cref="TableLayout"/>;
    /// this is a convenience method that returns a <see cref="TableLayout"/> to contain the <see cref="TableRow"/>.
    /// </summary>
    public static TableLayout LabelTableLayout(string text, Control editControl, bool stretch = true, SpacingType spacingType = SpacingType.Dialog)
    {
      return LabelTableLayout(new Label { Text = text }, editControl, stretch, spacingType);
    }

    /// <summary>
    /// Returns a <see cref="TableLayout"/> consisting of a <see cref="LabelRow"/>.
    /// In its full generality, a LabelRow returns a <see cref="TableRow"/>, not a <see cref="TableLayout"/>;
    /// this is a convenience method that returns a <see cref="TableLayout"/> to contain the <see cref="TableRow"/>.
    /// </summary>
    public static TableLayout LabelTableLayout(Label label, Control editControl, bool stretch, SpacingType spacingType)
    {
      // Empty padding lets the single row sit flush inside whatever container holds it; only
      // inter-cell spacing is applied.
      return new TableLayout
      {
        Padding = Eto.Drawing.Padding.Empty,
        Spacing = Spacing(spacingType),
        Rows = { LabelRow(label, editControl, stretch) }
      };
    }

    internal static NumericUpDownByOrderOfMagnitude NewNumericUpDownByOrderOfMagnitude(double baseValue, bool fixedWidth)
    {
      NumericUpDownByOrderOfMagnitude rc = new NumericUpDownByOrderOfMagnitude();
      // Without fixedWidth the control keeps its default size rather than the standard 80-unit
      // width.
      if (fixedWidth)
        rc.Size = FixedSize(WidthControlType.OrderOfMagnitude);
      rc.SetBaseValue(baseValue);
      return rc;
    }

    /// <summary>
    /// Returns a <see cref="Label"/> preloaded with a standard style (<see cref="VerticalAlignment.Center"/> placement).
    /// </summary>
    public static Label NewLabel(string text)
    {
      return new Label()
      {
        Text = text,
        VerticalAlignment = VerticalAlignment.Center,
        // Explicitly specify a text alignment for OS X; previously, the alignment got mapped from
        //  HorizontalAlignment.Left, and we want it to map from VerticalAlignment.Center.
        TextAlignment = HostUtils.RunningOnOSX ? TextAlignment.Right : TextAlignment.Left
      };
    }

    /// <summary>
    /// Returns a <see cref="Label"/> that will ordinarily be used as a section separator (i.e., where a GroupBox might have been used).
    /// </summary>
    public static Label NewLabelSeparator(string text)
    {
      // StaticAlignedLabel keeps its alignment when the parent layout changes, unlike the plain
      // Label from NewLabel, and separators are always left-aligned.
      return new StaticAlignedLabel(TextAlignment.Left)
      {
        Text = text,
        VerticalAlignment = VerticalAlignment.Center
      };
    }

    /// <summary>
    /// Same as the single-argument overload but lets the caller choose how long section titles
    /// wrap.
    /// </summary>
    public static Label NewLabelSeparator(string text, WrapMode wrapMode)
    {
      return new StaticAlignedLabel(TextAlignment.Left)
      {
        Text = text,
        VerticalAlignment = VerticalAlignment.Center,
        Wrap = wrapMode
      };
    }

    /// <summary>
    /// Returns an <see cref="ImageButton"/> preloaded with an icon for selecting files from the filesystem.
    /// </summary>
    public static ImageButton NewFileOpenImageButton()
    {
      // The icon is loaded from an embedded resource in this assembly; renaming or moving the
      // resource breaks this lookup.
      return new ImageButton { Image = Icon.FromResource("Rhino.UI.Resources.folderopen.png", typeof(RhinoLayout).Assembly) };
    }

    private static string _DisableColorStylingKey;

    /// <summary>
    /// Built lazily and cached; the key is namespaced by this type's full name so it cannot collide
    /// with other entries in a control's Properties bag.
    /// </summary>
    private static string DisableColorStylingKey => _DisableColorStylingKey ??
      (_DisableColorStylingKey = typeof(RhinoLayout).FullName + ".DisablePanelColorStyling");

    // A special Properties value indicates whether to ignore
    // panel colors specified in the global style for Panels.
    [Flags]
    public enum DisablePanelColorStylingProperty
    {
      /// <summary>
      /// Each single flag must occupy its own bit so flags can be combined and cleared
      /// independently; All sets every bit up to 24, covering any flags added later within that
      /// range.
      /// </summary>
      None = 0b0,
      Foreground = 0b1,
      Background = 0b10,
      All = 0xffffff,
    }

    public static void DisablePanelColorStyling(Control etoControl, DisablePanelColorStylingProperty colorProperty)
    {
      // Storing None is treated as the default, so setting None leaves no entry in the Properties
      // bag; a null control is ignored.
      etoControl?.Properties.Set(DisableColorStylingKey, colorProperty, DisablePanelColorStylingProperty.None);
    }

    public static void DisablePanelColorStyling(Panel panel)
    {
      panel?.Properties.Set(DisableColorStylingKey, DisablePanelColorStylingProperty.All, DisablePanelColorStylingProperty.None);
    }

    public static void EnablePanelColorStyling(Panel panel, bool invalidate = true)
    {
      // Only acts if the key was present, so enabling an already-enabled panel does not restyle or
      // invalidate it.
      if (panel != null && panel.Properties.ContainsKey(DisableColorStylingKey))
      {
        // Update Control's Cascading Styles if Control DisableColorStylingKey property is removed.
        panel.Properties.Remove(DisableColorStylingKey);
        // The key must be removed before restyling so the cascading style pass sees the panel as
        // no longer opted out.
        ApplyPanelHostStyle(panel);
        if (invalidate)
        {
          panel.Invalidate();
        }
      }
    }

    public static void EnablePanelColorStyling(Control control, DisablePanelColorStylingProperty colorProperty, bool invalidate = true)
    {
      DisablePanelColorStylingProperty colorsProperty;
      // Nothing is done when the control is null, has no entry, or holds a value of another type.
      if (control != null && control.Properties.TryGetValue(DisableColorStylingKey, out object value) && value is DisablePanelColorStylingProperty property)
      {
        colorsProperty = property;
      }
      else
      {
        // The early return also prevents restyling a control that never opted out.
        return;
      }      

      // colorProperty binary bit patterns should be unique so you can always AND and NOT to enable individual properties.
      colorsProperty &= ~colorProperty;
      // Once every disabled bit is cleared the entry is removed outright, e.g. All with Foreground
      // and Background both cleared still leaves higher bits set, so only removal of the exact set
      // flags reaches zero.
      if (colorsProperty == 0)
      {
        // Update Control's Cascading Styles if Control DisableColorStylingKey property is removed.
        control.Properties.Remove(DisableColorStylingKey);
      }
      else
      {
        // Update Control's Cascading Styles if Control DisableColorStylingKey property is not zero.
        control.Properties[DisableColorStylingKey] = colorsProperty;
      }

      // Restyling runs after the Properties update in both branches so the new opt-out state is
      // what the style pass reads.
      ApplyPanelHostStyle(control);
      if (invalidate)
      {
        control.Invalidate();
      }
    }

    // calling public Control.UpdatePanelColors() would be preferable, Eto.Control.OnUpdateCascadingStyles is protected.
    // Call a protected Eto.Control.OnUpdateCascadingStyles, but pass it the the user's control (which may be a subclass of Eto.Control). 
    internal static void ApplyPanelHostStyle(Control control)
    {

      // The lookup uses the runtime type, so an override in a subclass is found; if no such method
      // exists the call silently does nothing.
      var updateCascadingStyles = control?.GetType()?.GetMethod("OnUpdateCascadingStyles", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
      // If the control is a label when styles change it will update it's color making it hard to read.
      // OnUpdateCascadingStyles() only applies colors locally (not in subviews) you still need to call UpdatePanelColors() 
      updateCascadingStyles?.Invoke(control, new Type[0]);
    }

    /// <summary>
    /// Reports false with None when the control is null, lacks the key, or stores a value of
    /// another type, so callers can treat None as fully styled.
    /// </summary>
    internal static bool TryGetDisablePanelColorStyling(Eto.Forms.Control etoControl, out DisablePanelColorStylingProperty colorProperty)
    {
      if (etoControl != null && etoControl.Properties.TryGetValue(RhinoLayout.DisableColorStylingKey, out object value)
        && value is DisablePanelColorStylingProperty property)
      {
        colorProperty = property;
        return true;
      }
      else
      {
        colorProperty = DisablePanelColorStylingProperty.None;
        return false;
      }
    }

  }
}

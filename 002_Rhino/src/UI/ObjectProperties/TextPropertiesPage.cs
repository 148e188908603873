/*
 * Object-properties page for annotation text. It creates one TextPanel on first use and binds it
 * to a TextViewModel built from the selected TextObjects. Each property change on the viewmodel is
 * matched by name to a ChangeType, and the new value is read by reflection and applied to every
 * selected object's TextGeometry. Objects are committed inside a single undo record, followed by a
 * view redraw, and only when at least one geometry actually changed. While that commit runs,
 * m_ignore_property_changed is set so that change events raised in the meantime are dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Rhino.UI.Controls;
using Rhino.UI.ViewModels;
using System.ComponentModel;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.DocObjects.Tables;

namespace Rhino.UI.ObjectProperties
{
  public class TextPropertiesPage : ObjectPropertiesPage
  {
    public override string EnglishPageTitle
    {
      get { return "Text"; }
    }

    public override System.Drawing.Icon Icon
    {
      get
      {
        return Rhino.UI.Properties.Resources.prop_text;
      }
    }

    /// <summary>
    /// Gets the control(s) on this page.
    /// </summary>
    TextPanel m_panel;
    public override object PageControl
    {
      get
      {
        // The panel is created once and cached in m_panel, so every access returns the same
        // instance; ViewModelPropertyChanged later invalidates that cached panel.
        return m_panel = m_panel ?? new TextPanel(true);
      }
    }

    public override ObjectType SupportedTypes
    {
      // The page registers for annotation objects, but ShouldDisplay further narrows it to
      // selections that contain TextObjects.
      get { return ObjectType.Annotation; }
    }

    public override bool ShouldDisplay(Rhino.DocObjects.RhinoObject rhObj)
    {
      // The rhObj argument is not used; visibility depends only on whether the current selection
      // yields at least one TextObject, and a null result counts as none.
      TextObject[] lines = GetSelectedObjects<TextObject>();
      return lines != null && lines.Length > 0;
    }

    /// <summary>
    /// Called immediately after the page is created.
    /// You can use this to advanced configure controls or do anything else after
    /// the page exists for the first time.
    /// </summary>
    /// <param name="rhObj"></param>
    public override void InitializeControls(Rhino.DocObjects.RhinoObject rhObj)
    {
      TextObject[] lines = GetSelectedObjects<TextObject>();

      TextPanel panel = PageControl as TextPanel;
      if (panel != null)
      {
        // Each call builds a fresh viewmodel and subscribes to it; the handler gets this viewmodel
        // back as sender and uses its TextObjects as the targets.
        TextViewModel viewmodel = new TextViewModel(lines);
        viewmodel.PropertyChanged += ViewModelPropertyChanged;
        panel.DataContext = viewmodel;
      }
    }

    /// <summary>
    /// Called when a property of the viewmodel changes; applies the change
    /// to the text objects held by the viewmodel.
    /// </summary>
    private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Set by ModifyObjects while changes are committed, so events raised during the commit do
      // not trigger a second round of edits.
      if (m_ignore_property_changed)
        return;

      TextViewModel viewmodel = sender as TextViewModel;
      if (viewmodel == null || viewmodel.TextObjects.Count < 1)
        return;
      // The document is taken from the first text object only, and it is used for nothing beyond
      // this null check before work starts.
      RhinoDoc doc = viewmodel.TextObjects[0].Document;
      if (doc == null)
        return;

      // Property names that match none of the branches below leave the value at None, and the
      // event is then ignored.
      ChangeType which = ChangeType.None;
      if (e.PropertyName ==
          ViewModel.ExtractPropertyName<double>(
          () => viewmodel.TextHeight))
      {
        which = ChangeType.Height;
      }
      else if (e.PropertyName ==
               ViewModel.ExtractPropertyName<string>(
               () => viewmodel.Text))
      {
        which = ChangeType.Text;
      }
      else if (e.PropertyName ==
               ViewModel.ExtractPropertyName<bool?>(
               () => viewmodel.Bold))
      {
        which = ChangeType.Bold;
      }
      else if (e.PropertyName ==
               ViewModel.ExtractPropertyName<bool?>(
               () => viewmodel.Italic))
      {
        which = ChangeType.Italic;
      }
      else if (e.PropertyName ==
               ViewModel.ExtractPropertyName<string>(
               () => viewmodel.FontFaceName))
      {
        which = ChangeType.FontFace;
      }
      else if (e.PropertyName ==
               ViewModel.ExtractPropertyName<int>(
               () => viewmodel.SelectedMaskTypeIndex))
      {
        which = ChangeType.MaskSource;
      }
      else if (e.PropertyName ==
               ViewModel.ExtractPropertyName<System.Drawing.Color>(
               () => viewmodel.MaskColor))
      {
        which = ChangeType.MaskColor;
      }
      else if (e.PropertyName ==
               ViewModel.ExtractPropertyName<double>(
               () => viewmodel.MaskOffset))
      {
        which = ChangeType.MaskBorder;
      }
      else if (e.PropertyName ==
               ViewModel.ExtractPropertyName<int>(
               //RH-30875 recompute h or v justification independently
               () => viewmodel.JustifyHorizontalIndex))
      {
        // Both justification indices share Justify; which axis changed is told apart further down
        // by comparing the property name.
        which = ChangeType.Justify;
      }
      else if (e.PropertyName ==
         ViewModel.ExtractPropertyName<int>(
         //RH-30875 recompute h or v justification independently
         () => viewmodel.JustifyVerticalIndex))
      {
        which = ChangeType.Justify;
      }

      if (which != ChangeType.None)
      {
        // The new value is read back from the viewmodel property named in the event rather than
        // taken from the event args, which carry only the name.
        System.Reflection.PropertyInfo pinfo =
            viewmodel.GetType().GetProperty(e.PropertyName);
        if (pinfo == null)
          return;
        // Both justification indices map to Justify; the index (Left, Center, Right or Top,
        // Middle, Bottom) is handed on as its TextJustification flag, and no choice as nothing.
        object o = pinfo.GetValue(viewmodel);
        // Example: JustifyVerticalIndex 1 becomes TextJustification.Middle, and
        // JustifyHorizontalIndex 2 becomes Right; an index of -1 or 3 becomes null, which
        // ModifyObjects treats as no change.
        if (which == ChangeType.Justify)
          o = (int)o < 0 || (int)o > 2 ? null : (object)(e.PropertyName == nameof(viewmodel.JustifyHorizontalIndex)
            ? new[] { TextJustification.Left, TextJustification.Center, TextJustification.Right }
            : new[] { TextJustification.Top, TextJustification.Middle, TextJustification.Bottom })[(int)o];

        // A check for doc == null occurs in ModifyObjects
        // so no need to check before hand.
        ModifyObjects(which, o, viewmodel.TextObjects);

        // The panel is repainted after each applied change, whether or not any geometry actually
        // differed.
        if (m_panel != null)
          m_panel.Invalidate();
      }
    }

    /// <summary>
    /// During change events triggered by a viewmodel containing the original
    /// values, this is set to 'true' to prevent PropertyChanged from accidentally
    /// recursive change.
    /// </summary>
    bool m_ignore_property_changed;

    /// <summary>
    /// Handles all changes occurring to TextObjects using the
    /// changetype enum value to determine operation to perform.
    /// </summary>
    void ModifyObjects(ChangeType which, object newValue,
        List<TextObject> textObjects)
    {
      // an additional level of protection is performed before we call this function.
      if (textObjects.Count < 1 || newValue == null)
      {
        // A null value arrives, for example, from an out-of-range justification index or a
        // non-string face name; nothing is modified.
        return;
      }

      RhinoDoc doc = textObjects[0].Document;
      if (doc == null) return; // When the doc is null, the redraw cannot occur.

      // Set when any object's geometry differs from the new value; it alone decides whether an
      // undo record, commit and redraw happen.
      bool redraw = false;

      {
        foreach (var textObj in textObjects)
        {
          var geometry = textObj.TextGeometry;
          switch (which)
          {
            case ChangeType.AnnotativeScale:
              {
                bool value = (bool)newValue;
                if (geometry.AnnotativeScalingEnabled != value)
                {
                  geometry.AnnotativeScalingEnabled = value;
                  redraw = true;
                }
                break;
              }

            case ChangeType.Bold:
              {
                bool value = (bool)newValue;
                // Fonts are shared table entries, so the font itself is never edited; FindOrCreate
                // returns the index of a font with the same face and italic setting and the
                // requested bold, and only the geometry's FontIndex is repointed.
                var font = doc.Fonts[geometry.FontIndex];
                if (font.Bold != value)
                {
                  int index = doc.Fonts.FindOrCreate(font.FaceName, value, font.Italic);
                  geometry.FontIndex = index;
                  redraw = true;
                }
                break;
              }

            case ChangeType.Italic:
              {
                bool value = (bool)newValue;
                var font = doc.Fonts[geometry.FontIndex];
                if (font.Italic != value)
                {
                  int index = doc.Fonts.FindOrCreate(font.FaceName, font.Bold, value);
                  geometry.FontIndex = index;
                  redraw = true;
                }
                break;
              }

            case ChangeType.FontFace:
              {
                string value = newValue as string;
                var font = doc.Fonts[geometry.FontIndex];
                // The comparison ignores case, so changing "arial" to "Arial" counts as no change
                // and leaves the font index alone.
                if (value != null && string.Compare(value, font.FaceName, StringComparison.OrdinalIgnoreCase) != 0)
                {
                  int index = doc.Fonts.FindOrCreate(value, font.Bold, font.Italic);
                  geometry.FontIndex = index;
                  redraw = true;
                }
                break;
              }
            case ChangeType.Height:
              {
                double value = (double)newValue;
                // Zero or negative heights are ignored, as are values within ZeroTolerance of the
                // current height.
                if (value > 0.0 && !RhinoMath.EpsilonEquals(value, geometry.TextHeight, RhinoMath.ZeroTolerance))
                {
                  geometry.TextHeight = value;
                  redraw = true;
                }

                break;
              }
            case ChangeType.Justify:
              {
                //RH-30875 - use the vm value directly; the object's other axis is kept
                const TextJustification horizontal = TextJustification.Left | TextJustification.Center | TextJustification.Right;
                TextJustification justification = (TextJustification)newValue;
                // If the new flag is horizontal, the object's non-horizontal bits are kept;
                // otherwise its horizontal bits are kept. Example: an object at Left|Bottom that
                // receives Center ends up at Center|Bottom.
                justification |= geometry.Justification & ((justification & horizontal) != 0 ? ~horizontal : horizontal);
                if (geometry.Justification != justification)
                {
                  geometry.Justification = justification;
                  redraw = true;
                }
                break;
              }
            case ChangeType.MaskBorder:
              {
                double value = (double)newValue;
                // Unlike height, an offset of exactly zero is accepted; only negative values are
                // rejected.
                if (value >= 0.0 && !RhinoMath.EpsilonEquals(value, geometry.MaskOffset, RhinoMath.ZeroTolerance))
                {
                  geometry.MaskOffset = value;
                  redraw = true;
                }

                break;
              }
            case ChangeType.MaskColor:
              {
                System.Drawing.Color value = (System.Drawing.Color)newValue;
                if (geometry.MaskColor != value)
                {
                  geometry.MaskColor = value;
                  redraw = true;
                }

                break;
              }
            case ChangeType.MaskSource:
              {
                // Index 0 turns the mask off, 1 turns it on using the viewport color, and 2 turns
                // it on using the explicit mask color. Any other positive index turns the mask on
                // without touching the color source.
                int value = (int)newValue;
                if (value == 0 && geometry.MaskEnabled)
                {
                  geometry.MaskEnabled = false;
                  redraw = true;
                }
                else if (value > 0 && !geometry.MaskEnabled)
                {
                  geometry.MaskEnabled = true;
                  redraw = true;
                }
                if (value == 1 && !geometry.MaskUsesViewportColor)
                {
                  geometry.MaskUsesViewportColor = true;
                  redraw = true;
                }
                if (value == 2 && geometry.MaskUsesViewportColor)
                {
                  geometry.MaskUsesViewportColor = false;
                  redraw = true;
                }
                break;
              }
            case ChangeType.Text:
              {
                string value = newValue as string;
                // Blank or whitespace-only text is ignored, as is a value equal to either the
                // current plain text or the current formula.
                if (!string.IsNullOrWhiteSpace(value) && value != geometry.Text && value != geometry.TextFormula)
                {
                  // Text containing "%<" is stored as a formula, and everything else is stored as
                  // plain text.
                  if (value.Contains("%<"))
                    geometry.TextFormula = value;
                  else
                    geometry.Text = value;

                  redraw = true;
                }
                break;
              }
          }
        }

        {
          if (redraw)
          {
            // Raised before CommitChanges so that property notifications produced by the commit
            // are ignored by ViewModelPropertyChanged.
            m_ignore_property_changed = true;

            uint sn = doc.BeginUndoRecord("Object properties Text change");
            // Commit, undo-record close and redraw all depend on BeginUndoRecord returning a
            // nonzero serial number.
            if (sn > 0)
            {
              var objarray = textObjects.ToArray();
              foreach (var obj in objarray)
                obj.CommitChanges();

              doc.EndUndoRecord(sn);
              doc.Views.Redraw();
            }
          }
          // The flag is cleared on every normal return path through this block, including when
          // nothing changed.
          m_ignore_property_changed = false;
        }
      }
    }

    /// <summary>
    /// Lists the properties I tie into.
    /// </summary>
    enum ChangeType
    {
      /// <summary>
      /// None means the changed property is not one this page handles; ViewModelPropertyChanged
      /// never passes it to ModifyObjects.
      /// </summary>
      None,
      FontFace,
      Bold,
      Italic,
      Text,
      Height,
      Justify,
      MaskSource,
      MaskColor,
      MaskBorder,
      AnnotativeScale,
    }
  }
}

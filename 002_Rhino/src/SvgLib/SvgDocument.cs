/*
 * Holds an SVG root's settings (size, version, fills, strokes, transforms, unrecognised
 * attributes) together with an ordered list of child elements and a list of definitions. Elements
 * are found by their Guid Id, not by reference, and list order is stacking order: index 0 is the
 * back and the end is the top. Copy builds a new document with new lists that still hold the same
 * element and definition objects.
 */
#nullable enable
using SvgLib.Attributes;
using SvgLib.Definitions;
using SvgLib.Shapes;
using svglib.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;

using Eto.Drawing;
using SvgLib.Helpers;

namespace SvgLib;

internal class SvgDocument : ISvgElement
{
  public string Name => "svg";
  public Guid Id { get; set; }

  // Attributes for Rendering

  internal double Width { get; set; } = 48;
  internal double Height { get; set; } = 48;

  internal string Version { get; private set; } = "1.1";

  internal string Filename { get; set; } = string.Empty;

  public ISFill      Fill        { get; set; } = ColorFill.None;
  public ISFill      FillDark    { get; set; } = ColorFill.None;
  public ISFill      Stroke      { get; set; } = new ColorFill(Colors.Transparent);
  public ISFill      StrokeDark  { get; set; } = new ColorFill(Colors.Transparent);

  public StrokeLineCap  StrokeLineCap  { get; set; } = StrokeLineCap.Square;
  public StrokeLineJoin StrokeLineJoin { get; set; } = StrokeLineJoin.Miter;
  public double         StrokeWidth    { get; set; } = 0;

  public List<UnknownAttribute>   UnknownAttributes { get; set; } = new();
  public List<ISvgTransform> Transforms { get; set; } = new();

  // Internal Elements used for dictionary and definitions within the SVG
  private List<ISvgElement>  SvgElements { get; set; } = new();
  private List<SvgDefinition> SvgDefinitions { get; set; } = new();

  internal SvgDocument() : this(48, 48, "1.1") { }
  /// <summary>
  /// Each construction assigns a fresh Guid, so a Copy gets an Id different from its source.
  /// </summary>
  internal SvgDocument(double width = 48, double height = 48, string version = "1.1") {
    Width = width;
    Height = height;
    Version = version;
    Id = Guid.NewGuid();
  }

  /// <summary>
  /// Adds a new Element to the Top of the Document
  /// </summary>
  /// <param name="element">Element to Add</param>
  internal void AddElementToTop(ISvgElement element) {
    // Appending at the end of the list is what puts the element on top, because later entries sit
    // above earlier ones.
    SvgElements.Add(element);
  }

  internal bool ShiftElementToBack(int index) => ShiftElement(index, 0);
  /// <summary>
  /// Matches by Id and moves only the first match; returns false when no element has that Id.
  /// </summary>
  internal bool ShiftElement(ISvgElement element, int newIndex) {
    for (int i = 0; i < SvgElements.Count; i++) {
      ISvgElement item = SvgElements[i];
      if (!item.Id.Equals(element.Id)) { continue; }
      return ShiftElement(i, newIndex);
    }

    return false;
  }
  /// <summary>
  /// Returns false when either index is out of range and true without changes when they are equal.
  /// With [A,B,C], ShiftElement(0,2) removes A to get [B,C], then inserts at 2 to get [B,C,A], so
  /// indexTo counts positions after the removal.
  /// </summary>
  internal bool ShiftElement(int indexFrom, int indexTo) {
    if (indexFrom < 0) { return false; }
    if (indexTo < 0) { return false; }
    if (SvgElements.Count <= indexFrom) { return false; }
    if (!(SvgElements.Count > indexTo)) { return false; }
    if (indexFrom == indexTo) { return true; }

    ISvgElement item = SvgElements[indexFrom];
    SvgElements.RemoveAt(indexFrom);
    SvgElements.Insert(indexTo, item);

    return true;
  }

  internal IReadOnlyList<ISvgElement> GetElements() => SvgElements;

  /// <summary>
  /// OfType filters by runtime type and keeps stacking order; the result is a new list, so editing
  /// it leaves the document unchanged.
  /// </summary>
  internal List<TElement> GetElements<TElement>() where TElement : ISvgElement
    => SvgElements.OfType<TElement>().ToList() ?? new() ;

  internal SvgDocument Copy() {
    return new SvgDocument(this.Width, this.Height, this.Version) {
      Fill            = this.Fill,
      FillDark        = this.FillDark,
      Stroke          = this.Stroke,
      StrokeDark      = this.StrokeDark,
      StrokeWidth     = this.StrokeWidth,
      UnknownAttributes = new List<UnknownAttribute>(this.UnknownAttributes),
      SvgElements = new List<ISvgElement>(this.SvgElements),
      SvgDefinitions = new List<SvgDefinition>(this.SvgDefinitions)
    };
  }

  /// <summary>
  /// Only the first element with a matching Id is removed; nothing happens when none match.
  /// </summary>
  internal void RemoveElement(ISvgElement element) {
    for (int i = 0; i < SvgElements.Count; i++) {
      ISvgElement item = SvgElements[i];
      if (!item.Id.Equals(element.Id)) { continue; }
      SvgElements.RemoveAt(i);
      return;
    }
  }
  /// <summary>
  /// The new element takes the old one's position; a null argument or an unmatched Id leaves the
  /// list unchanged.
  /// </summary>
  internal void ReplaceElement(ISvgElement element) {
    if (element is null) { return; }

    for (int i = 0; i < SvgElements.Count; i++) {
      ISvgElement item = SvgElements[i];
      if (!item.Id.Equals(element.Id)) { continue; }
      SvgElements.RemoveAt(i);
      SvgElements.Insert(i, element);
      return;
    }
  }
}

/*
 * Placeholder ISvgObject for parsed elements that are to be ignored, with every instance
 * interchangeable with any other.
 */
namespace Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;

/// <summary>
/// ISvgObject that is used to ignore parsed elements
/// </summary>
internal struct SIgnoreElement : ISvgObject, System.IEquatable<SIgnoreElement>
{
  public string Name => "ignore";
  public int UniqueId { get; set; } = -1;
  public string Id { get; set; } = string.Empty;

  public SIgnoreElement()
  {
    // No id is drawn from SvgElementIds here, unlike the shape elements, so ignored elements keep
    // -1.
    UniqueId = -1;
    Id = string.Empty;
  }

  /// <summary>
  /// Every ignore element equals every other, so GetHashCode returns one constant to stay
  /// consistent with this.
  /// </summary>
  public readonly bool Equals(SIgnoreElement other)
  {
    return true;
  }

  public override bool Equals(object? obj)
  {
    if (obj is SIgnoreElement obj2)
      return Equals(obj2);

    return false;
  }

  public override int GetHashCode()
  {
    return 12345;
  }

  public override string ToString() => "Ignore";
}

// Stand-in for the CAD host's Variant: holds one value and converts it on request.
namespace Rhino.Render
{
  using System;
  public class Variant : IConvertible
  {
    readonly object m_value;
    public Variant(object value) { m_value = value is Variant v ? v.m_value : value; }
    public object Value => m_value;
    public enum Types { Null, Bool, Integer, Float, Double, String, Guid, Other }
    public Types Type => m_value == null ? Types.Null : m_value is bool ? Types.Bool : m_value is int ? Types.Integer : m_value is float ? Types.Float : m_value is double ? Types.Double : m_value is string ? Types.String : m_value is Guid ? Types.Guid : Types.Other;
    public object AsObject() => m_value;
    public bool IsNull => m_value == null;
    /// <summary>True when the value differs across the selection it was read from.</summary>
    public bool Varies { get; set; }
    public Guid ToGuid() => m_value is Guid g ? g : m_value is string s && Guid.TryParse(s, out var p) ? p : Guid.Empty;
    public Rhino.Geometry.Transform ToTransform() => m_value is Rhino.Geometry.Transform t ? t : Rhino.Geometry.Transform.Identity;
    public Rhino.Geometry.Vector2d ToVector2d() => m_value is Rhino.Geometry.Vector2d v ? v : default(Rhino.Geometry.Vector2d);
    public bool ToBoolean() => ToBoolean(null);
    public override string ToString() => Convert.ToString(m_value);
    public TypeCode GetTypeCode() => Convert.GetTypeCode(m_value);
    public bool ToBoolean(IFormatProvider provider) => Convert.ToBoolean(m_value, provider);
    public byte ToByte(IFormatProvider provider) => Convert.ToByte(m_value, provider);
    public char ToChar(IFormatProvider provider) => Convert.ToChar(m_value, provider);
    public DateTime ToDateTime(IFormatProvider provider) => Convert.ToDateTime(m_value, provider);
    public decimal ToDecimal(IFormatProvider provider) => Convert.ToDecimal(m_value, provider);
    public double ToDouble(IFormatProvider provider) => Convert.ToDouble(m_value, provider);
    public short ToInt16(IFormatProvider provider) => Convert.ToInt16(m_value, provider);
    public int ToInt32(IFormatProvider provider) => Convert.ToInt32(m_value, provider);
    public long ToInt64(IFormatProvider provider) => Convert.ToInt64(m_value, provider);
    public sbyte ToSByte(IFormatProvider provider) => Convert.ToSByte(m_value, provider);
    public float ToSingle(IFormatProvider provider) => Convert.ToSingle(m_value, provider);
    public string ToString(IFormatProvider provider) => Convert.ToString(m_value, provider);
    public object ToType(Type conversionType, IFormatProvider provider) => Convert.ChangeType(m_value, conversionType, provider);
    public ushort ToUInt16(IFormatProvider provider) => Convert.ToUInt16(m_value, provider);
    public uint ToUInt32(IFormatProvider provider) => Convert.ToUInt32(m_value, provider);
    public ulong ToUInt64(IFormatProvider provider) => Convert.ToUInt64(m_value, provider);
    public uint ToUInt32() => ToUInt32(null);
  }
}

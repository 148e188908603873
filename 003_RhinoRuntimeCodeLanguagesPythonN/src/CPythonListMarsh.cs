/*
 * Converts .NET generic lists into CPython list objects for input to the engine, optionally
 * running an item converter over each element first. Cast handles only the In direction. It holds
 * the engine's GIL while TryMarshInputList builds the list, marshalling every item through one
 * shared marshal context.
 */
using System;
using Rhino.Runtime.Code.Execution;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
  public class CPythonListMarsh : ParamValueCollectionConverter, IParamValueMarshaller, IParamValueConverter
  {
    protected readonly CPythonEngine m_engine;
    protected readonly IParamValueConverter m_itemConverter;
    /// <summary>
    /// True only when the second constructor supplied an item converter; the first constructor
    /// leaves m_itemConverter null.
    /// </summary>
    protected readonly bool m_hasConverter;

    public CPythonListMarsh(CPythonEngine engine)
      : base(new ParamConverterIdentity(
          new Guid("8483ee1c-d6ad-42de-a9bd-f18fb037dda5"),
          "CPython List Converter",
          "teltera.rhinocode.cpython"),
        ParamType.Any, ParamType.Any)
    {
      m_engine = engine;
      Category = "Data Structures";
      Description = "Converts given enumerable to a CPython \"list\"";
    }

    public CPythonListMarsh(CPythonEngine engine, IParamValueConverter itemConverter)
      : this(engine)
    {
      m_itemConverter = itemConverter;
      m_hasConverter = true;
      Description = "Converts to and from CPython \"list\" " +
                    $"and applies \"{itemConverter.Id.Name}\" converter to each item of given enumerable";
    }

    public override bool Cast(ConvertDirection direction, object data, out object target)
    {
      // Strings are declined before the direction check, so they return false instead of reaching
      // the throw below.
      if (data is string)
      {
        target = null;
        return false;
      }
      if (ConvertDirection.Out == direction)
      {
        target = null;
        return false;
      }

      // The GIL is held for the whole build, and the using block releases it even when the
      // exception below is thrown.
      using (m_engine.GIL())
      {
        if (TryMarshInputList(data, out var pyList))
        {
          target = pyList;
          return true;
        }

        // Non-null input that is not a List<> throws rather than returning false. Null input also
        // ends here and is reported as typeof(object).
        throw new ParamConvertException(data?.GetType() ?? typeof(object), this);
      }
    }

    private bool TryMarshInputList(object data, out object pyList)
    {
      pyList = null;

      if (data is null) return false;

      if (ParamType.IsGenericType(data.GetType(), typeof(System.Collections.Generic.List<>)))
      {
        dynamic pyObj = m_engine.CreatePyList();
        // One context is shared by every item of this list.
        object ctx = m_engine.CreateMarshContext();

        foreach (var obj in (System.Collections.IEnumerable) data)
        {
          object item = obj;
          // When the item converter returns false, the original item is marshalled unchanged.
          if (m_hasConverter && m_itemConverter.Cast(ConvertDirection.In, item, out var newItem))
          {
            item = newItem;
          }

          object pyItem = m_engine.MarshInput(item, ctx);
          pyObj.append(pyItem);
        }

        pyList = pyObj;
        return true;
      }

      return false;
    }
  }
}

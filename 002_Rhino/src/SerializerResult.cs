/*
 * Holds the outcome of a serialization step: a result code and a list of error messages. Implicit
 * conversions to and from bool let callers write return false or if (!result). AsResult recomputes
 * the code from the logged errors.
 */
using System;
using System.Collections.Generic;

internal record SerializerResult
{
  public SerializerResult()
  {
  }

  public SerializerResult(Exception ex) : this()
  {
    InternalErrors.Add(ex.Message);
    Result = SerializerResultCode.Failure;
  }

  private List<string> InternalErrors { get; } = new List<string>();

  public IReadOnlyCollection<string> Errors => InternalErrors;

  public bool HasErrors => Errors.Count != 0;

  public SerializerResultCode Result { get; set; } = SerializerResultCode.Failure;

  public void Log(string error) => InternalErrors.Add(error);

  public SerializerResult AsResult()
  {
    var result = new SerializerResult();

    foreach (string error in Errors)
    {
      result.Log(error);
    }

    // A copy with no errors is Success; for example, two logged errors give SuccessWithErrors with
    // both messages copied over.
    result.Result = Errors.Count switch
    {
      0 => SerializerResultCode.Success,
      > 0 => SerializerResultCode.SuccessWithErrors,
      _ => SerializerResultCode.Failure,
    };

    return result;
  }

  /// <summary>
  /// Both success codes count as true, so a result that carries logged errors still passes an if
  /// check.
  /// </summary>
  public static implicit operator bool(SerializerResult result)
  {
    return result.Result switch
    {
      SerializerResultCode.Success => true,
      SerializerResultCode.SuccessWithErrors => true,
      _ => false,
    };
  }

  public static implicit operator SerializerResult(bool value) => new SerializerResult
  {
    Result = value ? SerializerResultCode.Success : SerializerResultCode.Failure
  };
}

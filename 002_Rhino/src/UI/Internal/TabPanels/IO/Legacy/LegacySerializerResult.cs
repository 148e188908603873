/*
 * Collects error messages from a legacy serializer run together with an outcome level. Callers log
 * errors as they go, and AsResult turns them into a final outcome. Implicit conversions let the
 * result be used as a bool and built from one.
 */
using System;
using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy;


record LegacySerializerResult {
  readonly List<string> _errors = [];
  /// <summary>
  /// A new instance counts as failed until Result is set.
  /// </summary>
  LegacyResult _result = LegacyResult.Failure;

  public LegacySerializerResult() {
  }

  /// <summary>
  /// Keeps only the exception message as the single logged error.
  /// </summary>
  public LegacySerializerResult(Exception ex) : this() {
    _errors.Add(ex.Message);
    Result = LegacyResult.Failure;
  }

  public void Log(string error) => _errors.Add(error);

  public IReadOnlyCollection<string> Errors => _errors;
  public bool HasErrors => Errors.Count > 0;
  public LegacyResult Result {
    get => _result;
    set => _result = value;
  }

  /// <summary>
  /// Returns a copy of the logged errors with the result derived from them
  /// </summary>
  public LegacySerializerResult AsResult() {
    // The outcome depends only on the error count and not on the current Result. Zero errors gives
    // Success, and two logged errors give SuccessWithErrors.
    var newResult =
    new LegacySerializerResult() {
      Result = Errors switch {
        { Count: 0 } => LegacyResult.Success,
        { Count: > 0 } => LegacyResult.SuccessWithErrors,
        _ => LegacyResult.Failure
      }
    };
    foreach(string error in Errors) {
      newResult.Log(error);
    }
    return newResult;
  }

  /// <summary>
  /// Looks at the result to see if success or not
  /// </summary>
  public static implicit operator bool(LegacySerializerResult result) =>
     result.Result switch {
       LegacyResult.Success => true,
       LegacyResult.SuccessWithErrors => true,
       _ => false
     };
  /// <summary>
  /// true becomes Success and false becomes Failure, with no errors logged.
  /// </summary>
  public static implicit operator LegacySerializerResult(bool value) =>
    new LegacySerializerResult() {
      Result = value ? LegacyResult.Success : LegacyResult.Failure
    };
}

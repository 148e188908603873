/*
 * Defines an attribute, usable on any target, that tags code with a reason value and a free-text
 * explanation; every constructor leaves Explanation non-null.
 */
using System;

namespace Rhino.UI.Internal.TabPanels
{
  [AttributeUsage(AttributeTargets.All)]
  class RefactorAttribute : Attribute
  {
    public RefactorReasons Reason { get; }
    public string Explanation { get; }

    public RefactorAttribute(RefactorReasons reason = RefactorReasons.None) : this(reason, "")
    {
      Reason = reason;
    }

    /// <summary>
    /// Chaining through the reason-only constructor sets Reason to None and Explanation to empty
    /// before this body replaces Explanation.
    /// </summary>
    public RefactorAttribute(string explanation = "") : this(RefactorReasons.None)
    {
      Explanation = explanation ?? string.Empty;
    }

    public RefactorAttribute(RefactorReasons reason = RefactorReasons.None, string explanation = "")
    {
      Reason = reason;
      Explanation = explanation ?? string.Empty;
    }
  }
}

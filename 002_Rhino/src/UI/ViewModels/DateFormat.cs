using Eto.Drawing;
using Eto.Forms;
using System;

namespace Rhino.UI.ViewModels
{
  /// <summary>
  /// Pairs a date format string with one sample date so a list can show how each format renders.
  /// </summary>
  class DateFormat
  {
    private DateTime m_date;
    public DateFormat(string format, DateTime date)
    {
      Format = format;
      m_date = date;
    }
    /// <summary>
    /// Wrap ToString method so list will work during data binding
    /// </summary>
    public string ListString => ToString();
    public string Format { get; }
    /// <summary>
    /// Format goes straight to DateTime.ToString, so an invalid custom format throws here.
    /// </summary>
    public override string ToString() => m_date.ToString(Format);
  }
}

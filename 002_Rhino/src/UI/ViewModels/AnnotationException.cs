/*
 * Declares an exception subclass whose three constructors only pass message and inner exception to
 * Exception.
 */
using System;

namespace Rhino.UI.ViewModels
{
  public class AnnotationException : Exception
  {
    public AnnotationException() { }
    public AnnotationException(string msg) : base(msg) { }
    public AnnotationException(string msg, Exception inner) : base(msg, inner) { }
  }
}

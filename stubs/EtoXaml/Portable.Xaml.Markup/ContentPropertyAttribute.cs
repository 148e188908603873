// Stand-in for Portable.Xaml's ContentPropertyAttribute (Portable.Xaml is not served by NuGet): names the
// property that the child elements of a markup element go into; XamlReader reads it.
using System;

namespace Portable.Xaml.Markup
{
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
  public sealed class ContentPropertyAttribute : Attribute
  {
    public ContentPropertyAttribute(string name)
    {
      Name = name;
    }

    public string Name { get; }
  }
}

/*
 * Adds conversion of a native section handle into an Eto control.
 */
using System;
using Eto.Forms;

namespace Rhino.UI.Runtime;

interface IPlatformServiceExtension
{
  Control ToEtoControlFromSection(IntPtr nativeSectionHandle);
}

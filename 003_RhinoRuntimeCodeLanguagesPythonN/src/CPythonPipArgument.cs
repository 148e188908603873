/*
 * Immutable value that pairs the text of one pip argument with its kind and an editable flag, all
 * set by the constructor.
 */
using Rhino.Runtime.Code;
using Rhino.Runtime.Code.Execution;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
	public readonly struct CPythonPipArgument
    {
		public CPythonPipArgumentKind Kind { get; }
		public string Text { get; }
		public bool Editable { get; }
		public CPythonPipArgument(CPythonPipArgumentKind kind, string text, bool editable) {
			Kind = kind;
			Text = text;
			Editable = editable;
		}
    }
}

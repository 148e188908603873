/// <summary>
/// Enumerations for serializer results, command outcomes and toolbar tab placement. Each one has
/// None as its zero default.
/// </summary>
internal enum SerializerResultCode
{
    None,
    Failure,
    SuccessWithErrors,
    Success
}

namespace Rhino.Toolbars
{
    internal enum CommandResult
    {
        None,
        Success,
        Failure,
        Exception
    }

    internal enum ToolbarTabOrientation
    {
        None,
        Top,
        Bottom,
        Left,
        Right,
        Inside,
        Outside
    }
}

namespace XEto;

/// <summary>
/// An interface that can be assigned to an Eto Control which tells the XEtoDialog to start its edit routine when
/// the control is double clicked
/// </summary>
public interface IXEtoControl
{
    /// <summary>
    /// Called if the control is double clicked.
    /// </summary>
    void OnEdit();
}

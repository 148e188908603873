using System;
using System.Collections.Generic;
using System.Xml;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
  /// <summary>
  /// Legacy serializer that was used to read files before move to v9
  /// </summary>
  abstract class RhinoXmlFileSerializer
  {
    /// <summary>
    /// Gets the path to the file being serialized to or from
    /// </summary>
    public string FilePath { get; protected set; } = string.Empty;

    /// <summary>
    /// Serialzier result, will be appended to by errors as serialization proceeds
    /// </summary>
    protected SerializerResult Result { get; set; } = new SerializerResult(Severity.Err);

    /// <summary>
    /// Errors that have been recorded during serialization
    /// </summary>
    public IReadOnlyCollection<LogMessage> Errors => Result?.Messages ?? Array.Empty<LogMessage>();

    /// <summary>
    /// Log an exception to the <see cref="Result"/>
    /// </summary>
    /// <param name="ex"></param>
    protected void Log(Exception ex) => (Result ??= new SerializerResult(Severity.Err)).Log(ex);

    /// <summary>
    /// Log a message to the <see cref="Result"/>
    /// </summary>
    /// <param name="message"></param>
    protected void Log(string message) => (Result ??= new SerializerResult(Severity.Err)).Log(message, Severity.Err);

    /// <summary>
    /// Log a message to the <see cref="Result"/>
    /// </summary>
    /// <param name="message"></param>
    /// <param name="severity"></param>
    protected void Log(string message, Severity severity) => (Result ??= new SerializerResult(Severity.Err)).Log(message, severity);

    /// <summary>
    /// Log a message to the <see cref="Result"/>
    /// </summary>
    /// <param name="message"></param>
    protected void Log(LogMessage message) => (Result ??= new SerializerResult(Severity.Err)).Log(message);

    /// <summary>
    /// Log that a XmlNode is unknown by the serializer.
    /// </summary>
    /// <param name="xmlNode"></param>
    protected void LogUnknown(XmlNode xmlNode) => Log($"{GetType().Name} : Element {xmlNode.Name} is Unknown");
  }
}

/*
 * Presents a .NET Stream to Python as a file-like object for stdout or stderr. The lowercase
 * members follow Python's file method names. Write calls encode the string with OutputEncoding
 * (UTF-8 by default) and pass the bytes to the wrapped stream. Reading is not supported: CanRead
 * is false and Read returns 0. Disposing drops the wrapped stream, after which writes and flushes
 * do nothing and Length, Position and Seek report 0.
 */
using System.IO;
using System.Text;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
  /// <summary>
  /// <see cref="Stream"/> adaptor for Python.
  /// </summary>
  /// <remarks>
  /// https://stackoverflow.com/questions/42767402/how-to-redirect-stdout-stderr-to-a-c-sharp-stream-in-python-using-net
  /// </remarks>
  public class CPythonStream : Stream
  {
    public static CPythonStream CreateOutput(Stream stream)
    {
      // fileno() reports the STDOUT descriptor value for this instance.
      return new CPythonStream(stream, (int) PythonStreamFD.STDOUT);
    }

    public static CPythonStream CreateError(Stream stream)
    {
      return new CPythonStream(stream, (int) PythonStreamFD.STDERR);
    }

    protected Stream m_stream;
    /// <summary>
    /// Stays -1 only until the constructor assigns it; both factory methods pass a real descriptor.
    /// </summary>
    protected readonly int m_fileno = -1;

    public Encoding OutputEncoding { get; set; } = Encoding.UTF8;

    private CPythonStream(Stream stream, int fileno)
    {
      m_stream = stream;
      m_fileno = fileno;
    }

    /// <summary>
    /// Always reports that the stream is not a terminal.
    /// </summary>
    public bool isatty() => false;

    public void flush() => Flush();

    public string read(int size = -1) => readline(size);

    public string readline(int size = -1)
    {
      byte[] buffer = new byte[1024];
      Read(buffer, 0, 1024);
      Read(buffer, 0, 1024);

      return OutputEncoding.GetString(buffer);
    }

    public void write(string content)
    {
      // Under UTF-8, a one-character string such as "é" becomes two bytes.
      byte[] buffer = OutputEncoding.GetBytes(content);
      Write(buffer, 0, buffer.Length);
    }

    public int fileno() => m_fileno;

    public override bool CanRead => false;
    public override bool CanWrite => true;
    public override bool CanSeek => false;
    /// <summary>
    /// Returns 0 when there is no wrapped stream, for example after disposal.
    /// </summary>
    public override long Length => m_stream?.Length ?? 0;

    public override long Position
    {
      get => m_stream?.Position ?? 0;
      set
      {
        if (m_stream is null)
          return;

        m_stream.Position = value;
      }
    }

    public override long Seek(long offset, SeekOrigin origin) => m_stream?.Seek(offset, origin) ?? 0;
    public override void SetLength(long value) => m_stream.SetLength(value);
    public override int Read(byte[] buffer, int offset, int count) => 0;
    public override void Write(byte[] buffer, int offset, int count) => m_stream?.Write(buffer, offset, count);
    public override void Flush() => m_stream?.Flush();

    protected override void Dispose(bool disposing)
    {
      // Only clears the reference. The wrapped stream is not disposed here, so its owner stays
      // responsible for it.
      if (disposing)
        m_stream = null;

      base.Dispose(disposing);
    }
  }
}

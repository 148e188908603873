// Stand-in for an Eto platform (no Eto platform package is served): message boxes and common dialogs
// (written to the output, answered with their default; a file dialog with Platform.FileDialogAnswers
// when queued), the clipboard (in memory), screens and folders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Eto.Drawing;
using Eto.Forms;

namespace Eto.Headless.Handlers
{
  public class MessageBoxHandler : HeadlessHandler
  {
    /// <summary>
    /// Shows nothing and waits for no one, unlike a real Eto platform, which shows a modal message
    /// box until the user answers. Here the answer comes from DefaultButton: No or Cancel give that
    /// result, and any other default gives Ok for OK and OKCancel buttons and Yes for the other
    /// button sets.
    /// </summary>
    public DialogResult ShowDialog(Control parent)
    {
      var buttons = Get<MessageBoxButtons>("Buttons");
      DialogResult result;
      switch (Get<MessageBoxDefaultButton>("DefaultButton"))
      {
        case MessageBoxDefaultButton.No:
          result = DialogResult.No;
          break;
        case MessageBoxDefaultButton.Cancel:
          result = DialogResult.Cancel;
          break;
        default:
          result = buttons == MessageBoxButtons.OK || buttons == MessageBoxButtons.OKCancel ? DialogResult.Ok : DialogResult.Yes;
          break;
      }
      ScreenWriter.WriteLine($"[MessageBox] {Get<MessageBoxType>("Type")} \"{Get<string>("Caption")}\": {Get<string>("Text")} ({buttons}) -> {result}");
      return result;
    }
  }

  public class CommonDialogHandler : HeadlessHandler
  {
    /// <summary>
    /// Opens no dialog, unlike a real platform, which waits for the user to pick. A file dialog
    /// takes the next name queued in FileDialogAnswers, and every other case answers Cancel.
    /// </summary>
    public DialogResult ShowDialog(Window parent)
    {
      if (Widget is FileDialog && Platform.FileDialogAnswers.Count > 0)
      {
        Set("FileName", Platform.FileDialogAnswers.Dequeue());
        Set("Filenames", new[] { Get<string>("FileName") });
        ScreenWriter.WriteLine($"[{ScreenWriter.TypeName(Widget)}] \"{Get<string>("Title")}\" -> Ok {Get<string>("FileName")}");
        return DialogResult.Ok;
      }
      ScreenWriter.WriteLine($"[{ScreenWriter.TypeName(Widget)}] \"{Get<string>("Title")}\" -> Cancel");
      return DialogResult.Cancel;
    }
  }

  public class DataFormatsHandler : HeadlessHandler
  {
    public string Text => DataObjectHandler.TextType;

    public string Html => DataObjectHandler.HtmlType;

    public string Color => "color";
  }

  public class DataObjectHandler : HeadlessHandler
  {
    internal const string TextType = "text/plain";
    internal const string HtmlType = "text/html";
    private const string ImageType = "image";
    private const string UrisType = "text/uri-list";

    private readonly Dictionary<string, object> store = new Dictionary<string, object>();

    protected virtual Dictionary<string, object> Store => store;

    public string[] Types => Store.Keys.ToArray();

    public bool ContainsText => Contains(TextType);

    public bool ContainsHtml => Contains(HtmlType);

    public bool ContainsImage => Contains(ImageType);

    public bool ContainsUris => Contains(UrisType);

    public bool Contains(string type) => type != null && Store.ContainsKey(type);

    public void SetString(string value, string type) => Store[type] = value;

    public string GetString(string type)
    {
      if (type == null || !Store.TryGetValue(type, out var value))
        return null;
      return value as string ?? (value is byte[] bytes ? Encoding.UTF8.GetString(bytes) : null);
    }

    public void SetData(byte[] value, string type) => Store[type] = value;

    public byte[] GetData(string type)
    {
      if (type == null || !Store.TryGetValue(type, out var value))
        return null;
      return value as byte[] ?? (value is string text ? Encoding.UTF8.GetBytes(text) : null);
    }

    public string Text
    {
      get => GetString(TextType);
      set => SetString(value, TextType);
    }

    public string Html
    {
      get => GetString(HtmlType);
      set => SetString(value, HtmlType);
    }

    public Image Image
    {
      get => GetObject(ImageType) as Image;
      set => Store[ImageType] = value;
    }

    public Uri[] Uris
    {
      get => GetObject(UrisType) as Uri[];
      set => Store[UrisType] = value;
    }

    public void Clear() => Store.Clear();

    public void SetObject(object value, string type) => Store[type] = value;

    public T GetObject<T>(string type) => GetObject(type) is T value ? value : default(T);

    public object GetObject(string type) => type != null && Store.TryGetValue(type, out var value) ? value : null;

    public object GetObject(string type, Type objectType)
    {
      var value = GetObject(type);
      return objectType == null || objectType.IsInstanceOfType(value) ? value : null;
    }

    public bool TrySetObject(object value, string type)
    {
      Store[type] = value;
      return true;
    }

    public bool TryGetObject(string type, Type objectType, out object value)
    {
      value = GetObject(type, objectType);
      return value != null;
    }
  }

  public class ClipboardHandler : DataObjectHandler
  {
    // every Clipboard object shows the one clipboard
    private static readonly Dictionary<string, object> shared = new Dictionary<string, object>();

    /// <summary>
    /// Every ClipboardHandler shares this one in-memory store, so copied data never reaches the
    /// system clipboard that a real Eto platform reads and writes.
    /// </summary>
    protected override Dictionary<string, object> Store => shared;
  }

  public class ScreensHandler : HeadlessHandler
  {
    private Screen primary;

    /// <summary>
    /// Always exactly one screen, where a real platform lists each connected display.
    /// </summary>
    public IEnumerable<Screen> Screens => new[] { PrimaryScreen };

    public Screen PrimaryScreen => primary ?? (primary = new Screen());
  }

  public class ScreenHandler : HeadlessHandler
  {
    /// <summary>
    /// Fixed sizes whatever the machine has, where a real platform reports the actual monitor's
    /// bounds and working area.
    /// </summary>
    public RectangleF Bounds => new RectangleF(0, 0, 1920, 1080);

    public RectangleF WorkingArea => new RectangleF(0, 0, 1920, 1040);

    /// <summary>
    /// Returns a new bitmap of the requested size rather than a capture of what is on the screen,
    /// as a real platform gives.
    /// </summary>
    public Image GetImage(RectangleF rect) => new Bitmap((int)rect.Width, (int)rect.Height, PixelFormat.Format32bppRgba);
  }

  public class EnvironmentHandler : HeadlessHandler
  {
    public string GetFolderPath(EtoSpecialFolder folder)
    {
      switch (folder)
      {
        case EtoSpecialFolder.ApplicationSettings:
          return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        case EtoSpecialFolder.Documents:
          return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        case EtoSpecialFolder.Downloads:
          return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
        case EtoSpecialFolder.EntryExecutable:
          return (Assembly.GetEntryAssembly() ?? typeof(EnvironmentHandler).Assembly).Location;
        default:
          return AppDomain.CurrentDomain.BaseDirectory;
      }
    }
  }
}

namespace Eto.Headless.Handlers
{
  /// <summary>A fixed mask, kept by the framework's System.ComponentModel.MaskedTextProvider.</summary>
  public class FixedMaskedTextProviderHandler : HeadlessHandler
  {
    private System.ComponentModel.MaskedTextProvider provider;

    public void Create(string mask, System.Globalization.CultureInfo culture, bool allowPromptAsInput, bool restrictToAscii)
      => provider = new System.ComponentModel.MaskedTextProvider(mask, culture, allowPromptAsInput, '_', '\0', restrictToAscii);

    public System.Globalization.CultureInfo Culture => provider.Culture;

    public string Mask => provider.Mask;

    public bool AllowPromptAsInput => provider.AllowPromptAsInput;

    public bool AsciiOnly => provider.AsciiOnly;

    public bool IsPassword { get => provider.IsPassword; set => provider.IsPassword = value; }

    public char PromptChar { get => provider.PromptChar; set => provider.PromptChar = value; }

    public char PasswordChar { get => provider.PasswordChar; set => provider.PasswordChar = value; }

    public bool IncludeLiterals { get => provider.IncludeLiterals; set => provider.IncludeLiterals = value; }

    public bool IncludePrompt { get => provider.IncludePrompt; set => provider.IncludePrompt = value; }

    public bool SkipLiterals { get => provider.SkipLiterals; set => provider.SkipLiterals = value; }

    public bool MaskFull => provider.MaskFull;

    public bool MaskCompleted => provider.MaskCompleted;

    public bool IsEmpty => provider.AssignedEditPositionCount == 0;

    public string DisplayText => provider.ToDisplayString();

    public string Text
    {
      get => provider.ToString();
      set => provider.Set(value ?? "");
    }

    public System.Collections.Generic.IEnumerable<int> EditPositions
    {
      get
      {
        var positions = new System.Collections.Generic.List<int>();
        var e = provider.EditPositions;
        while (e.MoveNext())
          positions.Add((int)e.Current);
        return positions;
      }
    }

    public bool Insert(char character, ref int position)
    {
      if (!provider.InsertAt(character, position, out var test, out _))
        return false;
      position = test + 1;
      return true;
    }

    public bool Replace(char character, ref int position)
    {
      if (!provider.Replace(character, position, out var test, out _))
        return false;
      position = test + 1;
      return true;
    }

    public bool Delete(ref int position, int length, bool forward)
    {
      if (length == 0 && !forward)
      {
        if (position == 0)
          return false;
        position--;
      }
      var end = position + Math.Max(length, 1) - 1;
      if (position >= provider.Length)
        return false;
      return provider.RemoveAt(position, Math.Min(end, provider.Length - 1));
    }

    public bool Clear(ref int position, int length, bool forward) => Delete(ref position, length, forward);

    public void CommitText()
    {
    }
  }
}

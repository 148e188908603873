// Stand-in for the CAD host's data of a new command prompt.
namespace Rhino
{
  public class CommandPromptChangedEventArgs : System.EventArgs
  {
    public CommandPromptChangedEventArgs(string prompt, string promptDefault, Rhino.Input.Custom.CommandLineOption[] options) { Prompt = prompt; PromptDefault = promptDefault; Options = options; }
    public string Prompt { get; }
    public string PromptDefault { get; }
    public Rhino.Input.Custom.CommandLineOption[] Options { get; }
  }
}

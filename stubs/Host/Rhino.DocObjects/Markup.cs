// Stand-in for the CAD host's document markup.
namespace Rhino.DocObjects
{
  public class Markup : ModelComponent
  {
    public System.DateTime Created { get; set; } = System.DateTime.Now;
    public string CreatedBy { get; set; } = string.Empty;
    public System.DateTime Modified { get; set; } = System.DateTime.Now;
    public string ModifiedBy { get; set; } = string.Empty;
    public string Comments { get; set; } = string.Empty;
    public System.Drawing.Bitmap Thumbnail(int viewingIndex) => null;
    public Markup() { }
    public Markup(Markup other) { Id = other.Id; Index = other.Index; Name = other.Name; Created = other.Created; CreatedBy = other.CreatedBy; Modified = other.Modified; ModifiedBy = other.ModifiedBy; Comments = other.Comments; }
    public System.Drawing.Bitmap Bitmap => null;
    public bool CopyToClipboard() => false;
  }
}

// Stand-in for the CAD host's list of content menu tasks offered for an origin (the tasks in MenuTaskCollection.Registered).
namespace Rhino.Render
{
  public class MenuTaskCollection
  {
    /// <summary>The tasks the host offers; none unless added.</summary>
    public static readonly System.Collections.Generic.List<MenuTask> Registered = new System.Collections.Generic.List<MenuTask>();
    readonly System.Collections.Generic.List<MenuTask> m_tasks = new System.Collections.Generic.List<MenuTask>();
    public void Build(MenuTaskOrigin origin, bool bOnItem) { m_tasks.Clear(); m_tasks.AddRange(Registered); }
    public int Count() => m_tasks.Count;
    public MenuTask Task(int index) => m_tasks[index];
  }
}

// Stand-in for the CAD host's CSV file reader/writer: rows of fields kept in memory.
using System.Collections.Generic;
using System.Text;

namespace Rhino.FileIO
{
  public class FileCsvDocument
  {
    readonly List<string[]> m_rows = new List<string[]>();
    readonly int m_columns;

    public FileCsvDocument(int columnCount) { m_columns = columnCount; }

    public int RowCount => m_rows.Count;

    public static FileCsvDocument Read(string path)
    {
      var doc = new FileCsvDocument(0);
      foreach (var line in System.IO.File.ReadAllLines(path))
        doc.m_rows.Add(SplitLine(line));
      return doc;
    }

    static string[] SplitLine(string line)
    {
      var fields = new List<string>();
      var field = new StringBuilder();
      bool quoted = false;
      for (int i = 0; i < line.Length; i++)
      {
        char c = line[i];
        if (quoted)
        {
          if (c == '"' && i + 1 < line.Length && line[i + 1] == '"') { field.Append('"'); i++; }
          else if (c == '"') quoted = false;
          else field.Append(c);
        }
        else if (c == '"') quoted = true;
        else if (c == ',') { fields.Add(field.ToString()); field.Clear(); }
        else field.Append(c);
      }
      fields.Add(field.ToString());
      return fields.ToArray();
    }

    public string[] GetRow(int row) => row >= 0 && row < m_rows.Count ? m_rows[row] : new string[0];

    public bool TryGetString(int column, int row, ref string value)
    {
      var fields = GetRow(row);
      if (column < 0 || column >= fields.Length)
        return false;
      value = fields[column];
      return true;
    }

    public bool TryGetBool(int column, int row, ref bool value)
    {
      string s = null;
      if (!TryGetString(column, row, ref s) || !bool.TryParse(s.Trim(), out var b))
        return false;
      value = b;
      return true;
    }

    public void SetRow(int row, string[] fields)
    {
      while (m_rows.Count <= row)
        m_rows.Add(new string[m_columns]);
      m_rows[row] = fields;
    }

    public bool Save(string path)
    {
      var lines = new List<string>();
      foreach (var fields in m_rows)
      {
        var quoted = new List<string>();
        foreach (var f in fields)
        {
          var s = f ?? "";
          quoted.Add(s.IndexOfAny(new[] { ',', '"' }) >= 0 ? "\"" + s.Replace("\"", "\"\"") + "\"" : s);
        }
        lines.Add(string.Join(",", quoted));
      }
      System.IO.File.WriteAllLines(path, lines);
      return true;
    }
  }
}

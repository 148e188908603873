using System;
using System.Text.Json.Serialization;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
  /// <summary>
  /// When a local package reference path is specified, 'pip' may install the package 
  /// as an editable directory depending on the \-\-editable and respective boolean flag 
  /// of the reference. An editable package references back to a given path, when packages
  /// are unpacked for a run it becomes irrelevant. If assets on a local path are needed for
  /// a run at a given time, the package must be reinstalled with 'pip install --upgrade path'
  /// To install a local package as a directory use the \-\-no-editable flag.
  /// </summary>
  public class CPythonPackageDirMeta : IEquatable<CPythonPackageDirMeta>
  {
    public static CPythonPackageDirMeta Empty { get; } = new CPythonPackageDirMeta();

    [JsonInclude]
    [JsonPropertyName("editable")]
    public bool Editable
    {
      get;
      protected set;
    }

    [JsonConstructor]
    protected CPythonPackageDirMeta()
    {
    }

    public CPythonPackageDirMeta(bool editable)
    {
      Editable = editable;
    }

    public virtual bool Equals(CPythonPackageDirMeta other)
    {
      if (other is null) return false;
      return Editable.Equals(other.Editable);
    }

    public override bool Equals(object obj) => Equals(obj as CPythonPackageDirMeta);
    public override int GetHashCode() => Editable.GetHashCode();
  }

  /// <summary>
  /// Version-control details of an install, as read from the vcs_info entry.
  /// </summary>
  public class CPythonPackageVCSMeta : IEquatable<CPythonPackageVCSMeta>
  {
    public static CPythonPackageVCSMeta Empty { get; } = new CPythonPackageVCSMeta();

    [JsonInclude]
    [JsonPropertyName("vcs")]
    public string Name
    {
      get;
      protected set;
    } = string.Empty;

    [JsonInclude]
    [JsonPropertyName("commit_id")]
    public string CommitId
    {
      get;
      protected set;
    } = string.Empty;

    [JsonConstructor]
    protected CPythonPackageVCSMeta()
    {
    }

    public CPythonPackageVCSMeta(string name, string commitId)
    {
      Name = name;
      CommitId = commitId;
    }

    /// <summary>
    /// Equality uses only CommitId while the hash uses only Name, so equal instances can hash
    /// differently.
    /// </summary>
    public virtual bool Equals(CPythonPackageVCSMeta other)
    {
      if (other is null) return false;
      return CommitId.Equals(other.CommitId);
    }

    public override bool Equals(object obj) => Equals(obj as CPythonPackageVCSMeta);
    public override int GetHashCode() => Name.GetHashCode();
  }

  /// <summary>
  /// Origin of a directly installed package, as read from direct_url.json.
  /// </summary>
  public class CPythonPackageUrlMeta : IEquatable<CPythonPackageUrlMeta>
  {
    public static CPythonPackageUrlMeta Empty { get; } = new CPythonPackageUrlMeta();

    [JsonInclude]
    [JsonPropertyName("url")]
    public string Url
    {
      get;
      protected set;
    }

    [JsonInclude]
    [JsonPropertyName("dir_info")]
    public CPythonPackageDirMeta DirMeta
    {
      get;
      protected set;
    }

    [JsonInclude]
    [JsonPropertyName("vcs_info")]
    public CPythonPackageVCSMeta VCSMeta
    {
      get;
      protected set;
    }

    /// <summary>
    /// The JSON constructor sets defaults so missing fields never leave null members.
    /// </summary>
    [JsonConstructor]
    protected CPythonPackageUrlMeta()
    {
      Url = string.Empty;
      DirMeta = CPythonPackageDirMeta.Empty;
      VCSMeta = CPythonPackageVCSMeta.Empty;
    }

    public CPythonPackageUrlMeta(string url, CPythonPackageDirMeta dirMeta, CPythonPackageVCSMeta vcsMeta)
    {
      // An empty url is rejected here; only Empty and deserialized instances may carry one.
      if (string.IsNullOrEmpty(url)) throw new ArgumentNullException(nameof(url));
      if (dirMeta is null) throw new ArgumentNullException(nameof(dirMeta));
      if (vcsMeta is null) throw new ArgumentNullException(nameof(vcsMeta));
      Url = url;
      DirMeta = dirMeta;
      VCSMeta = vcsMeta;
    }

    public virtual bool Equals(CPythonPackageUrlMeta other)
    {
      if (other is null) return false;
      // DirMeta is not compared, so editable and non-editable installs of the same url and commit
      // are equal.
      return Url.Equals(other.Url) && VCSMeta.Equals(other.VCSMeta);
    }

    public override bool Equals(object obj) => Equals(obj as CPythonPackageUrlMeta);
    public override int GetHashCode() => Url.GetHashCode();

    public override string ToString()
    {
      if (string.IsNullOrEmpty(Url)) return string.Empty;

      var sb = new System.Text.StringBuilder();
      if (DirMeta.Editable) sb.Append("--editable ");

      var vcsName = VCSMeta.Name;
      if (!string.IsNullOrEmpty(vcsName))
      {
        sb.Append(vcsName);
        sb.Append('+');
      }

      sb.Append(Url);

      if (VCSMeta != CPythonPackageVCSMeta.Empty && !string.IsNullOrEmpty(VCSMeta.CommitId))
      {
        sb.Append('@');
        sb.Append(VCSMeta.CommitId);
      }

      return sb.ToString();
    }
  }
}

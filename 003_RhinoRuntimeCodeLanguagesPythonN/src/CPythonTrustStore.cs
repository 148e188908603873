/*
 * Builds one PEM bundle for CPython from the Root certificate stores of the current user and then
 * the local machine, followed by the raw text of any extra PEM files that exist. A store that
 * cannot be opened is logged and skipped, so the bundle is still written. The returned count
 * covers store certificates only, not those from the extra files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Rhino.Runtime.Code.Languages.PythonNet;

/// <summary>
/// Writes trusted root certificates as a PEM file for CPython.
/// </summary>
internal static class CPythonTrustStore
{
  private static readonly StoreLocation[] s_storeLocations =
  {
    StoreLocation.CurrentUser,
    StoreLocation.LocalMachine
  };

  public static int WriteBundle(string pemFile, params string[] pemFiles)
  {
    var pem = new StringBuilder();
    // Thumbprints are compared case-insensitively, so a certificate found in both stores is
    // written only once.
    var thumbprints = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

    foreach (var storeLocation in s_storeLocations)
    {
      try
      {
        RhinoCode.Logger.Info($"Reading {storeLocation} root certificates");
        using var store = new X509Store(StoreName.Root, storeLocation);
        // OpenExistingOnly makes a missing store throw instead of being created, and the catch
        // below logs that and moves on.
        store.Open(OpenFlags.OpenExistingOnly);
        foreach (var cert in store.Certificates)
        {
          if (thumbprints.Add(cert.Thumbprint))
            AppendCert(pem, cert);
        }

        RhinoCode.Logger.Info($"Read {storeLocation} root certificates");
      }
      catch (Exception ex)
      {
        RhinoCode.Logger.Warn($"Error reading {storeLocation} root certificates | {ex.Message}");
      }
    }

    foreach (var file in pemFiles)
    {
      if (TryReadPemFile(file, out var trustStoreContent))
        pem.AppendLine(trustStoreContent);
    }

    // UTF8Encoding(false) writes the file without a byte-order mark.
    File.WriteAllText(pemFile, pem.ToString(), new UTF8Encoding(false));

    return thumbprints.Count;
  }

  private static bool TryReadPemFile(string pemFile, out string content)
  {
    if (File.Exists(pemFile))
    {
      content = File.ReadAllText(pemFile);
      return true;
    }

    // A missing file is only a warning and adds nothing to the bundle.
    RhinoCode.Logger.Warn("Missing PEM file at " + pemFile);
    content = null;
    return false;
  }

  private static void AppendCert(StringBuilder pem, X509Certificate2 cert)
  {
    var base64 = Convert.ToBase64String(cert.RawData);
    pem.AppendLine("-----BEGIN CERTIFICATE-----");
    // The base64 text is split into 64-character lines, so 150 characters become lines of 64, 64
    // and 22.
    for (var i = 0; i < base64.Length; i += 64)
      pem.AppendLine(base64.Substring(i, Math.Min(64, base64.Length - i)));
    pem.AppendLine("-----END CERTIFICATE-----");
  }
}

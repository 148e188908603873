/*
 * Derives a short identifier from a string by hashing it with SHA-256 and Base64-encoding part of
 * the digest, so equal inputs give equal identifiers.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace Rhino.Runtime.Code.Languages.PythonNet.Utils
{
  public static class StringUtils
  {
    public static string CreateSafeIdentifier(this string value)
    {
      using (var sha256 = SHA256.Create())
      {
        var hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(value));
        // The last 6 of the 32 hash bytes encode to exactly 8 Base64 characters with no padding,
        // so the Substring keeps the whole string; '/' becomes '_' while '+' stays.
        var safeName = Convert.ToBase64String(hash.Skip(hash.Length - 6).Take(6).ToArray()).Replace("/", "_");
        return safeName.Substring(safeName.Length - 8, 8);
      }
    }
  }
}

using System;
using System.Runtime.InteropServices;

namespace Rhino.UI.Internal.TabPanels.IO
{
	/// <summary>
	/// Wrapper for <see cref="RuntimeInformation"/> for OSX, Windows, and Linux OSPlatforms.
	/// Also getter for <see cref="Current.OS"/> and setter for <see cref="OS"/>.
	/// </summary>
	internal static class Current
	{
		#region Fields

		private static OS PrivateOS { get; set; }

		#endregion Fields

		/// <summary>
		/// Returns the OS using the <see cref="RuntimeInformation"/> API.
		/// </summary>
		public static OS OS
		{
			get
			{
				// A value set through the test-only setter overrides detection. OS.Unknown means no
				// override is in place.
				if (PrivateOS != OS.Unknown)
					return PrivateOS;

				// OSX is tested first. At most one platform should match, so the order matters
				// only if more than one ever did.
				if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
					return OS.OSX;

				if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
					return OS.Windows;

				if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
					return OS.Linux;

				return OS.Unknown;
			}

			[Obsolete("For testing purposes only")]
			set => PrivateOS = value;
		}

		/// <summary>
		/// Wraps the <see cref="OS"/> property to return the appropriate <see cref="Structures.FilePlatform"/>.
		/// </summary>
		public static Structures.FilePlatform FilePlatform => OS switch
		{
			OS.OSX => Structures.FilePlatform.Mac,
			OS.Windows => Structures.FilePlatform.Win,
			OS.Linux => Structures.FilePlatform.Linux,
			_ => Structures.FilePlatform.None,
		};

		/// <summary>
		/// Indicates whether the current <see cref="OS"/> supports a specified <see cref="Structures.FilePlatform"/>.
		/// </summary>
		/// <param name="filePlatform"></param>
		/// <returns></returns>
		public static bool SupportsFilePlatform(Structures.FilePlatform filePlatform) => filePlatform switch
		{
			Structures.FilePlatform.All => true,
			Structures.FilePlatform.Mac => OS == OS.OSX,
			Structures.FilePlatform.Win => OS == OS.Windows,
			Structures.FilePlatform.Linux => OS == OS.Linux,
			_ => false
		};
	}
}

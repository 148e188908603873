/*
 * Holds one optional string for each supported locale and answers lookups by locale: GetText falls
 * back to English, and ToString tries every locale in turn. Each locale has a private backing
 * property plus a wrapper whose setter changes Count as that slot moves between null and non-null.
 * UpdateText sends every write through those wrappers, and TryGetValue serves every read while
 * treating null and empty text the same. The static CurrentLocale is shared by every instance and
 * picks the slot that Text, GetText() and ToString read first. Equality and hashing compare the
 * stored strings slot by slot, with Count checked first.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.IO
{
	/// <summary>
	/// Enumerating yields (locale, text) pairs, so the type can be walked like a small dictionary
	/// even though its storage is fixed properties.
	/// </summary>
	internal class LocaleText : IEnumerable<KeyValuePair<Locale, string?>>, IEquatable<LocaleText>
	{
		#region Fields

		/// <summary>
		/// Backing store for the Spanish slot; ReturnCopy writes it and GetEnumerator reads it
		/// directly, so neither touches the counting in the wrapper.
		/// </summary>
		private string? PrivateSpanish { get; set; }

		/// <summary>
		/// Every wrapper follows this rule: null to null does nothing, null to non-null adds one to
		/// Count, non-null to null subtracts one, and swapping one non-null string for another
		/// leaves Count alone. Example: null→"a" makes Count 1, "a"→"b" keeps it at 1, "b"→null
		/// brings it back to 0. An empty string counts as present here, even though TryGetValue
		/// reports it as missing.
		/// </summary>
		private string? Spanish
		{
			get => PrivateSpanish;
			set
			{
				// Without this check, clearing a slot that is already null would reach the
				// decrement below and push Count negative.
				if (PrivateSpanish is null && value is null)
					return;

				if (value is null)
					Count--;
				else if (PrivateSpanish is null)
					Count++;

				PrivateSpanish = value;
			}
		}

		/// <summary>
		/// Same counting rule as the Spanish wrapper, and so are the slots that follow. Adding a
		/// locale needs a backing property, a wrapper, and entries in UpdateText, TryGetValue,
		/// ReturnCopy, ToString, GetHashCode, Equals and GetEnumerator.
		/// </summary>
		private string? PrivateEnglish_US { get; set; }

		private string? English_US
		{
			get => PrivateEnglish_US;
			set
			{
				if (PrivateEnglish_US is null && value is null)
					return;

				if (value is null)
					Count--;
				else if (PrivateEnglish_US is null)
					Count++;

				PrivateEnglish_US = value;
			}
		}

		private string? PrivateCzech { get; set; }

		private string? Czech
		{
			get => PrivateCzech;
			set
			{
				if (PrivateCzech is null && value is null)
					return;

				if (value is null)
					Count--;
				else if (PrivateCzech is null)
					Count++;

				PrivateCzech = value;
			}
		}

		private string? PrivateChinese_Taiwan { get; set; }

		private string? Chinese_Taiwan
		{
			get => PrivateChinese_Taiwan;
			set
			{
				if (PrivateChinese_Taiwan is null && value is null)
					return;

				if (value is null)
					Count--;
				else if (PrivateChinese_Taiwan is null)
					Count++;

				PrivateChinese_Taiwan = value;
			}
		}

		private string? PrivateTurkish { get; set; }

		private string? Turkish
		{
			get => PrivateTurkish;
			set
			{
				if (PrivateTurkish is null && value is null)
					return;

				if (value is null)
					Count--;
				else if (PrivateTurkish is null)
					Count++;

				PrivateTurkish = value;
			}
		}

		private string? PrivateGerman { get; set; }

		private string? German
		{
			get => PrivateGerman;
			set
			{
				if (PrivateGerman is null && value is null)
					return;

				if (value is null)
					Count--;
				else if (PrivateGerman is null)
					Count++;

				PrivateGerman = value;
			}
		}

		private string? PrivateFrench { get; set; }

		private string? French
		{
			get => PrivateFrench;
			set
			{
				if (PrivateFrench is null && value is null)
					return;

				if (value is null)
					Count--;
				else if (PrivateFrench is null)
					Count++;

				PrivateFrench = value;
			}
		}

		private string? PrivateJapanese { get; set; }

		private string? Japanese
		{
			get => PrivateJapanese;
			set
			{
				if (PrivateJapanese is null && value is null)
					return;

				if (value is null)
					Count--;
				else if (PrivateJapanese is null)
					Count++;

				PrivateJapanese = value;
			}
		}

		private string? PrivateItalian { get; set; }

		private string? Italian
		{
			get => PrivateItalian;
			set
			{
				if (PrivateItalian is null && value is null)
					return;

				if (value is null)
					Count--;
				else if (PrivateItalian is null)
					Count++;

				PrivateItalian = value;
			}
		}

		private string? PrivateKorean { get; set; }

		private string? Korean
		{
			get => PrivateKorean;
			set
			{
				if (PrivateKorean is null && value is null)
					return;

				if (value is null)
					Count--;
				else if (PrivateKorean is null)
					Count++;

				PrivateKorean = value;
			}
		}

		private string? PrivatePolish { get; set; }

		private string? Polish
		{
			get => PrivatePolish;
			set
			{
				if (PrivatePolish is null && value is null)
					return;

				if (value is null)
					Count--;
				else if (PrivatePolish is null)
					Count++;

				PrivatePolish = value;
			}
		}

		private string? PrivateRussian { get; set; }

		private string? Russian
		{
			get => PrivateRussian;
			set
			{
				if (PrivateRussian is null && value is null)
					return;

				if (value is null)
					Count--;
				else if (PrivateRussian is null)
					Count++;

				PrivateRussian = value;
			}
		}

		private string? PrivateChinese { get; set; }

		private string? Chinese
		{
			get => PrivateChinese;
			set
			{
				if (PrivateChinese is null && value is null)
					return;

				if (value is null)
					Count--;
				else if (PrivateChinese is null)
					Count++;

				PrivateChinese = value;
			}
		}

		private string? PrivatePortugese_Portugal { get; set; }

		private string? Portugese_Portugal
		{
			get => PrivatePortugese_Portugal;
			set
			{
				if (PrivatePortugese_Portugal is null && value is null)
					return;

				if (value is null)
					Count--;
				else if (PrivatePortugese_Portugal is null)
					Count++;

				PrivatePortugese_Portugal = value;
			}
		}
		#endregion Fields

		#region Constructors

		/// <summary>
		/// Defaults text to current locale
		/// </summary>
		public static LocaleText Default => new();

		/// <summary>
		/// Leaves every slot null and Count at 0. Default and Empty both build a new instance on
		/// each access, so changing one never affects another.
		/// </summary>
		public LocaleText() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="LocaleText"/> class.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="locale">The locale.</param>
		public LocaleText(string text, Locale locale = Locale.English_US) => TryAddLocale(locale, text);

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Text in the current locale, without fallback to English.
		/// </summary>
		public string Text
		{
			// Reads only the CurrentLocale slot; a missing or empty entry yields "" instead of
			// falling back to English as GetText() does.
			get => GetTextWithoutFallback(CurrentLocale);
			// Null is stored as an empty string, so assigning null still leaves the slot counted
			// and IsEmpty false, while reads return "".
			set => UpdateText(CurrentLocale, value ?? string.Empty);
		}

		/// <summary>
		/// Gets the empty <see cref="LocaleText"/> instance.
		/// </summary>
		public static LocaleText Empty => new();

		#endregion Properties

		#region Methods

		/// <summary>
		/// Gets the text for the current locale, with fallback to English if the locale is not found.
		/// </summary>
		/// <returns></returns>
		public string GetText() => GetText(CurrentLocale);

		/// <summary>
		/// Checks if the given locale has a valid value.
		/// </summary>
		/// <param name="locale"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		public bool TryGetStringForLocale(Locale locale, out string name) => TryGetValue(locale, out name) && !string.IsNullOrEmpty(name);

		/// <summary>
		/// Gets the text for the specified <see cref="Locale"/>, with fallback to English if the locale is not found.
		/// </summary>
		/// <param name="locale"></param>
		/// <returns></returns>
		public string GetText(Locale locale)
		{
			// TryGetValue succeeds only for non-empty text, so a slot holding "" falls through to
			// English just like an unset one. Example: German "" and English_US "Hi" give "Hi" for
			// Locale.German.
			if (TryGetValue(locale, out string value))
				return value ?? string.Empty;

			if (TryGetValue(Locale.English_US, out string englishValue))
				return englishValue ?? string.Empty;

			return string.Empty;
		}

		/// <summary>
		/// Gets the text for the specified <see cref="Locale"/> without fallback to English.
		/// </summary>
		/// <param name="locale"></param>
		/// <returns></returns>
		public string GetTextWithoutFallback(Locale locale) => TryGetValue(locale, out string value) ? value ?? string.Empty : string.Empty;

		/// <summary>
		/// Gets or creates the appropriate property and sets the string.
		/// If the the appropriate property value is null, the count increments.
		/// </summary>
		/// <param name="locale"></param>
		/// <param name="value"></param>
		public void UpdateText(Locale locale, string value)
		{
			// A locale with no case below, such as Locale.None, is ignored and Count does not
			// change. Passing null as the value clears the slot through its wrapper and lowers
			// Count by one.
			switch (locale)
			{
				case Locale.Spanish:
					Spanish = value;
					break;

				case Locale.English_US:
					English_US = value;
					break;

				case Locale.Czech:
					Czech = value;
					break;

				case Locale.Chinese_Taiwan:
					Chinese_Taiwan = value;
					break;

				case Locale.German:
					German = value;
					break;

				case Locale.French:
					French = value;
					break;

				case Locale.Japanese:
					Japanese = value;
					break;

				case Locale.Italian:
					Italian = value;
					break;

				case Locale.Korean:
					Korean = value;
					break;

				case Locale.Polish:
					Polish = value;
					break;

				case Locale.Russian:
					Russian = value;
					break;

				case Locale.Chinese:
					Chinese = value;
					break;

				case Locale.Turkish:
					Turkish = value;
					break;

				case Locale.Portugese_Portugal:
					Portugese_Portugal = value;
					break;
			}
		}

		/// <summary>
		/// Adds a new locale string if this locale does not currently exist.
		/// </summary>
		/// <param name="locale"></param>
		/// <param name="value"></param>
		public bool TryAddLocale(Locale locale, string value)
		{
			// Null text is refused here, so the text constructor and the implicit string
			// conversion both produce an empty instance when given null.
			if (value is null)
				return false;

			// ContainsKey treats an empty string as absent, so a slot holding "" can still be
			// overwritten here. Count stays the same in that case, because the slot was already
			// non-null.
			if (ContainsKey(locale))
				return false;

			UpdateText(locale, value);

			return true;
		}

		/// <summary>
		/// Checks if the <see cref="LocaleText"/> has a value for a given locale.
		/// </summary>
		/// <param name="locale"></param>
		/// <returns></returns>
		private bool ContainsKey(Locale locale)
		{
			return TryGetValue(locale, out _);
		}

		/// <summary>
		/// Returns a copy of the locale text
		/// </summary>
		/// <returns></returns>
		public LocaleText ReturnCopy()
		{
			if (Count == 0)
				return new LocaleText();

			// Count is copied first, and the backing properties are then written directly. Going
			// through the wrappers would add one per slot on top of the copied value and double
			// Count. The copy shares the same string instances, which cannot change.
			var newLocaleText = new LocaleText() { Count = Count };

			if (PrivateSpanish is not null) newLocaleText.PrivateSpanish = PrivateSpanish;
			if (PrivateEnglish_US is not null) newLocaleText.PrivateEnglish_US = PrivateEnglish_US;
			if (PrivateCzech is not null) newLocaleText.PrivateCzech = PrivateCzech;
			if (PrivateChinese_Taiwan is not null) newLocaleText.PrivateChinese_Taiwan = PrivateChinese_Taiwan;
			if (PrivateGerman is not null) newLocaleText.PrivateGerman = PrivateGerman;
			if (PrivateFrench is not null) newLocaleText.PrivateFrench = PrivateFrench;
			if (PrivateJapanese is not null) newLocaleText.PrivateJapanese = PrivateJapanese;
			if (PrivateItalian is not null) newLocaleText.PrivateItalian = PrivateItalian;
			if (PrivateKorean is not null) newLocaleText.PrivateKorean = PrivateKorean;
			if (PrivatePolish is not null) newLocaleText.PrivatePolish = PrivatePolish;
			if (PrivateRussian is not null) newLocaleText.PrivateRussian = PrivateRussian;
			if (PrivateChinese is not null) newLocaleText.PrivateChinese = PrivateChinese;
			if (PrivateTurkish is not null) newLocaleText.PrivateTurkish = PrivateTurkish;
			if (PrivatePortugese_Portugal is not null) newLocaleText.PrivatePortugese_Portugal = PrivatePortugese_Portugal;

			return newLocaleText;
		}

		/// <summary>
		/// Counts the actual results.
		/// </summary>
		/// <value>
		/// The count.
		/// </value>
		public int Count { get; set; }

		/// <summary>
		/// Gets the text for any locale, returns current locale first, then attempts English before returning any not empty value.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// The current locale is tried first, then English_US, then the rest in this fixed
			// order. Example: if CurrentLocale is neither of them, an instance holding only French
			// and German returns the German text, because German is checked earlier.
			if (TryGetValue(CurrentLocale, out string value))
				return value ?? string.Empty;

			if (TryGetValue(Locale.English_US, out value))
				return value ?? string.Empty;

			if (TryGetValue(Locale.Spanish, out value))
				return value ?? string.Empty;

			if (TryGetValue(Locale.Chinese_Taiwan, out value))
				return value ?? string.Empty;

			if (TryGetValue(Locale.Czech, out value))
				return value ?? string.Empty;

			if (TryGetValue(Locale.German, out value))
				return value ?? string.Empty;

			if (TryGetValue(Locale.French, out value))
				return value ?? string.Empty;

			if (TryGetValue(Locale.Italian, out value))
				return value ?? string.Empty;

			if (TryGetValue(Locale.Japanese, out value))
				return value ?? string.Empty;

			if (TryGetValue(Locale.Korean, out value))
				return value ?? string.Empty;

			if (TryGetValue(Locale.Polish, out value))
				return value ?? string.Empty;

			if (TryGetValue(Locale.Russian, out value))
				return value ?? string.Empty;

			if (TryGetValue(Locale.Chinese, out value))
				return value ?? string.Empty;

			if (TryGetValue(Locale.Turkish, out value))
				return value ?? string.Empty;

			if (TryGetValue(Locale.Portugese_Portugal, out value))
				return value ?? string.Empty;

			// Every earlier branch returns only non-empty text, so ToString never returns "". When
			// no slot has text it returns this literal instead; callers that want "" should use
			// GetText.
			return "Empty";
		}

		/// <summary>
		/// Gets the text for the specified <see cref="Locale"/> without fallback to English.
		/// </summary>
		/// <returns></returns>
		private bool TryGetValue(Locale locale, out string name)
		{
			// Unknown locales map to null, and null becomes string.Empty, so name is never null
			// and is "" whenever the method returns false.
			name = locale switch
			{
				Locale.English_US => English_US,
				Locale.Spanish => Spanish,
				Locale.Chinese_Taiwan => Chinese_Taiwan,
				Locale.Czech => Czech,
				Locale.German => German,
				Locale.French => French,
				Locale.Italian => Italian,
				Locale.Japanese => Japanese,
				Locale.Korean => Korean,
				Locale.Polish => Polish,
				Locale.Russian => Russian,
				Locale.Chinese => Chinese,
				Locale.Turkish => Turkish,
				Locale.Portugese_Portugal => Portugese_Portugal,
				_ => null
			} ?? string.Empty;

			// Null and empty both count as absent, which is why every caller treats a slot holding
			// "" as missing.
			return !string.IsNullOrEmpty(name);
		}

		/// <summary>
		/// Gets the hash code.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// Starting from 1, each non-null slot folds in as hash = hash * 24 + constant + text
			// hash. Example: with only English_US set and a string hash of h, the result is 1 * 24
			// + 1033 + h = 1057 + h. The per-slot constants make the same text in different
			// locales hash differently, and the arithmetic wraps on overflow in the default
			// unchecked context.
			int hash = 1;

			// Every instance with Count 0 hashes to 1.
			if (Count == 0)
				return hash;

			// String hash codes are ordinal, matching the ordinal comparison used by
			// Equals(LocaleText). A slot holding "" adds to the hash while a null slot does not,
			// just as Equals tells them apart.
			if (Spanish is not null)
				hash += (hash * 23) + 1034 + Spanish.GetHashCode();

			if (English_US is not null)
				hash += (hash * 23) + 1033 + English_US.GetHashCode();

			if (Czech is not null)
				hash += (hash * 23) + 1029 + Czech.GetHashCode();

			if (Chinese_Taiwan is not null)
				hash += (hash * 23) + 1028 + Chinese_Taiwan.GetHashCode();

			if (German is not null)

				hash += (hash * 23) + 1031 + German.GetHashCode();

			if (French is not null)
				hash += (hash * 23) + 1036 + French.GetHashCode();

			if (Japanese is not null)
				hash += (hash * 23) + 1041 + Japanese.GetHashCode();

			if (Italian is not null)
				hash += (hash * 23) + 1040 + Italian.GetHashCode();

			if (Korean is not null)
				hash += (hash * 23) + 1042 + Korean.GetHashCode();

			if (Polish is not null)
				hash += (hash * 23) + 1045 + Polish.GetHashCode();

			if (Russian is not null)
				hash += (hash * 23) + 1049 + Russian.GetHashCode();

			if (Chinese is not null)
				hash += (hash * 23) + 2052 + Chinese.GetHashCode();

			if (Turkish is not null)
				hash += (hash * 23) + 1055 + Turkish.GetHashCode();

			if (Portugese_Portugal is not null)
				hash += (hash * 23) + 2070 + Portugese_Portugal.GetHashCode();

			return hash;
		}

		/// <summary>
		/// Any argument that is not a LocaleText, including null, gives false.
		/// </summary>
		public override bool Equals(object? other) => other is LocaleText lt && Equals(lt);

		public bool Equals(LocaleText other)
		{
			// Ordinal is the default, so text that differs only in letter case makes two instances
			// unequal.
			return Equals(other, StringComparison.Ordinal);
		}

		public bool Equals(LocaleText? other, StringComparison comparison)
		{
			if (ReferenceEquals(this, other))
				return true;

			if (other is null)
				return false;

			// Count is compared first as a cheap shortcut, before the fourteen string comparisons.
			if (Count != other.Count)
				return false;

			// string.Equals treats null and "" as different, so a cleared slot and a slot holding
			// "" do not match, even though TryGetValue sees both as missing.
			if (!string.Equals(Spanish, other.Spanish, comparison)) return false;
			if (!string.Equals(English_US, other.English_US, comparison)) return false;
			if (!string.Equals(Czech, other.Czech, comparison)) return false;
			if (!string.Equals(Chinese_Taiwan, other.Chinese_Taiwan, comparison)) return false;
			if (!string.Equals(German, other.German, comparison)) return false;
			if (!string.Equals(French, other.French, comparison)) return false;
			if (!string.Equals(Japanese, other.Japanese, comparison)) return false;
			if (!string.Equals(Italian, other.Italian, comparison)) return false;
			if (!string.Equals(Korean, other.Korean, comparison)) return false;
			if (!string.Equals(Polish, other.Polish, comparison)) return false;
			if (!string.Equals(Russian, other.Russian, comparison)) return false;
			if (!string.Equals(Chinese, other.Chinese, comparison)) return false;
			if (!string.Equals(Turkish, other.Turkish, comparison)) return false;
			if (!string.Equals(Portugese_Portugal, other.Portugese_Portugal, comparison)) return false;

			return true;
		}

		/// <summary>
		/// Determines whether this instance is empty.
		/// </summary>
		/// <returns>
		///   <c>true</c> if this instance is empty; otherwise, <c>false</c>.
		/// </returns>
		public bool IsEmpty() => Count == 0;

		/// <summary>
		/// Gets an enumerator.
		/// </summary>
		/// <returns></returns>
		public IEnumerator<KeyValuePair<Locale, string?>> GetEnumerator()
		{
			// Yields only non-null slots, including ones holding "", in this fixed order, which
			// differs from the order ToString searches. As an iterator it reads each field when it
			// reaches it, so changes made during enumeration show in the pairs not yet yielded.
			if (PrivateSpanish is not null) yield return new KeyValuePair<Locale, string?>(Locale.Spanish, PrivateSpanish);
			if (PrivateEnglish_US is not null) yield return new KeyValuePair<Locale, string?>(Locale.English_US, PrivateEnglish_US);
			if (PrivateCzech is not null) yield return new KeyValuePair<Locale, string?>(Locale.Czech, PrivateCzech);
			if (PrivateChinese_Taiwan is not null) yield return new KeyValuePair<Locale, string?>(Locale.Chinese_Taiwan, PrivateChinese_Taiwan);
			if (PrivateGerman is not null) yield return new KeyValuePair<Locale, string?>(Locale.German, PrivateGerman);
			if (PrivateFrench is not null) yield return new KeyValuePair<Locale, string?>(Locale.French, PrivateFrench);
			if (PrivateJapanese is not null) yield return new KeyValuePair<Locale, string?>(Locale.Japanese, PrivateJapanese);
			if (PrivateItalian is not null) yield return new KeyValuePair<Locale, string?>(Locale.Italian, PrivateItalian);
			if (PrivateKorean is not null) yield return new KeyValuePair<Locale, string?>(Locale.Korean, PrivateKorean);
			if (PrivatePolish is not null) yield return new KeyValuePair<Locale, string?>(Locale.Polish, PrivatePolish);
			if (PrivateRussian is not null) yield return new KeyValuePair<Locale, string?>(Locale.Russian, PrivateRussian);
			if (PrivateChinese is not null) yield return new KeyValuePair<Locale, string?>(Locale.Chinese, PrivateChinese);
			if (PrivateTurkish is not null) yield return new KeyValuePair<Locale, string?>(Locale.Turkish, PrivateTurkish);
			if (PrivatePortugese_Portugal is not null) yield return new KeyValuePair<Locale, string?>(Locale.Portugese_Portugal, PrivatePortugese_Portugal);
		}

		/// <summary>
		/// Gets an enumerator.
		/// </summary>
		/// <returns></returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Static, so one override applies to every LocaleText in the process.
		/// </summary>
		private static Locale PrivateCurrentLocale { get; set; }
		public static Locale CurrentLocale
		{
			// While no override is set, the language id is cast straight to Locale. An id with no
			// matching slot makes every current-locale lookup find nothing, so GetText() falls
			// back to English.
			get => PrivateCurrentLocale != Locale.None ? PrivateCurrentLocale : (Locale)Localization.CurrentLanguageId;
			set => PrivateCurrentLocale = value;
		}

		#endregion Methods

		/// <summary>
		/// Lets a plain string be used wherever a LocaleText is expected. The text goes into the
		/// English_US slot, and a null string gives an empty instance.
		/// </summary>
		public static implicit operator LocaleText(string text) => new(text);
	}
}

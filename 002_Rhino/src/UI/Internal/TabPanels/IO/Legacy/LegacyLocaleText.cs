/*
 * Stores one optional text per language for legacy UI data, each in its own private slot, and
 * answers lookups with a fallback to English_US. Writes go through UpdateText or TryAddLocale into
 * per-locale wrapper properties whose setters keep Count equal to the number of non-null slots.
 * Reads go through TryGetValue, which treats both null and empty text as missing. GetText,
 * ToString, Equals, GetHashCode and the enumerator all walk the same fourteen slots, so adding a
 * locale means touching both switches and every chain of checks. ReturnCopy and the enumerator
 * read the backing fields directly and skip the Count bookkeeping.
 */
namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Equals and GetHashCode read the mutable slots, so an instance whose text changes after it is
    /// put in a hashed collection will hash differently from before.
    /// </summary>
    internal class LegacyLocaleText : IEquatable<LegacyLocaleText>
    {
        #region Locales

        /// <summary>
        /// Each access builds a new instance, so a caller can fill the result without affecting
        /// anyone else who reads Default; Empty below behaves the same way.
        /// </summary>
        public static LegacyLocaleText Default => new LegacyLocaleText();

        /// <summary>
        /// Constructor for <see cref="LegacyLocaleText"/>.
        /// </summary>
        public LegacyLocaleText()
        { }

        /// <summary>
        /// A null text makes TryAddLocale return false, so the instance stays empty with Count 0.
        /// </summary>
        public LegacyLocaleText(string text, LegacyLocale locale = LegacyLocale.English_US)
        {
            TryAddLocale(locale, text);
        }

        /// <summary>
        /// Returns an empty <see cref="LegacyLocaleText"/>.
        /// </summary>
        public static LegacyLocaleText Empty => new LegacyLocaleText();

        /// <summary>
        /// Returns the text for <see cref="LegacyLocale.English_US"/>.
        /// </summary>
        public string GetText()
        {
            return GetText(LegacyLocale.English_US);
        }

        /// <summary>
        /// The result is never null: the requested locale's non-empty text comes first, then
        /// English_US, then an empty string. Example: German empty and English_US holding "Open"
        /// gives "Open"; both empty gives "".
        /// </summary>
        public string GetText(LegacyLocale locale)
        {
            if (TryGetValue(locale, out var text))
            {
                return text ?? string.Empty;
            }

            if (TryGetValue(LegacyLocale.English_US, out text))
            {
                return text ?? string.Empty;
            }

            return string.Empty;
        }

        /// <summary>
        /// The code is cast without a range check. A value that matches none of the fourteen
        /// locales in TryGetValue's switch hits its default arm, yields no text and so falls back
        /// to English_US.
        /// </summary>
        public string GetText(uint localeCode)
        {
            var locale = (LegacyLocale)localeCode;
            return GetText(locale);
        }
        
        /// <summary>
        /// Use only for deserializing.
        /// Updates the <see cref="LegacyLocale"/> with the given value. A null will remove the entry.
        /// </summary>
        public void UpdateText(LegacyLocale locale, string value)
        {
            // Each case writes through the wrapper property, not the backing field, so Count rises
            // when a null slot gets a value and falls when a value is replaced by null. A locale
            // without a case is ignored, and Count is left alone.
            switch (locale)
            {
                case LegacyLocale.Spanish: Spanish = value; break;
                case LegacyLocale.English_US: English_US = value; break;
                case LegacyLocale.Czech: Czech = value; break;
                case LegacyLocale.Chinese_Taiwan: Chinese_Taiwan = value; break;
                case LegacyLocale.German: German = value; break;
                case LegacyLocale.French: French = value; break;
                case LegacyLocale.Japanese: Japanese = value; break;
                case LegacyLocale.Italian: Italian = value; break;
                case LegacyLocale.Korean: Korean = value; break;
                case LegacyLocale.Polish: Polish = value; break;
                case LegacyLocale.Russian: Russian = value; break;
                case LegacyLocale.Chinese: Chinese = value; break;
                case LegacyLocale.Turkish: Turkish = value; break;
                case LegacyLocale.Portugese_Portugal: Portugese_Portugal = value; break;
            }
        }

        /// <summary>
        /// Sets the <see cref="LegacyLocale"/> with the given value failing if one already exists.
        /// </summary>
        /// <param name="value">The text to associate with the locale.</param>
        public bool TryAddLocale(LegacyLocale locale, string value)
        {
            // Null is rejected before the existence check, so TryAddLocale can never remove an
            // entry; only UpdateText can.
            if (value == null)
            {
                return false;
            }

            // ContainsKey treats an empty string as absent, so a slot holding "" can be
            // overwritten here.
            if (ContainsKey(locale))
            {
                // An existing non-empty text wins: the new value is dropped and the caller gets
                // false, so repeated adds keep the first text.
                return false;
            }

            // This is reached only when the slot is null or empty. A null slot raises Count. An
            // empty slot being replaced keeps Count unchanged, because its empty string was
            // already counted.
            UpdateText(locale, value);

            return true;
        }

        /// <summary>
        /// True only for a non-empty text, because it delegates to TryGetValue.
        /// </summary>
        bool ContainsKey(LegacyLocale locale)
        {
            return TryGetValue(locale, out var _);
        }

        /// <summary>
        /// Count is copied first and the backing fields are written directly, bypassing the
        /// counting setters. Writing through the setters would add one per filled slot on top of
        /// the copied Count and double it. Strings are immutable in .NET, so sharing the same
        /// references is enough for an independent copy.
        /// </summary>
        public LegacyLocaleText ReturnCopy()
        {
            var other = new LegacyLocaleText
            {
                Count = this.Count
            };

            if (this.PrivateSpanish != null)
            {
                other.PrivateSpanish = this.PrivateSpanish;
            }
            if (this.PrivateEnglish_US != null)
            {
                other.PrivateEnglish_US = this.PrivateEnglish_US;
            }
            if (this.PrivateCzech != null)
            {
                other.PrivateCzech = this.PrivateCzech;
            }
            if (this.PrivateChinese_Taiwan != null)
            {
                other.PrivateChinese_Taiwan = this.PrivateChinese_Taiwan;
            }
            if (this.PrivateGerman != null)
            {
                other.PrivateGerman = this.PrivateGerman;
            }
            if (this.PrivateFrench != null)
            {
                other.PrivateFrench = this.PrivateFrench;
            }
            if (this.PrivateJapanese != null)
            {
                other.PrivateJapanese = this.PrivateJapanese;
            }
            if (this.PrivateItalian != null)
            {
                other.PrivateItalian = this.PrivateItalian;
            }
            if (this.PrivateKorean != null)
            {
                other.PrivateKorean = this.PrivateKorean;
            }
            if (this.PrivatePolish != null)
            {
                other.PrivatePolish = this.PrivatePolish;
            }
            if (this.PrivateRussian != null)
            {
                other.PrivateRussian = this.PrivateRussian;
            }
            if (this.PrivateChinese != null)
            {
                other.PrivateChinese = this.PrivateChinese;
            }
            if (this.PrivateTurkish != null)
            {
                other.PrivateTurkish = this.PrivateTurkish;
            }
            if (this.PrivatePortugese_Portugal != null)
            {
                other.PrivatePortugese_Portugal = this.PrivatePortugese_Portugal;
            }

            return other;
        }

        /// <summary>
        /// Each locale has a raw backing property holding the stored text and a private wrapper
        /// property whose setter adjusts Count. Every read and write that must keep Count correct
        /// goes through the wrapper.
        /// </summary>
        private string PrivateSpanish { get; set; }

        private string Spanish
        {
            get { return PrivateSpanish; }
            set
            {
                // Writing null to a slot that is already null returns before any change, so a
                // removal that removes nothing does not decrement Count. Example: with only
                // Spanish set, Count is 1; setting German to null twice leaves it at 1.
                if (PrivateSpanish == null && value == null)
                {
                    return;
                }

                // Count rises only when a null slot gets a value, so overwriting a text keeps it.
                if (value == null)
                {
                    Count--;
                }
                else if (PrivateSpanish == null)
                {
                    Count++;
                }

                PrivateSpanish = value;
            }
        }

        /// <summary>
        /// English_US is the fallback slot read by GetText and the first choice of ToString, so
        /// most lookups end up here when the requested locale is missing.
        /// </summary>
        private string PrivateEnglish_US { get; set; }

        private string English_US
        {
            get { return PrivateEnglish_US; }
            set
            {
                if (PrivateEnglish_US == null && value == null)
                {
                    return;
                }

                if (value == null)
                {
                    Count--;
                }
                else if (PrivateEnglish_US == null)
                {
                    Count++;
                }

                PrivateEnglish_US = value;
            }
        }

        private string PrivateCzech { get; set; }

        private string Czech
        {
            get { return PrivateCzech; }
            set
            {
                if (PrivateCzech == null && value == null)
                {
                    return;
                }

                if (value == null)
                {
                    Count--;
                }
                else if (PrivateCzech == null)
                {
                    Count++;
                }

                PrivateCzech = value;
            }
        }

        private string PrivateChinese_Taiwan { get; set; }

        private string Chinese_Taiwan
        {
            get { return PrivateChinese_Taiwan; }
            set
            {
                if (PrivateChinese_Taiwan == null && value == null)
                {
                    return;
                }

                if (value == null)
                {
                    Count--;
                }
                else if (PrivateChinese_Taiwan == null)
                {
                    Count++;
                }

                PrivateChinese_Taiwan = value;
            }
        }

        private string PrivateGerman { get; set; }

        private string German
        {
            get { return PrivateGerman; }
            set
            {
                if (PrivateGerman == null && value == null)
                {
                    return;
                }

                if (value == null)
                {
                    Count--;
                }
                else if (PrivateGerman == null)
                {
                    Count++;
                }

                PrivateGerman = value;
            }
        }

        private string PrivateFrench { get; set; }

        private string French
        {
            get { return PrivateFrench; }
            set
            {
                if (PrivateFrench == null && value == null)
                {
                    return;
                }

                if (value == null)
                {
                    Count--;
                }
                else if (PrivateFrench == null)
                {
                    Count++;
                }

                PrivateFrench = value;
            }
        }

        private string PrivateJapanese { get; set; }

        private string Japanese
        {
            get { return PrivateJapanese; }
            set
            {
                if (PrivateJapanese == null && value == null)
                {
                    return;
                }

                if (value == null)
                {
                    Count--;
                }
                else if (PrivateJapanese == null)
                {
                    Count++;
                }

                PrivateJapanese = value;
            }
        }

        private string PrivateItalian { get; set; }

        private string Italian
        {
            get { return PrivateItalian; }
            set
            {
                if (PrivateItalian == null && value == null)
                {
                    return;
                }

                if (value == null)
                {
                    Count--;
                }
                else if (PrivateItalian == null)
                {
                    Count++;
                }

                PrivateItalian = value;
            }
        }

        private string PrivateKorean { get; set; }

        private string Korean
        {
            get { return PrivateKorean; }
            set
            {
                if (PrivateKorean == null && value == null)
                {
                    return;
                }

                if (value == null)
                {
                    Count--;
                }
                else if (PrivateKorean == null)
                {
                    Count++;
                }

                PrivateKorean = value;
            }
        }

        private string PrivatePolish { get; set; }

        private string Polish
        {
            get { return PrivatePolish; }
            set
            {
                if (PrivatePolish == null && value == null)
                {
                    return;
                }

                if (value == null)
                {
                    Count--;
                }
                else if (PrivatePolish == null)
                {
                    Count++;
                }

                PrivatePolish = value;
            }
        }

        private string PrivateRussian { get; set; }

        private string Russian
        {
            get { return PrivateRussian; }
            set
            {
                if (PrivateRussian == null && value == null)
                {
                    return;
                }

                if (value == null)
                {
                    Count--;
                }
                else if (PrivateRussian == null)
                {
                    Count++;
                }

                PrivateRussian = value;
            }
        }

        private string PrivateChinese { get; set; }

        private string Chinese
        {
            get { return PrivateChinese; }
            set
            {
                if (PrivateChinese == null && value == null)
                {
                    return;
                }

                if (value == null)
                {
                    Count--;
                }
                else if (PrivateChinese == null)
                {
                    Count++;
                }

                PrivateChinese = value;
            }
        }

        private string PrivateTurkish { get; set; }

        private string Turkish
        {
            get { return PrivateTurkish; }
            set
            {
                if (PrivateTurkish == null && value == null)
                {
                    return;
                }

                if (value == null)
                {
                    Count--;
                }
                else if (PrivateTurkish == null)
                {
                    Count++;
                }

                PrivateTurkish = value;
            }
        }

        private string PrivatePortugese_Portugal { get; set; }

        private string Portugese_Portugal
        {
            get { return PrivatePortugese_Portugal; }
            set
            {
                if (PrivatePortugese_Portugal == null && value == null)
                {
                    return;
                }

                if (value == null)
                {
                    Count--;
                }
                else if (PrivatePortugese_Portugal == null)
                {
                    Count++;
                }

                PrivatePortugese_Portugal = value;
            }
        }

        #endregion Locales

        #region Overrides

        /// <summary>
        /// Kept in step with the slots only by the wrapper setters and by ReturnCopy. An empty
        /// string counts as a filled slot. IsEmpty, GetHashCode and Equals all read this value.
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// Returns the first non-empty text in a fixed order that starts with English_US, then
        /// Spanish. This differs from the field order used by GetHashCode and the enumerator.
        /// </summary>
        public override string ToString()
        {
            // Sort to return text in order of priority
            if (TryGetValue(LegacyLocale.English_US, out var text))
            {
                return text;
            }

            if (TryGetValue(LegacyLocale.Spanish, out text))
            {
                return text;
            }

            if (TryGetValue(LegacyLocale.Chinese_Taiwan, out text))
            {
                return text;
            }

            if (TryGetValue(LegacyLocale.Czech, out text))
            {
                return text;
            }

            if (TryGetValue(LegacyLocale.German, out text))
            {
                return text;
            }

            if (TryGetValue(LegacyLocale.French, out text))
            {
                return text;
            }

            if (TryGetValue(LegacyLocale.Italian, out text))
            {
                return text;
            }

            if (TryGetValue(LegacyLocale.Japanese, out text))
            {
                return text;
            }

            if (TryGetValue(LegacyLocale.Korean, out text))
            {
                return text;
            }

            if (TryGetValue(LegacyLocale.Polish, out text))
            {
                return text;
            }

            if (TryGetValue(LegacyLocale.Russian, out text))
            {
                return text;
            }

            if (TryGetValue(LegacyLocale.Chinese, out text))
            {
                return text;
            }

            if (TryGetValue(LegacyLocale.Turkish, out text))
            {
                return text;
            }

            if (TryGetValue(LegacyLocale.Portugese_Portugal, out text))
            {
                return text;
            }

            // This literal is display text, not a stored value; GetText returns an empty string in
            // the same case.
            return "Empty";
        }

        /// <summary>
        /// Maps the locale to its wrapper property, then turns null into an empty string, so name
        /// is never null on return. The result is true only for non-empty text. Example: Czech
        /// holding "" gives name "" and false, the same as a Czech slot that was never set.
        /// </summary>
        public bool TryGetValue(LegacyLocale locale, out string name)
        {
            name = locale switch
            {
                LegacyLocale.English_US => English_US,
                LegacyLocale.Spanish => Spanish,
                LegacyLocale.Chinese_Taiwan => Chinese_Taiwan,
                LegacyLocale.Czech => Czech,
                LegacyLocale.German => German,
                LegacyLocale.French => French,
                LegacyLocale.Italian => Italian,
                LegacyLocale.Japanese => Japanese,
                LegacyLocale.Korean => Korean,
                LegacyLocale.Polish => Polish,
                LegacyLocale.Russian => Russian,
                LegacyLocale.Chinese => Chinese,
                LegacyLocale.Turkish => Turkish,
                LegacyLocale.Portugese_Portugal => Portugese_Portugal,
                _ => null
            };
            name = name ?? string.Empty;

            return !string.IsNullOrEmpty(name);
        }

        /// <summary>
        /// Starts at 1 and returns it at once when Count is 0. Each non-empty slot is folded in as
        /// hashCode = hashCode * 24 + a per-locale constant + the text's hash. Example: only
        /// English_US set, with text hash h, gives 1 + 23 + 1033 + h = 1057 + h. In C#'s default
        /// unchecked context these int sums wrap on overflow rather than throw.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = 1;
            if (this.Count == 0)
            {
                return hashCode;
            }

            // The chain follows field order, with Spanish first. The order matters because each
            // step multiplies the running value, so swapping two checks changes the hash of
            // instances that hold both texts.
            if (!string.IsNullOrEmpty(this.Spanish))
            {
                hashCode += (hashCode * 23) + 1034 + this.Spanish.GetHashCode();
            }
            if (!string.IsNullOrEmpty(this.English_US))
            {
                hashCode += (hashCode * 23) + 1033 + this.English_US.GetHashCode();
            }

            if (!string.IsNullOrEmpty(this.Czech))
            {
                hashCode += (hashCode * 23) + 1029 + this.Czech.GetHashCode();
            }

            if (!string.IsNullOrEmpty(this.Chinese_Taiwan))
            {
                hashCode += (hashCode * 23) + 1028 + this.Chinese_Taiwan.GetHashCode();
            }
            
            if (!string.IsNullOrEmpty(this.German))
            {
                hashCode += (hashCode * 23) + 1031 + this.German.GetHashCode();
            }
            if (!string.IsNullOrEmpty(this.French))
            {
                hashCode += (hashCode * 23) + 1036 + this.French.GetHashCode();
            }
            if (!string.IsNullOrEmpty(this.Japanese))
            {
                hashCode += (hashCode * 23) + 1041 + this.Japanese.GetHashCode();
            }
            if (!string.IsNullOrEmpty(this.Italian))
            {
                hashCode += (hashCode * 23) + 1040 + this.Italian.GetHashCode();
            }
            if (!string.IsNullOrEmpty(this.Korean))
            {
                hashCode += (hashCode * 23) + 1042 + this.Korean.GetHashCode();
            }
            if (!string.IsNullOrEmpty(this.Polish))
            {
                hashCode += (hashCode * 23) + 1045 + this.Polish.GetHashCode();
            }
            if (!string.IsNullOrEmpty(this.Russian))
            {
                hashCode += (hashCode * 23) + 1049 + this.Russian.GetHashCode();
            }
            if (!string.IsNullOrEmpty(this.Chinese))
            {
                hashCode += (hashCode * 23) + 2052 + this.Chinese.GetHashCode();
            }
            if (!string.IsNullOrEmpty(this.Turkish))
            {
                hashCode += (hashCode * 23) + 1055 + this.Turkish.GetHashCode();
            }
            if (!string.IsNullOrEmpty(this.Portugese_Portugal))
            {
                hashCode += (hashCode * 23) + 2070 + this.Portugese_Portugal.GetHashCode();
            }

            return hashCode;
        }
        /// <summary>
        /// The as cast turns null and any other type into null, which the typed overload answers
        /// with false.
        /// </summary>
        public override bool Equals(object other)
        {
            return Equals(other as LegacyLocaleText);
        }

        /// <summary>
        /// After the reference and Count checks, each wrapper value is compared with string.Equals.
        /// That comparison is ordinal and tells a null slot apart from one holding an empty string.
        /// </summary>
        public bool Equals(LegacyLocaleText other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (other == null)
            {
                return false;
            }

            // Comparing Count first gives a quick mismatch, but it also makes equality depend on
            // Count: an instance whose Count was set from outside compares unequal to one with
            // identical texts.
            if (this.Count != other.Count)
            {
                return false;
            }

            if (!string.Equals(this.Spanish, other.Spanish))
            {
                return false;
            }

            if (!string.Equals(this.English_US, other.English_US))
            {
                return false;
            }

            if (!string.Equals(this.Czech, other.Czech))
            {
                return false;
            }

            if (!string.Equals(this.Chinese_Taiwan, other.Chinese_Taiwan))
            {
                return false;
            }

            if (!string.Equals(this.German, other.German))
            {
                return false;
            }

            if (!string.Equals(this.French, other.French))
            {
                return false;
            }

            if (!string.Equals(this.Japanese, other.Japanese))
            {
                return false;
            }

            if (!string.Equals(this.Italian, other.Italian))
            {
                return false;
            }

            if (!string.Equals(this.Korean, other.Korean))
            {
                return false;
            }

            if (!string.Equals(this.Polish, other.Polish))
            {
                return false;
            }

            if (!string.Equals(this.Russian, other.Russian))
            {
                return false;
            }

            if (!string.Equals(this.Chinese, other.Chinese))
            {
                return false;
            }

            if (!string.Equals(this.Turkish, other.Turkish))
            {
                return false;
            }

            if (!string.Equals(this.Portugese_Portugal, other.Portugese_Portugal))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads only Count. A slot holding an empty string therefore keeps this false, even though
        /// TryGetValue and ToString treat that text as missing.
        /// </summary>
        public bool IsEmpty()
        {
            return Count <= 0;
        }

        /// <summary>
        /// Yields every non-null slot as a locale-text pair in field order, with Spanish first;
        /// empty strings are included. The class does not implement IEnumerable, but a public
        /// GetEnumerator is enough for foreach to work on it.
        /// </summary>
        public IEnumerator<KeyValuePair<LegacyLocale, string>> GetEnumerator()
        {
            if (this.PrivateSpanish != null)
            {
                yield return new KeyValuePair<LegacyLocale, string>(LegacyLocale.Spanish, this.PrivateSpanish);
            }
            if (this.PrivateEnglish_US != null)
            {
                yield return new KeyValuePair<LegacyLocale, string>(LegacyLocale.English_US, this.PrivateEnglish_US);
            }
            if (this.PrivateCzech != null)
            {
                yield return new KeyValuePair<LegacyLocale, string>(LegacyLocale.Czech, this.PrivateCzech);
            }
            if (this.PrivateChinese_Taiwan != null)
            {
                yield return new KeyValuePair<LegacyLocale, string>(LegacyLocale.Chinese_Taiwan, this.PrivateChinese_Taiwan);
            }
            if (this.PrivateGerman != null)
            {
                yield return new KeyValuePair<LegacyLocale, string>(LegacyLocale.German, this.PrivateGerman);
            }
            if (this.PrivateFrench != null)
            {
                yield return new KeyValuePair<LegacyLocale, string>(LegacyLocale.French, this.PrivateFrench);
            }
            if (this.PrivateJapanese != null)
            {
                yield return new KeyValuePair<LegacyLocale, string>(LegacyLocale.Japanese, this.PrivateJapanese);
            }
            if (this.PrivateItalian != null)
            {
                yield return new KeyValuePair<LegacyLocale, string>(LegacyLocale.Italian, this.PrivateItalian);
            }
            if (this.PrivateKorean != null)
            {
                yield return new KeyValuePair<LegacyLocale, string>(LegacyLocale.Korean, this.PrivateKorean);
            }
            if (this.PrivatePolish != null)
            {
                yield return new KeyValuePair<LegacyLocale, string>(LegacyLocale.Polish, this.PrivatePolish);
            }
            if (this.PrivateRussian != null)
            {
                yield return new KeyValuePair<LegacyLocale, string>(LegacyLocale.Russian, this.PrivateRussian);
            }
            if (this.PrivateChinese != null)
            {
                yield return new KeyValuePair<LegacyLocale, string>(LegacyLocale.Chinese, this.PrivateChinese);
            }
            if (this.PrivateTurkish != null)
            {
                yield return new KeyValuePair<LegacyLocale, string>(LegacyLocale.Turkish, this.PrivateTurkish);
            }
            if (this.PrivatePortugese_Portugal != null)
            {
                yield return new KeyValuePair<LegacyLocale, string>(LegacyLocale.Portugese_Portugal, this.PrivatePortugese_Portugal);
            }
        }

        #endregion Overrides

    }
}

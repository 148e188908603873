/*
 * Stores one string per supported locale and returns the best match. GetText tries the requested
 * locale, then English_US, then returns an empty string. Entries only enter through TryAddLocale,
 * which rejects unsupported locales, null or empty text and a locale already present, so a stored
 * text is never overwritten. A plain string converts implicitly into an English_US entry.
 * ReturnCopy rebuilds a new instance by running the same checks on each entry.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Toolbars.IO
{
    /// <summary>
    /// Can be used to store localized text
    /// </summary>
    record LocaleText : IEnumerable<KeyValuePair<Locale, string>>
    {
        /// <summary>
        /// Holds at most one text per locale because TryAddLocale refuses existing keys. Record
        /// equality compares this dictionary by reference, so two instances with identical texts
        /// are not equal unless they share it.
        /// </summary>
        Dictionary<Locale, string> Texts { get; set; } = new Dictionary<Locale, string>();

        /// <summary>
        /// Returns a fresh empty instance on every read, so a caller that adds texts to it shares
        /// nothing with other users of Default.
        /// </summary>
        public static LocaleText Default
        {
            get
            {
                return new LocaleText();
            }
        }

        #region -|  Const  |-
        public LocaleText() { }

        /// <summary>
        /// A null or empty text, or an unsupported locale, leaves the instance empty instead of
        /// throwing.
        /// </summary>
        public LocaleText(string text, Locale locale = Locale.English_US)
        {
            TryAddLocale(locale, text);
        }
        #endregion

        #region -|  Methods  |-

        /// <summary>
        /// Gives the same result as Default: a new instance with no entries.
        /// </summary>
        public static LocaleText Empty
        {
            get
            {
                return new LocaleText();
            }
        }

        /// <summary>
        /// Attemts to return the text in the specified locale otherwise returns <see cref="Locale.English_US"/>.
        /// </summary>
        public string GetText(Locale locale = Locale.English_US)
        {
            // Example: with only English_US = "Open" stored, GetText(Locale.German) misses here
            // and returns "Open" from the fallback below.
            if (Texts.TryGetValue(locale, out string? value))
                return value;

            if (Texts.TryGetValue(Locale.English_US, out value))
                return value;

            // Reached when neither the requested locale nor English_US has an entry, which
            // includes every empty instance.
            return string.Empty;
        }

        /// <summary>
        /// Sets a given locale with the input text.
        /// </summary>
        public bool TryAddLocale(Locale locale, string value)
        {
            if (!ValidLocale(locale))
                return false;

            if (string.IsNullOrEmpty(value))
                return false;

            // A duplicate locale is refused, not replaced, and this type offers no way to change a
            // stored text.
            if (Texts.ContainsKey(locale))
                return false;

            Texts.Add(locale, value);
            return true;
        }

        public LocaleText ReturnCopy()
        {
            var copy = new LocaleText();
            foreach (var entry in Texts)
            {
                // Every source entry already passed these checks, so each one is accepted again.
                copy.TryAddLocale(entry.Key, entry.Value);
            }
            return copy;
        }

        bool ValidLocale(Locale locale)
        {
            // TryAddLocale rejects any locale not listed here, so such a locale can never be
            // stored.
            return locale switch
            {
                Locale.Chinese_Taiwan or Locale.Czech or Locale.German or Locale.English_US or Locale.Spanish or Locale.French or Locale.Italian or Locale.Japanese or Locale.Korean or Locale.Polish or Locale.Russian or Locale.Chinese or Locale.Portugese_Portugal => true,
                _ => false,
            };
        }

        /// <summary>
        /// Prefers English_US, then whichever text the dictionary enumerates first, and finally the
        /// literal "Empty". Because stored texts are never empty, this never returns an empty
        /// string, unlike GetText.
        /// </summary>
        public override string ToString()
        {
            if (Texts.TryGetValue(Locale.English_US, out string? item))
                return item;

            if (Texts.Count > 0)
                return Texts.Values.FirstOrDefault() ?? string.Empty;

            return "Empty";
        }
        #endregion

        #region -|  Properties  |-
        public bool IsEmpty() => Texts.Count == 0;
        #endregion

        #region -|  IEnumerable  |-

        public IEnumerator<KeyValuePair<Locale, string>> GetEnumerator() => Texts.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Texts.GetEnumerator();

        #endregion

        #region -|  Conasting Operators | -
        /// <summary>
        /// Lets a string be used where a LocaleText is expected. A null or empty string gives an
        /// empty instance.
        /// </summary>
        public static implicit operator LocaleText(string text) => new LocaleText(text, Locale.English_US);

        #endregion
    }
}

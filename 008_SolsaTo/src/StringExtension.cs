using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Data.SqlTypes;

namespace SolsaTo
{
    /// <summary>
    /// object extensions to provide safe string representaions of objects
    /// </summary>
    public static class StringExtension
    {
        private const bool DEFAULT_VERBOSITY_VALUE_FOR_Identity_METHOD = false;

        /// <summary>
        /// provide the string enclosed in quote marks, but substituting "null" if the object is null.  quotes can be any Select combination of characters.
        /// </summary>
        /// <param name="obj">the object that is optionally converted to a string and quoted</param>
        /// <param name="sQuotes">the quote marks for both sides, or first for left and last for right</param>
        /// <returns>the string representation quoted.  if the input object (or string) is null, return (nothing)"null".</returns>
        public static string QuotedSafely(this Object obj, string sQuotes = null )
        {
            //allow this method to be called on a type without instantiating it, because these may be implicit parameters
            if (obj == null) {
                // Any null object yields the unquoted literal "null" whatever quotes were
                // requested, so callers cannot tell a null from the string "null" by quoting
                // alone.
                return "null";
            }
            // Only a null quote argument defaults to a double quote; an empty string is honoured
            // below and means no quotes at all.
            if (sQuotes == null) {
                sQuotes = "\"";
            }
            string sLeftQuote = String.Empty;
            string sRightQuote = String.Empty;
            if (sQuotes != String.Empty) {
                // A single-character quote string is used on both sides, since First and Last
                // return the same character; for "{}" the left is '{' and the right is '}', and
                // middle characters are ignored.
                sLeftQuote = sQuotes.First().ToString();
                sRightQuote = sQuotes.Last().ToString();
            }
            // The object is formatted through its ToString, so a null ToString result appears as
            // nothing between the quotes.
            return String.Format("{0}{1}{2}", sLeftQuote, obj, sRightQuote);
        }

        //quotedSalty
        //given an object and a string for the null and two strings for the quotes, return a string that is quoted, else salty if null
        //implemented as a wrapper around QuotedSafely
        public static string QuotedSalty(this object obj, string sNull = null, string sQuotes = null)
        {
            //check for the simple case first and return the "null" string if the object is null rather than the object
            if (obj == null) {
                //if caller supplied a string for the null case, return that unmodified
                //may have been "quoted" by the caller, or contain a simple string of "null"
                if (String.IsNullOrEmpty(sNull)) {
                    //if not supplied return the one from Safely method where null value representation is "null" and it too may be quoted
                    return QuotedSafely(obj, sQuotes);
                } else {
                    // A non-empty null replacement is returned as given, never quoted, so the
                    // caller decides its quoting.
                    return sNull;
                }
            }
            // Non-null objects ignore sNull entirely and are quoted exactly as QuotedSafely would
            // quote them.
            return QuotedSafely(obj, sQuotes);
        }


        /// <summary>
        /// According the supplied format use the checked Object.ToString( ).  If the object is null, return a salty string instead of a null.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="sNull">will return this if the object is null (caller must quote if he wants quoting)</param>
        /// <returns>a string representing the object</returns>
        public static string ToStringSafely(this object obj, string sNull = null)
        {
            // Unlike the nullable date overload, an empty sNull is treated like null here and
            // falls back to "null".
            if (obj == null) {
                if (String.IsNullOrEmpty(sNull)) {
                    return "null";
                } else {
                    return sNull;
                }
            }
            // ToString may itself return null for some types, so this path does not guarantee a
            // non-null result.
            return obj.ToString();
        }

        /// <summary>
        /// given the nullable date and an optional format and salty option return the string for display
        /// </summary>
        /// <param name="dt">the nullable date to convert</param>
        /// <param name="sFormat">what dates look like when formatted for the user</param>
        /// <param name="sNull">what value appears instead of a null date</param>
        /// <returns>a string representation of a date as presented to the user</returns>
        public static string ToStringSafely(this DateTime? dtDate, string sFormat = "yyyy.MM.dd", string sNull = null)
        {
            // A null sNull gives "null", but an empty sNull is returned as is, which differs from
            // the object overload.
            if (!dtDate.HasValue) {
                if (sNull == null) {
                    return "null";
                } else {
                    return sNull;
                }
            } else {
                // An empty or null format falls back to the current culture's default DateTime
                // format rather than "yyyy.MM.dd".
                if (String.IsNullOrEmpty(sFormat)) {
                    return dtDate.Value.ToString();
                } else {
                    return dtDate.Value.ToString( sFormat );
                }
            }
        }

        /// <summary>
        /// given a string that may be (null), return either the original string or it's replacement (if non-null)
        /// </summary>
        /// <param name="obj">optional replacement for safe string in case of null</param>
        /// <param name="sReplacement">is substituted for any (null) strings or selected objects (caller assures that it is not (null) but may be String.Empty) </param>
        /// <returns></returns>
        public static string OrPlaceHolder(this object obj, string sReplacement)
        {
            // A null object is replaced here, since ToStringSafely treats an empty sReplacement like
            // null and yields "null".
            return (obj == null) ? sReplacement : ToStringSafely(obj, sReplacement);
        }
        /// <summary>
        /// takes a C# string and returns a string that is safe to include in the query
        /// </summary>
        /// <param name="sValue">text or null string</param>
        /// <returns>if the sValue is null ("null"), or if a control character (\n) is present, will return a representative string.  null will be replaced with "null".  control character will be replace with the hex representatives.</returns>
        public static string RepresentativeText(this string sValue, int nCount = -1)
        {
            // An empty string also ends up here and comes back empty, not "null", since only a
            // null object is replaced.
            if (String.IsNullOrEmpty(sValue)) {
                return ToStringSafely(sValue);
            }
            int nCharTest = 0;
            StringBuilder strRepresentativeValue = new StringBuilder();
            foreach (char myChar in sValue) {
                // A count of zero or below means no limit; a positive count caps the number of
                // source characters, not output characters, so each control character still widens
                // the output by three.
                if (nCount > 0 && nCharTest >= nCount) {
                    break;
                }
                nCharTest += 1;
                if (Char.IsControl(myChar)) {
                    // Control characters become a two-digit hex escape, e.g. a newline (10)
                    // becomes \x0A, so the result stays on one line.
                    strRepresentativeValue.Append(String.Format("\\x{0:X2}", (int)myChar));
                } else {
                    strRepresentativeValue.Append(myChar);
                }
            }
            return strRepresentativeValue.ToString();
        }
        /// <summary>
        /// given a string produce a quoted representation or essentially a ToString() and the optional quoting.  If the string or object is (null) it returns the string "null" with optional quotes.  If the supplied string is longer than the supplied width it returns both the truncated version plus a message about the length of the original and subject to the overall width.
        /// </summary>
        /// <param name="sValue">a string that might be null</param>
        /// <param name="nWith">the number of characters to allow before issuing a warning</param>
        /// <param name="bQuoted">include double-quotes in place</param>
        /// <param name="bIncludeLost">if the nWidth is exceeded include a trailing truncation message</param>
        /// <returns>a representative string which is quoted, truncated if too long, and (null) if... null.</returns>
        public static string RepresentativeQuotedSafely(this string sValue, int nWidth, bool bQuoted = true, bool bIncludeLost = true )
        {
            // Null gives "null" with or without quotes, while an empty string gives "\"\"" when
            // quoted and "" when not.
            if (String.IsNullOrEmpty(sValue)) {
                if (bQuoted) {
                    return QuotedSafely(sValue);
                } else {
                    return ToStringSafely(sValue);
                }
            }
            //else we have a string of some sort, not null
            int nLengthOverflow = 0;
            string sClauseAnnouncingOverflow = string.Empty;
            if (bIncludeLost) {
                // The overflow is computed only when the truncation notice is wanted; otherwise
                // RepresentativeText cuts at nWidth silently.
                nLengthOverflow = sValue.Length - nWidth;
                if (nLengthOverflow > 0) {
                    sClauseAnnouncingOverflow = string.Format(" ...({0}/{1} cut)", nLengthOverflow, sValue.Length);
                    // When the notice would be longer than the text it replaces, the whole string
                    // is kept instead; e.g. width 10 on 12 characters gives notice " ...(2/12
                    // cut)" (14 chars) which exceeds 2, so width becomes 12 and nothing is cut.
                    if (sClauseAnnouncingOverflow.Length > nLengthOverflow) {
                        sClauseAnnouncingOverflow = String.Empty;
                        nWidth += nLengthOverflow;
                    }
                }
            }
            // The width bounds source characters before escaping, so the result can exceed nWidth
            // after control characters expand and the notice is appended.
            string sOut = RepresentativeText(sValue, nWidth) + sClauseAnnouncingOverflow;
            //ntValue is now a string that has some different hex values in case of control characters and satisfies C# grammar
            if (bQuoted) {
                // Quoting happens last so the quote marks wrap the notice as well as the text.
                sOut = QuotedSafely(sOut);
            }
            return sOut;
        }

        /// <summary>
        /// truncates or elongates the supplied string according to the width.  If the absolute width is shorted than the supplied string will be truncated from the beginning or end according to the width and whether it is negative.  If it is longer or equal no action is taken.  (This was "Widen" before which was confused.)
        /// </summary>
        /// <param name="sValue">the string to consider when it is too long</param>
        /// <param name="nWidth">the length of the string, and if negative where to start and excerpt from the end</param>
        /// <returns>returns a string that is either longer or equal or shorter (if truncated) to the supplied width</returns>
        public static string TruncateAtWidth(this string sValue, int nWidth)
        {
            // Null and empty both return an empty string, never null.
            if (String.IsNullOrEmpty(sValue)) {
                return String.Empty;
            }
            int nAbs = Math.Abs(nWidth);
            //if the string is at the right size there's nothing to do but return it 
            if (sValue.Length <= nAbs) {
                // Strings no longer than the absolute width are returned unchanged; nothing is
                // ever padded.
                return sValue;
            }
            //now we have a string that is longer than the absolute value which thus must be a cut
            int nStart = 0;
            if (nWidth < 0) {
                // A negative width keeps the tail; e.g. "abcdef" with -2 starts at 4 and returns
                // "ef", while 2 returns "ab".
                nStart = sValue.Length - nAbs;
                //just trust that the system accepts nStart + nAbs to yield a string no longer than available
            }
            // Width zero with a non-empty string gives an empty string.
            return sValue.Substring(nStart, nAbs);
        }

        //EnsureStartsWith method
        //this method returns a string the result of adding the second string to the beginning of the first string checking for exact match first
        public static string EnsureStartsWith(this string sText, string sBeginning)
        {
            StringBuilder sbOut = new StringBuilder();
            // A null sText throws here; StartsWith uses the current culture comparison, not
            // ordinal.
            if (!sText.StartsWith(sBeginning)) {
                sbOut.Append(sBeginning);
            }
            sbOut.Append(sText);
            return sbOut.ToString();
        }

        //IdentifySafely ()
        //produces string that concisely identifies the type of the object (and shortened string form), making it easier to understand errors when types unexpectedly are null or mingled
        public static string IdentifySafely(this object obj, bool bVerbose = DEFAULT_VERBOSITY_VALUE_FOR_Identity_METHOD, bool bOneLine = true)
        {
            try {
                // This null check runs inside the try so the catch never sees a null obj, keeping
                // TypeNameSafely in the handler well defined.
                if (obj == null) {
                    return "null";
                }
                StringBuilder sbOut = new StringBuilder();
                // Value types show their value after the type name because their hash code carries
                // little identity.
                if (obj.GetType().IsValueType) {
                    if (bVerbose) {
                        //in verbose mode we have to make sure the type engine knows what to do with an opaque object, so write it thus -- [value:<Type> <value>] 
                        sbOut.Append("[value:");
                        sbOut.Append(obj.GetType().Name);
                        sbOut.Append(" ");
                        sbOut.Append(obj);
                        sbOut.Append("]");
                    } else {
                        //no verbosity, just type followed by value
                        sbOut.Append(obj.GetType().Name);
                        sbOut.Append(" ");
                        sbOut.Append(obj);
                    }
                } else {
                    //must be a reference type
                    if (bVerbose) {
                        string sShowVal = obj.ToString();
                        if (bOneLine) {
                            // Line breaks inside ToString output are collapsed to one space so a
                            // verbose identity stays on a single log line.
                            sShowVal = Regex.Replace(sShowVal, @"[\r\n\f\v]+", " ");
                        }
                        sbOut.Append("[");
                        sbOut.Append(obj.GetType().Name);
                        sbOut.Append("#");
                        // The hash code is written in base 36 zero-filled to four digits; negative
                        // hash codes keep a leading minus sign and wider values are not cut.
                        sbOut.Append(obj.GetHashCode().ToRadixString(36, 4).ToUpper());
                        sbOut.Append(" ");
                        sbOut.Append(sShowVal);
                        sbOut.Append("]");
                    } else {
                        sbOut.Append("[");
                        sbOut.Append(obj.GetType().Name);
                        sbOut.Append("#");
                        sbOut.Append(obj.GetHashCode().ToRadixString(36, 4).ToUpper());
                        sbOut.Append("]");
                    }
                }
                return sbOut.ToString();
            } 
            catch (Exception ex) {
                // Any exception from a ToString or GetHashCode override is turned into text so
                // identifying an object never throws to the caller.
                return obj.TypeNameSafely() + ".IdentifySafely() caught " + ex.TypeNameSafely() + " " + ex.Message;
            }
        }

        //TypeNameSafely (generic)
        //return an extension which yields "null" when the object is null rather than returning null
        public static string TypeNameSafely( this Object obj )
        {
            if (obj == null) {
                // Null yields "unknown-type" rather than "null" or a null string.
                return "unknown-type";
            } else {
                return obj.GetType().Name;
            }
        }

        /// <summary>
        /// This emulates a generic class extension that had to be turned into a regular static class extension (below).
        /// It cannot access the other extension but is here in order to support Null(able) classes.  For a non-null
        /// instance call the regular extension, but for a specifically cast null class use the one below that takes
        /// a type argument that describes the class.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        private static string TTypeNameSafely<T>(this T obj) where T : class, INullable
        {
            if (obj == null) {
                // The static type T still names the class when the instance is null, which the
                // object overload cannot do.
                return "null " + typeof(T).Name;
            } else {
                return TypeNameSafely(obj);
            }
        }


        //IsAnyOf
        //given a source string check if it is equal to anything in the collection of values
        public static bool IsAnyOf(this string sTarget, StringComparison comparison, params string[] saOptions)
        {
            // A null or empty target never matches, even if an option is itself null or empty.
            if (String.IsNullOrEmpty(sTarget)) {
                return false;
            }
            // A null options array throws here; null entries within it compare without error.
            return saOptions.Any(sOpt => String.Compare(sOpt, sTarget, comparison) == 0);
        }
        //IsAnyOf
        //method overload for convenience of using only the current culture comparison with or without case rather than requiring the user to specify comparison method each time
        public static bool IsAnyOf(this string sTarget, bool bIgnoreCase, params string[] saOptions)
        {
            // Culture-aware comparison is used here, whereas the overload without a flag compares
            // ordinally ignoring case.
            StringComparison comparison = (bIgnoreCase) ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture; 
            return IsAnyOf(sTarget, comparison, saOptions);
        }
        //IsAnyOf
        //method overload to default to ordinal comparison (not locale-dependent) and ignore case
        public static bool IsAnyOf(this string sTarget, params string[] saOptions)
        {
            // The bare params overload is the ordinal case-insensitive one; a bool first argument
            // binds to the overload above instead.
            return IsAnyOf(sTarget, StringComparison.OrdinalIgnoreCase, saOptions);
        }

        /// <summary>
        /// given a string representation of a value of a value type try to convert it to the appropriate type and return that in the output Value variable and best-effort indicator boolean result code.  Note that if no value is encoded,
        /// </summary>
        /// <typeparam name="T">output type based on type of method so to speak; thus this method can be transformed from address found row column field to address found row column field any value type</typeparam>
        /// <param name="sValue">is the string to consider converting</param>
        /// <param name="outValue">is the forthcoming value out which is the value parsed from a string or the default value for the type</param>
        /// <param name="defaultValue">if no value can be found for the supplied string leave defaultValue in outValue, or anything in outValue if defaultValue is not specified (default is not legal if T is a reference type)</param>
        /// <returns>false if the type was not understood or the value could not be encoded in the value, true if it could be otherwise</returns>
        public static bool TryParseToValue<T>(this string sValue, out T outValue, T defaultValue = default(T)) where T : struct
        {
            // The default is set before any check so outValue is defined on every return path,
            // including failure.
            outValue = defaultValue;

            // Null or empty input returns false and leaves the default in outValue.
            if (String.IsNullOrEmpty(sValue)) {
                return false;
            }
            bool bIsGoodEffort = true;
            char w;
            // Each test checks the type first, so only the parser matching T runs and a failed
            // parse falls through to the final false.
            if (typeof(T) == typeof(char) && char.TryParse(sValue, out w)) {
                outValue = (T)(object)w;
            } else {
                bool b;
                if (typeof(T) == typeof(bool) && bool.TryParse(sValue, out b)) {
                    outValue = (T)(object)b;
                } else {
                    byte by;
                    if (typeof(T) == typeof(byte) && byte.TryParse(sValue, out by)) {
                        outValue = (T)(object)by;
                    } else {
                        short s;
                        if (typeof(T) == typeof(short) && short.TryParse(sValue, out s)) {
                            outValue = (T)(object)s;
                        } else {
                            int i;
                            if (typeof(T) == typeof(int) && int.TryParse(sValue, out i)) {
                                outValue = (T)(object)i;
                            } else {
                                long n;
                                if (typeof(T) == typeof(long) && long.TryParse(sValue, out n)) {
                                    outValue = (T)(object)n;
                                } else {
                                    float f;
                                    if (typeof(T) == typeof(float) && float.TryParse(sValue, out f)) {
                                        outValue = (T)(object)f;
                                    } else {
                                        double d;
                                        if (typeof(T) == typeof(double) && double.TryParse(sValue, out d)) {
                                            outValue = (T)(object)d;
                                        } else {
                                            decimal cur;
                                            if (typeof(T) == typeof(decimal) && decimal.TryParse(sValue, out cur)) {
                                                outValue = (T)(object)cur;
                                            } else {
                                                DateTime dt;
                                                // DateTime and number parsing use the current
                                                // culture, so the same text may parse differently on
                                                // other machines.
                                                if (typeof(T) == typeof(DateTime) && DateTime.TryParse(sValue, out dt)) {
                                                    outValue = (T)(object)dt;
                                                } else {
                                                    TimeSpan ts;
                                                    if (typeof(T) == typeof(TimeSpan) && TimeSpan.TryParse(sValue, out ts)) {
                                                        outValue = (T)(object)ts;
                                                    } else {
                                                        // Reached both for unsupported types such as enums
                                                        // and for text the matching parser rejects; outValue
                                                        // then keeps the default.
                                                        bIsGoodEffort = false;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // True only when a matching parser accepted the text.
            return bIsGoodEffort;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;
using System.Data.SqlTypes;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics; // get Process 

namespace SolsaTo
{
    //ExceptionExtension utilities for obtaining useful information from exceptions, especially the comprehend the class names and inner exceptions
    public static class ExceptionExtension
    {
        //enumerators assist the caller in controlling the verbosity of the messages we produce from exceptions
        //BuildDependent will consult the settings flag PacsDev.Log_Exceptions_Using_Verbosity and MessageOnly will be assumed if it doesn't provide a value
        public enum MessageVerbosityEn
        {
            /// <summary>
            /// The numeric values are read from settings by cast, so they must not be renumbered.
            /// </summary>
            BuildDependent = 0, ClassNameOnly = 1, MessageOnly = 2,
            AllInnerMessages = 3, WholeStack = 4
        };

        //InnerMessages
        //given an exception walk the InnerException list looking for messages and return a string with all the messages, prepended by the exception type
        //implements our own internal function called InnerMessages
        //assumes that the first exception is never null since it's an extension
        public static string InnerMessages(this Exception ex)
        {
            // A null exception throws on the first GetType, as nothing checks it before the loop.
            StringBuilder sbInnerMsgs = new StringBuilder();
            Exception inex = ex;
            do {
                //string format handles the null safely too
                sbInnerMsgs.Append(inex.GetType().Name + ": " + inex.Message);
                inex = inex.InnerException;
                if (inex != null) {
                    sbInnerMsgs.Append("\n");
                }
            } while (inex != null);

            return sbInnerMsgs.ToString();
        }

        //InnerExceptionToStringIndented
        //produces one line of output with the data we want for display from the exception in question
        private static string InnerExceptionToStringIndented(Exception ex, int nDepth)
        {
            if (ex == null) {
                return String.Empty;
            }
            //need unambigous indentation --- we have a heading as well as variable text to produce the prolog to each line
            string sPrequel = new string(' ', nDepth * 4);
            StringBuilder sbPre = new StringBuilder();
            sbPre.Append(sPrequel);
            sbPre.Append('L');
            sbPre.Append(nDepth);
            sbPre.Append(' ');
            sbPre.Append(ex.TypeNameSafely());
            sbPre.Append(": ");
            sbPre.Append(ex.Message);
            return sbPre.ToString();
        }
        //RecursiveInnerMessages
        //given an exception write an indented string (report) of all the nested inner exception prologues (class name: message)
        public static string RecursiveInnerMessages(this Exception ex, int nDepth = 0)
        {
            // A null exception still yields a blank line here before throwing on InnerException.
            StringBuilder sbInnerMsgs = new StringBuilder();
            //depth 0 is the current exception and depth increases with cause to be the declared exception
            sbInnerMsgs.AppendLine(InnerExceptionToStringIndented(ex, nDepth));
            //process the next level but only if there is one
            Exception exInner = ex.InnerException;
            if (exInner != null) {
                // Each nesting level adds one recursion and four more spaces of indentation.
                sbInnerMsgs.Append(exInner.RecursiveInnerMessages(nDepth + 1));
            }
            return sbInnerMsgs.ToString();
        }
        //RecursiveInnerMessages
        //handle the case of the aggregate exception where there are multiple ancestors : yields an empty string if null 
        public static string RecursiveInnerMessages(this AggregateException exAgg, int nDepth = 0)
        {
            if (exAgg == null) {
                return String.Empty;
            }
            StringBuilder sbInnerMsgs = new StringBuilder();
            //handle aggregate with multiple inner exceptions
            ReadOnlyCollection<Exception> readCol = exAgg.InnerExceptions;
            int nThisOne = 0;
            int nCount = readCol.Count;
            foreach (Exception ex in readCol) {
                // All aggregated exceptions share the same depth, and a blank separating line is
                // added only between them.
                sbInnerMsgs.Append(ex.RecursiveInnerMessages(nDepth));
                nThisOne++;
                if (nThisOne < nCount) {
                    sbInnerMsgs.AppendLine();
                }
            }
            return sbInnerMsgs.ToString();
        }

        //MessageAtVerbosity
        //given an exception and an enumerator describing the desired verbosity (or if it depends on implemenation (build)), return a string with the supplied information
        public static string MessageAtVerbosity(this Exception ex, MessageVerbosityEn enVerbosity = MessageVerbosityEn.BuildDependent)
        {
            // The source method name is computed first so the fallback message can name where the
            // verbosity was not handled.
            string sSourceMethod = PsSrc.Method(typeof(ExceptionExtension), "MessageAtVerbosity");
            if (enVerbosity == MessageVerbosityEn.BuildDependent) {
                //consult PacsDev.Log_Exception_Using_Verbosity to see what level to use, and if not set the MessageOnly level
                MessageVerbosityEn buildDepVer = (MessageVerbosityEn)SettingsPacsDev.Instance.Log_Exceptions_Using_Verbosity;
                // A stored BuildDependent setting would loop back on itself, so it is mapped to
                // MessageOnly.
                if (buildDepVer == MessageVerbosityEn.BuildDependent) {
                    //some logic loop wed through... having no preference defaults the caller-supplied flag to MessageOnly
                    enVerbosity = MessageVerbosityEn.MessageOnly;
                } else {
                    enVerbosity = buildDepVer;
                }
            }
            //if we get a caller-supplied flag or calculate one, we produce the output accordingly
            if (enVerbosity == MessageVerbosityEn.ClassNameOnly) {
                // ClassNameOnly adds nothing because IdentifyAtVerbosity already writes the type
                // name.
                return "";
            }
            if (enVerbosity == MessageVerbosityEn.MessageOnly) {
                return "Error=" + ex.Message;
            }
            if (enVerbosity == MessageVerbosityEn.AllInnerMessages) {
                return "All Inner Errors=" + ex.InnerMessages();
            }
            if (enVerbosity == MessageVerbosityEn.WholeStack) {
                return String.Format("Error={0}.  Stack follows:\n{1}", ex.Message.QuotedSafely(), ex.ToString());
            }
            // Any unknown value, such as an out-of-range setting, falls back to the whole stack
            // with a note; the recursive call ends because WholeStack is handled above.
            return String.Format("Verbosity {0} not handled in {1}.  Assuming {2}:\n{3}",
                enVerbosity, sSourceMethod, MessageVerbosityEn.WholeStack, ex.MessageAtVerbosity(MessageVerbosityEn.WholeStack));
        }


        private static string SeparatorAtVerbosity(this Exception ex, MessageVerbosityEn enVerbosity)
        {
            if (enVerbosity == MessageVerbosityEn.ClassNameOnly) {
                // Pairs with MessageAtVerbosity returning empty text, so the result is just the
                // type name with no dangling colon.
                return ""; //no separator for just the class name
            }
            return ":  ";         //default separation between the class name and the rest of the text
        }

        //IdentifyAtVerbosity
        //given an exception produce a string that is sane and safe to display in the main exception log line
        public static string IdentifyAtVerbosity(this Exception ex, MessageVerbosityEn enVerbosity = MessageVerbosityEn.BuildDependent)
        {
            PsSrc.StaticMethod("IdentifyAtVerbosity");
            // Null is reported as text rather than throwing, unlike InnerMessages.
            if (ex == null) {
                return "no exception";
            }
            StringBuilder sbAssight = new StringBuilder();
            //add the type at the head of the show
            sbAssight.Append(ex.TypeNameSafely());
            sbAssight.Append(ex.SeparatorAtVerbosity(enVerbosity));
            sbAssight.Append(ex.MessageAtVerbosity(enVerbosity));
            return sbAssight.ToString();
        }

        //CaughtAtVerbosity
        //same as above... but can add future handling about where the exception was thrown, etc.  label is an optional title that serves only to make the result string more meaningful to the maintainance engineer if he's seeking to locate the exception in a log
        public static string CaughtAtVerbosity(this Exception ex, MessageVerbosityEn enVerbosity = MessageVerbosityEn.BuildDependent, string Label = null)
        {
            PsSrc.StaticMethod("CaughtAtVerbosity");
            StringBuilder sbAssight = new StringBuilder();
            sbAssight.Append("Caught");
            if (!String.IsNullOrEmpty(Label)) {
                sbAssight.Append("(");
                sbAssight.Append(Label);
                sbAssight.Append(")");
            }
            sbAssight.Append(" ");
            sbAssight.Append(ex.IdentifyAtVerbosity(enVerbosity));
            //do we need to identify inner exceptions at the same level
            AggregateException exAgg = ex as AggregateException;
            if (exAgg != null) {
                // Aggregated causes are listed at depth 1 under the main line; the first inner
                // exception is also an aggregated one, so it can appear twice.
                string sAggregateReport = exAgg.RecursiveInnerMessages(1);
                sbAssight.AppendLine();
                sbAssight.AppendLine(ex.TypeNameSafely() + "'s composite exceptions follow:");
                sbAssight.Append(sAggregateReport);
            }
            //do we need to identify inner exceptions at deeper levels
            Exception exInner = ex.InnerException;
            if (exInner != null) {
                sbAssight.AppendLine();
                string sInnerExceptionReport = exInner.RecursiveInnerMessages(1);
                sbAssight.AppendLine(ex.TypeNameSafely() + "'s inner exception follows:");
                sbAssight.Append(sInnerExceptionReport);
            }
            return sbAssight.ToString();
        }

        //TypeAndMessage
        //sometimes it's all we need.
        public static string TypeAndMessage(this Exception ex)
        {
            if (ex == null) {
                return "Exception=(none)";
            }
            // A null Message would show as empty inside the parentheses.
            return "Exception=" + ex.TypeNameSafely() + "  (" + ex.Message + ")";
        }
    }

    public static class CollectionUtility
    {
        private static bool gbGoForBroke = true;
        public static string CollectionDescription<T>(this IEnumerable<T> lst, string sDelimiter = " or ", string sInnerQuote = "\"", string sOuterQuote = "{}", int nLimit = -1)
        {
            if (lst == null) {
                // A null collection gives "null " with the element type name and a trailing space,
                // not an exception.
                return "null " + typeof(T).Name + " ";
            }
            if (String.IsNullOrEmpty(sDelimiter)) {
                sDelimiter = ", ";
            }
            // Count enumerates the sequence once and Take enumerates it again, so a one-pass
            // sequence yields fewer items.
            int nAll = lst.Count();
            // A negative limit shows every element, and a limit above the count is capped by
            // Math.Min.
            if (nLimit < 0) {
                nLimit = nAll;
            }
            int nLim = Math.Min(nLimit, nAll);
            //this code is faster and does not execute the Select n times to create an array, which is larger but not required if we don't need the ToArray() method to join the values
            if (gbGoForBroke) {
                // This branch calls ToString on each element; a null element prints "null", as in
                // the branch below.
                return string.Join(sDelimiter, lst.Take(nLim).Select(o => (o?.ToString()).QuotedSafely(sInnerQuote)).ToArray()).QuotedSafely(sOuterQuote);
            }
            IEnumerable<string> saLim = lst.Take(nLim).Select(o => { return o.QuotedSafely(sInnerQuote); });
            //this code is straightforward but slower
            return (string.Join(sDelimiter, saLim.ToArray()).QuotedSafely(sOuterQuote));
        }
        //strings are the most commmon collection type we might want to produce messages from. now v t but for strings...
        public static string ToStringForDisplay<T>(this IEnumerable<T> lst, int nLimit = -1)
        {
            // Elements are single-quoted, joined by " or ", inside square brackets, e.g. ['a' or
            // 'b'].
            return lst.CollectionDescription(" or ", "'", "[]", nLimit);
        }
        public static string ToStringForLog<T>(this IEnumerable<T> lst)
        {
            // An empty inner quote means no element quotes, e.g. [a|b|c].
            return lst.CollectionDescription("|", String.Empty, "[]");
        }
    }

	//CancellationToken extension utilities
    public static class CancellationTokenExtension
    {
        public static bool SafelyGetIsCancellationRequested(this CancellationToken cancel, Object objCalling,
            [CallerMemberName] string sAutoMethod = "", [CallerFilePath] string sAutoSourceFile = "", [CallerLineNumber] int nAutoSourceLine = 0)
        {
            // The result is not kept, so only the calling method name from the next line is used
            // in the log.
            PsSrc.Method(typeof(CancellationTokenExtension), "SafelyGetIsCancellationRequested");
            string sCallingMethod = PsSrc.Method(objCalling, sAutoMethod);
            if (cancel.IsCancellationRequested) {
                // The message is built in a lambda so the string formatting is skipped unless
                // debug logging is enabled.
                PSLog.PacsQry.DebugDF(() => { return string.Format("{0} Heeding cancellation request (made at line {1}({2})", sCallingMethod, sAutoSourceFile.TrailingPathNodes(3), nAutoSourceLine); }); 
                return true;
            }
            return false;
        }
        //SafelyToString
        //put here to make a note of this function and because the side-effects of encoding cancellation could be minimized in log text by summarizing only the main effect in this way
        public static string SafelyToString(this CancellationToken can)
        {
            // Only the cancellation flag is shown, e.g. "Cancellation=False".
            return String.Format("Cancellation={0}", can.IsCancellationRequested);
        }
    }

    //possibly an artifact: but a debugging helper as well
    public static class QueueExtensions
    {
        public static bool TryDequeue<T>(this Queue<T> queue, out T outValue)
        {
            if (queue == null) {
                // Explicit check because extension methods can be called on a null receiver
                // without an automatic exception.
                throw new NullReferenceException("The parameter this Queue<T> 'queue' to the TryDequeue must not be null");
            }
            if (queue.Count > 0) {
                outValue = queue.Dequeue();
                return true;
            } else {
                // On an empty queue outValue is default(T) and the queue is left unchanged.
                outValue = default(T);
                return false;
            }
        }
    }



    //DecimalEncoding
    //convert a number to a string using a defined radix and allowing for zero fill based on declared type
    public static class DecimalEncodingExtension
    {
        public static string ToRadixString(this int nValue, int nRadix = 36, int nZeroFillWidth = 0)
        {
            const int DEFAULT_BYTES_IN_INT32 = 4;
            // Widened to long first, since the positive value of int.MinValue does not fit in int.
            return EncodeUsingPalette(nValue < 0, (ulong)Math.Abs((long)nValue), (ulong)nRadix, nZeroFillWidth, DEFAULT_BYTES_IN_INT32);
        }
        public static string ToRadixString(this uint nValue, int nRadix = 36, int nZeroFillWidth = 0)
        {
            const int DEFAULT_BYTES_IN_INT32 = 4;
            return EncodeUsingPalette(nValue < 0, (ulong)Math.Abs(nValue), (ulong)nRadix, nZeroFillWidth, DEFAULT_BYTES_IN_INT32);
        }
        public static string ToRadixString(this long nValue, int nRadix = 36, int nZeroFillWidth = 0)
        {
            const int DEFAULT_BYTES_IN_INT64 = 8;
            // Negated unchecked, since the positive value of long.MinValue does not fit in long:
            // its wrapped negation read as ulong is 2^63.
            return EncodeUsingPalette(nValue < 0, unchecked((ulong)(nValue < 0 ? -nValue : nValue)), (ulong)nRadix, nZeroFillWidth, DEFAULT_BYTES_IN_INT64);
        }
        public static string ToRadixString(this ulong nValue, int nRadix = 36, int nZeroFillWidth = 0)
        {
            const int DEFAULT_BYTES_IN_INT64 = 8;
            return EncodeUsingPalette(nValue < 0, nValue, (ulong)nRadix, nZeroFillWidth, DEFAULT_BYTES_IN_INT64);
        }

        //EncodeUsingPalette
        //given the initial data above, encode it with the supplied conversion parameters...
        internal static string EncodeUsingPalette(bool bNegative, ulong nValue, ulong nRadix,
            int nZeroFillWidth, int nBytesInType, string sEncodingPalette = null)
        {
            //not present, default to the following...
            if (String.IsNullOrEmpty(sEncodingPalette)) {
                // The palette holds 36 symbols, so 36 is the highest radix accepted without a
                // custom palette.
                sEncodingPalette = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            }

            //calculate the string length needed based on the highest unsigned number and the radix supplied
            double dbBase2MaxType = UInt64.MaxValue;
            // The buffer is sized for the largest 64-bit value in this radix, e.g. radix 36 gives
            // 13 characters and radix 2 gives 65 after floating rounding, or for the zero fill
            // width if that is wider.
            int nMaximumCharacters = Math.Max((int)System.Math.Floor(System.Math.Log(dbBase2MaxType, nRadix)) + 1, nZeroFillWidth);

            //check that leading zero fill width is in range to maintain the 64-bit range of this method... 
            //we assume that byte-sized values while smaller, will include zero fill
            int nSizeOfDataInBits = nBytesInType * 8;
            // The fill limit is the type's bit count (32 or 64), checked against bits rather than
            // the buffer length.
            if (nZeroFillWidth < 0 || nZeroFillWidth > nSizeOfDataInBits) {
                throw new ArgumentOutOfRangeException("nZeroFillWidth", nZeroFillWidth,
                    String.Format("the zero fill width must be between 0 and {0} inclusive", nSizeOfDataInBits));
            }
            //check that the radix is within the supplied encoding palette
            if (nRadix < 2 || nRadix > (ulong)sEncodingPalette.Length) {
                throw new ArgumentOutOfRangeException("nRadix", nRadix,
                   String.Format("the radix must be between 2 and {0} inclusive", sEncodingPalette.Length));
            }

            //convert incrementally from least significant to most significant digit and fill a buffer of the maximum length that will be required
            int nBufferPositionLsb = nMaximumCharacters - 1;
            char[] ciConvertResult = new char[nMaximumCharacters];
            //special case that a zero input produces a zero output
            if (nValue == 0) {
                // Zero must write one digit, otherwise the loop below stores nothing and the
                // result is empty.
                ciConvertResult[nBufferPositionLsb--] = sEncodingPalette[0]; //this is primarily for the benefit of a zero fill: assure that we terminate
            }
            //after that, just execute this loop if the number is greater than zero
            while (nValue != 0) {
                // Digits are written from the right end of the buffer, least significant first, so
                // no reversal is needed.
                int nDigit = (int)(nValue % nRadix);
                ciConvertResult[nBufferPositionLsb--] = sEncodingPalette[nDigit];
                //proceed to next significant digit...
                nValue = nValue / nRadix;
            }
            //if required, this will pad the output with more zeros at the most significant end of the buffer
            if (nZeroFillWidth > 0) {
                // Pads until the digit count reaches nZeroFillWidth; e.g. width 4 and value 5
                // gives "0005", while wider values are left intact.
                int nCountFluff = nMaximumCharacters - nZeroFillWidth;
                while (nBufferPositionLsb >= nCountFluff) {
                    ciConvertResult[nBufferPositionLsb--] = '0'; //otherwise the converted zero fill might get negative and capitalized (and then mismatch in query)
                }
            }

            //we know how many characters actually got stored in the buffer by fishing out the counter for where the last byte was stored
            int nCharFirstDigit = nBufferPositionLsb + 1;
            int nCharsEncoded = nMaximumCharacters - nCharFirstDigit;
            string sFinalEncoding = new string(ciConvertResult, nCharFirstDigit, nCharsEncoded);

            //done with the value :  next, add the leading negative sign if the value was negative...
            StringBuilder sbFormatted = new StringBuilder();
            //if we had to fold the number to the absolute value, restore the polarity (negative sign is a prefix)
            if (bNegative) {
                // The sign is added after zero fill, so -5 with width 4 gives "-0005".
                sbFormatted.Append('-');
            }
            //splice the part where we encoded the integer with a range above
            sbFormatted.Append(sFinalEncoding);

            return sbFormatted.ToString();
        }
    }

    //we might want simple extentions for an object like null that doesn't really respond to input methods.  this is because there doesn't seem to be anywhere to hook
    //it... e.g. they don't include strings as an assignable type, or they handle explict convertable types, but not null.
    public class Nothing
    {
        /// <summary>
        /// Two shared instances are provided as ready-made placeholder values; they are distinct
        /// objects.
        /// </summary>
        public static Nothing There = new Nothing();
        public static Nothing Here = new Nothing();

        /// <summary>
        /// The params constructor accepts and ignores any arguments.
        /// </summary>
        public Nothing(params object[] args)
        {
        }

        /// 
        /// These are generic methods that accept any kind of argument, 
        /// including those with default values assigned.
        ///

        // satisfy strong typed calls
        public static void NoOp<T>(T obj) { }
        // gobble all the args if necessary
        public static T NoOps<T>(params object[] args) { return default(T); }
        // accept one arg and return it
        public static T NoOpOnArg<T>(T obj) { return obj; }

        ///
        /// These are specific method declarations for use when the assignment
        /// cannot be explicitly interpreted as the declared type of a generic
        /// (such as in a ternary clause where one side is the generic cast
        /// and accepts null while the other side is null and is thus
        /// ambiguous)...
        ///
        // satisfy objectless calls with all variable arguments (which can be used in a ternary clause too)
        public static void NoOp(params object[] args) { }
        // gobble all the args, how convenient when we need a statement to do nothing
        public static void NoOp() { }

        // pipe true or nothing to the direct callers, choose it in a flag term (handy for preprocessor directives which don't allow object creation)
        public static bool Is(bool bValue) { return bValue; }
        /// <summary>
        /// Usable as a condition the compiler cannot fold to a constant.
        /// </summary>
        public static bool IsNever() { return false; }
        public static bool IsAlways() { return true; }

        //Compile-time code test to confirm the compiler would accept ambiguous statements where values could not be determined to be either this or that
        protected bool Test()
        {
            NoOp();
            // With one argument, overload resolution prefers the generic NoOp over the params
            // overload.
            NoOp(true); //a single argument binds to the generic overload
            NoOp(true, false); //several arguments bind to the variable argument overload
            Is(true); //preferred way to pipe in a bool value, here explicit and redundant given overload sets
            Is(true);
            // Never called at runtime; exists only so that these overload choices keep compiling.
            return false;
        }
    }
}

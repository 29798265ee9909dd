/*
 * Builds short caller-description strings for log messages, such as "Class.Method()" or
 * "path(line)". Most methods get the calling member, file and line from caller-info attributes the
 * compiler fills in at each call site, and take the class name from a passed object or Type.
 * StaticMethod and ThisClass instead walk the stack to find the caller's declaring type. The
 * overloads build on one another: Method wraps MethodSans, and MethodCalledBy and VerboseLocation
 * combine several of them.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace SolsaTo

{
    public static class PsSrc
    {
        /// <summary>
        /// Callers leave the argument out so the compiler supplies the calling member's name, for
        /// example "Run" when called inside Run.
        /// </summary>
        public static string Method([CallerMemberName] string sAutoMethodName = "")
        {
            return sAutoMethodName ??"";
        }

        public static string Source([CallerFilePath]string sAutoSourcePath = "")
        {
            return sAutoSourcePath ?? "";
        }

        public static int Line([CallerLineNumber]int nAutoSourceLine = 0)
        {
            return nAutoSourceLine;
        }

        public static string MethodSans(Type t, //For use in static methods
                                        [CallerMemberName]string sAutoMethodName = "",
                                        [CallerFilePath]string sAutoSourcePath = "",
                                        [CallerLineNumber]int nAutoSourceLine = 0)
        {
            // With t null, t?.Name is null and concatenation treats it as empty, giving ".Foo".
            // With typeof(Bar) called from Foo it gives "Bar.Foo".
            return t?.Name + "." + sAutoMethodName;
        }

        public static string Method(Type t, //For use in static methods
                                    [CallerMemberName]string sAutoMethodName = "",
                                    [CallerFilePath]string sAutoSourcePath = "",
                                    [CallerLineNumber]int nAutoSourceLine = 0)
        {
            return MethodSans(t, sAutoMethodName,sAutoSourcePath, nAutoSourceLine) + "()";
        }

        /// <summary>
        /// Accepts either a Type, whose own name is used, or an instance, whose runtime type name
        /// is used. Null yields the text "null".
        /// </summary>
        public static string ClassName(object obj)
        {
            if (obj == null)
            {
                return "null";
            }
            var t = obj as Type;
            if (t == null)
            {
                t = obj.GetType();
            }
            return t.Name;
        }

        /// <summary>
        /// Unlike ClassName, a null object gives an empty string here, so the prefix simply drops
        /// out of the message.
        /// </summary>
        public static string ClassNamePrefix(object obj)
        {
            if (obj == null)
            {
                return "";
            }
            return ClassName(obj) + ".";
        }

        public static string MethodNamePrefix(object obj, string sMethodName)
        {
            if (obj == null)
            {
                return "";
            }
            return ClassName(obj) + "." + sMethodName + "()";
        }

        /// <summary>
        /// A Type-typed argument selects the Type overload instead. An object that is a Type at run
        /// time still works, since ClassName uses it directly.
        /// </summary>
        public static string MethodSans(object obj, //For use in nonstatic (instance) methods
                                        [CallerMemberName]string sAutoMethodName = "",
                                        [CallerFilePath]string sAutoSourcePath = "",
                                        [CallerLineNumber]int nAutoSourceLine = 0)
        {
            return ClassName(obj) + "." + sAutoMethodName;
        }

        public static string Method(object obj, //For use in nonstatic (instance) methods
                                            [CallerMemberName]string sAutoMethodName = "",
                                            [CallerFilePath]string sAutoSourcePath = "",
                                            [CallerLineNumber]int nAutoSourceLine = 0)
        {
            return MethodSans(obj, sAutoMethodName, sAutoSourcePath, nAutoSourceLine) + "()";
        }

        public static string MethodOnly(object obj, //Called from nonstatic (instance) methods passed an object loosely cast as an 'object'
                                        [CallerMemberName]string sAutoMethodName = "",
                                        [CallerFilePath]string sAutoSourcePath = "",
                                        [CallerLineNumber]int nAutoSourceLine = 0)
        {
            return sAutoMethodName + "()";
        }

        /// <summary>
        /// Describes a call chain. A null calling object is treated as obj itself, and a null obj
        /// throws.
        /// </summary>
        public static string MethodCalledBy(object obj, // Nonstatic (instance) method, showing who call called it.
                                            object objCallingObject,
                                            string sCallingMethodName,
                                            [CallerMemberName]string sAutoMethodName = "",
                                            [CallerFilePath]string sAutoSourcePath = "",
                                            [CallerLineNumber]int nAutoSourceLine = 0)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            if(objCallingObject == null)
            {
                objCallingObject = obj;
            }

            // Both are typed object, so == compares references. Same object: caller Run and
            // current method Step give "Foo.Run.Step()". Different objects give "Bar.Run() ->
            // Foo.Step()".
            if (obj == objCallingObject)
            {
                return PsSrc.MethodSans(objCallingObject, sCallingMethodName, "nope", 0) + "." + PsSrc.MethodOnly(obj, sAutoMethodName, sAutoSourcePath, nAutoSourceLine);
            }

            return PsSrc.Method(objCallingObject, sCallingMethodName, "nope", 0) + " -> " + PsSrc.Method(obj, sAutoMethodName, sAutoSourcePath, nAutoSourceLine);
        }

        /// <summary>
        /// NoInlining keeps this method's own stack frame, so frame 0 is StaticMethod and frame 1
        /// is its caller. If it were inlined, frame 1 would point one level too high.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string StaticMethod([CallerMemberName] string sAutoMethodName = "",
                                 [CallerFilePath]string sAutoSourcePath = "",
                                 [CallerLineNumber]int nAutoSourceLine = 0)
        {
            MethodBase method = new StackTrace().GetFrame(1).GetMethod();
            // For a caller Foo declared in class Bar this returns "Bar.Foo()".
            return string.Format("{0}.{1}()", method.DeclaringType.Name, method.Name);
        }

        public static string ThisClass([CallerMemberName] string sAutoMethodName = "",
                                 [CallerFilePath]string sAutoSourcePath = "",
                                 [CallerLineNumber]int nAutoSourceLine = 0)
        {
            // Frame 1 is the calling method, and its declaring type's name is returned.
            MethodBase method = new StackTrace().GetFrame(1).GetMethod();
            return method.DeclaringType.Name + "" ?? "";
        }

        public static string Location([CallerFilePath]string sAutoSourcePath = "",
                                        [CallerLineNumber]int nAutoSourceLine = 0)
        {
            return string.Format("{0}({1})", sAutoSourcePath, nAutoSourceLine);
        }

        public static string LineNumber([CallerFilePath]string sAutoSourcePath = "",
                                        [CallerLineNumber]int nAutoSourceLine = 0)
        {
            return string.Format("Line {0}", nAutoSourceLine);
        }

        public static string VerboseLocation(object obj, // Nonstatic (instance) method
            [CallerMemberName] string aAutoMethodName = "",
            [CallerFilePath] string sAutoSourcePath = "",
            [CallerLineNumber] int nAutoSourceLine = 0)
        {

            // The file and line come from this method's caller, so the result reads like
            // "Foo.cs(42):  Foo.Run()".
            return PsSrc.Location(sAutoSourcePath, nAutoSourceLine) + ":  " + PsSrc.Method(obj, aAutoMethodName);
        }
    }
}

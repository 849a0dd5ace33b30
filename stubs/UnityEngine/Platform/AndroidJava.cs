// Stand-in for UnityEngine.AndroidJavaObject, AndroidJavaClass, AndroidJNI, AndroidJNIHelper and jvalue (engine and Java VM not present): every Java call is recorded and answers the type's default (or what a test put in Answers).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A Java object: calls are recorded in Calls and return default values (a new object of the same class when an AndroidJavaObject is asked for).</summary>
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>Stand-in only: every Java call made, as "class.method" ("class.&lt;init&gt;" for a constructor, "class.field" for a static field read).</summary>
        public static readonly List<string> Calls = new List<string>();

        /// <summary>Stand-in only: what a call answers, keyed "class.method" as in Calls (the device's part, set by a test); absent keys answer the default.</summary>
        public static readonly Dictionary<string, object> Answers = new Dictionary<string, object>();

        private readonly string m_className;
        private IntPtr m_rawObject;

        /// <summary>Constructs a Java object of the class with the arguments.</summary>
        public AndroidJavaObject(string className, params object[] args) : this(false, className)
        {
            Record("<init>");
        }

        /// <summary>A reference to an object or class of that name, made without a recorded constructor call.</summary>
        private protected AndroidJavaObject(bool unrecorded, string className)
        {
            m_className = className;
        }

        /// <summary>Stand-in only: the Java class name.</summary>
        public string ClassName
        {
            get { return m_className; }
        }

        /// <summary>Calls a void method.</summary>
        public void Call(string methodName, params object[] args)
        {
            Record(methodName);
        }

        /// <summary>Calls a method and returns its (default) result.</summary>
        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            Record(methodName);
            return Answer<ReturnType>(methodName);
        }

        /// <summary>Calls a static void method.</summary>
        public void CallStatic(string methodName, params object[] args)
        {
            Record(methodName);
        }

        /// <summary>Calls a static method and returns its (default) result.</summary>
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            Record(methodName);
            return Answer<ReturnType>(methodName);
        }

        /// <summary>Reads a static field (its default value).</summary>
        public FieldType GetStatic<FieldType>(string fieldName)
        {
            Record(fieldName);
            return Answer<FieldType>(fieldName);
        }

        /// <summary>The JNI handle of the object.</summary>
        public IntPtr GetRawObject()
        {
            if (m_rawObject == IntPtr.Zero)
            {
                m_rawObject = AndroidJNI.NewHandle(m_className);
            }
            return m_rawObject;
        }

        /// <summary>The JNI handle of the object's class.</summary>
        public IntPtr GetRawClass()
        {
            return AndroidJNI.ClassHandle(m_className);
        }

        /// <summary>Releases the Java reference.</summary>
        public void Dispose()
        {
        }

        private void Record(string member)
        {
            lock (Calls)
            {
                Calls.Add(m_className + "." + member);
            }
        }

        private T Answer<T>(string member)
        {
            object answer;
            if (Answers.TryGetValue(m_className + "." + member, out answer))
            {
                return (T)answer;
            }
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(false, m_className);
            }
            return default(T);
        }
    }

    /// <summary>A Java class, for its static methods and fields.</summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        /// <summary>Finds the class (no object is constructed).</summary>
        public AndroidJavaClass(string className) : base(false, className)
        {
        }
    }

    /// <summary>One JNI argument value.</summary>
    public struct jvalue
    {
        /// <summary>boolean.</summary>
        public bool z;

        /// <summary>int.</summary>
        public int i;

        /// <summary>long.</summary>
        public long j;

        /// <summary>float.</summary>
        public float f;

        /// <summary>double.</summary>
        public double d;

        /// <summary>object reference.</summary>
        public IntPtr l;
    }

    /// <summary>Raw JNI calls: handles are numbers standing for class names and method names; calls are recorded in AndroidJavaObject.Calls.</summary>
    public static class AndroidJNI
    {
        private static readonly Dictionary<IntPtr, string> s_names = new Dictionary<IntPtr, string>();
        private static readonly Dictionary<string, IntPtr> s_classes = new Dictionary<string, IntPtr>();
        private static long s_next;

        /// <summary>Attaches the thread to the Java VM (0 = success).</summary>
        public static int AttachCurrentThread()
        {
            return 0;
        }

        /// <summary>The handle of a class given as "java/util/HashMap".</summary>
        public static IntPtr FindClass(string name)
        {
            return ClassHandle(name.Replace('/', '.'));
        }

        /// <summary>Calls an object method; returns a null reference.</summary>
        public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
        {
            Record(obj, methodID);
            return IntPtr.Zero;
        }

        /// <summary>Calls a static void method.</summary>
        public static void CallStaticVoidMethod(IntPtr clazz, IntPtr methodID, jvalue[] args)
        {
            Record(clazz, methodID);
        }

        internal static IntPtr ClassHandle(string className)
        {
            lock (s_names)
            {
                IntPtr handle;
                if (!s_classes.TryGetValue(className, out handle))
                {
                    handle = NewHandle(className);
                    s_classes[className] = handle;
                }
                return handle;
            }
        }

        internal static IntPtr NewHandle(string name)
        {
            lock (s_names)
            {
                IntPtr handle = new IntPtr(++s_next);
                s_names[handle] = name;
                return handle;
            }
        }

        internal static string NameOf(IntPtr handle)
        {
            lock (s_names)
            {
                string name;
                return s_names.TryGetValue(handle, out name) ? name : "?";
            }
        }

        private static void Record(IntPtr target, IntPtr methodID)
        {
            lock (AndroidJavaObject.Calls)
            {
                AndroidJavaObject.Calls.Add(NameOf(target) + "." + NameOf(methodID));
            }
        }
    }

    /// <summary>Helpers for raw JNI calls.</summary>
    public static class AndroidJNIHelper
    {
        /// <summary>The handle of a method of the class (recorded by name).</summary>
        public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature)
        {
            return AndroidJNI.NewHandle(methodName);
        }

        /// <summary>The handle of a method or static method of the class (recorded by name).</summary>
        public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature, bool isStatic)
        {
            return AndroidJNI.NewHandle(methodName);
        }

        /// <summary>JNI values for the arguments (Java objects by handle; strings get a new handle).</summary>
        public static jvalue[] CreateJNIArgArray(object[] args)
        {
            jvalue[] result = new jvalue[args.Length];
            for (int n = 0; n < args.Length; n++)
            {
                object a = args[n];
                if (a is bool)
                {
                    result[n].z = (bool)a;
                }
                else if (a is int)
                {
                    result[n].i = (int)a;
                }
                else if (a is long)
                {
                    result[n].j = (long)a;
                }
                else if (a is float)
                {
                    result[n].f = (float)a;
                }
                else if (a is double)
                {
                    result[n].d = (double)a;
                }
                else if (a is AndroidJavaObject)
                {
                    result[n].l = ((AndroidJavaObject)a).GetRawObject();
                }
                else if (a is string)
                {
                    result[n].l = AndroidJNI.NewHandle("java.lang.String");
                }
            }
            return result;
        }

        /// <summary>Releases the references CreateJNIArgArray made.</summary>
        public static void DeleteJNIArgArray(object[] args, jvalue[] jniArgs)
        {
        }
    }
}

// Stand-in for Android.Runtime.JNIEnv of Mono.Android: the bridge from managed code to the Java VM.
// There is no Java VM here, and the VM would hold none of the Java SDKs that the binding libraries
// (001-006, 010) wrap. So this stand-in keeps only what the managed side hands over itself: the class
// names it looks up, the strings, arrays and collections it passes, and one handle for every Java object
// it creates (the managed peers of Java.Lang.Object). A call into a Java method or a read of a Java field
// returns the default of its type (IntPtr.Zero, 0, false, null); a write to a Java field is dropped. Two kinds of
// call are answered: those of a Java class that a stand-in of an SDK service adds (AddJavaClass, e.g. the Samsung
// in-app purchase service in stubs/Android/Samsung), and those on an object of a managed class, which run the
// native callback that the method's [Register] connector names, as the class's Java callable wrapper does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Android.Runtime
{
	public static class JNIEnv
	{
		/// <summary>What a handle refers to: a class, a string/array/collection value, or a Java object with its managed peer.</summary>
		sealed class Ref
		{
			public string ClassName;
			public object Value;
			public WeakReference<Java.Lang.Object> Peer;
			public bool Local;
		}

		static readonly object s_lock = new object ();
		static readonly Dictionary<IntPtr, Ref> s_refs = new Dictionary<IntPtr, Ref> ();
		static readonly Dictionary<string, IntPtr> s_classes = new Dictionary<string, IntPtr> ();
		static readonly Dictionary<string, IntPtr> s_members = new Dictionary<string, IntPtr> ();
		static readonly Dictionary<IntPtr, string[]> s_memberNames = new Dictionary<IntPtr, string[]> ();
		static readonly Dictionary<string, JavaMethods> s_javaClasses = new Dictionary<string, JavaMethods> ();
		static long s_next = 0x1000;

		static IntPtr Add (Ref r)
		{
			lock (s_lock) {
				var h = new IntPtr (++s_next);
				s_refs [h] = r;
				return h;
			}
		}

		static Ref Lookup (IntPtr handle)
		{
			if (handle == IntPtr.Zero)
				return null;
			lock (s_lock) {
				Ref r;
				return s_refs.TryGetValue (handle, out r) ? r : null;
			}
		}

		static void Release (IntPtr handle, JniHandleOwnership transfer)
		{
			if (transfer == JniHandleOwnership.TransferLocalRef)
				DeleteLocalRef (handle);
			else if (transfer == JniHandleOwnership.TransferGlobalRef)
				DeleteGlobalRef (handle);
		}

		// ---- peers -------------------------------------------------------------------------

		internal static void RegisterPeer (IntPtr handle, Java.Lang.Object peer)
		{
			lock (s_lock) {
				Ref r;
				if (!s_refs.TryGetValue (handle, out r))
					s_refs [handle] = r = new Ref { ClassName = JniName (peer.GetType ()) };
				r.Peer = new WeakReference<Java.Lang.Object> (peer);
				r.Local = false;
			}
		}

		internal static void UnregisterPeer (IntPtr handle, Java.Lang.Object peer)
		{
			lock (s_lock) {
				Ref r;
				Java.Lang.Object p;
				if (s_refs.TryGetValue (handle, out r) && r.Peer != null && r.Peer.TryGetTarget (out p) && p == peer)
					s_refs.Remove (handle);
			}
		}

		/// <summary>Makes a handle a local reference of the caller, released by DeleteLocalRef (a temporary made for one call).</summary>
		internal static IntPtr MarkLocal (IntPtr handle)
		{
			lock (s_lock) {
				Ref r;
				if (s_refs.TryGetValue (handle, out r))
					r.Local = true;
			}
			return handle;
		}

		internal static Java.Lang.Object PeekPeer (IntPtr handle)
		{
			var r = Lookup (handle);
			Java.Lang.Object p;
			return r != null && r.Peer != null && r.Peer.TryGetTarget (out p) ? p : null;
		}

		/// <summary>The value (string, array, collection) held under a handle, or null.</summary>
		internal static object PeekValue (IntPtr handle)
		{
			var r = Lookup (handle);
			return r != null ? r.Value : null;
		}

		internal static IntPtr NewLocalValue (string className, object value)
		{
			return Add (new Ref { ClassName = className, Value = value, Local = true });
		}

		/// <summary>The JNI name a managed type is registered under ([Register]), else a name made from the managed one.</summary>
		internal static string JniName (Type type)
		{
			for (var t = type; t != null; t = t.BaseType) {
				var reg = t.GetCustomAttribute<RegisterAttribute> (false);
				if (reg != null)
					return t == type ? reg.Name : "mono/" + type.FullName.Replace ('.', '/').Replace ('+', '_');
			}
			return "java/lang/Object";
		}

		// ---- classes and member ids ----------------------------------------------------------

		public static IntPtr FindClass (string classname)
		{
			if (classname == null)
				return IntPtr.Zero;
			classname = classname.Replace ('.', '/');
			lock (s_lock) {
				IntPtr h;
				if (!s_classes.TryGetValue (classname, out h)) {
					h = new IntPtr (++s_next);
					s_refs [h] = new Ref { ClassName = "java/lang/Class", Value = classname };
					s_classes [classname] = h;
				}
				return h;
			}
		}

		public static IntPtr FindClass (string classname, ref IntPtr cachedJniClassHandle)
		{
			if (cachedJniClassHandle == IntPtr.Zero)
				cachedJniClassHandle = FindClass (classname);
			return cachedJniClassHandle;
		}

		static string ClassNameOf (IntPtr klass)
		{
			var r = Lookup (klass);
			return r != null ? r.Value as string : null;
		}

		static IntPtr MemberId (string kind, IntPtr klass, string name, string sig)
		{
			var key = kind + ":" + ClassNameOf (klass) + "." + name + sig;
			lock (s_lock) {
				IntPtr id;
				if (!s_members.TryGetValue (key, out id)) {
					s_members [key] = id = new IntPtr (++s_next);
					s_memberNames [id] = new[] { ClassNameOf (klass), name, sig };
				}
				return id;
			}
		}

		public static IntPtr GetMethodID (IntPtr kls, string name, string signature) { return MemberId ("m", kls, name, signature); }
		public static IntPtr GetStaticMethodID (IntPtr kls, string name, string signature) { return MemberId ("sm", kls, name, signature); }
		public static IntPtr GetFieldID (IntPtr kls, string name, string signature) { return MemberId ("f", kls, name, signature); }
		public static IntPtr GetStaticFieldID (IntPtr kls, string name, string signature) { return MemberId ("sf", kls, name, signature); }

		// ---- object creation -----------------------------------------------------------------

		public static IntPtr StartCreateInstance (Type type, string jniCtorSignature, params JValue[] constructorParameters)
		{
			return Add (new Ref { ClassName = JniName (type), Local = true });
		}

		public static IntPtr StartCreateInstance (string jniClassName, string jniCtorSignature, params JValue[] constructorParameters)
		{
			return Add (new Ref { ClassName = jniClassName, Local = true });
		}

		public static IntPtr StartCreateInstance (IntPtr jniClass, IntPtr constructorId, params JValue[] constructorParameters)
		{
			return Add (new Ref { ClassName = ClassNameOf (jniClass) ?? "java/lang/Object", Local = true });
		}

		public static void FinishCreateInstance (IntPtr instance, string jniCtorSignature, params JValue[] constructorParameters)
		{
		}

		public static void FinishCreateInstance (IntPtr instance, IntPtr jniClass, IntPtr constructorId, params JValue[] constructorParameters)
		{
		}

		// ---- references ----------------------------------------------------------------------

		public static IntPtr NewGlobalRef (IntPtr jobject)
		{
			return jobject;
		}

		public static void DeleteLocalRef (IntPtr jobject)
		{
			lock (s_lock) {
				Ref r;
				if (s_refs.TryGetValue (jobject, out r) && r.Local)
					s_refs.Remove (jobject);
			}
		}

		public static void DeleteGlobalRef (IntPtr jobject)
		{
		}

		public static IntPtr ToLocalJniHandle (IJavaObject value)
		{
			return value == null ? IntPtr.Zero : value.Handle;
		}

		public static IntPtr GetObjectClass (IntPtr jobject)
		{
			var r = Lookup (jobject);
			return r == null ? IntPtr.Zero : FindClass (r.ClassName);
		}

		public static string GetClassNameFromInstance (IntPtr jobject)
		{
			var r = Lookup (jobject);
			return r == null ? null : r.ClassName.Replace ('/', '.');
		}

		/// <summary>True when the object's class, or a type or interface of its managed peer, is the given class.</summary>
		public static bool IsInstanceOf (IntPtr jobject, IntPtr jclass)
		{
			var r = Lookup (jobject);
			var name = ClassNameOf (jclass);
			if (r == null || name == null)
				return false;
			if (name == "java/lang/Object" || r.ClassName == name)
				return true;
			if (r.Value is string)
				return name == "java/lang/String" || name == "java/lang/CharSequence";
			var peer = PeekPeer (jobject);
			if (peer == null)
				return false;
			for (var t = peer.GetType (); t != null; t = t.BaseType)
				if (JniName (t) == name)
					return true;
			foreach (var i in peer.GetType ().GetInterfaces ()) {
				var reg = i.GetCustomAttribute<RegisterAttribute> (false);
				if (reg != null && reg.Name == name)
					return true;
			}
			return false;
		}

		// ---- strings and arrays -------------------------------------------------------------

		public static IntPtr NewString (string text)
		{
			return text == null ? IntPtr.Zero : NewLocalValue ("java/lang/String", text);
		}

		public static string GetString (IntPtr value, JniHandleOwnership transfer)
		{
			if (value == IntPtr.Zero)
				return null;
			var r = Lookup (value);
			string s = r == null ? null : (r.Value as string ?? (PeekPeer (value) != null ? PeekPeer (value).ToString () : null));
			Release (value, transfer);
			return s;
		}

		public static Array GetArray (IntPtr array_ptr, JniHandleOwnership transfer, Type element_type)
		{
			if (array_ptr == IntPtr.Zero)
				return null;
			var src = PeekValue (array_ptr) as Array;
			Array result = null;
			if (src != null) {
				result = Array.CreateInstance (element_type, src.Length);
				for (int i = 0; i < src.Length; i++) {
					var item = src.GetValue (i);
					if (item is IntPtr && !typeof (IntPtr).IsAssignableFrom (element_type))
						item = Java.Lang.Object.GetObject ((IntPtr) item, JniHandleOwnership.DoNotTransfer, element_type);
					result.SetValue (item, i);
				}
			}
			Release (array_ptr, transfer);
			return result;
		}

		// ---- calls into Java: an added Java class or a managed peer answers; else no Java SDK is loaded and each
		// returns its type's default ----------------

		/// <summary>A Java class of the VM: answers a call of its method (name, signature) on self (IntPtr.Zero if static).</summary>
		internal delegate object JavaMethods (IntPtr self, string name, string signature, JValue[] args);

		internal static void AddJavaClass (string className, JavaMethods methods)
		{
			lock (s_lock)
				s_javaClasses [className] = methods;
		}

		static object Call (IntPtr jobject, IntPtr jmethod, JValue[] parms)
		{
			string[] member;
			JavaMethods methods = null;
			lock (s_lock) {
				if (!s_memberNames.TryGetValue (jmethod, out member))
					return null;
				s_javaClasses.TryGetValue (member [0], out methods);
			}
			if (methods != null)
				return methods (jobject, member [1], member [2], parms);
			var peer = PeekPeer (jobject);
			var own = peer == null ? null : peer.GetType ().GetCustomAttribute<RegisterAttribute> (false);
			return peer == null || (own != null && own.DoNotGenerateAcw) ? null : CallPeer (peer, jobject, member [1], member [2], parms);
		}

		/// <summary>Runs the native callback that the [Register] connector of the peer's Java method names.</summary>
		static object CallPeer (Java.Lang.Object peer, IntPtr jobject, string name, string signature, JValue[] parms)
		{
			var type = peer.GetType ();
			var declarers = type.GetInterfaces ().ToList ();
			for (var t = type; t != null; t = t.BaseType)
				declarers.Add (t);
			foreach (var t in declarers)
				foreach (var m in t.GetMethods (BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
					var reg = m.GetCustomAttribute<RegisterAttribute> (false);
					if (reg == null || reg.Name != name || reg.Signature != signature || string.IsNullOrEmpty (reg.Connector))
						continue;
					var connector = reg.Connector.Split (':');
					var owner = connector.Length > 1 ? t.Assembly.GetType (connector [1].Split (',') [0].Trim ().Replace ('/', '+')) : t;
					var native = (Delegate) owner.GetMethod (connector [0], BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke (null, null);
					var types = native.Method.GetParameters ();
					var args = new object [types.Length];
					args [0] = IntPtr.Zero;
					args [1] = jobject;
					for (int i = 2; i < args.Length; i++)
						args [i] = parms [i - 2].As (types [i].ParameterType);
					return native.DynamicInvoke (args);
				}
			return null;
		}

		public static void CallVoidMethod (IntPtr jobject, IntPtr jmethod, params JValue[] parms) { Call (jobject, jmethod, parms); }
		public static IntPtr CallObjectMethod (IntPtr jobject, IntPtr jmethod, params JValue[] parms) { return (IntPtr) (Call (jobject, jmethod, parms) ?? IntPtr.Zero); }
		public static bool CallBooleanMethod (IntPtr jobject, IntPtr jmethod, params JValue[] parms) { return false; }
		public static int CallIntMethod (IntPtr jobject, IntPtr jmethod, params JValue[] parms) { return (int) (Call (jobject, jmethod, parms) ?? 0); }
		public static long CallLongMethod (IntPtr jobject, IntPtr jmethod, params JValue[] parms) { return 0; }

		public static void CallNonvirtualVoidMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms) { }
		public static IntPtr CallNonvirtualObjectMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms) { return IntPtr.Zero; }
		public static bool CallNonvirtualBooleanMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms) { return false; }
		public static int CallNonvirtualIntMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms) { return 0; }
		public static long CallNonvirtualLongMethod (IntPtr jobject, IntPtr jclass, IntPtr jmethod, params JValue[] parms) { return 0; }

		public static void CallStaticVoidMethod (IntPtr jclass, IntPtr jmethod, params JValue[] parms) { Call (IntPtr.Zero, jmethod, parms); }
		public static IntPtr CallStaticObjectMethod (IntPtr jclass, IntPtr jmethod, params JValue[] parms) { return (IntPtr) (Call (IntPtr.Zero, jmethod, parms) ?? IntPtr.Zero); }
		public static bool CallStaticBooleanMethod (IntPtr jclass, IntPtr jmethod, params JValue[] parms) { return false; }
		public static int CallStaticIntMethod (IntPtr jclass, IntPtr jmethod, params JValue[] parms) { return 0; }
		public static long CallStaticLongMethod (IntPtr jclass, IntPtr jmethod, params JValue[] parms) { return 0; }

		// ---- fields of Java objects: none is held, reads give the default, writes are dropped -----

		public static IntPtr GetObjectField (IntPtr jobject, IntPtr jfieldID) { return IntPtr.Zero; }
		public static bool GetBooleanField (IntPtr jobject, IntPtr jfieldID) { return false; }
		public static int GetIntField (IntPtr jobject, IntPtr jfieldID) { return 0; }
		public static long GetLongField (IntPtr jobject, IntPtr jfieldID) { return 0; }
		public static IntPtr GetStaticObjectField (IntPtr jclass, IntPtr jfieldID) { return IntPtr.Zero; }

		public static void SetField (IntPtr jobject, IntPtr jfieldID, IntPtr val) { }
		public static void SetField (IntPtr jobject, IntPtr jfieldID, bool val) { }
		public static void SetField (IntPtr jobject, IntPtr jfieldID, int val) { }
		public static void SetField (IntPtr jobject, IntPtr jfieldID, long val) { }
		public static void SetStaticField (IntPtr jclass, IntPtr jfieldID, IntPtr val) { }
	}
}

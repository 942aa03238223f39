// Stand-in for Unity's AndroidJavaObject, AndroidJavaClass and AndroidJavaException, and for the Java side's
// UnityPlayer.UnitySendMessage. There is no Java VM here: a Java class is a C# stand-in class marked
// [JavaClass("java.class.Name")] in any assembly of the program, found by reflection. CallStatic/GetStatic reach its
// static methods, fields and properties by their Java names; a Java object
// passed as an argument reaches the stand-in as the C# object it wraps (or as the AndroidJavaObject if the parameter
// asks for one). A Java class with no stand-in logs java.lang.ClassNotFoundException as an AndroidJavaException and
// its calls do nothing; a missing method or field, or an exception inside a stand-in, throws AndroidJavaException.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public sealed class JavaClassAttribute : Attribute
	{
		public readonly string name;

		public JavaClassAttribute(string name) { this.name = name; }
	}

	public sealed class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }

		public AndroidJavaException(string message, Exception inner) : base(message, inner) { }
	}

	public class AndroidJavaObject : IDisposable
	{
		internal string className;
		internal Type standIn;
		internal object instance;

		internal AndroidJavaObject() { }

		internal AndroidJavaObject(object instance)
		{
			this.instance = instance;
			standIn = instance.GetType();
			JavaClassAttribute attribute = standIn.GetCustomAttribute<JavaClassAttribute>();
			className = attribute != null ? attribute.name : standIn.FullName;
		}

		public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args); }

		public T CallStatic<T>(string methodName, params object[] args) { return ToJavaResult<T>(Invoke(methodName, args)); }

		public T GetStatic<T>(string fieldName)
		{
			if (!HasClass()) return default(T);
			FieldInfo field = standIn.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
			if (field != null) return ToJavaResult<T>(field.GetValue(null));
			PropertyInfo property = standIn.GetProperty(fieldName, BindingFlags.Public | BindingFlags.Static);
			if (property != null) return ToJavaResult<T>(property.GetValue(null));
			throw new AndroidJavaException("java.lang.NoSuchFieldError: no static field with name='" + fieldName + "' in class " + className);
		}

		// the JNI reference is released in Unity; nothing is held here
		public void Dispose() { }

		bool HasClass()
		{
			if (standIn != null) return true;
			Debug.LogException(new AndroidJavaException("java.lang.ClassNotFoundException: " + className));
			return false;
		}

		object Invoke(string methodName, object[] args)
		{
			if (!HasClass()) return null;
			if (args == null) args = new object[0];
			foreach (MethodInfo method in standIn.GetMethods(BindingFlags.Public | BindingFlags.Static))
			{
				if (method.Name != methodName) continue;
				object[] javaArgs = JavaArguments(method.GetParameters(), args);
				if (javaArgs == null) continue;
				try
				{
					return method.Invoke(null, javaArgs);
				}
				catch (TargetInvocationException e)
				{
					Exception inner = e.InnerException;
					throw new AndroidJavaException(inner.GetType().FullName + ": " + inner.Message, inner);
				}
			}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: no static method with name='" + methodName + "' and " + args.Length + " matching arguments in class " + className);
		}

		// the arguments as the stand-in's parameters take them, or null if they do not fit
		static object[] JavaArguments(ParameterInfo[] parameters, object[] args)
		{
			if (parameters.Length != args.Length) return null;
			object[] result = new object[args.Length];
			for (int i = 0; i < args.Length; i++)
			{
				Type type = parameters[i].ParameterType;
				object arg = args[i];
				AndroidJavaObject javaObject = arg as AndroidJavaObject;
				if (javaObject != null && !type.IsInstanceOfType(javaObject)) arg = javaObject.instance;
				if (arg == null ? type.IsValueType : !type.IsInstanceOfType(arg)) return null;
				result[i] = arg;
			}
			return result;
		}

		static T ToJavaResult<T>(object value)
		{
			if (value == null) return default(T);
			if (value is T) return (T)value;
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(value);
			return (T)Convert.ChangeType(value, typeof(T));
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
			this.className = className;
			standIn = JavaClasses.Find(className);
			if (standIn == null) Debug.LogException(new AndroidJavaException("java.lang.ClassNotFoundException: " + className));
		}
	}

	// The Java side's UnityPlayer.UnitySendMessage: the stand-ins of the Java classes answer the game through it.
	public static class UnityPlayerBridge
	{
		public static void UnitySendMessage(string objectName, string methodName, string message)
		{
			GameObject go = GameObject.Find(objectName);
			if (go == null)
			{
				Debug.LogError("SendMessage: object " + objectName + " not found!");
				return;
			}
			go.SendMessage(methodName, message);
		}
	}

	// The stand-in classes by Java name: searched in the loaded assemblies that reference this one, then once in the
	// program's folder for such assemblies not loaded yet (an assembly loads only when first used).
	internal static class JavaClasses
	{
		static readonly Dictionary<string, Type> found = new Dictionary<string, Type>();
		static bool probedFolder;

		internal static Type Find(string className)
		{
			Type type;
			if (found.TryGetValue(className, out type)) return type;
			ScanLoaded();
			if (!found.ContainsKey(className) && !probedFolder)
			{
				probedFolder = true;
				LoadFromFolder();
				ScanLoaded();
			}
			found.TryGetValue(className, out type);
			return type;
		}

		static bool ReferencesThis(Assembly assembly)
		{
			string self = typeof(JavaClassAttribute).Assembly.GetName().Name;
			if (assembly.GetName().Name == self) return true;
			foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
				if (reference.Name == self) return true;
			return false;
		}

		static void ScanLoaded()
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (assembly.IsDynamic || !ReferencesThis(assembly)) continue;
				Type[] types;
				try { types = assembly.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type type in types)
				{
					if (type == null) continue;
					JavaClassAttribute attribute = type.GetCustomAttribute<JavaClassAttribute>();
					if (attribute != null && !found.ContainsKey(attribute.name)) found[attribute.name] = type;
				}
			}
		}

		static void LoadFromFolder()
		{
			string self = typeof(JavaClassAttribute).Assembly.GetName().Name;
			List<string> loaded = new List<string>();
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) loaded.Add(assembly.GetName().Name);
			foreach (string path in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
			{
				try
				{
					AssemblyName name = AssemblyName.GetAssemblyName(path);
					if (loaded.Contains(name.Name) || !FileReferences(path, self)) continue;
					Assembly.Load(name);
				}
				catch (Exception)
				{
					// not a managed assembly, or not loadable here: it holds no stand-in
				}
			}
		}

		static bool FileReferences(string path, string assemblyName)
		{
			using (FileStream stream = File.OpenRead(path))
			using (PEReader pe = new PEReader(stream))
			{
				if (!pe.HasMetadata) return false;
				MetadataReader metadata = pe.GetMetadataReader();
				foreach (AssemblyReferenceHandle handle in metadata.AssemblyReferences)
					if (metadata.GetString(metadata.GetAssemblyReference(handle).Name) == assemblyName) return true;
			}
			return false;
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using UnityEngine;

public class CoreSaver : MonoBehaviour
{
	/// <summary>
	/// Must be set through setSaveFileName before any save or load.
	/// </summary>
	public static string savePath;

	public static void setSaveFileName(string fileName) {
		savePath = getSavePath(fileName);
	}

	/// <summary>
	/// Writes a new file beside the save and puts it in the save's place only once it is whole, so a
	/// failed write leaves the old save as it was.
	/// </summary>
	public static bool SaveBinaryData(object saveObject) {
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		// A .new file left by an earlier failed save is overwritten here.
		using (FileStream fileStream = File.Create(savePath + ".new")) {
			binaryFormatter.Serialize(fileStream, saveObject);
		}

		// File.Move throws if the target exists, so the old save is deleted first; a stop between
		// the two leaves only the .new file, which loading never reads.
		if (File.Exists(savePath)) {
			File.Delete(savePath);
		}
		File.Move(savePath + ".new", savePath);

		return true;
	}

	/// <summary>
	/// Returns default(T) when no file exists or deserialisation fails, including types the binder
	/// rejects; I/O errors and a failed cast still throw.
	/// </summary>
	public static T LoadBinaryData<T>() {
		
		T resultObject = default(T);

		if (File.Exists(savePath)) {
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			binaryFormatter.Binder = new SaveBinder(typeof(T));
			using (FileStream fileStream = File.Open(savePath, FileMode.Open))
			{
				try
				{
					resultObject = (T)binaryFormatter.Deserialize (fileStream);
				}
				catch (SerializationException)
				{
				}
			}
		}

		return resultObject;
	}


	public static string getSavePath(string fileName) {
		return Path.Combine(UnityEngine.Application.persistentDataPath, fileName);
	}

	/// <summary>
	/// Lets the formatter build only the types the loaded class can hold: its fields, their element
	/// and generic argument types, and theirs in turn. Any other type in the file stops the load.
	/// </summary>
	private sealed class SaveBinder : SerializationBinder
	{
		private readonly Dictionary<string, Type> allowed = new Dictionary<string, Type>();

		public SaveBinder(Type root) {
			Allow(root);
		}

		private void Allow(Type type) {
			// The already-allowed check stops endless recursion on types that refer to themselves.
			if (type.FullName == null || allowed.ContainsKey(Name(type.FullName))) {
				return;
			}
			allowed[Name(type.FullName)] = type;
			if (type.HasElementType) {
				Allow(type.GetElementType());
			}
			foreach (Type argument in type.GetGenericArguments()) {
				Allow(argument);
			}
			// DeclaredOnly lists one class's own fields, so base classes are walked until one is
			// not serializable or is primitive.
			for (Type t = type; t != null && t.IsSerializable && !t.IsPrimitive; t = t.BaseType) {
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					Allow(field.FieldType);
				}
			}
		}

		// A type's name without its assembly parts, which differ between the runtime that wrote the
		// file and this one.
		private static string Name(string typeName) {
			// Example: "List`1[[Foo, Bar]]" becomes "List`1[[Foo]]".
			return Regex.Replace(typeName, @", [^\[\]]*", string.Empty);
		}

		public override Type BindToType(string assemblyName, string typeName) {
			Type type;
			// The assembly name is ignored; types match by stripped name only.
			if (allowed.TryGetValue(Name(typeName), out type)) {
				return type;
			}
			throw new SerializationException("Type " + typeName + " is not part of the save");
		}
	}

	


}

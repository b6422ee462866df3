using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class CoreSaver : MonoBehaviour
{
	public static string savePath;

	public static void setSaveFileName(string fileName) {
		savePath = getSavePath(fileName);
	}

	public static bool SaveBinaryData(object saveObject) {
		if (File.Exists(savePath)) {
			File.Delete(savePath);
		}

		BinaryFormatter binaryFormatter = new BinaryFormatter();
		FileStream fileStream= File.Create(savePath);
		binaryFormatter.Serialize(fileStream, saveObject);
		fileStream.Close();

		return true;
	}

	public static T LoadBinaryData<T>() {
		
		T resultObject = default(T);

		if (File.Exists(savePath)) {
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			FileStream fileStream = File.Open(savePath, FileMode.Open);

			try
			{
				resultObject = (T)binaryFormatter.Deserialize (fileStream);
			}
			catch (SerializationException)
			{
			}
           
			fileStream.Close();
		}

		return resultObject;
	}


	public static string getSavePath(string fileName) {
		return Path.Combine(UnityEngine.Application.persistentDataPath, fileName);
	}

	


}

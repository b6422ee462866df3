// Stand-in for UnityEngine.WWW and WWWForm: file:// addresses are read from disk; any other address fails with
// "no network" (nothing is sent). A request is done one frame after it is made.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		readonly int madeInFrame;
		readonly byte[] data;
		readonly string failure;
		Texture2D tex;
		public readonly string url;

		public WWW(string url)
		{
			this.url = url;
			madeInFrame = Time.frameCount;
			if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string path = Uri.UnescapeDataString(url.Substring(7));
				try
				{
					data = File.ReadAllBytes(path);
				}
				catch (Exception e)
				{
					failure = e is FileNotFoundException || e is DirectoryNotFoundException ? "Couldn't open file " + path : e.Message;
				}
			}
			else
			{
				failure = "no network";
			}
		}

		public bool isDone => Time.frameCount > madeInFrame;
		public float progress => isDone ? 1f : 0f;
		public string error => isDone ? failure : null;
		public byte[] bytes => isDone && data != null ? data : new byte[0];
		public string text => Encoding.UTF8.GetString(bytes);

		public Texture2D texture
		{
			get
			{
				if (tex == null && isDone && data != null)
				{
					Texture2D t = new Texture2D(2, 2);
					tex = t.LoadImage(data) ? t : null;
				}
				return tex;
			}
		}

		public void Dispose()
		{
		}
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, byte[]>> fields = new List<KeyValuePair<string, byte[]>>();

		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, byte[]>(fieldName, Encoding.UTF8.GetBytes(value ?? "")));
		/// <summary>
		/// fileName and mimeType are ignored and the bytes are URL-encoded like text, whereas Unity
		/// switches the form to multipart/form-data once binary data is added.
		/// </summary>
		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) => fields.Add(new KeyValuePair<string, byte[]>(fieldName, contents));

		public byte[] data
		{
			get
			{
				MemoryStream m = new MemoryStream();
				foreach (KeyValuePair<string, byte[]> f in fields)
				{
					byte[] k = Encoding.UTF8.GetBytes((m.Length > 0 ? "&" : "") + Uri.EscapeDataString(f.Key) + "=");
					m.Write(k, 0, k.Length);
					byte[] v = Encoding.UTF8.GetBytes(Uri.EscapeDataString(Encoding.UTF8.GetString(f.Value)));
					m.Write(v, 0, v.Length);
				}
				return m.ToArray();
			}
		}
	}
}

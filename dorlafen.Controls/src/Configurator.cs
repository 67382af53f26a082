using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml;

namespace dorlafen.Controls
{
	/// <summary>
	/// Settings kept as keys of the appSettings section of an XML &lt;configuration&gt; file (the
	/// &lt;assembly&gt;.config file Mono also reads). Every other element and key in the file is kept.
	/// </summary>
	public class XmlStorageManager
	{
		private string _path;

		public XmlStorageManager(string path)
		{
			_path = path;
		}

		/// <summary>The stored text of key, or null when the file or the key is absent.</summary>
		public string Read(string key)
		{
			if(!File.Exists(_path))
				return null;
			XmlDocument doc = new XmlDocument();
			doc.Load(_path);
			XmlElement item = Find(doc, key);
			return item == null ? null : item.GetAttribute("value");
		}

		/// <summary>Writes the values into the file as it is now on disk.</summary>
		public void Write(Dictionary<string, string> values)
		{
			XmlDocument doc = new XmlDocument();
			if(File.Exists(_path))
				doc.Load(_path);
			else
				doc.AppendChild(doc.CreateElement("configuration"));
			XmlElement settings = doc.DocumentElement["appSettings"];
			if(settings == null)
				settings = (XmlElement)doc.DocumentElement.AppendChild(doc.CreateElement("appSettings"));
			foreach(KeyValuePair<string, string> value in values)
			{
				XmlElement item = Find(doc, value.Key);
				if(item == null)
				{
					item = (XmlElement)settings.AppendChild(doc.CreateElement("add"));
					item.SetAttribute("key", value.Key);
				}
				item.SetAttribute("value", value.Value);
			}
			doc.Save(_path);
		}

		private static XmlElement Find(XmlDocument doc, string key)
		{
			foreach(XmlNode node in doc.SelectNodes("/configuration/appSettings/add"))
				if(((XmlElement)node).GetAttribute("key") == key)
					return (XmlElement)node;
			return null;
		}
	}

	/// <summary>
	/// Typed settings over an XmlStorageManager: values are stored as their invariant text
	/// (bool "True", Point "10, 20"). Register keeps a value until Flush writes it.
	/// </summary>
	public class Configurator
	{
		private XmlStorageManager _storage;
		private Dictionary<string, string> _values = new Dictionary<string, string>();

		public Configurator(XmlStorageManager storage)
		{
			_storage = storage;
		}

		/// <summary>The value of key as type, or def when it was never stored.</summary>
		public object Get(string key, Type type, object def)
		{
			string text;
			if(!_values.TryGetValue(key, out text))
				text = _storage.Read(key);
			if(text == null)
				return def;
			return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
		}

		public void Register(string key, object value)
		{
			_values[key] = TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value);
		}

		public void Flush()
		{
			_storage.Write(_values);
		}
	}
}

// Stand-in for the AMS.Profile library, which no package registry serves: only the members that
// SuprNovaXP calls. Config keeps sections and entries in an XML file, Registry under a key of the
// current user.
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using Microsoft.Win32;

namespace AMS.Profile
{
	/// <summary>
	/// Values stored by section and entry. GetValue gives null for a missing entry and the stored
	/// text otherwise.
	/// </summary>
	public abstract class Profile
	{
		public abstract void SetValue(string section, string entry, object value);
		public abstract object GetValue(string section, string entry);
	}

	/// <summary>
	/// Reads the file afresh on every call and writes it on every SetValue, so several instances on
	/// one file agree.
	/// </summary>
	public class Config : Profile
	{
		private string _fileName;

		public Config(string fileName)
		{
			_fileName = fileName;
		}

		public override void SetValue(string section, string entry, object value)
		{
			XmlDocument doc = new XmlDocument();
			if(File.Exists(_fileName))
			{
				doc.Load(_fileName);
			}
			else
			{
				doc.AppendChild(doc.CreateElement("profile"));
			}
			XmlElement sectionNode = FindChild(doc.DocumentElement, "section", section);
			if(sectionNode == null)
			{
				sectionNode = (XmlElement)doc.DocumentElement.AppendChild(doc.CreateElement("section"));
				sectionNode.SetAttribute("name", section);
			}
			XmlElement entryNode = FindChild(sectionNode, "entry", entry);
			if(entryNode == null)
			{
				entryNode = (XmlElement)sectionNode.AppendChild(doc.CreateElement("entry"));
				entryNode.SetAttribute("name", entry);
			}
			entryNode.InnerText = value.ToString();
			doc.Save(_fileName);
		}

		public override object GetValue(string section, string entry)
		{
			if(!File.Exists(_fileName))
			{
				return null;
			}
			XmlDocument doc = new XmlDocument();
			doc.Load(_fileName);
			XmlElement entryNode = FindChild(FindChild(doc.DocumentElement, "section", section), "entry", entry);
			return entryNode == null ? null : entryNode.InnerText;
		}

		private static XmlElement FindChild(XmlElement parent, string tag, string name)
		{
			if(parent != null)
			{
				foreach(XmlNode node in parent.ChildNodes)
				{
					if(node.Name == tag && ((XmlElement)node).GetAttribute("name") == name)
					{
						return (XmlElement)node;
					}
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Keeps each section as a subkey of Software\[product] under the current user.
	/// </summary>
	public class Registry : Profile
	{
		private string _keyName = "Software\\" + Application.ProductName;

		public override void SetValue(string section, string entry, object value)
		{
			RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(_keyName + "\\" + section);
			key.SetValue(entry, value.ToString());
			key.Close();
		}

		public override object GetValue(string section, string entry)
		{
			RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(_keyName + "\\" + section);
			if(key == null)
			{
				return null;
			}
			object value = key.GetValue(entry);
			key.Close();
			return value;
		}
	}
}

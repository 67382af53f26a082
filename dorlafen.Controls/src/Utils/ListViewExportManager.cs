/*
 * Writes a ListView's rows to a file as XML, or as text or HTML by running that XML through a
 * stylesheet. Export builds an in-memory document from the chosen rows (all, checked or selected),
 * then saves or transforms it into a newly created file. The two shorter overloads default to XML
 * and to all rows. Stylesheets are loaded from the folder that holds the executing assembly, and
 * the finished file is marked read-only.
 */
using System;
using System.Reflection;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using System.Windows.Forms;
using System.Collections;

namespace dorlafen.Controls.Utils
{
	using ListView = System.Windows.Forms.ListView;

	/// <summary>
	/// Экспортирует ListView в текстовый файл
	/// </summary>
	public class ListViewExportManager
	{
		/// <summary>
		/// Тип экспортируемого файла
		/// </summary>
		public enum ExportType
		{
			Xml = 1,
			Txt,
			Html
		}
		/// <summary>
		/// Тип элементов которые будут экспортированы
		/// </summary>
		public enum ListType
		{
			All,
			Selected,
			Checked
		}

		public const string FilterEx = "XML files (*.xml)|*.xml|Text files (*.txt)|*.txt" +
			"|Html files (*.html)|*.htm";

		public static void Export(ListView list, string filePath)
		{
			Export(list, filePath, ExportType.Xml);
		}

		public static void Export(ListView list, string filePath, ExportType type)
		{
			Export(list, filePath, type, ListType.All);
		}

		public static void Export(ListView list, string filePath, ExportType type, ListType listType)
		{
			// The attributes of an existing file are reset first because FileMode.Create cannot
			// overwrite a read-only file, such as one left by an earlier export.
			if (File.Exists(filePath))
			{
				FileInfo fi = new FileInfo(filePath);
				fi.Attributes = FileAttributes.Normal;
			}
			{
				using(Stream filestream = new FileStream(filePath, FileMode.Create))
				{
					FileInfo fi = new FileInfo(filePath);
					XmlDocument doc = MakeXmlDocument(list, listType);
					switch(type)
					{
						case ExportType.Xml:
							doc.Save(filestream);
							break;
						case ExportType.Txt:
							Transform(filestream, "txt.xsl", doc);
							break;
						case ExportType.Html:
							Transform(filestream, "htm.xsl", doc);
							break;
					}
					fi.Attributes = FileAttributes.ReadOnly;
				}
			}
		}

		private static void MakeXmlDocumentItems(XmlDocument doc, XmlElement root, 
			ListView list, IList items)
		{
			XmlElement data = doc.CreateElement("data");
			root.AppendChild(data);
			
			for(int i = 0; i < items.Count; i++)
			{
				XmlElement record = doc.CreateElement("record");
				data.AppendChild(record);
				for(int j = 0; j < list.Columns.Count; j++)
				{
					// Spaces become underscores because XML attribute names cannot contain them;
					// each column text must still be a valid, distinct name. A column the row has no
					// sub-item for is written empty.
					ListViewItem item = items[i] as ListViewItem;
					record.SetAttribute(list.Columns[j].Text.Replace(' ', '_'), 
						j < item.SubItems.Count ? item.SubItems[j].Text : "");
				}
			}
		}
		
		private static XmlDocument MakeXmlDocument(ListView list, ListType listType)
		{
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement("root");
			doc.AppendChild(root);

			// An empty list yields only the bare root element, with no headers or data, whatever
			// list type was asked for.
			if (list.Items.Count == 0)
			{
				return doc;
			}
		
			XmlElement headers = doc.CreateElement("headers");
			root.AppendChild(headers);

			int i; XmlElement header;
			for(i = 0; i < list.Columns.Count; i++)
			{
				header = doc.CreateElement("header");
				headers.AppendChild(header);
				// Header names keep the column text as it is, spaces included, unlike the record
				// attribute names.
				header.SetAttribute("name", list.Columns[i].Text);
			}

			// Checked and Selected narrow only the records; the headers above still list every
			// column.
			IList items = null;
			switch(listType)
			{
				case ListType.All:
					items = list.Items;
					break;
				case ListType.Checked:
					items = list.CheckedItems;
					break;
				case ListType.Selected:
					items = list.SelectedItems;
					break;
			}

			MakeXmlDocumentItems(doc, root, list, items);
			return doc;
		}

		private static void Transform(Stream output, string xsl_file, XmlDocument doc)
		{
			XslTransform transform = new XslTransform();
			// The path is the assembly's directory plus the file name, so the .xsl files must sit
			// next to the assembly.
			transform.Load(Path.GetDirectoryName(
				Assembly.GetExecutingAssembly().Location) + 
				Path.DirectorySeparatorChar + xsl_file);

			transform.Transform(doc, null, output, null);
		}
	}
}

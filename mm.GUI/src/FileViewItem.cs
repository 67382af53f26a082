/*
 * Wraps one LogNode as a list row: the node is kept in Tag, its Date fills the first column, and
 * nine more node fields follow as subitems in a fixed column order.
 */
using System.Windows.Forms;

using static dorlafen.Controls.Common.ControlManager;
using dorlafen.Framework;
using dorlafen.Controls.Utils;
using dorlafen.Controls;




namespace mm.GUI
{
	internal class FileViewItem : System.Windows.Forms.ListViewItem
	{
		public FileViewItem(LogNode node)
		{
			Tag = node;
			Text = node.Date;
			SubItems.Add(node.FileName);
			SubItems.Add(node.Source);
			SubItems.Add(node.MD5);
			SubItems.Add(node.SHA1);
			SubItems.Add(node.FileSize);
			SubItems.Add(node.CreateTime);
			SubItems.Add(node.LastAccessTime);
			SubItems.Add(node.LastModifyTime);
			SubItems.Add(node.Attributes);
		}
	}
}

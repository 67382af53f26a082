/*
 * Shows a log node as a list row: its date, then its message.
 */
using System.Windows.Forms;

namespace mm.GUI
{
	class LogViewItem : ListViewItem
	{
		public LogViewItem(LogNode node)
		{
            Tag = node;
			Text = node.Date;
			SubItems.Add(node.Message);
		}
	}
}

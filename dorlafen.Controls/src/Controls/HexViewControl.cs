/*
 * Shows data as a read-only hex dump: an offset, the hex bytes, then the bytes as characters. Each
 * Set method turns its input into a hex string through FieldUtil.FormatRegestryData, except
 * SetBinaryText, which takes such a string as is. MakeHexFormat splits that string into
 * 24-character lines through HexStringsList, which is both the collection and its own enumerator.
 * The line code assumes three characters per byte, two hex digits and one separator, so each line
 * holds 8 bytes.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using System.IO;

namespace dorlafen.Controls.Controls
{
	public class HexViewControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.RichTextBox hexView;

		private System.ComponentModel.Container components = null;

		public HexViewControl()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
	
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.hexView = new System.Windows.Forms.RichTextBox();
			this.SuspendLayout();
			// 
			// hexView
			// 
			this.hexView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.hexView.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.hexView.Location = new System.Drawing.Point(0, 0);
			this.hexView.Name = "hexView";
			this.hexView.ReadOnly = true;
			this.hexView.Size = new System.Drawing.Size(376, 184);
			this.hexView.TabIndex = 0;
			this.hexView.Text = "";
			// 
			// HexViewControl
			// 
			this.Controls.Add(this.hexView);
			this.Name = "HexViewControl";
			this.Size = new System.Drawing.Size(376, 184);
			this.ResumeLayout(false);

		}

		public void SetBinaryText(string text)
		{
			this.hexView.Text = MakeHexFormat(text);
		}

		public void SetUnicodeText(string text)
		{
			// Encoding.Unicode is UTF-16 little endian, two bytes per character.
			byte[] bytes= Encoding.Unicode.GetBytes(text);
			string hexText= dorlafen.Framework.FieldUtil.FormatRegestryData(bytes);
			this.hexView.Text = MakeHexFormat(hexText);
		}

		public void SetDecimalText(string text)
		{
			// int.Parse throws on text that is not an integer; BinaryWriter writes the int as 4
			// little-endian bytes, so 1 becomes 01 00 00 00.
			int intValue= int.Parse(text);
			MemoryStream output= new MemoryStream();
			BinaryWriter writer= new BinaryWriter(output);
			writer.Write(intValue);
			string hexText= dorlafen.Framework.FieldUtil.FormatRegestryData(output.ToArray());
			writer.Close();
			output.Close();
			this.hexView.Text = MakeHexFormat(hexText);
		}

		public void SetBinary(byte[] data)
		{
			string hexText= dorlafen.Framework.FieldUtil.FormatRegestryData(data);
			this.hexView.Text = MakeHexFormat(hexText);
		}

		private string MakeHexFormat(string text)
		{
			StringBuilder builder= new StringBuilder();
			
			HexStingsContainer container= new HexStingsContainer(text);
			foreach (string item in container.List)
			{
				builder.Append(item);
			}
			return builder.ToString();
		}
	}

	internal class HexStingsContainer
	{
		private HexStringsList list;
		public HexStingsContainer(string text)
		{
			list= new HexStringsList(text);	
		}
	
		public HexStringsList List
		{
			get {return list;}
		}
	}

	/// <summary>
	/// Enumerates itself, so an instance gives one pass; MakeHexFormat creates a fresh one on each
	/// call.
	/// </summary>
	internal class HexStringsList : System.Collections.IEnumerable
		, System.Collections.IEnumerator
	{
		/// <summary>
		/// 24 characters are 8 bytes at three characters per byte.
		/// </summary>
		private const int CHARS_IN_LINE= 24;

		private string text;
		private int position;
		private int line;

		public HexStringsList(string text)
		{
			this.text= text;
			// Both at -1 marks "before the first line" for MoveNext.
			this.position=-1;
			this.line=-1;
		}

		private string GetCurrentString()
		{
			int end= position + CHARS_IN_LINE;
			// Clamps the last line to the end of the text; with length 30 and position 24, end
			// becomes 30 and the line holds 6 characters.
			if (end > this.text.Length-1)
			{
				end= this.text.Length;
			}
			
			string offset= FormatOffset(line);
			string hex= FormatHex(position, end);
			string text= FormatText(position, end);

			return offset + "   " + hex + "   " + text + "\r\n";
		}

		private string FormatOffset(int line)
		{
			line*= 8;
			return line.ToString("X4");
		}

		private string FormatHex(int start, int end)
		{
			return this.text.Substring(start, end - start).ToUpper();
		}

		private string FormatText(int start, int end)
		{
			string result= string.Empty;
			string str= this.text.Substring(start, end - start);
			int length= str.Length / 3;
			// Pads a short last line by three spaces per missing byte so its character column
			// lines up; 5 bytes get 9 spaces.
			if (length < 8)
			{
				for (int i= 0; i < 8 - length; i++)
				{
					result+= "   ";
				}
			}
			for (int i= 0; i < length; i++)
			{
				// Reads the first two characters as a hex byte; control characters are shown as
				// '.'.
				char current= Convert.ToChar(Convert.ToByte(str.Substring(0, 2), 16));

				if (!Char.IsControl(current))
				{
					result+= current;
				}
				else
				{
					result+= '.';
				}

				str= str.Substring(3);
			}
			return result;
		}

		public void Reset()
		{
			this.position=-1;
			this.line=-1;
		}

		public object Current
		{
			get 
			{
				return GetCurrentString();
			}
		}

		public bool MoveNext()
		{
			if (this.position == -1 && this.line == -1)
			{
				this.position= 0;
				this.line= 0;
				return true;
			}
			// Stops when the next line would start past the last character; with length 48, lines
			// start at 0 and 24, and the third call returns false.
			if (this.position + CHARS_IN_LINE >  text.Length -1)
			{
				return false;
			}
			this.position+= CHARS_IN_LINE;
			this.line+=1;

			return true;
		}
	
		public IEnumerator GetEnumerator()
		{
			return this;
		}
	}
}

/*
 * Reads a whole Shift_JIS text file into memory and hands it out one line at a time. Readdata
 * splits a line into a header word and its items, and ReaddataImg returns the next line unsplit.
 * Both advance the same line cursor, so callers can mix them. The typed getters read the items of
 * the record last split, counting from the first item after the header.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace WelsaVik
{
	/// <summary>
	/// アスキー図面（Shift_JIS）のレコードを1行ずつ取り出す
	/// 1行が1レコードで、ヘッダ語とその項目がカンマで区切られている
	/// ダブルクォートで囲まれた項目はカンマを含む文字列で、\のエスケープは書かれたまま残す
	/// </summary>
	class Extractdata
	{
		public string header;			// 現在のレコードのヘッダ語　空行はnull
		public string data;				// ReaddataImgで読んだ1行
		private string[] lines;			// ファイルの全行
		private int lineno;				// 次に読む行
		private List<string> items;		// 現在のレコードの項目（0番目はヘッダ語）

		public Extractdata(string path)
		{
			lines = File.ReadAllLines(path, Encoding.GetEncoding("Shift_JIS"));
			lineno = 0;
			items = new List<string>();
		}

		/// <summary>
		/// 次のレコードを読み、ヘッダ語と項目に分ける
		/// </summary>
		public EnumReadStatus Readdata()
		{
			items.Clear();
			header = null;
			if (lineno >= lines.Length) {
				return EnumReadStatus.READ_EOF;
			}
			string line = lines[lineno++];
			if (line.Length == 0) {
				return EnumReadStatus.READ_OK;
			}
			StringBuilder item = new StringBuilder();
			bool quote = false;
			for (int i = 0; i < line.Length; i++) {
				char c = line[i];
				// Inside quotes, a backslash and the character after it are copied as a pair. So
				// "a,b\"c" yields a,b\"c, and the escaped quote does not close the field.
				if (quote && c == '\\' && i + 1 < line.Length) {
					// エスケープは次の文字と一緒にそのまま残す
					item.Append(c).Append(line[++i]);
				}
				else if (c == '"') {
					quote = !quote;
				}
				else if (c == ',' && !quote) {
					items.Add(item.ToString());
					item.Length = 0;
				}
				else {
					item.Append(c);
				}
			}
			// The text after the last comma is always added. A line ending in a comma therefore
			// gets an empty last item, and a line with no comma becomes a header with no items.
			items.Add(item.ToString());
			header = items[0];
			return EnumReadStatus.READ_OK;
		}

		/// <summary>
		/// イメージの1行をそのままdataに読む
		/// </summary>
		public EnumReadStatus ReaddataImg()
		{
			if (lineno >= lines.Length) {
				return EnumReadStatus.READ_EOF;
			}
			data = lines[lineno++];
			return EnumReadStatus.READ_OK;
		}

		// ヘッダ語の後のi番目（0から）の項目　無い項目、数値でない項目は例外になる
		public int ToInt(int i)
		{
			return int.Parse(items[i + 1], NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		public double ToDouble(int i)
		{
			return double.Parse(items[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		public string ToString(int i)
		{
			return items[i + 1];
		}

		/// <summary>
		/// Zukeiレコードの図形番号（最初の項目）
		/// </summary>
		public int SetZukei()
		{
			return ToInt(0);
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using WelsaVik;
using Xunit;

// 変換はkcadelementの静的なメッセージと矢先の表を使うので、テストを並べて走らせない
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WelsaVik.Tests
{
	// DXFの要素1つ　グループコードと値の組
	class DxfEntity
	{
		public string Type;
		public List<KeyValuePair<int, string>> Pairs = new List<KeyValuePair<int, string>>();

		public string this[int code] { get { return Pairs.First(p => p.Key == code).Value; } }
		public double Num(int code) { return double.Parse(this[code], System.Globalization.CultureInfo.InvariantCulture); }
		public IEnumerable<string> All(int code) { return Pairs.Where(p => p.Key == code).Select(p => p.Value); }
	}

	// テスト用の図面を書いてメイン画面と同じ変換を通す
	class Drawing : IDisposable
	{
		public const string Head = "Version,\"K-CAD ASCII\",1\nFrame,A3,420,297,1,1,10,20\nFbreak\n";
		public readonly string Dir = Path.Combine(Path.GetTempPath(), "welsavik-" + Guid.NewGuid().ToString("N"));
		public string Result;

		public Drawing() { Directory.CreateDirectory(Dir); }

		public string Write(string name, string text)
		{
			string path = Path.Combine(Dir, name + ".kcd");
			File.WriteAllText(path, text.Replace("\n", "\r\n"), Encoding.GetEncoding("Shift_JIS"));
			return path;
		}

		// 1つの図面（Frameの原点は(10,20)）を変換してDXFの要素を返す
		public List<DxfEntity> Convert(string records) { return ConvertText(Head + records); }

		// ヘッダも含めた図面を変換する
		public List<DxfEntity> ConvertText(string text)
		{
			string path = Write("d", text);
			Result = MainForm.ConvertFiles(new[] { path }, p => E上書き確認.はい, (p, r) => E上書き確認.再試行キャンセル);
			return Read(Path.ChangeExtension(path, ".dxf"));
		}

		// DXFのENTITIESとOBJECTSの要素を読む
		public static List<DxfEntity> Read(string dxfpath)
		{
			string[] lines = File.ReadAllLines(dxfpath, Encoding.GetEncoding("Shift_JIS"));
			List<DxfEntity> list = new List<DxfEntity>();
			bool inside = false;
			for (int i = 0; i + 1 < lines.Length; i += 2) {
				int code = int.Parse(lines[i].Trim());
				string value = lines[i + 1];
				if (code == 2 && (value == "ENTITIES" || value == "OBJECTS")) inside = true;
				else if (code == 0 && value == "ENDSEC") inside = false;
				else if (inside && code == 0) list.Add(new DxfEntity { Type = value });
				else if (inside && list.Count > 0) list[list.Count - 1].Pairs.Add(new KeyValuePair<int, string>(code, value));
			}
			return list;
		}

		public void Dispose() { Directory.Delete(Dir, true); }
	}

	// 読んだDXFの要素を探す
	static class DxfFind
	{
		static bool Near(double a, double b) { return Math.Abs(a - b) < 1e-6; }
		static bool At(DxfEntity e, int code, double x, double y) { return Near(e.Num(code), x) && Near(e.Num(code + 10), y); }

		public static List<DxfEntity> Of(this List<DxfEntity> d, string type) { return d.Where(e => e.Type == type).ToList(); }

		// 向きを問わずに端点が合う線
		public static bool HasLine(this List<DxfEntity> d, double x1, double y1, double x2, double y2)
		{
			return d.Of("LINE").Any(e => (At(e, 10, x1, y1) && At(e, 11, x2, y2)) || (At(e, 10, x2, y2) && At(e, 11, x1, y1)));
		}

		// 点から出る線の数（矢印の矢先は2本）
		public static int LinesFrom(this List<DxfEntity> d, double x, double y) { return d.Of("LINE").Count(e => At(e, 10, x, y)); }

		// 中心が点にある円の数（ポインタの矢先は2つ）
		public static int CirclesAt(this List<DxfEntity> d, double x, double y) { return d.Of("CIRCLE").Count(e => At(e, 10, x, y)); }
	}
}

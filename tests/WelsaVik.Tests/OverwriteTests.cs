using System.Collections.Generic;
using System.IO;
using WelsaVik;
using Xunit;

namespace WelsaVik.Tests
{
	// 上書き確認と保存の再試行　画面のダイアログの代わりにテストが答える
	public class OverwriteTests
	{
		const string Old = "old";

		// DXFが既にある図面を2つ書く
		static string[] Existing(Drawing d)
		{
			string[] paths = { d.Write("a", Drawing.Head + "Circle,0,0,5,0,\"0\",0,0\n"), d.Write("b", Drawing.Head + "Circle,0,0,5,0,\"0\",0,0\n") };
			foreach (string path in paths)
				File.WriteAllText(Path.ChangeExtension(path, ".dxf"), Old);
			return paths;
		}

		static string Dxf(string path) { return File.ReadAllText(Path.ChangeExtension(path, ".dxf")); }

		[Fact]
		public void 全て上書きは一度の答えで後のDXFも上書きする()
		{
			using (Drawing d = new Drawing()) {
				string[] paths = Existing(d);
				int asked = 0;
				MainForm.ConvertFiles(paths, p => { asked++; return E上書き確認.全て上書き; }, (p, r) => E上書き確認.再試行キャンセル);
				Assert.Equal(1, asked);
				Assert.NotEqual(Old, Dxf(paths[0]));
				Assert.NotEqual(Old, Dxf(paths[1]));
			}
		}

		[Fact]
		public void スキップはDXFを残して次の図面に進む()
		{
			using (Drawing d = new Drawing()) {
				string[] paths = Existing(d);
				Queue<E上書き確認> answers = new Queue<E上書き確認>(new[] { E上書き確認.スキップ, E上書き確認.はい });
				string result = MainForm.ConvertFiles(paths, p => answers.Dequeue(), (p, r) => E上書き確認.再試行キャンセル);
				Assert.Equal(Old, Dxf(paths[0]));
				Assert.NotEqual(Old, Dxf(paths[1]));
				Assert.Contains("スキップしました", result);
			}
		}

		[Fact]
		public void キャンセルは後の図面を変換しない()
		{
			using (Drawing d = new Drawing()) {
				string[] paths = Existing(d);
				string fresh = d.Write("c", Drawing.Head + "Circle,0,0,5,0,\"0\",0,0\n");
				int asked = 0;
				string result = MainForm.ConvertFiles(new[] { paths[0], paths[1], fresh }, p => { asked++; return E上書き確認.キャンセル; }, (p, r) => E上書き確認.再試行キャンセル);
				Assert.Equal(1, asked);
				Assert.Equal(Old, Dxf(paths[0]));
				Assert.Equal(Old, Dxf(paths[1]));
				Assert.False(File.Exists(Path.ChangeExtension(fresh, ".dxf")));
				Assert.Equal(3, result.Split(new[] { "キャンセルしたので変換していません" }, System.StringSplitOptions.None).Length - 1);
			}
		}

		[Fact]
		public void 保存に失敗すると再試行で書き再試行キャンセルで次に進む()
		{
			using (Drawing d = new Drawing()) {
				string given = d.Write("given", Drawing.Head + "Circle,0,0,5,0,\"0\",0,0\n");
				string retried = d.Write("retried", Drawing.Head + "Circle,0,0,5,0,\"0\",0,0\n");
				// DXFと同じ名前のフォルダがあると保存できない
				Directory.CreateDirectory(Path.ChangeExtension(given, ".dxf"));
				Directory.CreateDirectory(Path.ChangeExtension(retried, ".dxf"));
				List<string> asked = new List<string>();
				string result = MainForm.ConvertFiles(new[] { given, retried }, p => E上書き確認.はい, (p, r) => {
					asked.Add(p);
					if (p != Path.ChangeExtension(retried, ".dxf"))
						return E上書き確認.再試行キャンセル;
					Directory.Delete(p);
					return E上書き確認.再試行;
				});
				Assert.Equal(2, asked.Count);
				Assert.Contains("保存をやめました", result);
				Assert.Single(Drawing.Read(Path.ChangeExtension(retried, ".dxf")).Of("CIRCLE"));
			}
		}
	}
}

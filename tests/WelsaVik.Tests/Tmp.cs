using System.IO;
using WelsaVik;
using Xunit;
namespace WelsaVik.Tests {
public class Tmp {
	[Fact] public void Sample() {
		string p = Environment("KCD");
		if (p == null) return;
		File.WriteAllText("/tmp/result.txt", MainForm.ConvertFiles(p.Split(';'), x => E上書き確認.はい, (x, r) => E上書き確認.再試行キャンセル));
	}
	static string Environment(string n) { return System.Environment.GetEnvironmentVariable(n); }
}}

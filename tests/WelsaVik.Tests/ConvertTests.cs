/*
 * Exercises the converter through the Drawing helper, which writes drawing text to files under its
 * Dir and reads back the DXF output. One case checks a converted line and text. Another checks
 * that a batch keeps going past unusable files, and a third checks how Extractdata splits records
 * and mixes with raw reads.
 */
using System;
using System.IO;
using System.Linq;
using WelsaVik;
using Xunit;

namespace WelsaVik.Tests
{
	public class ConvertTests
	{
		[Fact]
		public void 図面をDXFに変換する()
		{
			using (Drawing d = new Drawing()) {
				var dxf = d.Convert("Line,0,0,100,0,2,\"外形\",0,0,0,0,0,0\nText,\"図面\",5,6,0,\"文字\",0,0,0,6,0,3,3,1,6,3,0,0,0\n");
				DxfEntity line = dxf.Single(e => e.Type == "LINE");
				Assert.Equal("外形", line[8]);
				// Both expectations are the input shifted by 10 in X and 20 in Y: the line from
				// 0,0 to 100,0, and the text at 5,6 read back from codes 11 and 21 as 15,26.
				Assert.True(dxf.HasLine(10, 20, 110, 20));
				DxfEntity text = dxf.Single(e => e.Type == "TEXT");
				Assert.Equal("図面", text[1]);
				Assert.Equal(new[] { 15.0, 26.0 }, new[] { text.Num(11), text.Num(21) });
				Assert.Contains("DXFを書きました", d.Result);
			}
		}

		[Fact]
		public void 変換できない図面の後の図面も変換する()
		{
			using (Drawing d = new Drawing()) {
				string refused = d.Write("refused", "Line,0,0,1,1,0,\"0\",0,0,0,0,0,0\n");
				string broken = d.Write("broken", Drawing.Head + "Dimcomm,1,\"0\",1,1,1,1,0,0,1,0,1,0,1,0,1,1,2\nDimnorm,12,0,0\n");
				string missing = Path.Combine(d.Dir, "missing.kcd");
				string good = d.Write("good", Drawing.Head + "Circle,0,0,5,0,\"0\",0,0\n");
				// refused lacks Drawing.Head, so it has no Version. broken is expected to fail
				// during conversion, and missing fails before any header exists. Each of the three
				// adds one DXFは書いていません line, while good is still converted.
				string result = MainForm.ConvertFiles(new[] { refused, broken, missing, good }, p => E上書き確認.はい, (p, r) => E上書き確認.再試行キャンセル);
				Assert.Contains("Versionがありません", result);
				Assert.False(File.Exists(Path.ChangeExtension(refused, ".dxf")));
				Assert.False(File.Exists(Path.ChangeExtension(broken, ".dxf")));
				Assert.Single(Drawing.Read(Path.ChangeExtension(good, ".dxf")).Of("CIRCLE"));
				Assert.Equal(3, result.Split('\n').Count(l => l.Contains("DXFは書いていません")));
			}
		}

		[Fact]
		public void Extractdataはレコードを項目に分ける()
		{
			using (Drawing d = new Drawing()) {
				Extractdata ed = new Extractdata(d.Write("e", "Text,\"a,b\\\"c\",12.5,-3\n\nImage,1\n!%5,x\n"));
				Assert.Equal(EnumReadStatus.READ_OK, ed.Readdata());
				Assert.Equal("Text", ed.header);
				Assert.Equal("a,b\\\"c", ed.ToString(0));
				Assert.Equal(12.5, ed.ToDouble(1));
				Assert.Equal(-3, ed.ToInt(2));
				Assert.Throws<ArgumentOutOfRangeException>(() => ed.ToString(3));
				Assert.Throws<FormatException>(() => ed.ToInt(1));
				Assert.Throws<FormatException>(() => ed.ToDouble(0));
				Assert.Equal(EnumReadStatus.READ_OK, ed.Readdata());
				Assert.Null(ed.header);
				// This Readdata consumes Image,1, so ReaddataImg gets the next line whole, comma
				// included. A trailing newline adds no extra line, so both readers then reach EOF.
				ed.Readdata();
				Assert.Equal(EnumReadStatus.READ_OK, ed.ReaddataImg());
				Assert.Equal("!%5,x", ed.data);
				Assert.Equal(EnumReadStatus.READ_EOF, ed.Readdata());
				Assert.Equal(EnumReadStatus.READ_EOF, ed.ReaddataImg());
			}
		}
	}
}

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
				Assert.Equal(new[] { 10.0, 20.0, 110.0, 20.0 }, new[] { line.Num(10), line.Num(20), line.Num(11), line.Num(21) });
				DxfEntity text = dxf.Single(e => e.Type == "TEXT");
				Assert.Equal("図面", text[1]);
				Assert.Equal(15.0, text.Num(11));
				Assert.Contains("DXFを書きました", d.Result);
			}
		}
	}
}

/*
 * Collects converted entities in a netDxf document and, while a figure is open, in that figure's
 * group as well. The open group is kept in the static kcadelement.group, which other code shares.
 * Constructing a Dxf clears it, SetupZukei sets it, and every AddEntity after that also adds to
 * it.
 */
using System;
using netDxf;
using netDxf.Entities;
using netDxf.Objects;

namespace WelsaVik
{
	/// <summary>
	/// 書き出すDXFの図面
	/// 図形（Zukei）の中の要素はその図形のグループにも入る
	/// </summary>
	public class Dxf
	{
		private DxfDocument document;

		public Dxf()
		{
			document = new DxfDocument();
			// 図面はどの図形にも入らずに始まる
			kcadelement.group = null;
		}

		/// <summary>
		/// 要素を図面と、図形の中なら図形のグループに加える
		/// </summary>
		public void AddEntity(EntityObject entity)
		{
			document.AddEntity(entity);
			if (kcadelement.group != null) {
				kcadelement.group.Entities.Add(entity);
			}
		}

		/// <summary>
		/// 図形番号patの図形を始める　同じ番号の図形は同じグループになる
		/// </summary>
		public void SetupZukei(int pat)
		{
			string name = "Zukei" + pat.ToString();
			// Looking the name up first keeps one group per number. Calling SetupZukei(3) twice
			// returns the same Zukei3 group, so later entities join the ones already in it.
			kcadelement.group = document.Groups.Find(g => g.Name == name);
			if (kcadelement.group == null) {
				kcadelement.group = new Group(name);
				document.Groups.Add(kcadelement.group);
			}
		}

		/// <summary>
		/// DXFファイルに保存する
		/// </summary>
		public void Save(string path)
		{
			document.Save(path);
		}
	}
}

/*
 * Converts drawing records, read one line at a time from an Extractdata reader, into netDxf
 * entities added to a Dxf output. The constructor stores the header, reader and output and then
 * runs Read itself, so the whole conversion happens during construction. Read dispatches on each
 * record's header name: geometry records go to the Set methods here, dimension records go to a
 * kcaddimension that shares the same reader and output, and Tips records fill the static
 * kcadelement.Tipdata table. Each Set method reads fields by position, shifts coordinates by the
 * header origin, and turns any exception into a message instead of stopping the loop. Spline
 * points build up over consecutive Spset records and are turned into one entity by the next Spline
 * record, so that record order matters.
 */
using System;
using System.Collections.Generic;
using netDxf.Entities;
using netDxf.Tables;
using netDxf;

namespace WelsaVik
{
	class kcaddata
	{
		/// <summary>
		/// Supplies the OriginX and OriginY offsets added to every coordinate read here, and the
		/// frame size copied in the constructor.
		/// </summary>
		private cymetiaHeader Header = null;
		/// <summary>
		/// Counts Tips records that were parsed without an exception; failed ones are not counted.
		/// </summary>
		private int Tipsetcount = 0;
		private double zuwakuWidth;			// 図枠のX値
		private double zuwakuHeight;		// 図枠のY値
		private Extractdata extractdata;
		private Dxf dxf;
		private kcaddimension dimension;
		/// <summary>
		/// Buffer of Spset points for the spline being built; only SetSpline empties it.
		/// </summary>
		private List<SplineVertex> vertexes;
		/// <summary>
		/// False until the current Spset group has stored its first point in fpx and fpy; SetSpline
		/// resets it.
		/// </summary>
		private bool firstSpline;
		/// <summary>
		/// First point of the current Spset group, appended again by SetSpline when the shape is
		/// closed.
		/// </summary>
		private double fpx;
		private double fpy;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="setHeader">Headerデータ</param>
		/// <param name="ed">抽出した1行ごとのデータ</param>
		/// <param name="dxfd">DXFファイルのデータ</param>
		public kcaddata(cymetiaHeader setHeader, Extractdata ed, Dxf dxfd)
		{
			Header = setHeader;
			extractdata = ed;
			dxf = dxfd;
			Tipsetcount = 0;
			// The dimension handler gets the same reader and output, so its Set methods parse
			// whatever line Read has just loaded.
			dimension = new kcaddimension(setHeader, ed, dxfd);
			vertexes = new List<SplineVertex>();
			zuwakuWidth = Header.PpWidth;
			zuwakuHeight = Header.PpHeight;
			firstSpline = false;

			// Read runs last because it needs the origin offsets, the reader and the vertex buffer
			// set above.
			Read();
		}

		/// <summary>
		/// データを読み込み書き出す
		/// </summary>
		/// <returns>
		/// 書き込みが正常ならtrue
		/// 異常ならfalse
		/// </returns>
		private bool Read()
		{
			// Each pass loads the next line; extractdata.header then names the record kind that
			// picks the branch below.
			while (extractdata.Readdata() != EnumReadStatus.READ_EOF) {

				if (extractdata.header == "Line") {
					SetLine();
				}
				else if (extractdata.header == "Circle") {
					SetCircle();
				}
				else if (extractdata.header == "Arc") {
					SetArc();
				}
				else if (extractdata.header == "Text") {
					SetText();
				}
				else if (extractdata.header == "Elps") {
					SetEllipse();
				}
				else if (extractdata.header == "Earc") {
					SetEllipseArc();
				}
				else if (extractdata.header == "Spset") {
					SetSpset();
				}
				else if (extractdata.header == "Spline") {
					SetSpline();
				}
				else if (extractdata.header == "Point") {
					SetPoint();
				}
				// 寸法線
				else if (extractdata.header == "Dimcomm") {
					dimension.SetDimcomm();
				}
				else if (extractdata.header == "Dimlead") {
					dimension.SetDimlead();
				}
				else if (extractdata.header == "Dimstr") {
					dimension.SetDimstr();
				}
				else if (extractdata.header == "Dimnorm") {
					dimension.SetDimnorm();
				}
				else if (extractdata.header == "Dimcrc") {
					dimension.SetDimcrc();
				}
				else if (extractdata.header == "Dimarc") {
					dimension.SetDimarc();
				}
				else if (extractdata.header == "String") {
					dimension.SetString();
				}
				else if (extractdata.header == "Dimbase") {
					dimension.SetDimbase();
				}
				else if (extractdata.header == "Dimgrp") {
					dimension.SetDimgrp();
				}
				else if (extractdata.header == null || extractdata.header == "\0" || extractdata.header == "\t") {
				}
				else if (extractdata.header == "Tips") {
					SetTips();
				}
				else if (extractdata.header == "Fbreak") {
				}
				else if (extractdata.header == "#") {
				}
				else if (extractdata.header == "Version") {
				}
				else if (extractdata.header == "Date") {
				}
				else if (extractdata.header == "Update") {
				}
				else if (extractdata.header == "Ftype") {
				}
				else if (extractdata.header == "Elms") {
				}
				else if (extractdata.header == "Note") {
				}
				else if (extractdata.header == "Frame") {
				}
				else if (extractdata.header == "Image") {
				}
				else if (extractdata.header == "Zukei") {
					// The Zukei pattern number is parsed by the reader and handed to the output,
					// which handles the pattern itself.
					int pat = extractdata.SetZukei();
					dxf.SetupZukei(pat);
				}
				else if (extractdata.header == "Layer") {
				}
				else if (extractdata.header == "Group") {
				}
				else if (extractdata.header == "Balloon") {
				}
				else if (extractdata.header == "Grpattr") {
				}
				else if (extractdata.header == "Prtattr") {
				}
				else if (extractdata.header == "Parts") {
				}
				else if (extractdata.header == "Grid") {
				}
				else if (extractdata.header == "Hatcattr") {
				}
				else if (extractdata.header == "Hatchc") {
				}
				else {
					// Headers with no branch produce this message; headers with an empty branch
					// above are skipped silently.
					kcadelement.SetMessage("未解析の要素：" + extractdata.header);
				}
			}
			// Returns true on every path; a failing record is reported only through SetMessage.
			return true;
		}

		private void SetTips()
		{
			try {
				// Field 0 selects the pattern column in all three tip rows; an index outside the
				// table throws and lands in the catch below.
				int pat = extractdata.ToInt(0);
				// Fields 1 to 5 fill the arrow length and angle, the point radius, and the slash
				// length and angle. The table is static, so these values stay in place for every
				// later record.
				kcadelement.Tipdata[(int)ETIP.ETIP_ARROW, pat].l = extractdata.ToDouble(1);
				kcadelement.Tipdata[(int)ETIP.ETIP_ARROW, pat].deg = extractdata.ToDouble(2);
				kcadelement.Tipdata[(int)ETIP.ETIP_POINT, pat].r = extractdata.ToDouble(3);
				kcadelement.Tipdata[(int)ETIP.ETIP_SLASH, pat].l = extractdata.ToDouble(4);
				kcadelement.Tipdata[(int)ETIP.ETIP_SLASH, pat].deg = extractdata.ToDouble(5);
				Tipsetcount++;
			}
			catch (Exception) {
				kcadelement.SetMessage("Tips NG：" + extractdata.ToString(0));
			}
		}

		/// <summary>
		/// 座標を指定度数回転する
		/// </summary>
		/// <param name="px">回転前のX座標</param>
		/// <param name="py">回転前のY座標</param>
		/// <param name="sdeg">回転度数（度）</param>
		/// <param name="rpx">回転後のX座標</param>
		/// <param name="rpy">回転後のY座標</param>
		private void RotatDegXY(double px, double py, double sdeg, out double rpx, out double rpy)
		{
			// Standard 2D rotation about the origin, with degrees converted to radians. For
			// example, (10, 0) rotated by 90 becomes about (0, 10).
			double rad = ((sdeg) / 180) * Math.PI;
			rpx = px * Math.Cos(rad) - py * Math.Sin(rad);
			rpy = px * Math.Sin(rad) + py * Math.Cos(rad);
		}


		/// <summary>
		/// 線を書き込む
		/// </summary>
		private void SetLine()
		{
			int index = 0;
			try {
				StPoint st, ed;
				// Field order: start x, start y, end x, end y, color, layer, line type code,
				// weight, the two tip types, then the two tip sizes.
				st.x = extractdata.ToDouble(index++) + Header.OriginX;
				st.y = extractdata.ToDouble(index++) + Header.OriginY;
				ed.x = extractdata.ToDouble(index++) + Header.OriginX;
				ed.y = extractdata.ToDouble(index++) + Header.OriginY;

				int col = extractdata.ToInt(index++);
				AciColor aciCol = kcadelement.GetColor(col);

				string layer = extractdata.ToString(index++);
				int lineColor = extractdata.ToInt(index++);
				LineType lineType = kcadelement.GetLineType(lineColor);
				// Weight is not applied to the entity, but reading it moves index on to the tip
				// fields.
				int weight = extractdata.ToInt(index++);

				ETIP tipType1 = (ETIP)extractdata.ToInt(index++);
				ETIP tipType2 = (ETIP)extractdata.ToInt(index++);
				ETIPSIZE tipSize1 = (ETIPSIZE)extractdata.ToInt(index++);
				ETIPSIZE tipSize2 = (ETIPSIZE)extractdata.ToInt(index++);
				netDxf.Entities.Line line = new netDxf.Entities.Line(new Vector2(st.x, st.y), new Vector2(ed.x, ed.y));
				line.Color = aciCol;
				line.Layer = new Layer(layer);
				line.LineType = lineType;
				dxf.AddEntity(line);
				// The line is added before its tips, so if an exception occurs here the line stays
				// without them. The second tip gets the end points in reverse order.
				if (tipType1 != ETIP.ETIP_NON) {
					kcadelement.SetupBase(layer, aciCol);
					kcadelement.SetupTipLine(dxf, st, ed, tipType1, tipSize1);
				}
				if (tipType2 != ETIP.ETIP_NON) {
					kcadelement.SetupBase(layer, aciCol);
					kcadelement.SetupTipLine(dxf, ed, st, tipType2, tipSize2);
				}
			}
			catch (Exception) {
				kcadelement.SetMessage("SetLine NG");
			}

		}

		/// <summary>
		/// 円を書き込む
		/// </summary>
		private void SetCircle()
		{
			int index = 0;
			try {
				// Field order: center x, center y, radius, color, layer, line type code, weight;
				// only the center is shifted by the origin.
				Double cx = extractdata.ToDouble(index++) + Header.OriginX;
				Double cy = extractdata.ToDouble(index++) + Header.OriginY;
				Double r = extractdata.ToDouble(index++);
				int col = extractdata.ToInt(index++);
				AciColor aciCol = kcadelement.GetColor(col);

				string layer = extractdata.ToString(index++);
				int lineColor = extractdata.ToInt(index++);
				LineType lineType = kcadelement.GetLineType(lineColor);
				int weight = extractdata.ToInt(index++);

				Vector3 c = new Vector3(cx, cy, 0);
				netDxf.Entities.Circle circle = new netDxf.Entities.Circle(c, r);
				circle.Color = aciCol;
				circle.Layer = new Layer(layer);
				circle.LineType = lineType;
				dxf.AddEntity(circle);
			}
			catch (Exception) {
				kcadelement.SetMessage("SetCircle NG");
			}

		}

		private void SetArc()
		{
			int index = 0;
			try {
				StPoint c;
				Double r, st, kakudo;
				// Field order: center, radius, start angle, signed sweep kakudo, color, layer,
				// line type code, weight, two tip types, two tip sizes.
				c.x = extractdata.ToDouble(index++) + Header.OriginX;
				c.y = extractdata.ToDouble(index++) + Header.OriginY;
				r = extractdata.ToDouble(index++);
				st = extractdata.ToDouble(index++);
				kakudo = extractdata.ToDouble(index++);
				int col = extractdata.ToInt(index++);
				AciColor aciCol = kcadelement.GetColor(col);

				string layer = extractdata.ToString(index++);
				int lineColor = extractdata.ToInt(index++);
				LineType lineType = kcadelement.GetLineType(lineColor);
				int weight = extractdata.ToInt(index++);
				ETIP tipType1 = (ETIP)extractdata.ToInt(index++);
				ETIP tipType2 = (ETIP)extractdata.ToInt(index++);
				ETIPSIZE tipSize1 = (ETIPSIZE)extractdata.ToInt(index++);
				ETIPSIZE tipSize2 = (ETIPSIZE)extractdata.ToInt(index++);


				// 開始、終了の角度がDXFなどと逆のものがあるため補正する
				// 渡すのはArcで返ってくる角度は一時的なstart,endを保持する
				double start, end;
				// makeAutoCADEndDeg turns start plus sweep into DXF start and end angles. The
				// arrowheads below are placed from st and kakudo, so each one stays on its drawn
				// end without being swapped.
				kcadelement.makeAutoCADEndDeg(st, kakudo, out start, out end);

				Vector3 cc = new Vector3(c.x, c.y, 0);
				netDxf.Entities.Arc arc = new netDxf.Entities.Arc(cc, r, start, end);
				arc.Color = aciCol;
				arc.Layer = new Layer(layer);
				arc.LineType = lineType;
				dxf.AddEntity(arc);
				if (tipType1 != ETIP.ETIP_NON) {
					// The tip angle is the start angle turned 90 degrees in the direction set by
					// kcadmath.GetSigned(kakudo). For st 30 and kakudo 60, with a sign of 1, this
					// gives 120.
					double rad = st + 90 * kcadmath.GetSigned(kakudo);
					kcadelement.SetupBase(layer, aciCol);
					// Tips use the original st and kakudo, not the swapped start and end.
					kcadelement.SetupTipArc(dxf, c, r, st, rad, tipType1, tipSize1);
				}
				if (tipType2 != ETIP.ETIP_NON) {
					// For the end tip the quarter turn is taken back. With st 30 and kakudo 60 and
					// a sign of 1, this gives 30 + 60 - 90 = 0.
					double rad = st + kakudo - 90 * kcadmath.GetSigned(kakudo);
					kcadelement.SetupBase(layer, aciCol);
					kcadelement.SetupTipArc(dxf, c, r, st + kakudo, rad, tipType2, tipSize2);
				}
			}
			catch (Exception) {
				kcadelement.SetMessage("SetArc NG");
			}
		}

		private void SetPoint()
		{
			int index = 0;
			try {
				// Field order: x, y, color, layer, point style, point size; only position, color
				// and layer reach the entity.
				double px = extractdata.ToDouble(index++) + Header.OriginX;
				double py = extractdata.ToDouble(index++) + Header.OriginY;
				int col = extractdata.ToInt(index++);
				AciColor aciCol = kcadelement.GetColor(col);

				string layer = extractdata.ToString(index++);

				int ptstyle = extractdata.ToInt(index++);
				int ptsize = extractdata.ToInt(index++);

				netDxf.Entities.Point dptp = new netDxf.Entities.Point(new Vector3(px, py, 0));
				dptp.Color = aciCol;
				dptp.Layer = new Layer(layer);
				dxf.AddEntity(dptp);

			}
			catch (Exception) {
				kcadelement.SetMessage("SetPoint NG");
			}
		}

		private void SetEllipse()
		{
			int index = 0;
			try {
				// Field order: center, two semi-axes, rotation in degrees, color, layer, line type
				// code, weight.
				double px = extractdata.ToDouble(index++) + Header.OriginX;
				double py = extractdata.ToDouble(index++) + Header.OriginY;
				double width = extractdata.ToDouble(index++);
				double height = extractdata.ToDouble(index++);
				double deg = extractdata.ToDouble(index++);
				int col = extractdata.ToInt(index++);
				AciColor aciCol = kcadelement.GetColor(col);

				string layer = extractdata.ToString(index++);
				int lineColor = extractdata.ToInt(index++);
				LineType lineType = kcadelement.GetLineType(lineColor);
				int weight = extractdata.ToInt(index++);
				// The semi-axes are doubled because the netDxf Ellipse constructor takes full axis
				// lengths; a width of 5 becomes 10.
				netDxf.Entities.Ellipse ellipse = new netDxf.Entities.Ellipse(new Vector3(px, py, 0), width * 2, height * 2);

				ellipse.Rotation = deg;
				ellipse.Color = aciCol;
				ellipse.Layer = new Layer(layer);
				ellipse.LineType = lineType;

				dxf.AddEntity(ellipse);
			}
			catch (Exception) {
				kcadelement.SetMessage("SetEllipse NG");
			}
		}

		private void SetEllipseArc()
		{
			int index = 0;
			try {
				StPoint p;
				double width, height, rotate, startDeg, endDeg;
				// Same fields as SetEllipse, plus start and end angles after the rotation, and
				// then the two tip types and two tip sizes.
				p.x = extractdata.ToDouble(index++) + Header.OriginX;
				p.y = extractdata.ToDouble(index++) + Header.OriginY;
				width = extractdata.ToDouble(index++);
				height = extractdata.ToDouble(index++);
				rotate = extractdata.ToDouble(index++);
				startDeg = extractdata.ToDouble(index++);
				endDeg = extractdata.ToDouble(index++);
				int col = extractdata.ToInt(index++);
				AciColor aciCol = kcadelement.GetColor(col);

				string layer = extractdata.ToString(index++);
				int lineColor = extractdata.ToInt(index++);
				LineType lineType = kcadelement.GetLineType(lineColor);
				int weight = extractdata.ToInt(index++);
				ETIP tipType1 = (ETIP)extractdata.ToInt(index++);
				ETIP tipType2 = (ETIP)extractdata.ToInt(index++);
				ETIPSIZE tipSize1 = (ETIPSIZE)extractdata.ToInt(index++);
				ETIPSIZE tipSize2 = (ETIPSIZE)extractdata.ToInt(index++);

				// 開始、終了の角度がDXFなどと逆のものがあるため補正する
				// 渡すのはArcで返ってくる角度は一時的なstart,endを保持する
				double start, end;
				// When the angles come back swapped, the tip types and sizes are swapped too, so
				// each arrowhead keeps to the same drawn end.
				bool swapEndDeg = kcadelement.makeAutoCADEndDeg(startDeg, endDeg, out start, out end);
				if (swapEndDeg) {
					kcadelement.swapArrow(ref tipType1, ref tipType2, ref tipSize1, ref tipSize2);
				}

				// Axes and rotation may be exchanged here, which is why the angle conversion below
				// must come after this call and use the final width and height.
				kcadelement.swapXrYr(ref width, ref height, ref rotate);
				// 楕円アークはStartAngleとEndAngleで指定する
				double angle1 = kcadmath.MakeEllipseArcDeg(width, height, start);
				// Both converted angles are taken from the swapped start and end, not from the raw
				// field values.
				double angle2 = kcadmath.MakeEllipseArcDeg(width, height, end);

				netDxf.Entities.Ellipse ellipse = new netDxf.Entities.Ellipse(new Vector3(p.x, p.y, 0), width * 2, height * 2);

				ellipse.Rotation = rotate;
				ellipse.StartAngle = angle1;
				ellipse.EndAngle = angle2;
				ellipse.Color = aciCol;
				ellipse.Layer = new Layer(layer);
				ellipse.LineType = lineType;

				dxf.AddEntity(ellipse);

				// Unlike SetLine and SetArc, the tip base is set even when both tip types are
				// none. The tips receive the sweep as end minus start.
				kcadelement.SetupBase(layer, aciCol);

				kcadelement.SetupTipEllipseArc(dxf, p, width, height, start, end - start,
					rotate, tipType1, tipSize1, tipType2, tipSize2);
			}
			catch (Exception) {
				kcadelement.SetMessage("SetEllipseArc NG");
			}

		}

		private void SetText()
		{
			int index = 0;
			try {
				// Field order: text, x, y, color, layer, type code, form code, line code, font
				// code, angle, width, height, ratio, total length, real height, weight code, then
				// two more values.
				string text = extractdata.ToString(index++);
				double px, py;
				px = extractdata.ToDouble(index++) + Header.OriginX;
				py = extractdata.ToDouble(index++) + Header.OriginY;

				int col = extractdata.ToInt(index++);
				AciColor aciCol = kcadelement.GetColor(col);

				string layer = extractdata.ToString(index++);
				int typecode = extractdata.ToInt(index++);
				int formcode = extractdata.ToInt(index++);
				int lineColor = extractdata.ToInt(index++);
				int fontcode = extractdata.ToInt(index++);
				double deg = extractdata.ToDouble(index++);
				double width = extractdata.ToDouble(index++);
				double height = extractdata.ToDouble(index++);
				double wariai = extractdata.ToDouble(index++);
				double realLen = extractdata.ToDouble(index++); // 改行有りの文字列のトータル長さ
				double realHeight = extractdata.ToDouble(index++);
				double weightcode = extractdata.ToDouble(index++);
				double jushin = extractdata.ToDouble(index++);
				double maintenance = extractdata.ToDouble(index++);

				// This is a floating-point division, so a width of zero gives infinity or NaN
				// instead of an exception.
				double ratio = realHeight / width;
				double rpx, rpy;
				// Rotates a vector of half the width by the text angle. A width of 20 at 90
				// degrees gives about (0, 10). GetAlignment uses it to move the insertion point.
				RotatDegXY(width * 0.5, 0, deg, out rpx, out rpy);

				// px and py are passed by value and then overwritten through the out parameters,
				// so the adjusted point replaces the one read above.
				netDxf.Entities.TextAlignment alignment = kcadelement.GetAlignment(fontcode, px, py, rpx, rpy, out px, out py);
				text = kcadelement.CutEsc(text);
				// Every text entity gets a new style with the same fixed name and font file,
				// whatever its font code.
				netDxf.Tables.TextStyle ts = new TextStyle("True type font", "MS UI Gothic.ttf");
				netDxf.Entities.Text dtxt = new netDxf.Entities.Text(text, new Vector3(px, py, 0), height, ts);
				dtxt.Rotation = deg;
				dtxt.Color = aciCol;
				dtxt.Layer = new Layer(layer);
				dtxt.Alignment = alignment;
				double wf = kcadelement.getWidthFactor(text, width, height, wariai, ratio);
				// Width factors of 1 or more are capped at 1, so text can only be narrowed. For
				// example, 0.8 is kept and 1.3 becomes 1.
				if (wf < 1) {
					dtxt.WidthFactor = wf;
				}
				else {

					dtxt.WidthFactor = 1;
				}
				dxf.AddEntity(dtxt);
			}
			catch (Exception) {
				kcadelement.SetMessage("SetText NG");
			}

		}

		// Spset,Splineを足して１つの形状にする
		private void SetSpset()
		{
			int index = 0;
			try {
				double x = extractdata.ToDouble(index++) + Header.OriginX;
				double y = extractdata.ToDouble(index++) + Header.OriginY;
				// Only the first point after a reset is stored as the closing point.
				if (!firstSpline) {
					fpx = x;
					fpy = y;
					firstSpline = true;
				}
				// The z value is the 1-based position of the point in the buffer, so the third
				// point gets z = 3. Each vertex has weight 1.
				SplineVertex vertex = new SplineVertex(new Vector3(x, y, vertexes.Count + 1), 1);
				vertexes.Add(vertex);
			}
			catch (Exception) {
				kcadelement.SetMessage("SetSpset NG");
			}

		}

		// 以下は不明
		// status:図形の在り様 4=閉じた円系
		// bully:しわくちゃ度合い
		// touterr:外形誤差
		// calerr:計算誤差

		private void SetSpline()
		{
			int index = 0;
			Boolean firstAddFlag = false;
			AciColor aciCol;
			string layer;
			LineType lineType;
			short degree = 3;
			try {
				// A status of 4 marks a closed shape (see the note above); then the first Spset
				// point is appended again at the end.
				firstAddFlag = extractdata.ToInt(index++) == 4;

				// Of the fields read here, only color, layer and line type reach the entity; the
				// rest only move index along.
				Double bully = extractdata.ToDouble(index++);
				Double touterr = extractdata.ToDouble(index++);

				int col = extractdata.ToInt(index++);
				aciCol = kcadelement.GetColor(col);

				layer = extractdata.ToString(index++);
				int lineColor = extractdata.ToInt(index++);
				lineType = kcadelement.GetLineType(lineColor);

				int weight = extractdata.ToInt(index++);
				int arrowType = extractdata.ToInt(index++);
				int arrowLength = extractdata.ToInt(index++);
				int arrowWidth = extractdata.ToInt(index++);
				int arrowLength2 = extractdata.ToInt(index++);
				Double calerr = extractdata.ToDouble(index++);
				int calikai = extractdata.ToInt(index++);

				if (firstAddFlag) {
					SplineVertex firstVertex = new SplineVertex(new Vector3(fpx, fpy, vertexes.Count + 1), 1);
					vertexes.Add(firstVertex);
				}

				// Exactly three vertices use degree 2 instead of 3. For example, two Spset points
				// plus the closing point give three vertices.
				if (vertexes.Count == 3) {
					degree = 2;
				}
				// Built from the shared buffer, which the finally block then clears; the spline is
				// created with its periodic flag set to false.
				netDxf.Entities.Spline sp = new netDxf.Entities.Spline(vertexes, degree, false);
				sp.Color = aciCol;
				sp.Layer = new Layer(layer);
				sp.LineType = lineType;

				dxf.AddEntity(sp);
			}
			catch (Exception) {
				kcadelement.SetMessage("SetSpline NG");
			}
			finally {
				// The buffer and the first-point flag are reset even when the spline fails, so
				// its vertices are not merged into the next Spset group.
				vertexes.Clear();
				firstSpline = false;
			}

		}
	}
}

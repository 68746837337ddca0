/*
 * Static helpers used while turning drawing elements into netDxf entities. SetupBase stores the
 * current layer name and colour, and the tip builders read both, so it has to run before any
 * SetupTip* or maketip* call. Each tip is built as lines or circles added to the given Dxf, with
 * sizes taken from the Tipdata table. Other members map numeric colour, line-type and text-anchor
 * codes to netDxf values, estimate text length from Shift_JIS byte widths, and collect up to 100
 * messages. All state is static and shared, and initialize() resets both the table and the message
 * log.
 */
using System;
using netDxf;
using netDxf.Entities;
using netDxf.Tables;
using netDxf.Objects;
using System.Drawing;

namespace WelsaVik
{
public static class kcadelement
{
	/// <summary>
	/// Written as side effects of getStrLen and getStrLenPlus. PxLeftCnt and PxRightCnt are the
	/// offsets, from the text's left end, of the centres of the first and last characters.
	/// </summary>
	public static double LenTotal, PxLeftCnt, PxRightCnt;	//文字の長さ、センタリングで使用
	/// <summary>
	/// Written only by getStrLenPlus: half the measured length, half the text height, and the
	/// height itself.
	/// </summary>
	public static double PxCenter, PyCenter, TxtHeight;	//文字位置の量は文字の左下からの相対値を記録する　原点はここにおく
	/// <summary>
	/// The first index is the ETIP value: ETIP_ARROW holds arrow length and half-angle, ETIP_POINT
	/// holds dot radius, ETIP_SLASH holds slash length and tilt. The second index is the ETIPSIZE
	/// value, and column 4 of each row is left at zero.
	/// </summary>
	public static StTipdata[,] Tipdata = new StTipdata[(int)ETIP.ETIP_MAX, (int)ETIPSIZE.ETIPSIZE_MAX];
	/// <summary>
	/// Set only through SetupBase, and read by every maketip* builder.
	/// </summary>
	private static AciColor color;							//現在の色　ｘでPへする時に一時的に違うものをセットしてる時があるので　keyを取り出す時はこれでね
	private static string layername;						//現在の線　keyを取り出す時はこれでね
	public static Group group;			//ｘでＧの時に使うための
	public static string message = null;
	/// <summary>
	/// Number of messages appended. SetMessage stops adding once this passes 100.
	/// </summary>
	public static int msgCount = 0;

	/// <summary>
	/// The static constructor fills the table before first use; cymetiaHeader calls initialize()
	/// again to reset it.
	/// </summary>
	static kcadelement()
	{
		initialize();
	}
	public static void initialize(){

	// Size index 0 is the largest and 3 the smallest. Angles are in degrees, and the builders
	// convert them to radians.
	Tipdata[(int)ETIP.ETIP_ARROW, 0].l = 3.0;Tipdata[(int)ETIP.ETIP_ARROW, 0].deg = 15;
	Tipdata[(int)ETIP.ETIP_ARROW, 1].l = 2.5;Tipdata[(int)ETIP.ETIP_ARROW, 1].deg = 15;
	Tipdata[(int)ETIP.ETIP_ARROW, 2].l = 2.0;Tipdata[(int)ETIP.ETIP_ARROW, 2].deg = 15;
	Tipdata[(int)ETIP.ETIP_ARROW, 3].l = 1.5;Tipdata[(int)ETIP.ETIP_ARROW, 3].deg = 15;
	Tipdata[(int)ETIP.ETIP_POINT, 0].r = 1.0;
	Tipdata[(int)ETIP.ETIP_POINT, 1].r = 0.75;
	Tipdata[(int)ETIP.ETIP_POINT, 2].r = 0.5;
	Tipdata[(int)ETIP.ETIP_POINT, 3].r = 0.25;
	Tipdata[(int)ETIP.ETIP_SLASH, 0].l = 3.0;Tipdata[(int)ETIP.ETIP_SLASH, 0].deg = 45;
	Tipdata[(int)ETIP.ETIP_SLASH, 1].l = 2.5;Tipdata[(int)ETIP.ETIP_SLASH, 1].deg = 45;
	Tipdata[(int)ETIP.ETIP_SLASH, 2].l = 2.0;Tipdata[(int)ETIP.ETIP_SLASH, 2].deg = 45;
	Tipdata[(int)ETIP.ETIP_SLASH, 3].l = 1.5;Tipdata[(int)ETIP.ETIP_SLASH, 3].deg = 45;
	// Clearing the log here means each reset starts a fresh budget of 100 messages.
	message = null;
	msgCount = 0;
	return ;
}
	public static void SetMessage(string msg)
	{
		// Calls 1 to 100 each append the text indented by four spaces and ended with CRLF. Call
		// 101 adds a single overflow notice, and later calls add nothing. message starts null,
		// which string concatenation treats as empty.
		if (msgCount < 100) {
			message += "    " + msg + "\r\n";
			msgCount++;
		} else if (msgCount == 100) {
			message += "    メッセージが100件を超えました。\r\n";
			msgCount++;
		}
	}

	public static AciColor GetColor(int kcl)
	{
		// Codes 1 to 6 map to standard ACI colours and 7 to true-colour white; 0 and any unknown
		// code give ByLayer.
		switch (kcl) {
		case 0:
			return AciColor.ByLayer;
		case 1:
			return AciColor.Blue;
		case 2:
			return AciColor.Red;
		case 3:
			return AciColor.Magenta;
		case 4:
			return AciColor.Green;
		case 5:
			return AciColor.Cyan;
		case 6:
			return AciColor.Yellow;
		case 7:
			return new AciColor(255,255,255);
		}
		return AciColor.ByLayer;
	}
	public static LineType GetLineType(int kln)
	{
		// Unknown codes fall back to a continuous line, the same as code 0.
		switch (kln) {
		case 0:
			return LineType.Continuous;
		case 1:
			return LineType.Dashed;
		case 2:
			return LineType.Dot;
		case 3:
			return LineType.Center;
		case 4:
			return LineType.DashDot;
		}
		return LineType.Continuous;
	}

	/// <summary>
	/// k-cadの文字の移動方法　文字を表示後　0度に戻す場合はcaseを追加しなければならない
	/// </summary>
	public static TextAlignment GetAlignment(int kpeg,double px,double py,double rpx,double rpy,out double ppx,out double ppy)
	{
		// The output position starts as the input. Codes 0 to 8 leave it unchanged and only pick
		// the anchor.
		ppx = px;
		ppy = py;
		switch (kpeg) {
		case 0:			//lt
			return TextAlignment.TopLeft;
		case 1:			//tc
			return TextAlignment.TopCenter;
		case 2:			//rt
			return TextAlignment.TopRight;
		case 3:			//lm
			return TextAlignment.MiddleLeft;
		case 4:			//cm
			return TextAlignment.MiddleCenter;
		case 5:			//rm
			return TextAlignment.MiddleRight;
		case 6:			//lb
			return TextAlignment.BottomLeft;
		case 7:			//bc
			return TextAlignment.BottomCenter;
		case 8:			//rb
			return TextAlignment.BottomRight;

		// Codes 9 to 14 also shift the position by (rpx, rpy): odd codes subtract it and even
		// codes add it. Example: px 10 and rpx 2 give 8 for code 9 and 12 for code 10.
		case 9:			//↑左
			ppx -= rpx;
			ppy -= rpy;
			return TextAlignment.TopLeft;
		case 10:		//↑右
			ppx += rpx;
			ppy += rpy;
			return TextAlignment.TopRight;
		case 11:		//↓左
			ppx -= rpx;
			ppy -= rpy;
			return TextAlignment.MiddleLeft;
		case 12:		//↓右
			ppx += rpx;
			ppy += rpy;
			return TextAlignment.MiddleRight;
		case 13:		//→左
			ppx -= rpx;
			ppy -= rpy;
			return TextAlignment.BottomLeft;
		case 14:		//→右
			ppx += rpx;
			ppy += rpy;
			return TextAlignment.BottomRight;
		}
		return TextAlignment.TopLeft;
	}
	public static TextAlignment GetAlignment(int kpeg)
	{
		// Same anchor choice as the overload above, but without moving any position.
		switch (kpeg) {
		case 0:			//lt
			return TextAlignment.TopLeft;
		case 1:			//tc
			return TextAlignment.TopCenter;
		case 2:			//rt
			return TextAlignment.TopRight;
		case 3:			//lm
			return TextAlignment.MiddleLeft;
		case 4:			//cm
			return TextAlignment.MiddleCenter;
		case 5:			//rm
			return TextAlignment.MiddleRight;
		case 6:			//lb
			return TextAlignment.BottomLeft;
		case 7:			//bc
			return TextAlignment.BottomCenter;
		case 8:			//rb
			return TextAlignment.BottomRight;
		case 9:			//↑左
			return TextAlignment.TopLeft;
		case 10:		//↑右
			return TextAlignment.TopRight;
		case 11:		//↓左
			return TextAlignment.MiddleLeft;
		case 12:		//↓右
			return TextAlignment.MiddleRight;
		case 13:		//→左
			return TextAlignment.BottomLeft;
		case 14:		//→右
			return TextAlignment.BottomRight;
		}
		return TextAlignment.TopLeft;
	}
	public static double getStrLen(string workstr,double strwidth,double strheight,double strspace,double strratio)
	{
	// Escape sequences are stripped first so that they add no width.
	workstr = FullCutEsc(workstr);
	int szLen, i;
	double addPx = 0.0, szTotalPx = 0.0 ,addspace;
	// fullspace is the advance of a one-byte character, scaled by strratio; addspace is the
	// advance of a two-byte character, unscaled.
	double fullspace = strwidth * strratio + strspace * strratio;
	addspace = strwidth + strspace;

	System.Text.Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
	szLen = enc.GetByteCount(workstr);
	string newcmb;
	for (i = 0; i < workstr.Length; i++) {
		newcmb = workstr.Substring(i, 1);
		szLen = enc.GetByteCount(newcmb);
		// The first character's advance is added here and again below. Example: width 3, space 1,
		// ratio 0.5 and "ab" give fullspace 2 and a total of 2+2+2 = 6. The trailing gap then
		// takes off 0.5, leaving 5.5, with PxLeftCnt 0.75 and PxRightCnt 4.75.
		if ( i == 0 ) {
			if ( szLen == 1 ) {
				PxLeftCnt = strwidth * strratio  * 0.5;
				addPx = fullspace;
			}
			else {
				PxLeftCnt = strwidth * 0.5;
				addPx = addspace;
			}
			szTotalPx = szTotalPx + addPx;
		}
		if ( szLen == 1 ) {
			addPx = fullspace;
		}
		else if(szLen == 2) {
			addPx = addspace;
		}
		else {
			// A character that encodes to neither one nor two bytes adds no width.
			continue;
		}
		szTotalPx = szTotalPx + addPx;
	}
	// This uses the loop index after it ends. An empty string (or one that is all escapes) has no
	// last character, and its length is 0.
	if ( i == 0 )
		return szTotalPx;
	// Removes the gap after the last character and sets PxRightCnt to that character's centre. For
	// a one-byte character, both use the ratio-scaled widths.
	newcmb = workstr.Substring(i - 1, 1);
	szLen = enc.GetByteCount(newcmb);
	if ( szLen == 1 ) {
		szTotalPx -= strspace * strratio;
		PxRightCnt = szTotalPx - strwidth * strratio * 0.5;
	}
	else {
		szTotalPx -= strspace;
		PxRightCnt = szTotalPx - strwidth * 0.5;
	}
	return szTotalPx;
	}
	/// <summary>
	/// Same measurement as getStrLen, but an empty string gives 0 and leaves PxLeftCnt and
	/// PxRightCnt unchanged. It also records the length, centre and height in the shared fields.
	/// </summary>
	public static double getStrLenPlus(string workstr,double strwidth,double strheight,double strspace,double strratio)
	{
		int szLen, i;
		double addPx = 0.0, szTotalPx = 0.0 ,addspace;
		double fullspace = strwidth * strratio + strspace * strratio;
		addspace = strwidth + strspace;

		workstr = FullCutEsc(workstr);
		System.Text.Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
		szLen = enc.GetByteCount(workstr);
		string newcmb;
		for (i = 0; i < workstr.Length; i++) {
			newcmb = workstr.Substring(i, 1);
			szLen = enc.GetByteCount(newcmb);
			if ( i == 0 ) {
				if ( szLen == 1 ) {
					PxLeftCnt = strwidth * strratio  * 0.5;
					addPx = fullspace;
				}
				else {
					PxLeftCnt = strwidth * 0.5;
					addPx = addspace;
				}
				szTotalPx = szTotalPx + addPx;
			}
			if ( szLen == 1 ) {
				addPx = fullspace;
			}
			else if(szLen == 2) {
				addPx = addspace;
			}
			else {
				continue;
			}
			szTotalPx = szTotalPx + addPx;
		}
		if ( i > 0 ) {
			newcmb = workstr.Substring(i - 1, 1);
			szLen = enc.GetByteCount(newcmb);
			if ( szLen == 1 ) {
				szTotalPx -= strspace * strratio;
				PxRightCnt = szTotalPx - strwidth * strratio * 0.5;
			}
			else {
				szTotalPx -= strspace;
				PxRightCnt = szTotalPx - strwidth * 0.5;
			}
		}
		LenTotal =szTotalPx;
		PxCenter = szTotalPx * 0.5;
		PyCenter = strheight * 0.5;
		TxtHeight = strheight;
		return szTotalPx;
	}

	public static string CutEsc(string workstr)
	{
		// Each loop repeats Replace until no occurrence is left. The literal texts \x0C and \x0B
		// are removed, and \D, \P and \B become the diameter, plus-minus and square symbols.
		while (workstr.IndexOf("\\x0C") != -1)
		workstr = workstr.Replace("\\x0C", "");
		while (workstr.IndexOf("\\x0B") != -1)
		workstr = workstr.Replace("\\x0B", "");
		while (workstr.IndexOf("\\D") != -1)
		workstr = workstr.Replace("\\D", "φ");
		while (workstr.IndexOf("\\P") != -1)
		workstr = workstr.Replace("\\P", "±");
		while (workstr.IndexOf("\\B") != -1)
		workstr = workstr.Replace("\\B", "□");
		return workstr;
	}
	public static string FullCutEsc(string workstr)
	{
		// Removes these escapes outright, with no symbol, so a measured length leaves them out.
		// CutEsc then only has \x0C and \x0B left to strip.
		while (workstr.IndexOf("\\D") != -1)
		workstr = workstr.Replace("\\D", "");
		while (workstr.IndexOf("\\P") != -1)
		workstr = workstr.Replace("\\P", "");
		while (workstr.IndexOf("\\B") != -1)
		workstr = workstr.Replace("\\B", "");
		while (workstr.IndexOf("\\(") != -1)
		workstr = workstr.Replace("\\(", "");
		while (workstr.IndexOf("\\_") != -1)
		workstr = workstr.Replace("\\_", "");
		while (workstr.IndexOf("\\~") != -1)
		workstr = workstr.Replace("\\~", "");
		while (workstr.IndexOf("\\\\") != -1)
		workstr = workstr.Replace("\\\\", "");
		while (workstr.IndexOf("\\\"") != -1)
		workstr = workstr.Replace("\\\"", "");
		workstr = CutEsc(workstr);
		return workstr;
	}

	//***************　線を作る下準備　************************
	public static void SetupBase(string ln, AciColor ac)
	{
		// Every tip entity built afterwards gets this layer name and colour, until the next call.
		layername = ln;
		color = ac;
		return ;
	}
	/****************　一本の線に矢印や丸やスラッシュをつける　**************/
	public static void SetupTipLine(Dxf dxf,StPoint sp,StPoint ep,ETIP type, ETIPSIZE size)
	{
		// The tip sits at sp and points along the direction from sp toward ep.
		double deg = kcadmath.LineDeg(sp, ep);
		if(type == ETIP.ETIP_ARROW){
			maketipArrow( dxf,sp, deg, size);
		}
		if(type == ETIP.ETIP_POINT){
			maketipPoint( dxf,sp, size);
		}
		if(type == ETIP.ETIP_SLASH){
			maketipSlash( dxf,sp, deg, size);
		}
		return ;
	}
	public static void SetupTipArc(Dxf dxf,StPoint p,double r,double deg,double mukiDeg,ETIP type, ETIPSIZE size)
	{
		// The tip point lies r away from centre p in direction deg, which puts it on the arc;
		// mukiDeg sets its direction.
		StPoint t = kcadmath.LenDegXY(r, deg);
		t.x += p.x;
		t.y += p.y;
		if(type == ETIP.ETIP_ARROW){
			maketipArrow( dxf,t, mukiDeg, size);
		}
		if(type == ETIP.ETIP_POINT){
			maketipPoint( dxf,t, size);
		}
		if(type == ETIP.ETIP_SLASH){
			maketipSlash( dxf,t, mukiDeg, size);
		}
		return ;
	}
	public static void SetupTipEllipseArc(Dxf dxf,StPoint p,double xr,double yr,double sdeg,double mdeg,double kdeg,ETIP startType, ETIPSIZE startSize , ETIP endType , ETIPSIZE endSize)
	{
		double x1,y1,x,y,sin1,cos1,sin2,cos2 ,tx1,ty1,tx2,ty2,dspdeg,dspdeg2 ;
		StPoint sp,ep,ceppos;
		ceppos.x = 0.0;
		ceppos.y = 0.0;
		double n;
		// per is the ratio of the minor to the major radius. Each tip direction is taken on the
		// unit circle, turned 90 degrees from the radius by the sign of mdeg, squashed by per and
		// rotated by the tilt kdeg. The start turns toward the sweep and the end turns back from
		// it.
		double per = yr/xr;	//楕円の円に対する縮小率
		n = sdeg + 90.0 * kcadmath.GetSigned(mdeg);
		StPoint csteppos = kcadmath.LenDegXY(1.0, n);
		csteppos.y = per * csteppos.y;
		dspdeg = kcadmath.LineDeg(ceppos, csteppos) + kdeg;
		n = sdeg + mdeg - 90.0 * kcadmath.GetSigned(mdeg);
		csteppos = kcadmath.LenDegXY(1.0, n);
		csteppos.y = per * csteppos.y;
		dspdeg2 = kcadmath.LineDeg(ceppos, csteppos) + kdeg;
		double angle = (sdeg / 180.0) * System.Math.PI;
		double mn = (mdeg / 180.0) * System.Math.PI;
		sin2 = System.Math.Sin(mn);
		cos2 = System.Math.Cos(mn);
		double dr = (kdeg/ 180.0) * System.Math.PI;
		sin1 = System.Math.Sin(dr);
		cos1 = System.Math.Cos(dr);

		per = yr/xr;
		// The start point is radius xr at sdeg, and the end point is that point rotated by the
		// sweep mdeg. Both are flattened by per along the ellipse's own Y and then rotated by kdeg
		// about p.
		x1 = xr * System.Math.Cos(angle);
		y1 = xr * System.Math.Sin(angle);
		x = (x1 * cos2) - (y1 * sin2);
		y = (x1 * sin2) + (y1 * cos2);

		tx1 = (x1 * cos1) - (per * y1 * sin1);
		ty1 = (x1 * sin1) + (per * y1 * cos1);
		tx2 = (x * cos1) - (per * y * sin1);
		ty2 = (x * sin1) + (per * y * cos1);

		sp.x = p.x + tx1;
		sp.y = p.y + ty1;

		ep.x = p.x + tx2;
		ep.y = p.y + ty2;
		if(startType == ETIP.ETIP_ARROW){
			maketipArrow( dxf,sp, dspdeg , startSize);
		}
		if(startType == ETIP.ETIP_POINT){
			maketipPoint( dxf,sp, startSize);
		}
		if(startType == ETIP.ETIP_SLASH){
			maketipSlash( dxf,sp, dspdeg , startSize);
		}
		if(endType == ETIP.ETIP_ARROW){
			maketipArrow( dxf,ep, dspdeg2 , endSize);
		}
		if(endType == ETIP.ETIP_POINT){
			maketipPoint( dxf,ep, endSize);
		}
		if(endType == ETIP.ETIP_SLASH){
			maketipSlash( dxf,ep, dspdeg2 , endSize);
		}
		return ;
	}
	public static void maketipArrow(Dxf dxf,StPoint sp, double setDeg, ETIPSIZE size)
	{
		double l;double deg;
		// Each barb runs l from sp at setDeg plus or minus the table half-angle. Example: size 0
		// gives two 3.0-long lines at setDeg ±15°.
		double tip = (setDeg / 180.0) * System.Math.PI;
		l = Tipdata[(int)ETIP.ETIP_ARROW, (int)size].l;
		deg = Tipdata[(int)ETIP.ETIP_ARROW, (int)size].deg;
		StPoint pos;
		deg = (deg / 180.0) * System.Math.PI;
		//右下の線
		pos.x = (l * System.Math.Cos(tip + deg)) + sp.x;
		pos.y = (l * System.Math.Sin(tip + deg)) + sp.y;
		netDxf.Entities.Line dxfline;
		dxfline = new netDxf.Entities.Line(new netDxf.Vector2(sp.x, sp.y), new netDxf.Vector2(pos.x, pos.y));
		dxfline.Color = color;
		dxfline.Layer = new Layer(layername);
		dxfline.LineType = LineType.Continuous;
		dxf.AddEntity(dxfline);

		//右上の線
		pos.x = (l * System.Math.Cos(tip - deg)) + sp.x;
		pos.y = (l * System.Math.Sin(tip - deg)) + sp.y;
		netDxf.Entities.Line dxfline2;
		dxfline2 = new netDxf.Entities.Line(new netDxf.Vector2(sp.x, sp.y), new netDxf.Vector2(pos.x, pos.y));
		dxfline2.Color = color;
		dxfline2.Layer = new Layer(layername);
		dxfline2.LineType = LineType.Continuous;
		dxf.AddEntity(dxfline2);
		return ;
	}
	public static void maketipPoint(Dxf dxf,StPoint p, ETIPSIZE size)		//ｘの点の矢印を作る
	{
		double r;
		// Draws a circle of the table radius and a concentric circle of half that radius; size 0
		// gives radii 1.0 and 0.5.
		r = Tipdata[(int)ETIP.ETIP_POINT, (int)size].r;
		Vector3 center = new Vector3(p.x, p.y, 0);
		netDxf.Entities.Circle dxfcircle = new netDxf.Entities.Circle(center, r);
		dxfcircle.Color = color;
		dxfcircle.Layer = new Layer(layername);
		dxfcircle.LineType = LineType.Continuous;
		dxf.AddEntity(dxfcircle);

		r *= 0.5;
		netDxf.Entities.Circle dxfcircle2 = new netDxf.Entities.Circle(center, r);
		dxfcircle2.Color = color;
		dxfcircle2.Layer = new Layer(layername);
		dxfcircle2.LineType = LineType.Continuous;
		dxf.AddEntity(dxfcircle2);
		return ;
	}
	public static void maketipSlash(Dxf dxf,StPoint sp, double setdeg, ETIPSIZE size)
	{
		double l;double deg;
		double tip = (setdeg / 180.0) * System.Math.PI;
		l = Tipdata[(int)ETIP.ETIP_SLASH, (int)size].l;
		deg = Tipdata[(int)ETIP.ETIP_SLASH, (int)size].deg;

		StPoint here,there;
		deg = (deg / 180.0) * System.Math.PI;

		// Builds one line of length 2l centred on sp, tilted by the table angle from the tip
		// direction; size 0 gives a 6.0-long line at 45°.
		here.x = (l * System.Math.Cos(tip + deg)) + sp.x;
		here.y = (l * System.Math.Sin(tip + deg)) + sp.y;
		there.x = (l * System.Math.Cos(tip + deg + System.Math.PI)) + sp.x;
		there.y = (l * System.Math.Sin(tip + deg + System.Math.PI)) + sp.y;

		netDxf.Entities.Line dxfline;
		dxfline = new netDxf.Entities.Line(new netDxf.Vector2(here.x, here.y), new netDxf.Vector2(there.x, there.y));
		dxfline.Color = color;
		dxfline.Layer = new Layer(layername);
		dxfline.LineType = LineType.Continuous;
		dxf.AddEntity(dxfline);
		return ;
	}
	public static bool makeAutoCADEndDeg(double ksdeg,double kedeg,out double asdeg,out double aedeg)
	{
		// Turns a start angle and signed sweep into start and end angles. A negative sweep swaps
		// them so that start is below end, and the method returns true. Example: 30 and −60 give
		// −30 to 30 and true; a zero sweep is not swapped.
		bool exchange = false;
		asdeg = ksdeg;
		aedeg = ksdeg + kedeg;

		if (aedeg < ksdeg) {
			double temp = aedeg;
			aedeg = asdeg;
			asdeg = temp;
			exchange = true;
		}
		return exchange;
	}

	public static void swapArrow(ref ETIP startType,ref ETIP endType,ref ETIPSIZE startSize,ref ETIPSIZE endSize)
	{
		ETIP tmpType;
		ETIPSIZE tmpSize;
		// Exchanges type and size together, so each end keeps a matching pair.
		tmpType = startType;
		tmpSize = startSize;
		startType = endType;
		startSize = endSize;
		endType = tmpType;
		endSize = tmpSize;
		return ;
	}

	public static void swapXrYr(ref double xr,ref double yr,ref double katamuki)
	{
		// Keeps xr as the larger radius. When the radii swap, the tilt grows by 90° so the same
		// ellipse is described. Example: 2, 5, tilt 0 become 5, 2, 90; equal radii stay unchanged.
		if (xr < yr) {
			double tp = xr;
			xr = yr;
			yr = tp;
			katamuki += 90.0;
		}
		return ;
	}
	public static double getWidthFactor(string workstr,double strwidth,double strheight,double strspace,double strratio)
	{
	workstr = FullCutEsc(workstr);
	// An empty string has no length to compare, and is not narrowed.
	if (workstr.Length == 0)
		return 1.0;
	// Example: width 3, height 6, space 1, ratio 0.5 and "ab" measure 5.5, which scales to 2.75.
	// baselen is 3·2+1 = 7, so the factor is about 0.39.
	double totallen = getStrLen(workstr,strwidth,strheight,strspace,strratio);
	// Scaling by width/height compares the measured length with a text-height-based span. baselen
	// assumes all characters are full-width.
	totallen *= (strwidth / strheight);
	double baselen = strwidth * workstr.Length + strspace * (workstr.Length - 1);
	return (totallen / baselen);
	}
	public static double getFontHiritsu(string moji)
	{
	double dRtn;
	// Measures moji in a fixed 10-point font with typographic formatting, in point units. Dividing
	// by 10 gives the width per point of font size.
	Bitmap bmp = new Bitmap(100, 100);
	Graphics g = Graphics.FromImage(bmp);
	Font f = new Font("MS UI Gothic", 10);
	StringFormat sf = new StringFormat(StringFormat.GenericTypographic);
	g.DrawString(moji, f, Brushes.Black, 0, 0, sf);
	g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
	g.PageUnit = GraphicsUnit.Point;
	dRtn = g.MeasureString(moji, f, 1000, sf).Width / 10.0;
	bmp.Dispose();
	f.Dispose();
	sf.Dispose();
	g.Dispose();
	return dRtn;
	}
}
}

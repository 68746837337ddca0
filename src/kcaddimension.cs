/*
 * Turns parsed CAD dimension records into netDxf lines, arcs and text entities added to one shared
 * Dxf document. The Set* methods read values from extractdata at a running index that starts at 0,
 * shift every coordinate by the header origin, and keep the results in fields. SetDimcomm fills
 * the colour, layer, line type, arrow and gap settings that the drawing methods read, and
 * SetDimstr fills the text and tolerance settings. SetDimgrp supplies the angle that SetDimbase
 * relies on. Each drawing method (SetDimnorm, SetDimcrc, SetDimarc, SetDimbase, SetString) ends in
 * MakeDimstr, which places the label and any tolerance text and then clears the tolerance count.
 */
using System;
using System.Text;

using netDxf;
using netDxf.Tables;
using netDxf.Entities;

namespace WelsaVik
{
    /// <summary>
    /// Every field below is shared state between calls, so one record's settings stay in effect
    /// until a later Set* call overwrites them.
    /// </summary>
    class kcaddimension
    {
        /// <summary>
        /// Supplies OriginX and OriginY, which are added to nearly every coordinate read below so
        /// that entities land in drawing space rather than record space.
        /// </summary>
        private cymetiaHeader Header;
        /// <summary>
        /// Each setter reads from index 0 upward in a fixed order, so the data loaded here must
        /// have exactly the layout that the setter being called expects.
        /// </summary>
        private Extractdata extractdata;
        /// <summary>
        /// Receives every entity through AddEntity and is also handed to the kcadelement tip
        /// helpers so they can add arrow geometry to the same document.
        /// </summary>
        private Dxf dxf;

        private AciColor Dimcolor;					//DIM線色
        private string Dimlayer;		            //DIM線レイヤ番号
        /// <summary>
        /// The drawing methods compare this raw int with (int)ETIP.ETIP_UD, which puts the start
        /// arrow on the dimension line itself, and with (int)ETIP.ETIP_U, which puts it on the
        /// overhang segment; any other value draws no start arrow.
        /// </summary>
        private int DirectionStart;                 //下側端部処理
        private int DirectionEnd;                   //上側端部処理
        /// <summary>
        /// SetDimnorm and SetDimarc draw the start extension line only when this is greater than 0,
        /// while SetDimbase draws it for any non-zero value.
        /// </summary>
        private int AidLineStart;                   //下側補助線区分
        private int AidLineEnd;                     //上側補助線区分
        private LineType Dimpentype;                //DIM線タイプ
        private int Dimthick;                       //DIM線太さ

        /// <summary>
        /// SetDimlead stores its text angle here and sets the flag; the next MakeDimstr copies the
        /// angle into Dimstrdeg and clears the flag, so a lead angle applies to exactly one label.
        /// </summary>
        double leadtxtdeg;
        bool IsDimlead = false;

        /// <summary>
        /// Each extension line is shifted at both ends along the same angle: by DimOverchute at the
        /// dimension-line end and by DimGap at the measured-point end.
        /// </summary>
        private double DimGap;			            //DIM寸法線の補助線の空き
        /// <summary>
        /// MakeDimstr adds DimOverchute to this field in its vertical case, so the raised value
        /// carries into later labels until SetDimcomm reads it again.
        /// </summary>
        private double DimTxtUp;		            //DIM寸法線から文字までのユーザ指定値
        private double DimOverchute;	            //DIM寸法線の補助線からはみ出し
        private ETIP STiptype;			            //DIM矢印スタート形状種類
        private ETIPSIZE STipsize;		            //DIM矢印スタート形状サイズ
        private ETIP ETiptype; 				        //DIM矢印エンド形状種類
        private ETIPSIZE ETipsize;			        //DIM矢印エンド形状サイズ
        /// <summary>
        /// Only SetDimlead reads these, for the arrow at the start of the leader line.
        /// </summary>
        private ETIP OutTiptype;                    //DIM矢印アウト形状種類
        private ETIPSIZE OutTipsize;                //DIM矢印アウト形状サイズ

        /// <summary>
        /// 0 means no tolerance text, 1 means only the upper string and 2 means both; any other
        /// non-zero value takes the one-string layout for the offset but the two-string layout for
        /// the tolerance points. MakeDimstr resets it to 0.
        /// </summary>
        private int ToleranceCount;					//公差文字列の数
        /// <summary>
        /// Each drawing method reads this first and uses it to choose its geometry branch; a value
        /// that its switch does not handle is reported and the method returns without drawing
        /// anything.
        /// </summary>
        private int subId; 				            //赤DIMのSubId値
        private string Dimtxt;			            //DIM文字
        private string DimTolup;		            //DIM公差の上
        private string DimToldown;		            //DIM公差の下
        private int TolupId;			            //DIM公差の上
        private int ToldownId;			            //DIM公差の下
        private double Dimstrdeg;		            //文字列回転数

        /// <summary>
        /// Set by each drawing method (and by SetString) with the header origin added, then moved
        /// in place by SetupDimstr, SetupDimstr2, the tolerance offset and GetAlignment before the
        /// text is placed.
        /// </summary>
        private StPoint StrPt;			            //文字列挿入位置
        /// <summary>
        /// Scale factor from main text to tolerance text: with Dimtxtwidth 3 and DimTolratio 0.7,
        /// Toltxtwidth becomes 2.1.
        /// </summary>
        private double DimTolratio;		            //DIM文字に対する公差文字の縦位置関係
        private int Dimtxtthick;		            //DIM文字文字太さ
        private ETXTPT_TYPE Dimtxtpeg;	            //DIM文字位置種類
        private double DimGrpdeg;		            //文字列角度
        private double Dimtxtwidth;			        //DIM文字文字幅
        private double Dimtxtheight;		        //DIM文字文字高さ
        private double Dimtxtspace;		            //DIM文字文字文字間
        /// <summary>
        /// Computed as the stored character-ratio value divided by Dimtxtwidth; a width of 0 makes
        /// the double division give Infinity or NaN instead of throwing.
        /// </summary>
        private double Dimtxtratio;			        //DIM文字文字比率
        private double Dimtxtobldeg;			    //DIM文字文字斜度

        /// <summary>
        /// These tolerance metrics are derived only at the end of SetDimstr, so SetString leaves
        /// them at whatever the last SetDimstr produced.
        /// </summary>
        private double Toltxtwidth;		            //公差文字幅
        private double Toltxtheight;		        //公差文字高さ
        private double Toltxtspace;			        //公差文字間隔
        private double Toltxtratio;			        //公差文字比率
        private double Toltxtobldeg;		        //公差文字斜度

        /// <summary>
        /// Keeps the header, data source and output document. Only colour, layer, direction,
        /// extension-line, angle and spacing defaults are set here; tip types, line type and text
        /// metrics keep their CLR defaults until SetDimcomm and SetDimstr run.
        /// </summary>
        public kcaddimension(cymetiaHeader setHeader, Extractdata ed, Dxf dxfd)
        {
            Header = setHeader;		// ヘッダ構造体付加
            extractdata = ed;       // 抽出データ分解データ
            dxf = dxfd;

            // ByLayer colour and layer "0" give a usable style if a drawing method runs before
            // SetDimcomm.
            Dimcolor = AciColor.ByLayer;
            Dimlayer = "0";
            DirectionStart = 0;
            DirectionEnd = 0;
            AidLineStart = 0;
            AidLineEnd = 0;

            DimGrpdeg = 0.0;
            DimGap = 0.0;
            DimTxtUp = 0.0;
            DimOverchute = 0.0;

            IsDimlead = false;
        }

        //---------------------------------------------------------------------------
        //DIMグループ定義
        //---------------------------------------------------------------------------
        public void SetDimgrp()
        {
            // Reads the group angle from the third value of the record; the first two values are
            // skipped.
            int i = 0;
            try
            {
                // These two increments step over the values at index 0 and 1 without reading them,
                // so the angle comes from index 2.
                ++i;
                ++i;
                DimGrpdeg = extractdata.ToDouble(i++);   //47:DIM2グループ角度(数値:u_real,r_real)
            }
            catch (Exception)
            {
                // On failure DimGrpdeg keeps its previous value (0.0 from the constructor), and
                // SetDimbase then projects with that angle.
                kcadelement.SetMessage("SetDimgrp NG");
            }
        }

        //---------------------------------------------------------------------------
        //DIM共通部情報
        //---------------------------------------------------------------------------
        public void SetDimcomm()
        {
            // Reads the common style block in fixed order; everything after a failed read keeps
            // the value it had before this call.
            int i = 0;
            try
            {
                // The raw colour and line-type codes are mapped through kcadelement helpers, while
                // the arrow and extension-line flags are kept as raw ints for later comparison
                // with ETIP values.
                Dimcolor = kcadelement.GetColor(extractdata.ToInt(i++));	//03:線の色(指定,int)
                Dimlayer = extractdata.ToString(i++);		                //04:線のレベル番号(数値:text descr)
                DirectionStart = extractdata.ToInt(i++);                    //05:下矢印形状(数値:u_int,r_int)ETIP
                DirectionEnd = extractdata.ToInt(i++);                      //06:上矢印形状(数値:u_int,r_int)ETIP
                AidLineStart = extractdata.ToInt(i++);                      //07:下寸法延長線区分(数値:u_int,r_int)
                AidLineEnd = extractdata.ToInt(i++);                        //08:上寸法延長線区分(数値:u_int,r_int)
                Dimpentype = kcadelement.GetLineType(extractdata.ToInt(i++));	//09:線の種類(指定,dbidlinetype)
                // Stored but never read by any drawing code in this class; entities get only
                // colour, layer and line type.
                Dimthick = extractdata.ToInt(i++);                          //10:線の太さ(0-31)(寸法)
                // Arrow shapes and sizes are cast straight from ints to the enums, so an
                // out-of-range number becomes an undefined enum value instead of raising an error.
                STiptype = (ETIP)(extractdata.ToInt(i++));			        //11:矢印スタート形状種類(ETIP)
                STipsize = (ETIPSIZE)(extractdata.ToInt(i++));		        //12:矢印スタート形状サイズ(ETIPSIZE)
                ETiptype = (ETIP)(extractdata.ToInt(i++));			        //13:矢印エンド形状種類(ETIP)
                ETipsize = (ETIPSIZE)(extractdata.ToInt(i++));		        //14:矢印エンド形状サイズ(ETIPSIZE)
                OutTiptype = (ETIP)(extractdata.ToInt(i++));                //15:矢印アウト形状種類(ETIP)
                OutTipsize = (ETIPSIZE)(extractdata.ToInt(i++));	        //16:矢印アウト形状サイズ(ETIPSIZE)
                // Gap, text offset and overshoot are all in drawing units and are applied as
                // straight distances along the extension-line angle.
                DimGap = extractdata.ToDouble(i++);				            //17:DIM寸法線の補助線の空き（数値:u_real,r_real）
                DimTxtUp = extractdata.ToDouble(i++);				        //18:DIM寸法線から文字までのユーザ指定値（数値:u_real,r_real）
                DimOverchute = extractdata.ToDouble(i++);			        //19:DIM寸法線の補助線からはみ出し（数値:u_real,r_real）
            }
            catch (Exception)
            {
                // The exception is swallowed after the message, so the caller goes on with a
                // partly updated style.
                kcadelement.SetMessage("SetDimcomm NG");
            } 
        }
        //---------------------------------------------------------------------------
        //DIM社内リードDIM情報
        //---------------------------------------------------------------------------
        public void SetDimlead()
        {
            // Draws a two-segment leader: a line from the origin point along DimDeg for DimLength,
            // then a text line from its end along leadtxtdeg for LeadTxtLen. It then arms
            // IsDimlead so the next label uses that text angle.
            int i = 0;
            double DimOriginX = 0.0;                        //u_real,r_real
            double DimOriginY = 0.0;                        //u_real,r_real
            double DimDeg = 0.0;                            //u_real,r_real
            double DimLength = 0.0;					        //u_real,r_real
            double LeadTxtLen = 0.0;                        //u_real,r_real

            // If a read fails, the values read so far are kept and the rest stay 0 (leadtxtdeg
            // keeps its previous value), and the leader is still drawn with them.
            try
            {
                DimOriginX = extractdata.ToDouble(i++);		//48:DIM寸法引出線用記号基準点X座標(数値:u_real,r_real)
                DimOriginY = extractdata.ToDouble(i++);		//49:DIM寸法引出線用記号基準点Y座標(数値:u_real,r_real)
                DimDeg = extractdata.ToDouble(i++);		    //DIM寸法引出線引出角度(数値:u_real,r_real)
                DimLength = extractdata.ToDouble(i++);		//DIM寸法引出線引出長さ(数値:u_real,r_real)
                leadtxtdeg = extractdata.ToDouble(i++);		//DIM寸法引出線文字角度(数値:u_real,r_real)
                LeadTxtLen = extractdata.ToDouble(i++);		//DIM寸法引出線文字長さ(数値:u_real,r_real)
            }
            catch (Exception)
            {
                kcadelement.SetMessage("SetDimlead NG");
            }
            // LenDegXY turns the length and angle into an offset that is added to the start point
            // to give the end point; a length of 0 gives a zero-length line.
            StPoint dp = kcadmath.LenDegXY(DimLength, DimDeg);

            StMathLine ln = new StMathLine();
            // The header origin is added only to the start point, because the end point is built
            // from it by a relative offset.
            ln.sp.x = DimOriginX + Header.OriginX;
            ln.sp.y = DimOriginY + Header.OriginY;
            ln.ep.x = ln.sp.x + dp.x;
            ln.ep.y = ln.sp.y + dp.y;

            Line line = new Line(new Vector2(ln.sp.x, ln.sp.y), new Vector2(ln.ep.x, ln.ep.y));
            line.Color = Dimcolor;
            line.Layer = new Layer(Dimlayer);
            line.LineType = Dimpentype;
            dxf.AddEntity(line);
            // The outside arrow sits on the first segment and is drawn from sp toward ep;
            // SetupBase is given the layer and colour right before each tip call here and
            // throughout the class.
            if (OutTiptype != ETIP.ETIP_NON)
            {
                kcadelement.SetupBase(Dimlayer, Dimcolor);
                kcadelement.SetupTipLine(dxf, ln.sp, ln.ep, OutTiptype, OutTipsize);
            }

            // The second segment reuses ln: its start is moved to the first segment's end, so the
            // two segments always join.
            dp = kcadmath.LenDegXY(LeadTxtLen, leadtxtdeg);
            ln.sp.x = ln.ep.x;
            ln.sp.y = ln.ep.y;
            ln.ep.x = ln.sp.x + dp.x;
            ln.ep.y = ln.sp.y + dp.y;

            Line line2 = new Line(new Vector2(ln.sp.x, ln.sp.y), new Vector2(ln.ep.x, ln.ep.y));
            line2.Color = Dimcolor;
            line2.Layer = new Layer(Dimlayer);
            line2.LineType = Dimpentype;
            dxf.AddEntity(line2);
            // Only the flag is set here; no label is drawn until a later call reaches MakeDimstr.
            IsDimlead = true;
        }
        //---------------------------------------------------------------------------
        //DIM文字列付加情報
        //---------------------------------------------------------------------------
        public void SetDimstr()
        {
            // The three strings are cleared first, so if a read fails they stay empty rather than
            // keeping the previous record's text.
            int i = 0;

            Dimtxt = "";
            DimTolup = "";
            DimToldown = "";
            try
            {
                // Values read without storing are consumed only to advance the index; each one has
                // to stay, or every later field would shift by one.
                extractdata.ToInt(i++);                       //21:DIM文字コンテンツ１(数値:u_int,r_int)
                Dimtxt = extractdata.ToString(i++);		      //22:DIM文字コンテンツ１(数値:text descr)
                extractdata.ToDouble(i++);		              //23:DIM文字列挿入位置(数値:u_real,r_real)
                Dimstrdeg = extractdata.ToDouble(i++);	      //24:DIM文字文字角度(数値:u_real,r_real)

                // Fixes how many tolerance strings MakeDimstr lays out; the strings are read even
                // when the count is 0.
                ToleranceCount = extractdata.ToInt(i++);      //25:DIM公差有無(数値:u_int,r_int)
                TolupId = extractdata.ToInt(i++);             //26:DIM公差の上の文章種別(数値:u_int,r_int)
                ToldownId = extractdata.ToInt(i++);           //27:DIM公差の下の文章種別(数値:u_int,r_int)
                DimTolup = extractdata.ToString(i++);         //28:DIM公差の上の文章(数値:text descr)
                DimToldown = extractdata.ToString(i++);       //29:DIM公差の下の文章(数値:text descr)
                DimTolratio = extractdata.ToDouble(i++);      //30:DIM文字に対する公差文字の縦位置関係(数値:u_real,r_real)

                // Five content and operation codes are skipped here before the text style values
                // begin.
                extractdata.ToInt(i++);                       //31:DIM文字文字操作(数値:u_int,r_int)
                extractdata.ToInt(i++);                       //32:DIM文字文計測APIコンテンツID(数値:u_int,r_int)
                extractdata.ToInt(i++);                       //33:DIM文字文計測コンテンツ番号(数値:u_int,r_int)
                extractdata.ToInt(i++);                       //34:DIM文字基準コンテンツID(数値:u_int,r_int)
                extractdata.ToInt(i++);                       //35:DIM文字基準コンテンツ番号(数値:u_int,r_int)
                Dimtxtthick = extractdata.ToInt(i++);	        //DIM文字文字太さ(数値:u_int,r_int)
                double angle2 = extractdata.ToDouble(i++);	    //DIM文字文字角度(数値:u_real,r_real)
                double obldeg2 = extractdata.ToDouble(i++);	    //DIM文字文字斜度(数値:u_real,r_real)
                Dimtxtpeg = (ETXTPT_TYPE)(extractdata.ToInt(i++));	        //DIM文字位置種類(ETXTPT_TYPE)
                Dimtxtwidth = extractdata.ToDouble(i++);	    //DIM文字文字幅(数値:u_real,r_real)
                Dimtxtheight = extractdata.ToDouble(i++);	    //DIM文字文字高さ(数値:u_real,r_real)
                Dimtxtspace = extractdata.ToDouble(i++);		//DIM文字文字文字間(数値:u_real,r_real)
                Dimtxtobldeg = extractdata.ToDouble(i++);	    //DIM文字文字斜度(数値:u_real,r_real)
                // This value is turned into a ratio against the width below; the three reads after
                // it are skipped.
                double strwidth = extractdata.ToDouble(i++);	//DIM文字文字比率(数値:u_real,r_real)
                extractdata.ToDouble(i++);
                extractdata.ToDouble(i++);
                extractdata.ToDouble(i++);
                // For example a stored value of 2.4 with Dimtxtwidth 3 gives a ratio of 0.8, which
                // getStrLen later applies to single-byte characters.
                Dimtxtratio = strwidth / Dimtxtwidth;	        //文字列比とDIM文字文字比率
                // angle2 and obldeg2 are read but not used for drawing; a non-zero value is only
                // reported so such records can be noticed.
                if (angle2 != 0.0)
                {
                    kcadelement.SetMessage("SetDimstr 17番目未解析データに値が入っています。:" + angle2.ToString());
                }
                if (obldeg2 != 0.0)
                {
                    kcadelement.SetMessage("SetDimstr 18番目未解析データに値が入っています。:" + obldeg2.ToString());
                }
            }
            catch (Exception)
            {
                kcadelement.SetMessage("SetDimstr NG");
            }

            // 公差部
            Toltxtwidth = Dimtxtwidth * DimTolratio;		// DIM文字に対する公差文字の縦位置関係とDIM文字文字幅の積
            Toltxtheight = Dimtxtheight * DimTolratio;	// DIM文字に対する公差文字の縦位置関係とDIM文字文字高さの積
            Toltxtspace = Dimtxtspace * DimTolratio;		// DIM文字に対する公差文字の縦位置関係とDIM文字文字文字間の積
            // Ratio and oblique angle are shared with the main text unchanged; only width, height
            // and spacing scale with DimTolratio.
            Toltxtratio = Dimtxtratio;		// DIM文字文字比率
            Toltxtobldeg = Dimtxtobldeg;	// DIM文字文字斜度
        }

        //---------------------------------------------------------------------------
        //DIM直線寸法情報
        //---------------------------------------------------------------------------
        public void SetDimnorm()
        {
            // Draws a straight dimension: a dimension line between sp and ep built from the
            // measured points, arrows according to the direction flags, optional extension lines
            // and optional overhang segments with outside arrows, and then the horizontal label.
            int i = 0;
            ETIP spTipType = ETIP.ETIP_NON;             //開始指示
            ETIP epTipType;				                //終了指示
            ETIP OpTipType;				                //アウト指示
            ETIP OpEndTipType;				            //終了側アウト指示
            ETIPSIZE spTipSize = ETIPSIZE.ETIPSIZE_NON;
            epTipType = ETIP.ETIP_NON;
            ETIPSIZE epTipSize = ETIPSIZE.ETIPSIZE_NON;
            OpTipType = ETIP.ETIP_NON;
            ETIPSIZE OTipSize = ETIPSIZE.ETIPSIZE_NON;
            OpEndTipType = ETIP.ETIP_NON;
            ETIPSIZE OEndTipSize = ETIPSIZE.ETIPSIZE_NON;
            // These reads are not inside a try block, so a failure in extractdata propagates to
            // the caller before anything is drawn.
            subId = extractdata.ToInt(i++);		//57:赤DIMのSubId(数値:u_int,r_int)

            StPoint p1;
            p1.x = extractdata.ToDouble(i++) + Header.OriginX;	//58:指示開始X座標(数値:u_real,r_real)
            p1.y = extractdata.ToDouble(i++) + Header.OriginY;	//59:指示開始Y座標(数値:u_real,r_real)
            StPoint p2;
            p2.x = extractdata.ToDouble(i++) + Header.OriginX;	//60:補助線開始X座標(数値:u_real,r_real)
            p2.y = extractdata.ToDouble(i++) + Header.OriginY;	//61:補助線開始Y座標(数値:u_real,r_real)
            StPoint p3;
            p3.x = extractdata.ToDouble(i++) + Header.OriginX;	//62:指示終了X座標(数値:u_real,r_real)
            p3.y = extractdata.ToDouble(i++) + Header.OriginY;	//63:指示終了Y座標(数値:u_real,r_real)
            StrPt.x = extractdata.ToDouble(i++) + Header.OriginX;  // 文字列基準点X座標
            StrPt.y = extractdata.ToDouble(i++) + Header.OriginY;  // 文字列基準点Y座標
            double dimAngle = extractdata.ToDouble(i++);
            double dimOffset = extractdata.ToDouble(i++);
            double startAidLen = extractdata.ToDouble(i++);		//開始補助線はみ出し(数値:u_real,r_real)
            double endAidLen = extractdata.ToDouble(i++);		//終了補助線はみ出し(数値:u_real,r_real)

            // For subId 30 the end-side arrow and extension line are switched off by clearing the
            // shared fields, so they also stay off for later dimensions until SetDimcomm reloads
            // them.
            if (subId == 30)
            {
                DirectionEnd = 0;
                AidLineEnd = 0;
            }
            // ETIP_UD routes the start tip to the dimension line end at sp; ETIP_U routes it to
            // the overhang segment instead. The end side below follows the same rule with ETiptype
            // and ETipsize.
            if (DirectionStart == (int)ETIP.ETIP_UD)
            {
                spTipType = STiptype;
                spTipSize = STipsize;
            }
            else if (DirectionStart == (int)ETIP.ETIP_U)
            {
                OpTipType = STiptype;
                OTipSize = STipsize;
            }
            if (DirectionEnd == (int)ETIP.ETIP_UD)
            {
                epTipType = ETiptype;
                epTipSize = ETipsize;
            }
            else if (DirectionEnd == (int)ETIP.ETIP_U)
            {
                OpEndTipType = ETiptype;
                OEndTipSize = ETipsize;
            }

            double sx1, sy1, sx2, sy2, ex1, ey1, ex2, ey2;
            StPoint sp, ep, aidS1, aidS2, aidE1, aidE2, lh1, lh2, ww;

            // All handled subIds take sp from PointRadXY with p3, dimAngle, p1 and dimOffset; they
            // differ in how ep is found.
            switch (subId)
            {
                // ep is p3 itself, so p3 serves both as the reference for PointRadXY and as the
                // far end of the line.
                case 30:			// 原点寸法
                    {
                        ww = kcadmath.PointRadXY(p3, dimAngle, p1, dimOffset);
                        sp.x = ww.x;
                        sp.y = ww.y;
                        ep.x = p3.x;
                        ep.y = p3.y;
                        break;
                    }
                // Here ep comes from p2 by the same PointRadXY call, so both ends are derived the
                // same way.
                case 12:
                case 13:
                case 14:
                    {
                        ww = kcadmath.PointRadXY(p3, dimAngle, p1, dimOffset);
                        sp.x = ww.x;
                        sp.y = ww.y;
                        ww = kcadmath.PointRadXY(p3, dimAngle, p2, dimOffset);
                        ep.x = ww.x;
                        ep.y = ww.y;
                        break;
                    }
                // Same geometry as subId 30, but the end arrow type is forced to none, so no arrow
                // is drawn at ep whatever DirectionEnd says.
                case 33:
                case 34:
                case 35:
                    {
                        ww = kcadmath.PointRadXY(p3, dimAngle, p1, dimOffset);
                        sp.x = ww.x;
                        sp.y = ww.y;
                        ep.x = p3.x;
                        ep.y = p3.y;
                        epTipType = ETIP.ETIP_NON;
                        epTipSize = ETIPSIZE.ETIPSIZE_1;
                        break;
                    }
                // Unknown subIds stop here, so no part of the dimension is drawn and the label is
                // not made either.
                default:
                    {
                        kcadelement.SetMessage("SetDimnorm 寸法タイプ未知数:" + subId.ToString());
                        return; // 以下の処理に入らない
                    }
            }
            //開始側補助線
            aidS1.x = sp.x;
            aidS1.y = sp.y;
            aidS2.x = p1.x;
            aidS2.y = p1.y;
            // Both ends are shifted along the same angle between p1 and sp, so with DimGap and
            // DimOverchute both 0 the extension line runs exactly from p1 to sp.
            double angle = kcadmath.LineRad(aidS2, aidS1);
            lh2 = kcadmath.LenRadXY(DimOverchute, angle);
            angle = kcadmath.LineRad(aidS2, aidS1);
            lh1 = kcadmath.LenRadXY(DimGap, angle);
            aidS1.x += lh2.x;
            aidS1.y += lh2.y;
            aidS2.x += lh1.x;
            aidS2.y += lh1.y;
            //終了側補助線
            aidE1.x = ep.x;
            // The end extension line is built the same way between p2 and ep; subIds 30 and 33–35
            // still compute it even though ep is p3.
            aidE1.y = ep.y;
            aidE2.x = p2.x;
            aidE2.y = p2.y;
            angle = kcadmath.LineRad(aidE2, aidE1);
            lh2 = kcadmath.LenRadXY(DimOverchute, angle);
            angle = kcadmath.LineRad(aidE2, aidE1);
            lh1 = kcadmath.LenRadXY(DimGap, angle);
            aidE1.x += lh2.x;
            aidE1.y += lh2.y;
            aidE2.x += lh1.x;
            aidE2.y += lh1.y;
            // 開始側の延長線
            if (startAidLen != 0)
            {
                // The start overhang runs from sp along LineRad(ep, sp) for startAidLen; the end
                // overhang below uses LineRad(sp, ep) from ep.
                angle = kcadmath.LineRad(ep, sp);
                lh2 = kcadmath.LenRadXY(startAidLen, angle);
                sx1 = sp.x;
                sy1 = sp.y;
                sx2 = sp.x + lh2.x;
                sy2 = sp.y + lh2.y;
            }
            else
            {
                // Zero coordinates are set only so the variables are definitely assigned; they are
                // drawn only when the length is non-zero.
                sx1 = 0;
                sy1 = 0;
                sx2 = 0;
                sy2 = 0;
            }
            // 終了側の延長線
            if (endAidLen != 0)
            {
                angle = kcadmath.LineRad(sp, ep);
                lh2 = kcadmath.LenRadXY(endAidLen, angle);
                ex1 = ep.x;
                ey1 = ep.y;
                ex2 = ep.x + lh2.x;
                ey2 = ep.y + lh2.y;
            }
            else
            {
                ex1 = 0;
                ey1 = 0;
                ex2 = 0;
                ey2 = 0;
            }

            // The dimension line is always drawn first, whatever the arrow and extension-line
            // flags are.
            Line line1 = new Line(new Vector2(sp.x, sp.y), new Vector2(ep.x, ep.y));
            line1.Color = Dimcolor;
            line1.Layer = new Layer(Dimlayer);
            line1.LineType = Dimpentype;
            dxf.AddEntity(line1);
            // Each tip is drawn at its own end and aimed at the other end: sp→ep for the start,
            // ep→sp for the end.
            if (spTipType != ETIP.ETIP_NON)             //矢印使用区分
            {
                kcadelement.SetupBase(Dimlayer, Dimcolor);
                kcadelement.SetupTipLine(dxf, sp, ep, spTipType, spTipSize);
            }

            if (epTipType != ETIP.ETIP_NON)             //矢印使用区分
            {
                kcadelement.SetupBase(Dimlayer, Dimcolor);
                kcadelement.SetupTipLine(dxf, ep, sp, epTipType, epTipSize);
            }
            // The extension lines use the shifted points computed above, not the raw p1 and p2.
            if (0 < AidLineStart)
            {
                Line line2 = new Line(new Vector2(aidS1.x, aidS1.y), new Vector2(aidS2.x, aidS2.y));
                line2.Color = Dimcolor;
                line2.Layer = new Layer(Dimlayer);
                line2.LineType = Dimpentype;
                dxf.AddEntity(line2);
            }
            if (0 < AidLineEnd)
            {
                Line line3 = new Line(new Vector2(aidE1.x, aidE1.y), new Vector2(aidE2.x, aidE2.y));
                line3.Color = Dimcolor;
                line3.Layer = new Layer(Dimlayer);
                line3.LineType = Dimpentype;
                dxf.AddEntity(line3);
            }
            // The outside arrow is drawn only when its overhang segment exists, so a
            // DirectionStart of ETIP_U with startAidLen 0 draws no start arrow at all.
            if (startAidLen != 0)
            {
                Line line4 = new Line(new Vector2(sx1, sy1), new Vector2(sx2, sy2));
                line4.Color = Dimcolor;
                line4.Layer = new Layer(Dimlayer);
                line4.LineType = Dimpentype;
                dxf.AddEntity(line4);

                if (OpTipType != ETIP.ETIP_NON)             //矢印使用区分
                {
                    StPoint tp1;
                    tp1.x = sx1;
                    tp1.y = sy1;
                    StPoint tp2;
                    tp2.x = sx2;
                    tp2.y = sy2;
                    kcadelement.SetupBase(Dimlayer, Dimcolor);
                    kcadelement.SetupTipLine(dxf, tp1, tp2, OpTipType, OTipSize);
                }
            }
            if (endAidLen != 0)
            {
                Line line5 = new Line(new Vector2(ex1, ey1), new Vector2(ex2, ey2));
                line5.Color = Dimcolor;
                line5.Layer = new Layer(Dimlayer);
                line5.LineType = Dimpentype;
                dxf.AddEntity(line5);

                if (OpEndTipType != ETIP.ETIP_NON)             //矢印使用区分
                {
                    StPoint tp1;
                    tp1.x = ex1;
                    tp1.y = ey1;
                    StPoint tp2;
                    tp2.x = ex2;
                    tp2.y = ey2;
                    kcadelement.SetupBase(Dimlayer, Dimcolor);
                    kcadelement.SetupTipLine(dxf, tp1, tp2, OpEndTipType, OEndTipSize);
                }
            }
            // The horizontal placement raises the label by DimTxtUp above StrPt, perpendicular to
            // the text angle.
            MakeDimstr(TXTPOS_TYPE.TPOS_HOZ);
        }
        //---------------------------------------------------------------------------
        //DIMコーナー寸法情報
        //---------------------------------------------------------------------------
        public void SetDimcrc()
        {
            // Draws a size dimension: the line p1–p2 with optional arrows, optional overhang
            // segments, and for subId 32 a bent leader through p4. The start tips are chosen
            // before the switch; only subIds 25 and 26 set end tips.
            StPoint p1;						//指定部XY座標
            StPoint p2;						//指定部XY座標
            StPoint p3;
            StPoint p4;
            StPoint wa;
            StPoint wa1;
            StPoint ww;
            double angle;
            double startAidLen;				//補助線はみ出し1
            double endAidLen;					//補助線はみ出し2
            ETIP startTipType;				//矢印1
            ETIP endTipType;					//矢印2
            ETIP zeroTipType;					//矢印3
            ETIP zeroEndTipType;				//矢印4
            ETIPSIZE startTipSize;			//矢印1
            ETIPSIZE endTipSize;				//矢印2
            ETIPSIZE zeroTipSize;				//矢印3
            ETIPSIZE zeroEndTipSize;			//矢印4
            double sx1, sy1, sx2, sy2, ex1, ey1, ex2, ey2;

            int i = 0;
            // As in SetDimnorm, these reads are outside any try block.
            subId = extractdata.ToInt(i++);				//57:赤DIMのSubId(数値:u_int,r_int)

            p1.x = extractdata.ToDouble(i++) + Header.OriginX;   //58:指示開始X座標
            p1.y = extractdata.ToDouble(i++) + Header.OriginY;
            p2.x = extractdata.ToDouble(i++) + Header.OriginX;	//60:補助線開始X座標
            p2.y = extractdata.ToDouble(i++) + Header.OriginY;	//61:補助線開始Y座標
            // Three values after p2 are skipped, and one more after the text point; they have to
            // be read so that p3, p4 and the lengths come from the right positions.
            extractdata.ToDouble(i++);
            extractdata.ToDouble(i++);
            extractdata.ToDouble(i++);

            p3.x = extractdata.ToDouble(i++) + Header.OriginX;
            p3.y = extractdata.ToDouble(i++) + Header.OriginY;
            StrPt.x = extractdata.ToDouble(i++) + Header.OriginX;  // 文字列基準点X座標
            StrPt.y = extractdata.ToDouble(i++) + Header.OriginY;  // 文字列基準点Y座標
            extractdata.ToDouble(i++);
            double m1 = extractdata.ToDouble(i++);
            p4.x = extractdata.ToDouble(i++) + Header.OriginX;
            p4.y = extractdata.ToDouble(i++) + Header.OriginY;
            startAidLen = extractdata.ToDouble(i++);			//開始補助線はみ出し(数値:u_real,r_real)
            endAidLen = extractdata.ToDouble(i++);				//終了補助線はみ出し(数値:u_real,r_real)
            // m1 is not used for drawing; a non-zero value is only reported.
            if (m1 != 0.0)
            {
                kcadelement.SetMessage("SetDimcrc 14番目未解析データに値が入っています。:" + m1.ToString());
            }
            startTipType = ETIP.ETIP_NON;
            startTipSize = ETIPSIZE.ETIPSIZE_NON;
            endTipType = ETIP.ETIP_NON;
            endTipSize = ETIPSIZE.ETIPSIZE_NON;
            zeroTipType = ETIP.ETIP_NON;
            zeroTipSize = ETIPSIZE.ETIPSIZE_NON;
            zeroEndTipType = ETIP.ETIP_NON;
            zeroEndTipSize = ETIPSIZE.ETIPSIZE_NON;

            wa.x = 0;
            wa.y = 0;
            wa1.x = 0;
            wa1.y = 0;

            // ETIP_UD puts the start arrow on the p1–p2 line, ETIP_U on the start overhang
            // segment.
            if (DirectionStart == (int)ETIP.ETIP_UD)
            {
                startTipType = STiptype;
                startTipSize = STipsize;
            }
            else if (DirectionStart == (int)ETIP.ETIP_U)
            {
                zeroTipType = STiptype;
                zeroTipSize = STipsize;
            }

            // subIds 25 and 26 run identical code and differ only in their labels; subId 32 takes
            // no end tips, so its far end never gets an arrow.
            switch (subId)
            {
                case 25:				//社内サイズ寸法(R表記)
                    if (DirectionEnd == (int)ETIP.ETIP_UD)
                    {
                        endTipType = ETiptype;
                        endTipSize = ETipsize;
                    }
                    else if (DirectionEnd == (int)ETIP.ETIP_U)
                    {
                        zeroEndTipType = ETiptype;
                        zeroEndTipSize = ETipsize;
                    }
                    break;
                case 26:				//社内サイズ寸法(φ記号)
                    if (DirectionEnd == (int)ETIP.ETIP_UD)
                    {
                        endTipType = ETiptype;
                        endTipSize = ETipsize;
                    }
                    else if (DirectionEnd == (int)ETIP.ETIP_U)
                    {
                        zeroEndTipType = ETiptype;
                        zeroEndTipSize = ETipsize;
                    }
                    break;

                // For subId 32 the line end p2 is replaced by p3, while the original p2 is kept in
                // wa1 and p4 in wa; later the leader runs p3 → p4 → original p2.
                case 32:				//社内サイズ引寸法
                    wa.x = p4.x;
                    wa.y = p4.y;
                    wa1.x = p2.x;
                    wa1.y = p2.y;
                    p2.x = p3.x;
                    p2.y = p3.y;
                    break;

                // Unknown subIds are reported and nothing is drawn, the label included.
                default:
                    kcadelement.SetMessage("SetDimcrc 寸法タイプ未知数:" + subId.ToString());
                    return; // 以下の処理に入らない
            }

            // The start overhang leaves p1 along LineRad(p2, p1) and the end overhang leaves p2
            // along LineRad(p1, p2), so the two run in opposite directions from their endpoints;
            // for subId 32 the end one starts at p3.
            if (startAidLen != 0)
            {
                angle = kcadmath.LineRad(p2, p1);
                ww = kcadmath.LenRadXY(startAidLen, angle);
                sx1 = p1.x;
                sy1 = p1.y;
                sx2 = p1.x + ww.x;
                sy2 = p1.y + ww.y;
            }
            else
            {
                sx1 = 0;
                sy1 = 0;
                sx2 = 0;
                sy2 = 0;
            }
            if (endAidLen != 0)
            {
                angle = kcadmath.LineRad(p1, p2);
                ww = kcadmath.LenRadXY(endAidLen, angle);
                ex1 = p2.x;
                ey1 = p2.y;
                ex2 = p2.x + ww.x;
                ey2 = p2.y + ww.y;
            }
            else
            {
                ex1 = 0;
                ey1 = 0;
                ex2 = 0;
                ey2 = 0;
            }

            // The main line and its on-line arrows appear only when DirectionStart is not
            // ETIP_NON; the overhangs and the subId 32 leader are drawn either way.
            if (DirectionStart != (int)ETIP.ETIP_NON)
            {
                Line line1 = new Line(new Vector2(p1.x, p1.y), new Vector2(p2.x, p2.y));
                line1.Color = Dimcolor;
                line1.Layer = new Layer(Dimlayer);
                line1.LineType = Dimpentype;
                dxf.AddEntity(line1);

                if (startTipType != ETIP.ETIP_NON)             //矢印使用区分
                {
                    kcadelement.SetupBase(Dimlayer, Dimcolor);
                    kcadelement.SetupTipLine(dxf, p1, p2, startTipType, startTipSize);
                }
                if (endTipType != ETIP.ETIP_NON)             //矢印使用区分
                {
                    kcadelement.SetupBase(Dimlayer, Dimcolor);
                    kcadelement.SetupTipLine(dxf, p2, p1, endTipType, endTipSize);
                }
            }
            // The two segments p2→wa and wa→wa1 form the bent leader; wa and wa1 stay at (0,0) for
            // the other subIds, which is why these lines are limited to 32.
            if (subId == 32)
            {
                Line line2 = new Line(new Vector2(p2.x, p2.y), new Vector2(wa.x, wa.y));
                line2.Color = Dimcolor;
                line2.Layer = new Layer(Dimlayer);
                line2.LineType = Dimpentype;
                dxf.AddEntity(line2);
            }
            if (subId == 32)
            {
                Line line3 = new Line(new Vector2(wa.x, wa.y), new Vector2(wa1.x, wa1.y));
                line3.Color = Dimcolor;
                line3.Layer = new Layer(Dimlayer);
                line3.LineType = Dimpentype;
                dxf.AddEntity(line3);
            }

            // As in SetDimnorm, the outside arrows depend on their overhang segment, so a zero
            // overhang length suppresses them.
            if (startAidLen != 0)
            {
                Line line4 = new Line(new Vector2(sx1, sy1), new Vector2(sx2, sy2));
                line4.Color = Dimcolor;
                line4.Layer = new Layer(Dimlayer);
                line4.LineType = Dimpentype;
                dxf.AddEntity(line4);

                if (zeroTipType != ETIP.ETIP_NON)             //矢印使用区分
                {
                    StPoint wh1;
                    wh1.x = sx1;
                    wh1.y = sy1;
                    StPoint wh2;
                    wh2.x = sx2;
                    wh2.y = sy2;
                    kcadelement.SetupBase(Dimlayer, Dimcolor);
                    kcadelement.SetupTipLine(dxf, wh1, wh2, zeroTipType, zeroTipSize);
                }
            }
            if (endAidLen != 0)
            {
                Line line5 = new Line(new Vector2(ex1, ey1), new Vector2(ex2, ey2));
                line5.Color = Dimcolor;
                line5.Layer = new Layer(Dimlayer);
                line5.LineType = Dimpentype;
                dxf.AddEntity(line5);

                if (zeroEndTipType != ETIP.ETIP_NON)             //矢印使用区分
                {
                    StPoint wh1;
                    wh1.x = ex1;
                    wh1.y = ey1;
                    StPoint wh2;
                    wh2.x = ex2;
                    wh2.y = ey2;
                    kcadelement.SetupBase(Dimlayer, Dimcolor);
                    kcadelement.SetupTipLine(dxf, wh1, wh2, zeroEndTipType, zeroEndTipSize);
                }
            }
            // The label is placed horizontally above StrPt like the straight dimension.
            MakeDimstr(TXTPOS_TYPE.TPOS_HOZ);
        }
        //---------------------------------------------------------------------------
        //DIM円弧寸法情報
        //---------------------------------------------------------------------------
        public void SetDimarc()
        {
            // Draws an angular dimension: an arc from angleS through angleSweep degrees, arrows at
            // its ends, extension lines whose shape depends on subId, optional overhang arcs with
            // outside arrows, and then the label.
            StPoint p1;				//指定１XY座標
            StPoint p2;				//指定２XY座標
            StPoint p3;
            StPoint pc;				//円弧中心
            StPoint p4;
            double startAidAngle;		//開始側はみ出し角度
            double endAidAngle;			//終了側はみ出し角度
            double angleS;				//指示開始角度
            double angleSweep;			//指示角度
            double radius;				//半径
            double dlen;
            int i = 0;
            // Like the other drawing methods, these reads are not guarded, so an exception in
            // extractdata reaches the caller.
            subId = extractdata.ToInt(i++);

            p1.x = extractdata.ToDouble(i++) + Header.OriginX;
            p1.y = extractdata.ToDouble(i++) + Header.OriginY;
            p2.x = extractdata.ToDouble(i++) + Header.OriginX;
            p2.y = extractdata.ToDouble(i++) + Header.OriginY;
            pc.x = extractdata.ToDouble(i++) + Header.OriginX;
            pc.y = extractdata.ToDouble(i++) + Header.OriginY;
            // dlen is compared with radius in subIds 28 and 29 to decide whether the extension
            // lines reach out beyond the arc or are drawn inward from it.
            dlen = extractdata.ToDouble(i++);
            p3.x = extractdata.ToDouble(i++) + Header.OriginX;
            p3.y = extractdata.ToDouble(i++) + Header.OriginY;
            p4.x = extractdata.ToDouble(i++) + Header.OriginX;
            p4.y = extractdata.ToDouble(i++) + Header.OriginY;
            StrPt.x = extractdata.ToDouble(i++) + Header.OriginX;	// 文字列基準点Ｘ座標
            StrPt.y = extractdata.ToDouble(i++) + Header.OriginY;	// 文字列基準点Ｙ座標
            extractdata.ToDouble(i++);
            double m1 = extractdata.ToDouble(i++);
            // angleS and angleSweep are used as degrees directly, both for the netDxf Arc and in
            // the ka tip angles.
            angleS = extractdata.ToDouble(i++);
            angleSweep = extractdata.ToDouble(i++);
            // Only the overhang angles are stored in radians and converted here: a stored value of
            // π/6 becomes 30 degrees.
            startAidAngle = extractdata.ToDouble(i++) / Math.PI * 180.0;		//*１８０／πで度数になる
            endAidAngle = extractdata.ToDouble(i++) / Math.PI * 180.0;		//*１８０／πで度数になる
            // m1 is not used for drawing; a non-zero value is only reported.
            if (m1 != 0.0)
            {
                kcadelement.SetMessage("SetDimarc 16番目未解析データに値が入っています。:" + m1.ToString());
            }

            ETIP spTipType = ETIP.ETIP_NON;			//矢印1
            ETIP epTipType;							//矢印2
            ETIP zTipType;							//矢印3
            ETIPSIZE spTipSize = ETIPSIZE.ETIPSIZE_NON;	//矢印サイズ1
            epTipType = ETIP.ETIP_NON;
            ETIPSIZE epTipSize = ETIPSIZE.ETIPSIZE_NON;		//矢印サイズ2
            zTipType = ETIP.ETIP_NON;
            ETIPSIZE zTipSize = ETIPSIZE.ETIPSIZE_NON;		//矢印サイズ3
            ETIP zEndTipType = ETIP.ETIP_NON;				//矢印4
            ETIPSIZE zEndTipSize = ETIPSIZE.ETIPSIZE_NON;	//矢印サイズ4
            // Same tip routing as the straight dimension: ETIP_UD tips go on the main arc ends,
            // ETIP_U tips go on the overhang arcs.
            if (DirectionStart == (int)ETIP.ETIP_UD)
            {
                spTipType = STiptype;
                spTipSize = STipsize;
            }
            else if (DirectionStart == (int)ETIP.ETIP_U)
            {
                zTipType = STiptype;
                zTipSize = STipsize;
            }

            if (DirectionEnd == (int)ETIP.ETIP_UD)
            {
                epTipType = ETiptype;
                epTipSize = ETipsize;
            }
            else if (DirectionEnd == (int)ETIP.ETIP_U)
            {
                zEndTipType = ETiptype;
                zEndTipSize = ETipsize;
            }

            // This default radius, the distance from p3 to pc, is kept for subIds 28 and 29; subId
            // 27 replaces both radius and centre.
            radius = kcadmath.LineLength(p3, pc);
            StPoint aidS1, aidS2, aidE1, aidE2, lh2, lh1;
            double angle;
            switch (subId)
            {
                // Points on an arc of the new radius are taken twice with the same angles, first
                // about the original pc (the inner ends aidS2/aidE2) and then about p4 (the outer
                // ends aidS1/aidE1); the drawn arc is centred on p4.
                case 27:
                    radius = kcadmath.LineLength(p3, p4);
                    kcadmath.ArcXYRddPP(pc, radius, angleS, angleSweep, out aidS2, out aidE2);
                    pc = p4;
                    kcadmath.ArcXYRddPP(pc, radius, angleS, angleSweep, out aidS1, out aidE1);
                    //各の補助線の端点を得る
                    angle = kcadmath.LineRad(aidS2, aidS1);
                    // The start extension line is shifted by overshoot and gap along its own
                    // angle, and the end extension line is shifted using the angle that is
                    // recomputed from the already shifted start pair.
                    lh2 = kcadmath.LenRadXY(DimOverchute, angle);
                    lh1 = kcadmath.LenRadXY(DimGap, angle);
                    aidS1.x += lh2.x;
                    aidS1.y += lh2.y;
                    aidS2.x += lh1.x;
                    aidS2.y += lh1.y;
                    angle = kcadmath.LineRad(aidS2, aidS1);
                    lh2 = kcadmath.LenRadXY(DimOverchute, angle);
                    lh1 = kcadmath.LenRadXY(DimGap, angle);
                    aidE1.x += lh2.x;
                    aidE1.y += lh2.y;
                    aidE2.x += lh1.x;
                    aidE2.y += lh1.y;
                    break;
                // The extension lines run along the radial rays at angleS and angleS+angleSweep,
                // converted here to radians for LenRadXY.
                case 28:
                case 29:
                    angle = angleS / 180.0 * Math.PI;
                    // With radius 10, DimOverchute 2 and dlen 5 the outer end lies 12 from pc;
                    // with dlen 15 it lies 8 from pc, so the overshoot always passes the arc
                    // toward the measured side.
                    if (dlen < radius)
                    {
                        lh2 = kcadmath.LenRadXY(DimOverchute + radius, angle);
                    }
                    else
                    {
                        lh2 = kcadmath.LenRadXY(radius - DimOverchute, angle);
                    }
                    lh1 = kcadmath.LenRadXY(DimGap, angle);
                    // When dlen is not below radius, the gap offset at p1 is negated so that it
                    // points back along the ray.
                    if (dlen >= radius)
                    {
                        lh1.x = -lh1.x;
                        lh1.y = -lh1.y;
                    }
                    aidS1.x = pc.x + lh2.x;
                    aidS1.y = pc.y + lh2.y;
                    aidS2.x = p1.x + lh1.x;
                    aidS2.y = p1.y + lh1.y;

                    // The end extension line repeats the same rule at the sweep's end angle,
                    // measured from p2.
                    angle = (angleS + angleSweep) / 180.0 * Math.PI;
                    if (dlen < radius)
                    {
                        lh2 = kcadmath.LenRadXY(DimOverchute + radius, angle);
                    }
                    else
                    {
                        lh2 = kcadmath.LenRadXY(radius - DimOverchute, angle);
                    }
                    lh1 = kcadmath.LenRadXY(DimGap, angle);
                    if (dlen >= radius)
                    {
                        lh1.x = -lh1.x;
                        lh1.y = -lh1.y;
                    }
                    aidE1.x = pc.x + lh2.x;
                    aidE1.y = pc.y + lh2.y;
                    aidE2.x = p2.x + lh1.x;
                    aidE2.y = p2.y + lh1.y;
                    break;
                // Unknown subIds are reported and leave without drawing.
                default:
                    kcadelement.SetMessage("SetDimarc 寸法タイプ未知数:" + subId.ToString());
                    return; // 以下の処理に入らない
            }

            // All arcs share this centre, so for subId 27 they are drawn around p4 rather than the
            // centre that was read.
            Vector3 pCenter = new Vector3( pc.x, pc.y, 0 );
            Arc arc1 = new Arc( pCenter, radius, angleS, angleS + angleSweep );
            arc1.Color = Dimcolor;
            arc1.Layer = new Layer( Dimlayer );
            arc1.LineType = Dimpentype;
            dxf.AddEntity( arc1 );
            if ( spTipType != ETIP.ETIP_NON )             //矢印使用区分
            {
                // The start tip angle is angleS offset by 90 degrees scaled by
                // GetSigned(angleSweep), so the direction it is given follows the sign of the
                // sweep; the end tip uses the opposite offset.
                double ka = angleS + 90.0 * kcadmath.GetSigned( angleSweep );
                kcadelement.SetupBase( Dimlayer, Dimcolor );
                kcadelement.SetupTipArc( dxf, pc, radius, angleS, ka, spTipType, spTipSize );
            }
            if ( epTipType != ETIP.ETIP_NON )             //矢印使用区分
            {
                double ka = angleS + angleSweep - 90.0 * kcadmath.GetSigned( angleSweep );
                kcadelement.SetupBase( Dimlayer, Dimcolor );
                kcadelement.SetupTipArc( dxf, pc, radius, angleS + angleSweep, ka, epTipType, epTipSize );
            }
            // The extension lines here use the endpoints computed in the subId switch.
            if ( 0 < AidLineStart )
            {
                Line line2 = new Line( new Vector2( aidS1.x, aidS1.y ), new Vector2( aidS2.x, aidS2.y ) );
                line2.Color = Dimcolor;
                line2.Layer = new Layer( Dimlayer );
                line2.LineType = Dimpentype;
                dxf.AddEntity( line2 );
            }
            if ( 0 < AidLineEnd )
            {
                Line line3 = new Line( new Vector2( aidE1.x, aidE1.y ), new Vector2( aidE2.x, aidE2.y ) );
                line3.Color = Dimcolor;
                line3.Layer = new Layer( Dimlayer );
                line3.LineType = Dimpentype;
                dxf.AddEntity( line3 );
            }

            // The start overhang arc spans from angleS − startAidAngle up to angleS, continuing
            // the main arc backward; its outside tip uses the opposite 90-degree offset to the
            // on-arc start tip.
            if ( startAidAngle != 0 )
            {
                Arc arc2 = new Arc( pCenter, radius, angleS - startAidAngle, angleS );
                arc2.Color = Dimcolor;
                arc2.Layer = new Layer( Dimlayer );
                arc2.LineType = Dimpentype;
                dxf.AddEntity( arc2 );
                if ( zTipType != ETIP.ETIP_NON )             //矢印使用区分
                {
                    double ka = angleS - 90.0 * kcadmath.GetSigned( angleSweep );
                    kcadelement.SetupBase( Dimlayer, Dimcolor );
                    kcadelement.SetupTipArc( dxf, pc, radius, angleS, ka, zTipType, zTipSize );
                }
            }
            // The end overhang arc continues from the sweep's end by endAidAngle, and its tip
            // offset is mirrored relative to the on-arc end tip.
            if ( endAidAngle != 0 )
            {
                Arc arc3 = new Arc( pCenter, radius, angleS + angleSweep, angleS + angleSweep + endAidAngle );
                arc3.Color = Dimcolor;
                arc3.Layer = new Layer( Dimlayer );
                arc3.LineType = Dimpentype;
                dxf.AddEntity( arc3 );
                if ( zEndTipType != ETIP.ETIP_NON )             //矢印使用区分
                {
                    double ka = angleS + angleSweep + 90.0 * kcadmath.GetSigned( angleSweep );
                    kcadelement.SetupBase( Dimlayer, Dimcolor );
                    kcadelement.SetupTipArc( dxf, pc, radius, angleS + angleSweep, ka, zEndTipType, zEndTipSize );
                }
            }
            // The label is placed horizontally above StrPt.
            MakeDimstr( TXTPOS_TYPE.TPOS_HOZ );
        }
        //---------------------------------------------------------------------------
        //DIM文字列情報
        //---------------------------------------------------------------------------
        public void SetString()
        {
            // Reads a standalone text record and draws it through MakeDimstr with no raise. It
            // also overwrites Dimcolor and Dimlayer, so later dimensions use this text's colour
            // and layer until SetDimcomm runs again.
            Dimtxt = "";
            DimTolup = "";
            DimToldown = "";
            int i = 0;
            try
            {
                Dimtxt = extractdata.ToString(i++);			// 文字列コンテンツ１
                // The value after the string is skipped, and so are the five ints after the point;
                // the order has to match the record or colour and layer are read from the wrong
                // positions.
                ++i;
                StrPt.x = extractdata.ToDouble(i++) + Header.OriginX;	// 文字列基準点Ｘ座標
                StrPt.y = extractdata.ToDouble(i++) + Header.OriginY;	// 文字列基準点Ｙ座標
                extractdata.ToInt(i++);
                extractdata.ToInt(i++);
                extractdata.ToInt(i++);
                extractdata.ToInt(i++);
                extractdata.ToInt(i++);
                // These writes go to the shared dimension style fields, not to fields kept only
                // for text.
                Dimcolor = kcadelement.GetColor(extractdata.ToInt(i++));		// 文字色
                Dimlayer = extractdata.ToString(i++);		// 文字のレベル番号
                Dimtxtthick = extractdata.ToInt(i++);		// 文字太さ
                double angle2 = extractdata.ToDouble(i++);
                double obldeg2 = extractdata.ToDouble(i++);
                Dimtxtpeg = (ETXTPT_TYPE)(extractdata.ToInt(i++));		// 文字列挿入位置
                // Unlike SetDimstr, the angle here comes directly after the placement code.
                Dimstrdeg = extractdata.ToDouble(i++);		// 文字角度
                Dimtxtwidth = extractdata.ToDouble(i++);	// 文字幅
                Dimtxtheight = extractdata.ToDouble(i++);	// 文字高さ
                Dimtxtspace = extractdata.ToDouble(i++);	// 文字間隔
                Dimtxtobldeg = extractdata.ToDouble(i++);	// 文字列斜体程度
                double strwidth = extractdata.ToDouble(i++);	// 文字比率
                extractdata.ToDouble(i++);
                extractdata.ToDouble(i++);
                extractdata.ToDouble(i++);
                // The same ratio derivation as SetDimstr, with the same Infinity or NaN result
                // when the width is 0.
                Dimtxtratio = strwidth / Dimtxtwidth;
                // angle2 and obldeg2 are not used for drawing; a non-zero value is only reported.
                if (angle2 != 0.0)
                {
                    kcadelement.SetMessage("SetString 13番目未解析データに値が入っています。:" + angle2.ToString());
                }
                if (obldeg2 != 0.0)
                {
                    kcadelement.SetMessage("SetString 14番目未解析データに値が入っています。:" + obldeg2.ToString());
                }
            }
            catch (Exception)
            {
                kcadelement.SetMessage("SetString NG");
            }
            // TPOS_NON matches neither placement case in MakeDimstr, so StrPt is not raised; only
            // the tolerance logic and GetAlignment adjust it.
            MakeDimstr(TXTPOS_TYPE.TPOS_NON);
        }
        //---------------------------------------------------------------------------
        //文字列長取得
        //---------------------------------------------------------------------------
        public double getStrLen(string workstr, double strwidth, double strspace, double strratio)
        {
            // Sums a per-character advance chosen by the character's Shift_JIS byte count and then
            // drops the spacing after the last character. Example: "A" with width 3, space 1 and
            // ratio 0.5 gives 1.5 + 0.5 = 2, minus 0.5, so 1.5.
            double charLen = 0.0;
            double total = 0.0;
            kcadelement.getStrLen(workstr, strwidth, 10.0, strspace, strratio);
            // The byte count is used only to tell half-width (1 byte) from full-width (2 bytes)
            // characters.
            Encoding enc = Encoding.GetEncoding("Shift_JIS");
            int byteCount;
            string ch;
            for (int n = 0; n < workstr.Length; n++)
            {
                ch = workstr.Substring(n, 1);
                byteCount = enc.GetByteCount(ch);
                // Half-width characters scale both width and spacing by strratio, while full-width
                // characters use width and spacing unscaled.
                if (byteCount == 1)
                {
                    charLen = strwidth * strratio + strspace * strratio;	// 半角文字
                }
                else if (byteCount == 2)
                {
                    charLen = strwidth + strspace;	// 全角文字
                }
                else
                {
                    // A character whose byte count is neither 1 nor 2 adds nothing to the total.
                    continue;
                }
                total += charLen;
            }
            // 最後の文字の文字間は除く　空の文字列は0のまま
            if (workstr.Length == 0)
            {
                // An empty string returns 0 here, before the trailing-space step, which would
                // otherwise have no last character to look at.
                return total;
            }
            // The trailing spacing removed depends only on the last character: strspace·strratio
            // for a single-byte character, plain strspace otherwise.
            ch = workstr.Substring(workstr.Length - 1, 1);
            byteCount = enc.GetByteCount(ch);
            if (byteCount == 1)
            {
                total -= strspace * strratio;
            }
            else
            {
                total -= strspace;
            }
            return total;
        }
        //---------------------------------------------------------------------------
        //DIM文字付加部更新情報
        //---------------------------------------------------------------------------
        public void SetupDimstr(ref StPoint setPoint, double strh, double strup, ETXTPT_TYPE strPtype, ref double strdeg)
        {
            // Raises a label perpendicular to its angle by strup plus a share of the text height
            // that depends on the peg. strdeg is returned by ref, folded into the -360 to 360
            // range and turned upright.
            double dimupy = strup;
            double height = strh;
            double radC;
            // The cast truncates toward zero, so 450 becomes 90 but -30 stays -30, and negative
            // angles keep their sign.
            int degint = (int)(strdeg / 360.0);
            strdeg = strdeg - 360 * degint;
            //	文字の角度反転（+180°）
            if (strdeg > 90.0 && strdeg < 270.0)
            {
                // Angles strictly between 90 and 270 lose 180 so the text does not read upside
                // down: 200 becomes 20, while 270 and -200 are left as they are.
                strdeg = strdeg - 180.0;
            }
            // The radians are taken after the flip, so the raise direction follows the upright
            // angle.
            radC = strdeg / 180.0 * Math.PI;

            // Middle pegs add half the height, top pegs add the full height, and bottom pegs add
            // nothing; pegs not listed, such as the left and right lower-centre ones, add nothing
            // either.
            switch (strPtype)
            {
                case ETXTPT_TYPE.ETXTPT_CNTL:
                    dimupy += height / 2.0;
                    break;
                case ETXTPT_TYPE.ETXTPT_CNT:
                    dimupy += height / 2.0;
                    break;
                case ETXTPT_TYPE.ETXTPT_CNTR:
                    dimupy += height / 2.0;
                    break;
                case ETXTPT_TYPE.ETXTPT_UPL:
                    dimupy += height;
                    break;
                case ETXTPT_TYPE.ETXTPT_UPCNT:
                    dimupy += height;
                    break;
                case ETXTPT_TYPE.ETXTPT_UPR:
                    dimupy += height;
                    break;
                case ETXTPT_TYPE.ETXTPT_LTXTCNT:
                    dimupy += height / 2.0;
                    break;
                case ETXTPT_TYPE.ETXTPT_RTXTCNT:
                    dimupy += height / 2.0;
                    break;
                case ETXTPT_TYPE.ETXTPT_LTXTCNTUP:
                    dimupy += height;
                    break;
                case ETXTPT_TYPE.ETXTPT_RTXTCNTUP:
                    dimupy += height;
                    break;
                case ETXTPT_TYPE.ETXTPT_DNL:
                    break;
                case ETXTPT_TYPE.ETXTPT_DNCNT:
                    break;
                case ETXTPT_TYPE.ETXTPT_DNR:
                    break;
            }
            // The offset is perpendicular to the text direction: at 0 degrees with dimupy 2 the
            // point moves 2 straight up, and at 90 degrees it moves 2 in the negative x direction.
            setPoint.x = setPoint.x - dimupy * Math.Sin(radC);
            setPoint.y = setPoint.y + dimupy * Math.Cos(radC);
        }
        //---------------------------------------------------------------------------
        //DIM基本寸法情報
        //---------------------------------------------------------------------------
        public void SetDimbase()
        {
            // Draws a base-line dimension between points projected with the group angle DimGrpdeg
            // from SetDimgrp. Some subIds route an extension line through extra step points, and
            // the label is vertical except for subIds 17, 19 and 21.
            StPoint p1, p2, p3, p4, p5, p6, p7, unknownPt;
            int i = 0;
            subId = extractdata.ToInt(i++);			// SubId
            p1.x = extractdata.ToDouble(i++) + Header.OriginX;	// 指示開始Ｘ座標
            p1.y = extractdata.ToDouble(i++) + Header.OriginY;	// 指示開始Ｙ座標
            p2.x = extractdata.ToDouble(i++) + Header.OriginX;	// 指示終了X座標
            p2.y = extractdata.ToDouble(i++) + Header.OriginY;	// 指示終了Y座標
            p3.x = extractdata.ToDouble(i++) + Header.OriginX;
            p3.y = extractdata.ToDouble(i++) + Header.OriginY;
            // Two values between p3 and the text point are skipped.
            ++i;
            ++i;
            StrPt.x = extractdata.ToDouble(i++) + Header.OriginX;	// 文字列基準点Ｘ座標
            StrPt.y = extractdata.ToDouble(i++) + Header.OriginY;	// 文字列基準点Ｙ座標
            // This read angle is kept only for subIds 17, 19 and 21; the others overwrite it from
            // the end extension line's direction before the label is made.
            Dimstrdeg = extractdata.ToDouble(i++);
            double unknown13 = extractdata.ToDouble(i++);
            p6.x = extractdata.ToDouble(i++) + Header.OriginX;
            p6.y = extractdata.ToDouble(i++) + Header.OriginY;
            p4.x = extractdata.ToDouble(i++) + Header.OriginX;
            p4.y = extractdata.ToDouble(i++) + Header.OriginY;
            p7.x = extractdata.ToDouble(i++) + Header.OriginX;
            p7.y = extractdata.ToDouble(i++) + Header.OriginY;
            p5.x = extractdata.ToDouble(i++) + Header.OriginX;
            p5.y = extractdata.ToDouble(i++) + Header.OriginY;
            // unknownPt is not offset by the header origin and is only checked for non-zero
            // values, which are reported.
            unknownPt.x = extractdata.ToDouble(i++);
            unknownPt.y = extractdata.ToDouble(i++);
            if ( unknown13 != 0.0 )
            {
                kcadelement.SetMessage("SetDimbase 13番目未解析データに値が入っています。:" + unknown13.ToString());
            }
            if ( unknownPt.x != 0.0 )
            {
                kcadelement.SetMessage("SetDimbase 22番目未解析データに値が入っています。:" + unknownPt.x.ToString());
            }
            if ( unknownPt.y != 0.0 )
            {
                kcadelement.SetMessage("SetDimbase 23番目未解析データに値が入っています。:" + unknownPt.y.ToString());
            }

            StPoint dimSp, dimEp, aidS1, aidS2, aidE1, aidE2, lh2, lh1, ww;
            StPoint stepS1;
            // The step points start at (0,0) and are drawn only for the subIds that fill them.
            stepS1.x = 0;
            stepS1.y = 0;
            StPoint stepS2;
            stepS2.x = 0;
            stepS2.y = 0;
            StPoint stepE1;
            stepE1.x = 0;
            stepE1.y = 0;
            StPoint stepE2;
            stepE2.x = 0;
            stepE2.y = 0;
            dimEp.x = 0;
            dimEp.y = 0;
            dimSp.x = 0;
            dimSp.y = 0;

            ETIP spTipType = ETIP.ETIP_NON;
            ETIPSIZE spTipSize = ETIPSIZE.ETIPSIZE_NON;
            ETIP epTipType = ETIP.ETIP_NON;
            ETIPSIZE epTipSize = ETIPSIZE.ETIPSIZE_NON;
            // Only the ETIP_UD case gives arrows here; base-line dimensions have no overhang
            // segments, so ETIP_U has no effect.
            if ( DirectionStart == (int)ETIP.ETIP_UD )
            {
                spTipType = STiptype;
                spTipSize = STipsize;
            }
            if ( DirectionEnd == (int)ETIP.ETIP_UD )
            {
                epTipType = ETiptype;
                epTipSize = ETipsize;
            }

            double angle;
            // 開始側
            switch ( subId )
            {
                // The plain start side projects p1 onto the dimension line through PointRadXY with
                // p3 and DimGrpdeg, and builds the extension line from p1 with gap and overshoot
                // like SetDimnorm.
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                case 21:
                case 23:
                    ww = kcadmath.PointRadXY( p3, DimGrpdeg, p1 );
                    dimSp.x = ww.x;
                    dimSp.y = ww.y;
                    aidS1.x = dimSp.x;
                    aidS1.y = dimSp.y;
                    aidS2.x = p1.x;
                    aidS2.y = p1.y;
                    angle = kcadmath.LineRad( aidS2, aidS1 );
                    lh2 = kcadmath.LenRadXY( DimOverchute, angle );
                    angle = kcadmath.LineRad( aidS2, aidS1 );
                    lh1 = kcadmath.LenRadXY( DimGap, angle );
                    aidS1.x += lh2.x;
                    aidS1.y += lh2.y;
                    aidS2.x += lh1.x;
                    aidS2.y += lh1.y;
                    break;
                // For subIds 22 and 24 the dimension end comes from p6, and the extension line
                // starts at p6 with only the overshoot applied; the gap is moved to the step's end
                // at p1.
                case 22:
                case 24:
                    ww = kcadmath.PointRadXY( p3, DimGrpdeg, p6 );
                    dimSp.x = ww.x;
                    dimSp.y = ww.y;
                    aidS1.x = dimSp.x;
                    aidS1.y = dimSp.y;
                    aidS2.x = p6.x;
                    aidS2.y = p6.y;
                    angle = kcadmath.LineRad( aidS2, aidS1 );
                    lh2 = kcadmath.LenRadXY( DimOverchute, angle );
                    aidS1.x += lh2.x;
                    aidS1.y += lh2.y;
                    // The step runs p6 → p4 → p1, with the point at p1 pulled back by DimGap along
                    // the angle between p1 and p4.
                    stepS1.x = p4.x;
                    stepS1.y = p4.y;
                    stepS2.x = p1.x;
                    stepS2.y = p1.y;
                    angle = kcadmath.LineRad( stepS2, stepS1 );
                    lh1 = kcadmath.LenRadXY( DimGap, angle );
                    stepS2.x += lh1.x;
                    stepS2.y += lh1.y;
                    break;

                // Unknown subIds are rejected here, before either side is drawn.
                default:
                    kcadelement.SetMessage("SetDimbase 寸法タイプ未知数:" + subId.ToString());
                    return; // 以下の処理に入らない
            }

            // 終了側
            switch ( subId )
            {
                // The end side mirrors the start: subIds 16 to 22 project p2, while 23 and 24 use
                // p7 with a step through p5 back to p2. So 22 steps only at the start, 23 only at
                // the end, and 24 at both.
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                case 21:
                case 22:
                    ww = kcadmath.PointRadXY( p3, DimGrpdeg, p2 );
                    dimEp.x = ww.x;
                    dimEp.y = ww.y;
                    aidE1.x = dimEp.x;
                    aidE1.y = dimEp.y;
                    aidE2.x = p2.x;
                    aidE2.y = p2.y;
                    angle = kcadmath.LineRad( aidE2, aidE1 );
                    lh2 = kcadmath.LenRadXY( DimOverchute, angle );
                    angle = kcadmath.LineRad( aidE2, aidE1 );
                    lh1 = kcadmath.LenRadXY( DimGap, angle );
                    aidE1.x += lh2.x;
                    aidE1.y += lh2.y;
                    aidE2.x += lh1.x;
                    aidE2.y += lh1.y;
                    break;

                case 23:
                case 24:
                    ww = kcadmath.PointRadXY( p3, DimGrpdeg, p7 );
                    dimEp.x = ww.x;
                    dimEp.y = ww.y;
                    aidE1.x = dimEp.x;
                    aidE1.y = dimEp.y;
                    aidE2.x = p7.x;
                    aidE2.y = p7.y;
                    angle = kcadmath.LineRad( aidE2, aidE1 );
                    lh2 = kcadmath.LenRadXY( DimOverchute, angle );
                    aidE1.x += lh2.x;
                    aidE1.y += lh2.y;
                    stepE1.x = p5.x;
                    stepE1.y = p5.y;
                    stepE2.x = p2.x;
                    stepE2.y = p2.y;
                    angle = kcadmath.LineRad( stepE2, stepE1 );
                    lh1 = kcadmath.LenRadXY( DimGap, angle );
                    stepE2.x += lh1.x;
                    stepE2.y += lh1.y;
                    break;

                default:
                    kcadelement.SetMessage("SetDimbase 寸法タイプ未知数:" + subId.ToString());
                    return; // 以下の処理に入らない
            }

            // The dimension line runs between the two projected points, with any arrows aimed at
            // the opposite end.
            Line line1 = new Line( new Vector2( dimSp.x, dimSp.y ), new Vector2( dimEp.x, dimEp.y ) );
            line1.Color = Dimcolor;
            line1.Layer = new Layer( Dimlayer );
            line1.LineType = Dimpentype;
            dxf.AddEntity( line1 );
            if ( spTipType != ETIP.ETIP_NON )             //矢印使用区分
            {
                kcadelement.SetupBase( Dimlayer, Dimcolor );
                kcadelement.SetupTipLine( dxf, dimSp, dimEp, spTipType, spTipSize );
            }

            if ( epTipType != ETIP.ETIP_NON )             //矢印使用区分
            {
                kcadelement.SetupBase( Dimlayer, Dimcolor );
                kcadelement.SetupTipLine( dxf, dimEp, dimSp, epTipType, epTipSize );
            }
            // Unlike the other methods, any non-zero flag (negative included) draws the extension
            // line, and the step segments are added only with it.
            if ( AidLineStart != 0 )
            {
                Line line2 = new Line( new Vector2( aidS1.x, aidS1.y ), new Vector2( aidS2.x, aidS2.y ) );
                line2.Color = Dimcolor;
                line2.Layer = new Layer( Dimlayer );
                line2.LineType = Dimpentype;
                dxf.AddEntity( line2 );
                if ( subId == 22 || subId == 24 )
                {
                    Line line3 = new Line( new Vector2( aidS2.x, aidS2.y ), new Vector2( stepS1.x, stepS1.y ) );
                    line3.Color = Dimcolor;
                    line3.Layer = new Layer( Dimlayer );
                    line3.LineType = Dimpentype;
                    dxf.AddEntity( line3 );
                    Line line4 = new Line( new Vector2( stepS1.x, stepS1.y ), new Vector2( stepS2.x, stepS2.y ) );
                    line4.Color = Dimcolor;
                    line4.Layer = new Layer( Dimlayer );
                    line4.LineType = Dimpentype;
                    dxf.AddEntity( line4 );
                }
            }
            if ( AidLineEnd != 0 )
            {
                Line line5 = new Line( new Vector2( aidE1.x, aidE1.y ), new Vector2( aidE2.x, aidE2.y ) );
                line5.Color = Dimcolor;
                line5.Layer = new Layer( Dimlayer );
                line5.LineType = Dimpentype;
                dxf.AddEntity( line5 );
                if ( subId == 23 || subId == 24 )
                {
                    Line line6 = new Line( new Vector2( aidE2.x, aidE2.y ), new Vector2( stepE1.x, stepE1.y ) );
                    line6.Color = Dimcolor;
                    line6.Layer = new Layer( Dimlayer );
                    line6.LineType = Dimpentype;
                    dxf.AddEntity( line6 );
                    Line line7 = new Line( new Vector2( stepE1.x, stepE1.y ), new Vector2( stepE2.x, stepE2.y ) );
                    line7.Color = Dimcolor;
                    line7.Layer = new Layer( Dimlayer );
                    line7.LineType = Dimpentype;
                    dxf.AddEntity( line7 );
                }
            }
            // subIds 17, 19 and 21 keep the read angle and are raised horizontally; every other
            // handled subId takes the angle of the end extension line and is shifted along it with
            // SetupDimstr2.
            switch ( subId )
            {
                case 17:
                case 19:
                case 21:
                    MakeDimstr( TXTPOS_TYPE.TPOS_HOZ );
                    break;
                default:
                    // For subIds 23 and 24 the end extension line starts at p7, so the label angle
                    // follows that line.
                    Dimstrdeg = kcadmath.LineDeg( aidE2, aidE1 );
                    MakeDimstr( TXTPOS_TYPE.TPOS_VER );
                    break;
            }
        }
        //---------------------------------------------------------------------------
        //DIM文字付加部情報取得
        //---------------------------------------------------------------------------
        public void GetHipText(string workstr, ETXTPT_TYPE txtpeg, out StPoint Pt)
        {
            // Returns, in unrotated text coordinates, the offset from the text's peg point to the
            // right end of its middle line; MakeDimstr uses it to place tolerance text after the
            // main label. The length is always taken from Dimtxt and the Dimtxt* metrics.
            int len = workstr.Length;

            double mojilen = 0.0;		// 文字列長
            double leftX = 0.0;		// 算出点のＸ座標(左)
            double centerX = 0.0;		// 算出点のＸ座標(中)
            double rightX = 0.0;		// 算出点のＸ座標(右)

            double bottomY = 0.0;		// 算出点のＹ座標(下)
            double middleY = 0.0;		// 算出点のＹ座標(中)
            double topY = 0.0;		// 算出点のＹ座標(上)

            double ctx = 0.0;		// 左文字センター用算出Ｘ座標
            double rtx = 0.0;		// 右文字センター用算出Ｘ座標
            StPoint tpt;

            // The length comes from kcadelement.getStrLen with the text height, not from this
            // class's getStrLen.
            mojilen = kcadelement.getStrLen(Dimtxt, Dimtxtwidth, Dimtxtheight, Dimtxtspace, Dimtxtratio);

            //文字列長からそれぞれの算出点座標を求める
            leftX = 0;
            centerX = mojilen / 2;
            rightX = mojilen;
            bottomY = 0;
            middleY = Dimtxtheight / 2;
            topY = Dimtxtheight;
            // The left and right centre pegs sit half a scaled character width in from each end.
            ctx = Dimtxtwidth * Dimtxtratio / 2;
            rtx = mojilen - Dimtxtwidth * Dimtxtratio / 2;

            switch ( txtpeg )
            {
                case ETXTPT_TYPE.ETXTPT_DNL:
                    tpt.x = leftX;
                    tpt.y = bottomY;
                    break;
                case ETXTPT_TYPE.ETXTPT_DNCNT:
                    tpt.x = centerX;
                    tpt.y = bottomY;
                    break;
                case ETXTPT_TYPE.ETXTPT_DNR:
                    tpt.x = rightX;
                    tpt.y = bottomY;
                    break;
                case ETXTPT_TYPE.ETXTPT_CNTL:
                    tpt.x = leftX;
                    tpt.y = middleY;
                    break;
                case ETXTPT_TYPE.ETXTPT_CNT:
                    tpt.x = centerX;
                    tpt.y = middleY;
                    break;
                case ETXTPT_TYPE.ETXTPT_CNTR:
                    tpt.x = rightX;
                    tpt.y = middleY;
                    break;
                case ETXTPT_TYPE.ETXTPT_UPL:
                    tpt.x = leftX;
                    tpt.y = topY;
                    break;
                case ETXTPT_TYPE.ETXTPT_UPCNT:
                    tpt.x = centerX;
                    tpt.y = topY;
                    break;
                case ETXTPT_TYPE.ETXTPT_UPR:
                    tpt.x = rightX;
                    tpt.y = topY;
                    break;
                case ETXTPT_TYPE.ETXTPT_LTXTCNTDN:
                    tpt.x = ctx;
                    tpt.y = bottomY;
                    break;
                case ETXTPT_TYPE.ETXTPT_RTXTCNTDN:
                    tpt.x = rtx;
                    tpt.y = bottomY;
                    break;
                case ETXTPT_TYPE.ETXTPT_LTXTCNT:
                    tpt.x = ctx;
                    tpt.y = middleY;
                    break;
                case ETXTPT_TYPE.ETXTPT_RTXTCNT:
                    tpt.x = rtx;
                    tpt.y = middleY;
                    break;
                case ETXTPT_TYPE.ETXTPT_LTXTCNTUP:
                    tpt.x = ctx;
                    tpt.y = topY;
                    break;
                case ETXTPT_TYPE.ETXTPT_RTXTCNTUP:
                    tpt.x = rtx;
                    tpt.y = topY;
                    break;
                // Any peg not listed is treated as bottom-left.
                default:
                    tpt.x = leftX;			// とりあえず左下
                    tpt.y = bottomY;
                    break;
            }
            // Example: length 10, height 4. CNT peg gives tpt (5,2) and Pt (5,0); DNL gives tpt
            // (0,0) and Pt (10,2).
            Pt.x = mojilen - tpt.x;
            Pt.y = middleY - tpt.y;
        }

        //---------------------------------------------------------------------------
        //DIM文字付加部更新情報
        //---------------------------------------------------------------------------
        public void SetupDimstr2(ref StPoint setPoint, double mojilen, double strup, ETXTPT_TYPE strPtype, ref double strdeg)
        {
            // Shifts a label along its own direction by strup plus half the text length for the
            // centre and right pegs, and returns the angle folded and turned upright like
            // SetupDimstr.
            double dimupy = strup;

            // The radians are taken before the angle is folded and flipped, so the shift follows
            // the incoming direction and only the returned strdeg changes.
            double radC = strdeg / 180.0 * Math.PI;
            int degint = (int)(strdeg / 360);
            strdeg = strdeg - 360 * degint;
            //	文字の角度反転（+180°）
            if ( strdeg > 90 && strdeg <= 270 )
            {
                // Here 270 itself is flipped to 90, while SetupDimstr leaves 270 unchanged.
                strdeg = strdeg - 180;
            }

            // Centre and right pegs add half the length mojilen; left and bottom-left pegs add
            // nothing, as does any peg not listed.
            switch ( strPtype )
            {
                case ETXTPT_TYPE.ETXTPT_DNCNT:
                    dimupy += mojilen / 2;
                    break;
                case ETXTPT_TYPE.ETXTPT_DNR:
                    dimupy += mojilen / 2;
                    break;
                case ETXTPT_TYPE.ETXTPT_CNT:
                    dimupy += mojilen / 2;
                    break;
                case ETXTPT_TYPE.ETXTPT_CNTR:
                    dimupy += mojilen / 2;
                    break;
                case ETXTPT_TYPE.ETXTPT_UPCNT:
                    dimupy += mojilen / 2;
                    break;
                case ETXTPT_TYPE.ETXTPT_UPR:
                    dimupy += mojilen / 2;
                    break;
                case ETXTPT_TYPE.ETXTPT_DNL:
                    break;
                case ETXTPT_TYPE.ETXTPT_LTXTCNTDN:
                    break;
                case ETXTPT_TYPE.ETXTPT_RTXTCNTDN:
                    break;
                case ETXTPT_TYPE.ETXTPT_LTXTCNT:
                    break;
                case ETXTPT_TYPE.ETXTPT_RTXTCNT:
                    break;
                case ETXTPT_TYPE.ETXTPT_LTXTCNTUP:
                    break;
                case ETXTPT_TYPE.ETXTPT_RTXTCNTUP:
                    break;
            }
            // With strup 1, mojilen 8, CNT peg and angle 0, dimupy is 5 and the point moves 5
            // along +x.
            setPoint.x = setPoint.x + (dimupy * Math.Cos(radC));
            setPoint.y = setPoint.y + (dimupy * Math.Sin(radC));
        }

        //---------------------------------------------------------------------------
        //DIM文字列作成
        //---------------------------------------------------------------------------
        public void MakeDimstr(TXTPOS_TYPE type)
        {
            // Places the label and any tolerance strings and adds them to the document. It reads
            // the state left by the last SetDimstr or SetString and by the drawing method that
            // called it, then clears ToleranceCount.
            if (IsDimlead)
            {
                Dimstrdeg = leadtxtdeg;
                IsDimlead = false;
            }
            // Escape sequences are removed from Dimtxt first, so every later length measurement
            // uses the text that is actually drawn.
            Dimtxt = kcadelement.CutEsc(Dimtxt);

            // Both placement cases rewrite StrPt and normalise Dimstrdeg through ref; TPOS_NON
            // skips both and leaves them as read.
            switch (type)
            {
                case TXTPOS_TYPE.TPOS_HOZ:
                    SetupDimstr(ref StrPt, Dimtxtheight, DimTxtUp, Dimtxtpeg, ref Dimstrdeg);
                    break;
                case TXTPOS_TYPE.TPOS_VER:
                    double strLen = kcadelement.getStrLen(Dimtxt, Dimtxtwidth, Dimtxtheight, Dimtxtspace, Dimtxtratio);
                    // This changes the field itself, so each vertical label raises DimTxtUp again
                    // until SetDimcomm reloads it.
                    DimTxtUp += DimOverchute;
                    SetupDimstr2(ref StrPt, strLen, DimTxtUp, Dimtxtpeg, ref Dimstrdeg);
                    break;
            }

            double tolUpLen = 0.0;			// 公差上文字列長
            double tolDownLen = 0.0;		// 公差下文字列長
            double tolGap = 0.0;			// 公差上下の間隔
            ETXTPT_TYPE tolPeg = ETXTPT_TYPE.ETXTPT_DNL;
            StPoint tolUpPt;
            tolUpPt.x = 0.0;
            tolUpPt.y = 0.0;
            StPoint tolDownPt;
            tolDownPt.x = 0.0;
            tolDownPt.y = 0.0;
            // Shifts the main text back by half the width of the tolerance block and a gap, so
            // label and tolerance together centre on the original point.
            if (ToleranceCount != 0)
            {
                double txtLen = kcadelement.getStrLen(Dimtxt, Dimtxtwidth, Dimtxtheight, Dimtxtspace, Dimtxtratio);
                tolUpLen = kcadelement.getStrLen(DimTolup, Toltxtwidth, Toltxtheight, Toltxtspace, Toltxtratio);
                double tolHeight = Toltxtheight;
                if (ToleranceCount == 2)
                {
                    tolDownLen = kcadelement.getStrLen(DimToldown, Toltxtwidth, Toltxtheight, Toltxtspace, Toltxtratio);
                    // Example: Dimtxtwidth 3, Dimtxtratio 1 and DimTolratio 0.7 give tolGap 0.42,
                    // and with Toltxtheight 2.1 the stacked height is 4.62.
                    tolGap = Dimtxtwidth * Dimtxtratio * DimTolratio * 2.0 * 0.1;
                    tolHeight = Toltxtheight * 2.0 + tolGap;
                }
                double totalLen;
                // With one string tolDownLen stays 0, so the upper length decides; the extra term
                // is the gap between the label and the tolerance text.
                if (tolUpLen > tolDownLen)
                {
                    totalLen = txtLen + tolUpLen + Dimtxtwidth * Toltxtratio;
                }
                else
                {
                    totalLen = txtLen + tolDownLen + Dimtxtwidth * Toltxtratio;
                }
                double offY;
                // The vertical offset applies only when the tolerance block is taller than the
                // main text: with the numbers above, 2.1 + 0.3 − 1.5 = 0.9.
                if (tolHeight > Dimtxtheight)
                {
                    offY = Dimtxtheight * DimTolratio + Dimtxtwidth * Dimtxtratio * 0.1 - Dimtxtheight * 0.5;
                }
                else
                {
                    offY = 0.0;
                }
                // Example: txtLen 10, tolUpLen 4, Dimtxtwidth 2 and Toltxtratio 0.5 give totalLen
                // 15 and offX −2.5.
                double offX = (txtLen - totalLen) * 0.5;
                double rad = Dimstrdeg / 180.0 * Math.PI;
                // The local offset is rotated into drawing space by Dimstrdeg with a standard 2D
                // rotation before being added to StrPt.
                double dx = offX * Math.Cos(rad) - offY * Math.Sin(rad);
                double dy = offX * Math.Sin(rad) + offY * Math.Cos(rad);
                StrPt.x = StrPt.x + dx;
                StrPt.y = StrPt.y + dy;

                StPoint hipPt;
                // hipPt is measured from the already shifted StrPt and moved right by half the
                // same gap that was used in totalLen.
                GetHipText(Dimtxt, Dimtxtpeg, out hipPt);
                hipPt.x = hipPt.x + Dimtxtwidth * Toltxtratio * 0.5;
                // A single tolerance string is pegged at its left middle on the main text's middle
                // line.
                if (ToleranceCount == 1)
                {
                    dx = hipPt.x * Math.Cos(rad) - hipPt.y * Math.Sin(rad);
                    dy = hipPt.x * Math.Sin(rad) + hipPt.y * Math.Cos(rad);
                    tolUpPt.x = StrPt.x + dx;
                    tolUpPt.y = StrPt.y + dy;
                    tolPeg = ETXTPT_TYPE.ETXTPT_CNTL;
                }
                else
                {
                    // Two strings are placed half of tolGap above and half below that middle line,
                    // both rotated with the label.
                    tolPeg = ETXTPT_TYPE.ETXTPT_DNL;
                    dx = hipPt.x * Math.Cos(rad) - (hipPt.y + tolGap / 2.0) * Math.Sin(rad);
                    dy = hipPt.x * Math.Sin(rad) + (hipPt.y + tolGap / 2.0) * Math.Cos(rad);
                    tolUpPt.x = StrPt.x + dx;
                    tolUpPt.y = StrPt.y + dy;
                    dx = hipPt.x * Math.Cos(rad) - (hipPt.y - tolGap / 2.0) * Math.Sin(rad);
                    dy = hipPt.x * Math.Sin(rad) + (hipPt.y - tolGap / 2.0) * Math.Cos(rad);
                    tolDownPt.x = StrPt.x + dx;
                    tolDownPt.y = StrPt.y + dy;
                }
            }

            double oblX, oblY;
            // The half-width vector rotated by the oblique angle goes to GetAlignment together
            // with the peg, which returns the netDxf alignment and writes the adjusted insertion
            // point back into StrPt.
            kcadmath.RotatDegXY(Dimtxtwidth * 0.5, 0.0, Dimtxtobldeg, out oblX, out oblY);
            TextAlignment align = kcadelement.GetAlignment((int)Dimtxtpeg, StrPt.x, StrPt.y, oblX, oblY, out StrPt.x, out StrPt.y);
            // A new text style object is built for each call and shared by the label and its
            // tolerance texts.
            TextStyle style = new TextStyle("True type font", "MS UI Gothic.ttf");
            Text text = new Text(Dimtxt, new Vector3(StrPt.x, StrPt.y, 0.0), Dimtxtheight, style);
            text.Rotation = Dimstrdeg;
            text.Color = Dimcolor;
            text.Layer = new Layer(Dimlayer);
            text.Alignment = align;
            dxf.AddEntity(text);
            // The tolerance texts use the tolerance height but the same rotation, colour and layer
            // as the main label.
            if (ToleranceCount != 0)
            {
                kcadmath.RotatDegXY(Toltxtwidth * 0.5, 0.0, Toltxtobldeg, out oblX, out oblY);
                align = kcadelement.GetAlignment((int)tolPeg, tolUpPt.x, tolUpPt.y, oblX, oblY, out tolUpPt.x, out tolUpPt.y);
                Text tolUpText = new Text(DimTolup, new Vector3(tolUpPt.x, tolUpPt.y, 0.0), Toltxtheight, style);
                tolUpText.Rotation = Dimstrdeg;
                tolUpText.Color = Dimcolor;
                tolUpText.Layer = new Layer(Dimlayer);
                tolUpText.Alignment = align;
                dxf.AddEntity(tolUpText);
                if (ToleranceCount == 2)
                {
                    kcadmath.RotatDegXY(Toltxtwidth * 0.5, 0.0, Toltxtobldeg, out oblX, out oblY);
                    align = kcadelement.GetAlignment(6, tolDownPt.x, tolDownPt.y, oblX, oblY, out tolDownPt.x, out tolDownPt.y);
                    Text tolDownText = new Text(DimToldown, new Vector3(tolDownPt.x, tolDownPt.y, 0.0), Toltxtheight, style);
                    tolDownText.Rotation = Dimstrdeg;
                    tolDownText.Color = Dimcolor;
                    tolDownText.Layer = new Layer(Dimlayer);
                    tolDownText.Alignment = align;
                    dxf.AddEntity(tolDownText);
                }
            }
            // Clearing the count makes sure a later label does not repeat tolerances unless
            // SetDimstr loads them again.
            ToleranceCount = 0;
        }
    }
}

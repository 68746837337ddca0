/*
 * Reads the header records of a drawing file through a shared Extractdata reader and keeps what
 * they hold: creation and update dates, element count, paper size, scale and origin, up to 20
 * numbered note entries, the file type and an optional 16-colour preview bitmap. The constructor
 * resets every field and also calls kcadelement.initialize(), so a new header clears the shared
 * tip table and message log. Read() then pulls records one at a time and passes each one to a
 * Make* helper. Each helper reads the fields of that current record by index.
 */
using System;
using System.IO;
using System.Drawing;

namespace WelsaVik
{
	class cymetiaHeader
	{
		/// <summary>
		/// Size of the Itemtitles and Items arrays, and also the number of records Read() scans for
		/// a Version record before it stops.
		/// </summary>
		const int CNTITEMS = 20;
		private int Width ;		//k-cadのイメージのバイト数　横
		private int Height;		//k-cadのイメージのバイト数　縦

		/// <summary>
		/// Filled by MakeDate; both stay all zero when the header has no Date or Update record.
		/// </summary>
		private stDate Makedate,Update;
		private uint Elms;				//イメージ化可能要素数
		private string Paper,Size,Scal;
		private EZUWAKU Zuwaku;
		/// <summary>
		/// Paper size, origin and scale are set only by MakeZumen, from a Frame record.
		/// </summary>
		public double PpWidth;
		public double PpHeight;
		private int denominator;
		private int numerator;
		public double OriginX,OriginY;
		public double ScalDbl;
		public EZM_TYPE Type;
		private string[] Itemtitles;
		private string[] Items;
		private string Fullpath;
		private string Filename;
		private string foldername;
		/// <summary>
		/// Takes MakeImage16's result, so it stays false when the image record is refused or fails
		/// to decode.
		/// </summary>
		private bool HasImage;
		private Bitmap CymetiaImage;
		private Extractdata extractdata;
		public cymetiaHeader(string setPath,Extractdata ed)
		{
			extractdata = ed;
			Fullpath = setPath;
			Filename = System.IO.Path.GetFileName(Fullpath);
			foldername = System.IO.Path.GetDirectoryName(Fullpath);
			Makedate.year = 0;
			Makedate.month = 0;
			Makedate.day = 0;
			Makedate.hour = 0;
			Makedate.minute = 0;
			Update.year = 0;
			Update.month = 0;
			Update.day = 0;
			Update.hour = 0;
			Update.minute = 0;

			Elms = 0;
			Paper = "";
			Size = "";
			Scal = "";
			ScalDbl = 0.0;
			Type = EZM_TYPE.EZM_NON;
			Zuwaku = EZUWAKU.EZUWAKU_NON;
			Itemtitles = new string[CNTITEMS];
			Items = new string[CNTITEMS];
			for (int i = 0; i < CNTITEMS; i++) {
				Itemtitles[i] = "";
				Items[i] = "";
			}
			Width = 0;
			Height = 0;
			HasImage = false;
			// Resets the static tip sizes and message log in kcadelement, so constructing a header
			// discards messages left from an earlier conversion.
			kcadelement.initialize();
		}
		public bool Read()
		{
		try
		{
		// Counts every record read, including the Version record itself.
		int Cnt = 0;
		bool Versionflg = false;
		while (extractdata.Readdata() != EnumReadStatus.READ_EOF) {
			Cnt++;
			// If no Version record appears within the first 20 records, scanning stops and Read()
			// fails. Once Version is seen, the count no longer matters and reading runs on until
			// an Fbreak record or end of data.
			if (((Cnt > CNTITEMS) && (Versionflg == false)) || (extractdata.header == "Fbreak")) {
				break;
			}
			if (extractdata.header == "Version") {
				Versionflg = true;
			}
			else if (extractdata.header == "Date") {
				MakeDate(ref Makedate);
			}
			else if (extractdata.header == "Update") {
				MakeDate(ref Update);
			}
			else if (extractdata.header == "Elms") {
				Elms = (uint)extractdata.ToInt(0);
			}
			else if (extractdata.header == "Note") {
				MakeNote();
			}
			else if (extractdata.header == "Frame") {
				MakeZumen();
			}
			else if (extractdata.header == "Ftype") {
				int filetype = extractdata.ToInt(0);
				// Only codes 0 and 2 are recognised; any other code resets Type to EZM_NON, even
				// after an earlier Ftype record.
				if (filetype == 0) {
					Type = EZM_TYPE.EZM_ASCII;
				}
				else if (filetype == 2) {
					Type = EZM_TYPE.EZM_BINARY;
				}
				else{
					Type = EZM_TYPE.EZM_NON;
				}
			}
			else if (extractdata.header == "Image") {
				HasImage = MakeImage16();
			}
		}
		// Success means only that a Version record was found; every other record is optional.
		return Versionflg;
		}
		catch(Exception)
		{
			// Any parse error, including those from the Make* helpers, fails the whole header
			// read.
			return false;
		}
		}
		/****************　日付の年月日時分を作る　yearは1980などのような４桁の数字で返ってくる　************/
		private void MakeDate(ref stDate setDate)
		{
		// Fields 0 to 4 of the current record are year, month, day, hour and minute, in that
		// order.
		int Cnt = 0;
		setDate.year = extractdata.ToInt(Cnt++);
		setDate.month = extractdata.ToInt(Cnt++);
		setDate.day = extractdata.ToInt( Cnt++);
		setDate.hour = extractdata.ToInt(Cnt++);
		setDate.minute = extractdata.ToInt(Cnt++);
		}
		private string MakeDateCymetia(stDate setDate)
		{
			// Example: 1998, 3, 5, 9, 7 renders as 1998年03月05日 09時07分.
			return string.Format("{0:0000}年{1:00}月{2:00}日 {3:00}時{4:00}分", setDate.year, setDate.month, setDate.day, setDate.hour, setDate.minute);
		}
/****************　図面の枠の作成用データ取得　************/
		private void MakeZumen()
		{
		// A Frame record holds, in order, the paper name, width, height, the two scale integers
		// and the origin X and Y.
		int Cnt = 0;
		Paper = extractdata.ToString(Cnt++);
		PpWidth = extractdata.ToDouble(Cnt++);
		PpHeight = extractdata.ToDouble(Cnt++);
		denominator = extractdata.ToInt(Cnt++);
		numerator = extractdata.ToInt(Cnt++);

		OriginX = extractdata.ToDouble(Cnt++);
		OriginY = extractdata.ToDouble(Cnt++);
		Size = string.Format("{0} {1}(mm)×{2:00}(mm)",Paper, PpWidth, PpHeight);
		Scal = string.Format("{0}/{1}", denominator, numerator);
		// Example: scale fields 1 and 50 give Scal "1/50" and ScalDbl 0.02.
		ScalDbl = ((double)denominator/numerator);
		// Any paper name outside A0 to A4 and A4T selects the free-size frame.
		if(Paper == "A0")Zuwaku = EZUWAKU.EZUWAKU_A0;
		else if(Paper == "A1")Zuwaku = EZUWAKU.EZUWAKU_A1;
		else if(Paper == "A2")Zuwaku = EZUWAKU.EZUWAKU_A2;
		else if(Paper == "A3")Zuwaku = EZUWAKU.EZUWAKU_A3;
		else if(Paper == "A4")Zuwaku = EZUWAKU.EZUWAKU_A4;
		else if (Paper == "A4T")Zuwaku = EZUWAKU.EZUWAKU_A4T;
		else Zuwaku = EZUWAKU.EZUWAKU_FREE;
		return ;
		}
/****************　図面に書かれているテキストを作る　************/
		private void MakeNote()
		{
		int Cnt = 0;
		// Field 0 is the slot number and field 1 is skipped. The slot indexes the 20-entry arrays
		// directly, so a later note with the same number overwrites the earlier one.
		int itemno = extractdata.ToInt(Cnt++);
		Cnt++;
		Itemtitles[itemno] = extractdata.ToString(Cnt++);
		Items[itemno] =extractdata.ToString(Cnt++);
		return ;
		}
/****************　イメージデータからビットマップ生成　********************************///16色用
		private bool MakeImage16()
		{
		int Cnt = 0,nCnt = 0;
		uint imagesize = 0;
		byte[] Kcadimage;
		string rowdata = "";
		try
		{
		Imagedata image;
		// The record gives an id, the pixel width and height, how many following lines hold
		// encoded data, and how many encoded characters to decode.
		image.No = (uint)extractdata.ToInt(Cnt++);
		image.Width = (uint)extractdata.ToInt(Cnt++);
		image.Height = (uint)extractdata.ToInt(Cnt++);
		image.rows = (uint)extractdata.ToInt(Cnt++);
		image.count = (uint)extractdata.ToInt(Cnt++);
		Height =(int)image.Height;
		Width = (int)image.Width;
		imagesize = (uint)(Width * Height);
		// Oversized images, and those with more encoded characters than pixels, are refused before
		// any data line is read.
		if (image.Width > 256 || image.Height > 181)
			return false;
		if (imagesize < image.count)
			return false;
		CymetiaImage = new Bitmap(Width, Height);
		Kcadimage = new byte[imagesize];
		Kcadimage[0] = 0;
		//各行の色データを順にrowdataに連結して処理する。
		for (int i = 0; i < (int)image.rows; i++) {
			if (extractdata.ReaddataImg() == EnumReadStatus.READ_OK) {
				rowdata += extractdata.data;
			}
			else {
				throw new FormatException();
			}
		}
		int tCnt;
		char add;
		char add2, add3, clr;
		// i steps through encoded characters, not pixels, and stops after count characters.
		for (int i = 0; i < (int)image.count; ) {
			add = rowdata[i++];
			// A '!' run repeats the colour (next char minus 0x20) plus 2 times; example: '!' then
			// '#' (0x23) gives 5. '"' and '#' read two or three base-94 digits, high first, plus
			// 3. The colour char is read without advancing i, so the next pass also reads it as
			// one plain pixel. Any other char is one pixel of that colour.
			switch (add) {
			case '!':
				add2 = rowdata[i++];
				clr = rowdata[i];
				tCnt = (add2 - 0x20 + 2);
				break;
			case '"':
				add3 = rowdata[i++];
				add2 = rowdata[i++];
				clr = rowdata[i];
				tCnt = (add3 - 0x20) * 94 + (add2 - 0x20) + 3;
				break;
			case '#':
				int add4 = rowdata[i++];
				add3 = rowdata[i++];
				add2 = rowdata[i++];
				clr = rowdata[i];
				tCnt = (add4 - 0x20) * 94 * 94 + (add3 - 0x20) * 94 + (add2 - 0x20) + 3;
				break;
			default:
				tCnt = 1;
				clr = add;
				break;
			}
			for (int j = 0; j < tCnt; j++) {
				// Stops a run from writing past the width×height buffer; the catch turns this into
				// a false result.
				if (imagesize <= nCnt)
					throw new FormatException();	//ここきたらおかしい
				Kcadimage[nCnt++] = GetColor16(clr);
			}
		}

		if (rowdata != null)
			rowdata = null;
		Color rgb;
		nCnt = 0;
		// Decoded pixels fill each column from top to bottom before moving right, so the buffer is
		// in column order.
		for (int i = 0; i < CymetiaImage.Width; i++) {
			for (int j = 0; j < CymetiaImage.Height; j++) {
				rgb = Palette16[Kcadimage[nCnt++]];
				CymetiaImage.SetPixel(i, j, rgb);
			}
		}
		if (Kcadimage != null)
			Kcadimage = null;
		return true;
		}
		catch (System.Exception)
		{
		// Disposes the partly drawn bitmap so that a failed decode leaves CymetiaImage null.
		if (CymetiaImage != null) {
			CymetiaImage.Dispose();
			CymetiaImage = null;
		}
		if (rowdata != null)
			rowdata = null;
		return false;
		}
		}
		/******16色のパレット　GetColor16の番号の色****/
		private static readonly Color[] Palette16 = {
			Color.Black, Color.Maroon, Color.Green, Color.Olive, Color.Navy, Color.Purple, Color.Teal, Color.Silver,
			Color.Gray, Color.Red, Color.Lime, Color.Yellow, Color.Blue, Color.Fuchsia, Color.Aqua, Color.White
		};
		/******16色の色測定****/
		private byte GetColor16(char setclr)
		{
		// Maps an encoded colour character to an index into Palette16; any character not listed
		// falls back to 0, the first entry.
		switch(setclr)
		{
		case '0':return  0;
		case '9':return  1;
		case ';':return  2;
		case '=':return  3;
		case '8':return  4;
		case ':':return  5;
		case '<':return  6;
		case '>':return  7;
		case '2':return  9;
		case '4':return 10;
		case '6':return 11;
		case '1':return 12;
		case '3':return 13;
		case '5':return 14;
		case '7':return 15;
		}
		return 0;
		}
		private string MakeStrElms()
		{
			return string.Format("{0}", Elms);
		}
		private string MakeStrFileType()
		{
			string retstr;
			// Any Type other than the three listed gets the unknown label.
			if (Type == EZM_TYPE.EZM_ASCII) {
				retstr = "K-CAD図面(アスキー)";
			}
			else if (Type == EZM_TYPE.EZM_BINARY) {
				retstr = "K-CAD図面(バイナリー)";
			}
			else if (Type == EZM_TYPE.EZM_DXF) {
				retstr = "DXFデータ";
			}
			else {
				retstr = "不明";
			}
			return retstr;
		}

	}
}

/*
 * Declares the plain data carriers and enumerations that other parts of the program share: a date
 * record, image metadata, mode and position kinds, arrowhead styles and sizes, frame kinds,
 * overwrite choices, read results and arrowhead geometry. None of these types has behavior; they
 * only hold values passed between other code.
 */
namespace WelsaVik
{
    //kcdファイルの日付情報
    internal struct stDate
    {
        public int year;
        public int month;
        public int day;
        public int hour;
        public int minute;
    }

    //画像情報
    internal struct Imagedata
    {
        public uint No;		//任意の番号　
        public uint Width;	//画像の横の長さ
        public uint Height;	//画像の縦の長さ
        public uint rows;		//画像の横の長さ
        public uint count;		//１ドットが何ビットで表示されるか
    }

    //ズームモード
    internal enum EZM_TYPE
    {
        EZM_NON = 0,
        EZM_ASCII,			// アスキーのデータファイル
        EZM_BINARY,			// KCDファイル
        EZM_DXF				// DXFから読み込む
    }

    /// <summary>
    /// ETXTPT_NON is -1 so the real entries start at 0, and ETXTPT_MAX ends up as 15, the number of
    /// real entries, which makes it usable as an array length or loop bound.
    /// </summary>
    internal enum ETXTPT_TYPE
    {
        ETXTPT_NON = -1,
        ETXTPT_DNL = 0,
        ETXTPT_DNCNT,
        ETXTPT_DNR,
        ETXTPT_CNTL,
        ETXTPT_CNT,
        ETXTPT_CNTR,
        ETXTPT_UPL,
        ETXTPT_UPCNT,
        ETXTPT_UPR,
        ETXTPT_LTXTCNTDN,
        ETXTPT_RTXTCNTDN,
        ETXTPT_LTXTCNT,
        ETXTPT_RTXTCNT,
        ETXTPT_LTXTCNTUP,
        ETXTPT_RTXTCNTUP,
        ETXTPT_MAX
    }

    internal enum TXTPOS_TYPE
    {
        TPOS_NON = 0,
        TPOS_HOZ,
        TPOS_VER,
    }


    //矢先の種類
    public enum ETIP
    {
        ETIP_NON = 0,
        ETIP_ARROW,		//矢印形式の矢先
        ETIP_POINT,		//ポインタ形式の矢先
        ETIP_SLASH,		//斜線形式の矢先
        ETIP_MAX,
        /// <summary>
        /// These two names reuse values 1 and 2, so they compare equal to ETIP_ARROW and
        /// ETIP_POINT, and ETIP_MAX (3) comes before them.
        /// </summary>
        ETIP_UD = 1,		//寸法線上の矢先（Dimcommの端部処理）
        ETIP_U = 2		//寸法線の外の延長線上の矢先（Dimcommの端部処理）
    }

    //寸法線矢先の元データの種類
    public enum ETIPSIZE
    {
        ETIPSIZE_NON = -1,
        ETIPSIZE_1 = 0,
        ETIPSIZE_2,
        ETIPSIZE_3,
        ETIPSIZE_4,
        ETIPSIZE_CUSTOM,
        /// <summary>
        /// ETIPSIZE_MAX is 5 and counts the four fixed sizes plus ETIPSIZE_CUSTOM.
        /// </summary>
        ETIPSIZE_MAX
    }

    //矢先の情報
    public struct StTipdata
    {
        public double l;
        public double r;
        public double deg;
        public double tpx;
        public double tpy;
        public double bpx;
        public double bpy;
    }

    internal enum EZUWAKU
    {
        /// <summary>
        /// EZUWAKU_NON is -1, so real entries run from 0 to EZUWAKU_FREE at 6.
        /// </summary>
        EZUWAKU_NON = -1,
        EZUWAKU_A0 = 0,
        EZUWAKU_A1,
        EZUWAKU_A2,
        EZUWAKU_A3,
        EZUWAKU_A4,
        EZUWAKU_A4T,
        EZUWAKU_FREE,
    }

    public enum E上書き確認
    {
        はい,
        全て上書き,
        スキップ,
        キャンセル,
        再試行,
        再試行キャンセル
    }

    //元データ読込時の戻り値
    public enum EnumReadStatus
    {
        /// <summary>
        /// READ_NG is 0, so an unassigned or default EnumReadStatus reads as an error.
        /// </summary>
        READ_NG = 0,        //通常のエラー
        READ_OK = 1,         //成功
        READ_EOF = 2        //終端処理
    }
}

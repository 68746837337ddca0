// netDxf ライブラリの代用品（stand-in for the netDxf library）。WelsaVik が呼ぶ型とメンバーだけを持つ。
using System;

namespace netDxf
{
    // 2次元の座標
    public struct Vector2
    {
        public double X;
        public double Y;

        public Vector2(double x, double y)
        {
            X = x;
            Y = y;
        }
    }

    // 3次元の座標
    public struct Vector3
    {
        public double X;
        public double Y;
        public double Z;

        public Vector3(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    // 色　ACIの番号（256はByLayer）か、RGBの色
    public class AciColor
    {
        // ACIの1から7の色のRGB
        private static readonly int[,] Basic = { { 255, 0, 0 }, { 255, 255, 0 }, { 0, 255, 0 }, { 0, 255, 255 }, { 0, 0, 255 }, { 255, 0, 255 }, { 255, 255, 255 } };

        public short Index { get; private set; }
        public bool UseTrueColor { get; private set; }
        public byte R { get; private set; }
        public byte G { get; private set; }
        public byte B { get; private set; }

        public static AciColor ByLayer { get { return new AciColor(256); } }
        public static AciColor Red { get { return new AciColor(1); } }
        public static AciColor Yellow { get { return new AciColor(2); } }
        public static AciColor Green { get { return new AciColor(3); } }
        public static AciColor Cyan { get { return new AciColor(4); } }
        public static AciColor Blue { get { return new AciColor(5); } }
        public static AciColor Magenta { get { return new AciColor(6); } }

        private AciColor(short index)
        {
            Index = index;
        }

        // RGBの色　ACIの番号はRGBが最も近い1から7の色にする（RGBを読まないDXFリーダー用）
        public AciColor(byte r, byte g, byte b)
        {
            R = r;
            G = g;
            B = b;
            UseTrueColor = true;
            // Only ACI 1 to 7 are searched here. netDxf's own RGB constructor picks the nearest
            // colour from the full ACI palette, so the index differs for most colours.
            int best = int.MaxValue;
            for (int i = 0; i < 7; i++) {
                int dr = r - Basic[i, 0], dg = g - Basic[i, 1], db = b - Basic[i, 2];
                int d = dr * dr + dg * dg + db * db;
                if (d < best) {
                    best = d;
                    Index = (short)(i + 1);
                }
            }
        }

        // DXFの420コードに書く値
        internal int ToTrueColor()
        {
            return (R << 16) | (G << 8) | B;
        }
    }
}

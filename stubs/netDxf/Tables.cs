// netDxf ライブラリの代用品（stand-in for the netDxf library）。WelsaVik が呼ぶ型とメンバーだけを持つ。
using System;

namespace netDxf.Tables
{
    // 画層
    public class Layer
    {
        public string Name { get; private set; }

        /// <summary>
        /// Only a null or empty name is refused here. netDxf's table objects also refuse names that
        /// contain characters DXF does not allow.
        /// </summary>
        public Layer(string name)
        {
            // DXFの表の項目には名前が要る
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("画層名が空です。", "name");
            Name = name;
        }
    }

    // 線種　Segmentsは線分の長さ（正）と空きの長さ（負）、0は点
    public class LineType
    {
        public string Name { get; private set; }
        public string Description { get; private set; }
        public double[] Segments { get; private set; }

        public static LineType Continuous { get { return new LineType("Continuous", "Solid line"); } }
        public static LineType Dashed { get { return new LineType("Dashed", "Dashed __ __ __ __", 0.5, -0.25); } }
        public static LineType Dot { get { return new LineType("Dot", "Dot . . . . . . .", 0.0, -0.25); } }
        public static LineType Center { get { return new LineType("Center", "Center ____ _ ____ _", 1.25, -0.25, 0.25, -0.25); } }
        public static LineType DashDot { get { return new LineType("DashDot", "Dash dot __ . __ .", 0.5, -0.25, 0.0, -0.25); } }

        private LineType(string name, string description, params double[] segments)
        {
            Name = name;
            Description = description;
            Segments = segments;
        }
    }

    // 文字スタイル
    public class TextStyle
    {
        public string Name { get; private set; }
        public string FontFile { get; private set; }

        public TextStyle(string name, string font)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("文字スタイル名が空です。", "name");
            Name = name;
            FontFile = font;
        }
    }
}

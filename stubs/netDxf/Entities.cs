// netDxf ライブラリの代用品（stand-in for the netDxf library）。WelsaVik が呼ぶ型とメンバーだけを持つ。
using System;
using System.Collections.Generic;
using netDxf.Tables;

namespace netDxf.Entities
{
    // 要素の共通部分　色、画層、線種（nullはByLayer）
    public abstract class EntityObject
    {
        public AciColor Color { get; set; }
        public Layer Layer { get; set; }
        /// <summary>
        /// LineType starts as null here, and then no code 6 is written. netDxf's entities start
        /// with its ByLayer line type.
        /// </summary>
        public LineType LineType { get; set; }

        protected EntityObject()
        {
            Color = AciColor.ByLayer;
            Layer = new Layer("0");
        }

        // DXFの要素名
        internal abstract string DxfName { get; }

        // 要素固有のグループコードを書く
        internal abstract void WriteData(DxfWriter w);
    }

    public class Line : EntityObject
    {
        public Vector3 StartPoint { get; set; }
        public Vector3 EndPoint { get; set; }

        public Line(Vector2 startPoint, Vector2 endPoint)
        {
            StartPoint = new Vector3(startPoint.X, startPoint.Y, 0);
            EndPoint = new Vector3(endPoint.X, endPoint.Y, 0);
        }

        internal override string DxfName { get { return "LINE"; } }

        internal override void WriteData(DxfWriter w)
        {
            w.Write(100, "AcDbLine");
            w.Write(10, StartPoint);
            w.Write(11, EndPoint);
        }
    }

    public class Circle : EntityObject
    {
        public Vector3 Center { get; set; }
        public double Radius { get; set; }

        public Circle(Vector3 center, double radius)
        {
            Center = center;
            Radius = radius;
        }

        internal override string DxfName { get { return "CIRCLE"; } }

        internal override void WriteData(DxfWriter w)
        {
            w.Write(100, "AcDbCircle");
            w.Write(10, Center);
            w.Write(40, Radius);
        }
    }

    // 円弧　角度は度で、StartAngleから反時計回りにEndAngleまで
    public class Arc : Circle
    {
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }

        public Arc(Vector3 center, double radius, double startAngle, double endAngle) : base(center, radius)
        {
            StartAngle = startAngle;
            EndAngle = endAngle;
        }

        internal override string DxfName { get { return "ARC"; } }

        internal override void WriteData(DxfWriter w)
        {
            base.WriteData(w);
            w.Write(100, "AcDbArc");
            w.Write(50, StartAngle);
            w.Write(51, EndAngle);
        }
    }

    public class Point : EntityObject
    {
        public Vector3 Position { get; set; }

        public Point(Vector3 position)
        {
            Position = position;
        }

        internal override string DxfName { get { return "POINT"; } }

        internal override void WriteData(DxfWriter w)
        {
            w.Write(100, "AcDbPoint");
            w.Write(10, Position);
        }
    }

    // 楕円　軸は全長、Rotationは長軸の角度（度）
    // StartAngle、EndAngleは中心から見た角度（度）で、両方0なら全周
    public class Ellipse : EntityObject
    {
        public Vector3 Center { get; set; }
        public double MajorAxis { get; set; }
        public double MinorAxis { get; set; }
        public double Rotation { get; set; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }

        public Ellipse(Vector3 center, double majorAxis, double minorAxis)
        {
            Center = center;
            MajorAxis = majorAxis;
            MinorAxis = minorAxis;
        }

        internal override string DxfName { get { return "ELLIPSE"; } }

        internal override void WriteData(DxfWriter w)
        {
            double a = MajorAxis / 2, b = MinorAxis / 2;
            double rotation = Rotation, start = StartAngle, end = EndAngle;
            // DXFでは短軸/長軸の比が1以下なので、短い方が長軸ならば90度回して入れ替える
            if (b > a) {
                a = MinorAxis / 2;
                b = MajorAxis / 2;
                rotation += 90;
                start -= 90;
                end -= 90;
            }
            double rad = rotation * Math.PI / 180;
            w.Write(100, "AcDbEllipse");
            w.Write(10, Center);
            w.Write(11, new Vector3(a * Math.Cos(rad), a * Math.Sin(rad), 0));
            w.Write(40, b / a);
            if (StartAngle == 0 && EndAngle == 0) {
                w.Write(41, 0.0);
                w.Write(42, 2 * Math.PI);
            }
            else {
                w.Write(41, Parameter(a, b, start));
                w.Write(42, Parameter(a, b, end));
            }
        }

        // 中心から見た角度（度）を楕円のパラメータ（ラジアン、0から2π）にする
        private static double Parameter(double a, double b, double deg)
        {
            double rad = deg * Math.PI / 180;
            double t = Math.Atan2(a * Math.Sin(rad), b * Math.Cos(rad));
            return t < 0 ? t + 2 * Math.PI : t;
        }
    }

    // 文字の位置合わせ
    public enum TextAlignment
    {
        TopLeft,
        TopCenter,
        TopRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }

    // 1行の文字　Positionは位置合わせの点
    public class Text : EntityObject
    {
        public string Value { get; set; }
        public Vector3 Position { get; set; }
        public double Height { get; set; }
        public TextStyle Style { get; set; }
        public double Rotation { get; set; }
        /// <summary>
        /// Alignment starts at TopLeft here, and the enum has no baseline values. netDxf's Text
        /// starts at BaselineLeft.
        /// </summary>
        public TextAlignment Alignment { get; set; }
        public double WidthFactor { get; set; }

        public Text(string text, Vector3 position, double height, TextStyle style)
        {
            Value = text;
            Position = position;
            Height = height;
            Style = style;
            WidthFactor = 1;
        }

        internal override string DxfName { get { return "TEXT"; } }

        internal override void WriteData(DxfWriter w)
        {
            int align = (int)Alignment;
            w.Write(100, "AcDbText");
            w.Write(10, Position);
            w.Write(40, Height);
            w.Write(1, Value);
            w.Write(50, Rotation);
            w.Write(41, WidthFactor);
            w.Write(7, Style.Name);
            // 72は横（0左 1中央 2右）、73は縦（1下 2中 3上）
            w.Write(72, align % 3);
            w.Write(11, Position);
            w.Write(100, "AcDbText");
            w.Write(73, 3 - align / 3);
        }
    }

    // スプラインの制御点と重み
    public class SplineVertex
    {
        public Vector3 Position { get; set; }
        public double Weight { get; set; }

        public SplineVertex(Vector3 position, double weight)
        {
            Position = position;
            Weight = weight;
        }
    }

    // 制御点によるスプライン　ノットは両端を固定した等間隔
    public class Spline : EntityObject
    {
        public List<SplineVertex> ControlPoints { get; private set; }
        public short Degree { get; private set; }

        public Spline(List<SplineVertex> controlPoints, short degree, bool periodic)
        {
            // This stub throws on a periodic spline. netDxf's constructor takes the periodic flag
            // and builds one.
            if (periodic)
                throw new NotSupportedException("周期的なスプラインは扱いません。");
            if (degree < 1 || controlPoints.Count < degree + 1)
                throw new ArgumentException("スプラインの制御点が次数に対して足りません。", "controlPoints");
            // 呼び出し側がリストを使い回せるように写しを持つ
            ControlPoints = new List<SplineVertex>(controlPoints);
            Degree = degree;
        }

        internal override string DxfName { get { return "SPLINE"; } }

        internal override void WriteData(DxfWriter w)
        {
            int n = ControlPoints.Count;
            bool rational = ControlPoints.Exists(v => v.Weight != 1);
            w.Write(100, "AcDbSpline");
            w.Write(70, rational ? 4 : 0);
            w.Write(71, (int)Degree);
            w.Write(72, n + Degree + 1);
            w.Write(73, n);
            w.Write(74, 0);
            for (int i = 0; i <= n + Degree; i++) {
                w.Write(40, (double)(i <= Degree ? 0 : i >= n ? n - Degree : i - Degree));
            }
            if (rational) {
                foreach (SplineVertex v in ControlPoints)
                    w.Write(41, v.Weight);
            }
            foreach (SplineVertex v in ControlPoints)
                w.Write(10, v.Position);
        }
    }
}

/*
 * Stateless 2D geometry helpers on StPoint values: line length and direction, line intersection,
 * rotation, projection, arcs and ellipse angles. Methods named with Deg take degrees and convert
 * by deg / 180 * PI; the Rad variants use radians directly. Several build on each other: LineDeg
 * uses LineRad, MakeArcDegs uses LineDeg, and MakeArc3point and the four-argument PointRadXY both
 * combine RotatDegXY with LineLineIntersection. With no shared state, calls can come in any order.
 */
using System;

namespace WelsaVik
{
    //点 XY座標
    public struct StPoint
    {
        public double x;			// X座標
        public double y;		// Y座標
    }

    public struct StMathLine
    {
        public StPoint sp;          // 開始点 
        public StPoint ep;          // 終了点
    }

    public static class kcadmath
    {
        /// <summary>
        /// 直線の長さを求める
        /// </summary>
        /// <param name="sp">始点座標</param>
        /// <param name="ep">終点座標</param>

        public static double LineLength(StPoint sp, StPoint ep)
        {
            double xd, yd;

            xd = ep.x - sp.x;
            yd = ep.y - sp.y;
            return Math.Sqrt((xd * xd) + (yd * yd));
        }

        /// <summary>
        /// 直線の角度を求める
        /// 開始点を中心とした終了点の角度
        /// </summary>
        /// <param name="sp">始点座標</param>
        /// <param name="ep">終点座標</param>
        public static double LineDeg(StPoint sp, StPoint ep)
        {
            return LineRad(sp, ep) / Math.PI * 180;
        }

        /// <summary>
        /// 直線のラジアンを求める
        /// </summary>
        /// <param name="sp">始点座標</param>
        /// <param name="ep">終点座標</param>
        public static double LineRad(StPoint sp, StPoint ep)
        {
            double xd, yd;
            double len, cos, acos;

            xd = ep.x - sp.x;
            yd = ep.y - sp.y;
            len = Math.Sqrt((xd * xd) + (yd * yd));
            // A zero-length line has no direction, so 0 is returned rather than dividing by zero.
            if (len == 0) { return 0.0; }

            cos = xd / len;
            // Rounding can push the ratio just past ±1, where Math.Acos returns NaN, so it is
            // clamped first.
            if (cos < -1.0) { cos = -1.0; }
            if (cos > 1.0) { cos = 1.0; }
            acos = Math.Acos(cos);
            cos = yd / len;
            // Acos only covers 0 to PI, so a negative y picks the lower half. Example: (0,0) to
            // (0,-1) gives acos PI/2, then 2PI - PI/2 = 3PI/2; results lie in [0, 2PI).
            if (cos < 0)
            {
                return (Math.PI * 2 - acos);
            }
            else
            {
                return acos;
            }
        }

        /// <summary>
        /// Solves for t along L1 and s along L2 where the infinite lines meet. It returns 0 with
        /// Isp (0,0) when the lines are parallel or one has zero length. Otherwise it starts at 1,
        /// adds 1 when the point lies on the L1 segment and 10 when it lies on the L2 segment, so
        /// 12 means the segments cross. Isp is computed even when the point falls outside both
        /// segments.
        /// </summary>
        public static int LineLineIntersection(StMathLine L1, StMathLine L2, out StPoint Isp)
        {
            double a, t, s1, s2;
            int ret;
            StPoint L1sp, L2sp;

            L1sp.x = L1.ep.x - L1.sp.x;
            L1sp.y = L1.ep.y - L1.sp.y;

            L2sp.x = L2.ep.x - L2.sp.x;
            L2sp.y = L2.ep.y - L2.sp.y;

            // t is the determinant of the two direction vectors; zero means they are parallel or
            // one is degenerate.
            t = -(L1sp.x) * (L2sp.y) + (L2sp.x) * (L1sp.y);
            if (t == 0)
            {
                Isp.x = 0.0;
                Isp.y = 0.0;
                return 0;
            }
            a = 1.0 / t;

            s1 = L2.sp.x - L1.sp.x;
            s2 = L2.sp.y - L1.sp.y;

            // Example: L1 (0,0)-(2,0) and L2 (1,-1)-(1,1) give determinant -4, t = 0.5 and s =
            // 0.5, so the function returns 12 with Isp (1,0).
            t = (-(L2sp.y) * s1 + (L2sp.x) * s2) * a;
            s1 = (-(L1sp.y) * s1 + L1sp.x * s2) * a;

            ret = 1;
            if ((t >= 0.0) & (t <= 1.0)) { ret = 2; }
            if ((s1 >= 0.0) & (s1 <= 1.0)) { ret += 10; }
            Isp.x = L1.sp.x + t * L1sp.x;
            Isp.y = L1.sp.y + t * L1sp.y;
            return ret;
        }

        /// <summary>
        /// 座標指定で直線情報を求める
        /// </summary>
        /// <param name="len">長さ</param>
        /// <param name="rad">ラジアン</param>
        public static StPoint LenRadXY(double len, double rad)
        {
            StPoint p1;

            // The result is an offset from the origin; callers add a base point themselves.
            p1.x = len * Math.Cos(rad);
            p1.y = len * Math.Sin(rad);
            return p1;
        }
        /// <summary>
        /// 座標指定で直線情報を求める
        /// </summary>
        /// <param name="len">長さ</param>
        /// <param name="deg">角度</param>
        public static StPoint LenDegXY(double len, double deg)
        {
            StPoint p1;
            double rad;

            rad = (deg / 180) * Math.PI;
            p1.x = len * Math.Cos(rad);
            p1.y = len * Math.Sin(rad);
            return p1;
        }

        /// <summary>
        /// 指定ポイントを指定角度回転
        /// </summary>
        /// <param name="kpt">中心点</param>
        /// <param name="deg">角度</param>
        /// <param name="mpt">回転ポイント</param>
        public static StPoint PointRadXY(StPoint kpt, double deg, StPoint mpt)
        {
            double rd;
            StPoint st, et;

            // Going by the formulas, the result is the projection of mpt onto the line through kpt
            // at angle deg, not a rotation. Example: kpt (0,0), mpt (3,4) gives (3,0) at deg 0 and
            // (0,4) at deg 90.
            st.x = mpt.x - kpt.x;
            st.y = mpt.y - kpt.y;
            rd = (deg / 180) * Math.PI;
            et.x = (st.x * Math.Cos(-rd) - st.y * Math.Sin(-rd)) * Math.Cos(rd);
            et.y = (st.x * Math.Cos(-rd) - st.y * Math.Sin(-rd)) * Math.Sin(rd);
            st.x = kpt.x + et.x;
            st.y = kpt.y + et.y;
            return st;
        }

        /// <summary>
        /// 指定ポイントを指定角度回転、立体角度あり
        /// </summary>
        /// <param name="kpt">中心点</param>
        /// <param name="deg">角度</param>
        /// <param name="mpt">回転ポイント</param>
        public static StPoint PointRadXY(StPoint kpt, double deg, StPoint mpt, double Aideg)
        {
            double rd;
            StPoint st, et;

            st.x = mpt.x - kpt.x;
            st.y = mpt.y - kpt.y;

            rd = (deg / 180) * Math.PI;

            et.x = (st.x * Math.Cos(-rd) - st.y * Math.Sin(-rd)) * Math.Cos(rd);
            et.y = (st.x * Math.Cos(-rd) - st.y * Math.Sin(-rd)) * Math.Sin(rd);

            // With Aideg zero this gives the same result as the three-argument overload.
            if (Aideg == 0)
            {
                st.x = kpt.x + et.x;
                st.y = kpt.y + et.y;
                return st;
            }

            StPoint p2;

            p2.x = et.x;
            p2.y = et.y;
            // Rotates the projected offset et about the mpt offset st by Aideg. The line from st
            // through that rotated point is then intersected with the line from the origin through
            // et. The return value is ignored: a zero determinant leaves mp at (0,0), so kpt is
            // returned.
            RotatDegXY(st, p2, Aideg, out p2);

            StPoint mp;
            StMathLine l1 = new StMathLine();
            StMathLine l2 = new StMathLine();


            l1.sp.x = 0;
            l1.sp.y = 0;
            l1.ep.x = et.x;
            l1.ep.y = et.y;
            l2.sp.x = st.x;
            l2.sp.y = st.y;
            l2.ep.x = p2.x;
            l2.ep.y = p2.y;

            LineLineIntersection(l1, l2, out mp);
            st.x = kpt.x + mp.x;
            st.y = kpt.y + mp.y;
            return st;
        }

        /// <summary>
        /// 弧座標を求める(指定角度からmdegで交わった角度)
        /// </summary>
        /// <param name="cp">中心点</param>
        /// <param name="r">半径</param>
        /// <param name="sdeg">始点角度(度)</param>
        /// <param name="mdeg">中間点角度(度)</param>
        /// <param name="sp">始点(戻り値)</param>
        /// <param name="ep">終点(戻り値)</param>
        public static int ArcXYRddPP(StPoint cp, double r, double sdeg, double mdeg, out StPoint sp, out StPoint ep)
        {
            // sp is at angle sdeg and ep at sdeg + mdeg on the circle. Example: cp (0,0), r 2,
            // sdeg 0, mdeg 90 gives sp (2,0) and ep close to (0,2). The return value is always 0.
            double deg;

            deg = (sdeg / 180) * Math.PI;
            sp.x = r * Math.Cos(deg) + cp.x;
            sp.y = r * Math.Sin(deg) + cp.y;

            deg = ((sdeg + mdeg) / 180) * Math.PI;
            ep.x = r * Math.Cos(deg) + cp.x;
            ep.y = r * Math.Sin(deg) + cp.y;
            return 0;
        }

        /// <summary>
        /// 指定ポイントをsdegだけ回転する
        /// </summary>
        /// <param name="kpt">基準点</param>
        /// <param name="mpt">回転させる座標</param>
        /// <param name="sdeg">角度</param>
        /// <param name="outpt">戻り値</param>
        public static int RotatDegXY(StPoint kpt, StPoint mpt, double sdeg, out StPoint outpt)
        {
            double rd;
            StPoint dd;

            // Standard rotation about kpt; positive sdeg turns counterclockwise when y points up.
            // Example: (1,0) about (0,0) by 90 gives about (0,1).
            rd = (sdeg / 180) * Math.PI;

            dd.x = mpt.x - kpt.x;
            dd.y = mpt.y - kpt.y;

            outpt.x = (dd.x * Math.Cos(rd) - dd.y * Math.Sin(rd)) + kpt.x;
            outpt.y = (dd.x * Math.Sin(rd) + dd.y * Math.Cos(rd)) + kpt.y;
            return 0;
        }
        /// <summary>
        /// Rotates about the origin and returns the rotated offset without adding any base point.
        /// </summary>
        public static void RotatDegXY(double px, double py, double sdeg, out double rpx, out double rpy)
        {
            double rd;

            rd = (sdeg / 180) * Math.PI;

            rpx = (px) * Math.Cos(rd) - (py) * Math.Sin(rd);
            rpy = (px) * Math.Sin(rd) + (py) * Math.Cos(rd);
        }

        /// <summary>
        /// 3点から弧情報を求める
        /// </summary>
        /// <param name="pt1">始点</param>
        /// <param name="pt2">中間点2</param>
        /// <param name="pt3">終点</param>
        /// <param name="cp">中心座標戻り値</param>
        /// <param name="r">戻り値</param>
        public static Boolean MakeArc3point(StPoint pt1, StPoint pt2, StPoint pt3, out StPoint cp, out double r)
        {
            r = 0.0;
            cp.x = 0.0;
            cp.y = 0.0;
            StPoint ii;
            StMathLine l1 = new StMathLine();
            StMathLine l2 = new StMathLine();


            l1.sp = pt1;
            l1.ep = pt2;
            l2.sp = pt1;
            l2.ep = pt3;
            // Turning pt1 by 90 degrees about pt2 and about pt3 yields lines through pt2 and pt3
            // perpendicular to the chords from pt1. They meet at the point opposite pt1 on the
            // circle, so the centre is the midpoint of pt1 and that point. Example: (1,0), (0,1),
            // (-1,0) gives ii (-1,0), cp (0,0) and r 1.
            RotatDegXY(l1.ep, l1.sp, 90.0, out l1.sp);
            RotatDegXY(l2.ep, l2.sp, 90.0, out l2.sp);
            // Only the parallel case (collinear points) fails, leaving cp (0,0) and r 0. The
            // segment flags are ignored because the full lines are wanted.
            if (LineLineIntersection(l1, l2, out ii) == 0)
            {
                return false;
            }
            cp.x = pt1.x + (ii.x - pt1.x) * 0.5;
            cp.y = pt1.y + (ii.y - pt1.y) * 0.5;
            r = LineLength(pt1, cp);
            return true;
        }


        public static Boolean MakeArcDegs(StPoint cp, StPoint sp, StPoint ep, out double sdeg, out double mdeg)
        {
            sdeg = LineDeg(cp, sp);
            // mdeg is a raw difference in (-360, 360) and is not normalized. Example: sp at 270
            // and ep at 0 give mdeg -270. The method always returns true.
            mdeg = LineDeg(cp, ep) - sdeg;
            return true;
        }

        /// <summary>
        /// 正負を求める
        /// </summary>
        /// <param name="data">データ</param>
        public static double GetSigned(double data)
        {
            if (data > 0.0) { return 1.0; }
            if (data < 0.0) { return -1.0; }
            // NaN fails both comparisons, so it also yields 0.
            return 0.0;
        }

        /// <summary>
        /// Scales the y of a unit direction at deg by yr / xr and returns the new angle in [0,
        /// 360). Example: xr 2, yr 1, deg 45 gives about 26.57.
        /// </summary>
        public static double MakeEllipseArcDeg(double xr, double yr, double deg)
        {
            StPoint sp;
            StPoint et;

            sp.x = 0.0;
            sp.y = 0.0;

            et = LenDegXY(1.0, deg);
            et.y = yr / xr * et.y;
            return LineDeg(sp, et);
        }
    }
}

namespace WindowsFormsDSP
{
    public class Curve4Point
    {
        // CatmulRom Spline Technique
        private double startControlPoint;
        private double startPoint;
        private double endPoint;
        private double endControlPoint;

        //Calculate interpolated point for a cubic curve
        public double StartPoint { get { return startPoint; } }
        public double EndPoint { get { return endPoint; } }
        public double EndControlPoint { get { return endControlPoint; } }

        /// <summary>
        /// Seeding the first three points with the same value makes the first segment start flat at
        /// e.
        /// </summary>
        public Curve4Point(double e, double ec)
        {
            this.startControlPoint = e;
            startPoint = e;
            endPoint = e;
            endControlPoint = ec;
        }

        /// <summary>
        /// Slides the four-point window one step: the oldest point is dropped and ec becomes the
        /// new end control point.
        /// </summary>
        public void AddPoint(double ec)
        {
            startControlPoint = startPoint;
            startPoint = endPoint;
            endPoint = endControlPoint;
            endControlPoint = ec;
        }

        //Calculate interpolated value on x-axis or y-axis 
        public double CalculateAxisCoordinate(double u)
        {
            double p0 = startControlPoint;
            double p1 = startPoint;
            double p2 = endPoint;
            double p3 = endControlPoint;
            //Tangent at P1 is calculated as
            //tn = 1/2(p2 – p0) , n = n-1…..(1)
            //Tangent at P2 is calculated as 
            //tn+1 = 1/2(p3 – p1), n+1 = n+2 …..(2)
            //Calculating the interpolated value H(t)
            //Power basis form of the cubic Hermite curve
            //H(t) = (2u3 – 3u2 + 1) * pn + (-2u3 + 3u2) * pn+1 + (u3 – 2u2 + u)* tn  + (u3 – u2)* tn+1.....(3)

            //H(t) = -u/2(1 – u)2 * pn-1 + (2 – 5/2 * u2 + 3/2 * u3) * pn + u/2(1 + 4u – 3u2) * pn+1  + u2/2(u – 1) * pn+2  …..(4)

            //H(t) = pn-1(-t/2 * (1 + t − 2*t2)) + pn(1 − 5/2 * t2 + 3/2 * t3) + pn+1(t/2 * (1 + 4*t − 3*t 2)) + pn+2(t2/2 * (t − 1))             
            //H(t) = pn-1f-1(t) + pnf0(t) + pn+1f1(t) + pn+2f2(t) ............(5)

            // equation 4 can be rewritten in the form of blending function
            // where
            // f-1(t) = -t/2 * (1 + t − 2*t2)
            // f0(t) = (1 – 5/2 * t )
            // f1(t) = t/2 * (1 + 4*t − 3*t 2)
            // f2(t) = t2/2 * (t - 1)

            double t = 0.01;
            // With tension t, this cardinal form interpolates between startPoint (u = 0) and
            // endPoint (u = 1); t = 0.01 keeps tangents very small, far below the Catmull-Rom
            // value of 0.5.
            return p0 * (2 * t * u * u - t * u * u * u - t * u) + p1 * ((2 - t) * u * u * u + (t - 3) * u * u + 1) + p2 * ((t - 2) * u * u * u + (3 - 2 * t) * u * u + t * u) + p3 * (t * u * u * u - t * u * u);
        }
    }

    public class Curve4Point2
    {
        // CatmulRom Spline Technique

        // 제어점 네 개
        public Complex P0, P1, P2, P3;

        /// <summary>
        /// P0, P1 and P2 all start at p2, so the first segment is degenerate until enough AddPoint
        /// calls fill the window.
        /// </summary>
        public Curve4Point2(Complex p2, Complex p3)
        {
            this.P0 = p2;
            P1 = p2;
            P2 = p2;
            P3 = p3;
        }

        public void AddPoint(Complex p3)
        {
            this.P0 = P1;
            P1 = P2;
            P2 = P3;
            P3 = p3;
        }

        // 베지어 곡선의 정의 (t=u)
        private Complex InterpolateBezier(Complex p0, Complex p1, Complex p2, Complex p3, double u)
        {
            return p0 * (1.0f - u) * (1.0f - u) * (1.0f - u) +
                   p1 * 3.0f * (1.0f - u) * (1.0f - u) * u +
                   p2 * 3.0f * (1.0f - u) * u * u +
                   p3 * u * u * u;
        }

        // 캣멀롬 스플라인은 베지어 곡선의 형태로 바꿔서 간편화가 가능하다.
        // 캣멀롬 스플라인을 베지어 곡선의 형태로 바꾸기 위한 방정식.
        // t = 0 ~ 1 : u와 같은 의미
        public Complex InterpolateCardinalSpline(double u)
        {
            // Each Bezier inner control point is placed s times the neighbour chord away from its
            // end point; Catmull-Rom would use 1/6, so s gives a tighter curve.
            double s = 0.11666666716337204;
            Complex ap1 = (P2 - P0) * s + P1;
            // (P1 - P3) points backward from P2, giving the incoming tangent at the segment end.
            Complex ap2 = (P1 - P3) * s + P2;

            // The returned point runs from P1 at u = 0 to P2 at u = 1.
            return InterpolateBezier(P1, ap1, ap2, P2, u);
        }
    }
}

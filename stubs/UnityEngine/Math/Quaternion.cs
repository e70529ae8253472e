// Engine stand-in: UnityEngine.Quaternion, the real formulas, no rendering.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Quaternion
    {
        public const float kEpsilon = 1E-06f;

        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return x;
                    case 1: return y;
                    case 2: return z;
                    case 3: return w;
                    default: throw new IndexOutOfRangeException("Invalid Quaternion index!");
                }
            }
            set
            {
                switch (index)
                {
                    case 0: x = value; break;
                    case 1: y = value; break;
                    case 2: z = value; break;
                    case 3: w = value; break;
                    default: throw new IndexOutOfRangeException("Invalid Quaternion index!");
                }
            }
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public void Set(float new_x, float new_y, float new_z, float new_w) { x = new_x; y = new_y; z = new_z; w = new_w; }

        // Euler angles in degrees, Unity's ZXY convention: rotate about z, then x, then y.
        public Vector3 eulerAngles
        {
            get { return ToEulerDegrees(this); }
            set { this = Euler(value.x, value.y, value.z); }
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            double hx = x * Math.PI / 360.0, hy = y * Math.PI / 360.0, hz = z * Math.PI / 360.0;
            double cx = Math.Cos(hx), sx = Math.Sin(hx);
            double cy = Math.Cos(hy), sy = Math.Sin(hy);
            double cz = Math.Cos(hz), sz = Math.Sin(hz);
            // q = qy * qx * qz
            return new Quaternion(
                (float)(cy * sx * cz + sy * cx * sz),
                (float)(sy * cx * cz - cy * sx * sz),
                (float)(cy * cx * sz - sy * sx * cz),
                (float)(cy * cx * cz + sy * sx * sz));
        }

        public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            double mag = Math.Sqrt((double)axis.x * axis.x + (double)axis.y * axis.y + (double)axis.z * axis.z);
            if (mag < 1E-06) return identity;
            double half = angle * Math.PI / 360.0;
            double s = Math.Sin(half) / mag;
            return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(half));
        }

        public void ToAngleAxis(out float angle, out Vector3 axis)
        {
            Quaternion q = NormalizeSafe(this);
            double sqrLength = (double)q.x * q.x + (double)q.y * q.y + (double)q.z * q.z;
            if (sqrLength > 1E-12)
            {
                double w = Math.Max(-1.0, Math.Min(1.0, (double)q.w));
                angle = (float)(2.0 * Math.Acos(w) * (180.0 / Math.PI));
                double inv = 1.0 / Math.Sqrt(sqrLength);
                axis = new Vector3((float)(q.x * inv), (float)(q.y * inv), (float)(q.z * inv));
            }
            else
            {
                angle = 0f;
                axis = new Vector3(1f, 0f, 0f);
            }
        }

        public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }

        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            double fx = forward.x, fy = forward.y, fz = forward.z;
            double fmag = Math.Sqrt(fx * fx + fy * fy + fz * fz);
            // A zero forward vector returns identity silently here; Unity also returns identity
            // but logs the "Look rotation viewing vector is zero" message.
            if (fmag < Vector3.kEpsilon) return identity; // "Look rotation viewing vector is zero"
            fx /= fmag; fy /= fmag; fz /= fmag;

            // right = Cross(up, forward)
            double rx = upwards.y * fz - upwards.z * fy;
            double ry = upwards.z * fx - upwards.x * fz;
            double rz = upwards.x * fy - upwards.y * fx;
            double rmag = Math.Sqrt(rx * rx + ry * ry + rz * rz);
            if (rmag < Vector3.kEpsilon)
            {
                // Up parallel to forward: Unity falls back to the from-to rotation of the z axis.
                return FromToRotation(Vector3.forward, new Vector3((float)fx, (float)fy, (float)fz));
            }
            rx /= rmag; ry /= rmag; rz /= rmag;
            // up = Cross(forward, right)
            double ux = fy * rz - fz * ry;
            double uy = fz * rx - fx * rz;
            double uz = fx * ry - fy * rx;
            // Columns: right, up, forward.
            return FromMatrix(rx, ux, fx, ry, uy, fy, rz, uz, fz);
        }

        public void SetLookRotation(Vector3 view) { this = LookRotation(view); }
        public void SetLookRotation(Vector3 view, Vector3 up) { this = LookRotation(view, up); }

        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            double ax = fromDirection.x, ay = fromDirection.y, az = fromDirection.z;
            double bx = toDirection.x, by = toDirection.y, bz = toDirection.z;
            double am = Math.Sqrt(ax * ax + ay * ay + az * az), bm = Math.Sqrt(bx * bx + by * by + bz * bz);
            if (am < 1E-12 || bm < 1E-12) return identity;
            ax /= am; ay /= am; az /= am; bx /= bm; by /= bm; bz /= bm;
            double d = ax * bx + ay * by + az * bz;
            if (d >= 1.0 - 1E-12) return identity;
            if (d <= -1.0 + 1E-12)
            {
                // Opposite directions: half turn about an axis perpendicular to "from", picked like
                // Unity's Moller-Hughes construction (basis axis least aligned with "from").
                double px = Math.Abs(ax), py = Math.Abs(ay), pz = Math.Abs(az);
                double ex = 0, ey = 0, ez = 0;
                if (px < py) { if (px < pz) ex = 1; else ez = 1; }
                else { if (py < pz) ey = 1; else ez = 1; }
                // axis = Cross(from, e)
                double cx = ay * ez - az * ey, cy = az * ex - ax * ez, cz = ax * ey - ay * ex;
                double cm = Math.Sqrt(cx * cx + cy * cy + cz * cz);
                return new Quaternion((float)(cx / cm), (float)(cy / cm), (float)(cz / cm), 0f);
            }
            double qx = ay * bz - az * by, qy = az * bx - ax * bz, qz = ax * by - ay * bx, qw = 1.0 + d;
            double qm = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
            return new Quaternion((float)(qx / qm), (float)(qy / qm), (float)(qz / qm), (float)(qw / qm));
        }

        public void SetFromToRotation(Vector3 fromDirection, Vector3 toDirection) { this = FromToRotation(fromDirection, toDirection); }

        public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

        public static float Angle(Quaternion a, Quaternion b)
        {
            float dot = Dot(a, b);
            // Unity returns 0 when the absolute dot exceeds 1 - kEpsilon, the same test that ==
            // uses. This stub always takes the arccos, so rotations that compare equal can still
            // give a small nonzero angle.
            return Mathf.Acos(Mathf.Min(Mathf.Abs(dot), 1f)) * 2f * Mathf.Rad2Deg;
        }

        public static Quaternion Inverse(Quaternion rotation)
        {
            return new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w);
        }

        public static Quaternion Slerp(Quaternion from, Quaternion to, float t)
        {
            t = Mathf.Clamp01(t);
            float dot = Dot(from, to);
            Quaternion tmp = to;
            if (dot < 0f)
            {
                dot = -dot;
                tmp = new Quaternion(-to.x, -to.y, -to.z, -to.w);
            }
            if (dot < 0.95f)
            {
                double angle = Math.Acos(dot);
                double sinadiv = 1.0 / Math.Sin(angle);
                double sinat = Math.Sin(angle * t);
                double sinaomt = Math.Sin(angle * (1.0 - t));
                return new Quaternion(
                    (float)((from.x * sinaomt + tmp.x * sinat) * sinadiv),
                    (float)((from.y * sinaomt + tmp.y * sinat) * sinadiv),
                    (float)((from.z * sinaomt + tmp.z * sinat) * sinadiv),
                    (float)((from.w * sinaomt + tmp.w * sinat) * sinadiv));
            }
            return Lerp(from, tmp, t);
        }

        public static Quaternion Lerp(Quaternion from, Quaternion to, float t)
        {
            t = Mathf.Clamp01(t);
            Quaternion r;
            if (Dot(from, to) < 0f)
                r = new Quaternion(from.x + t * (-to.x - from.x), from.y + t * (-to.y - from.y),
                                   from.z + t * (-to.z - from.z), from.w + t * (-to.w - from.w));
            else
                r = new Quaternion(from.x + t * (to.x - from.x), from.y + t * (to.y - from.y),
                                   from.z + t * (to.z - from.z), from.w + t * (to.w - from.w));
            return NormalizeSafe(r);
        }

        public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
        {
            float angle = Angle(from, to);
            if (angle == 0f) return to;
            float t = Mathf.Min(1f, maxDegreesDelta / angle);
            // Unity steps with SlerpUnclamped, so a negative maxDegreesDelta turns away from "to".
            // Here t is clamped to 0 inside Slerp, so any negative delta stays at "from".
            return Slerp(from, to, t);
        }

        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            return new Quaternion(
                lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
                lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            float x2 = rotation.x * 2f;
            float y2 = rotation.y * 2f;
            float z2 = rotation.z * 2f;
            float xx2 = rotation.x * x2;
            float yy2 = rotation.y * y2;
            float zz2 = rotation.z * z2;
            float xy2 = rotation.x * y2;
            float xz2 = rotation.x * z2;
            float yz2 = rotation.y * z2;
            float wx2 = rotation.w * x2;
            float wy2 = rotation.w * y2;
            float wz2 = rotation.w * z2;
            Vector3 result;
            result.x = (1f - (yy2 + zz2)) * point.x + (xy2 - wz2) * point.y + (xz2 + wy2) * point.z;
            result.y = (xy2 + wz2) * point.x + (1f - (xx2 + zz2)) * point.y + (yz2 - wx2) * point.z;
            result.z = (xz2 - wy2) * point.x + (yz2 + wx2) * point.y + (1f - (xx2 + yy2)) * point.z;
            return result;
        }

        public static bool operator ==(Quaternion lhs, Quaternion rhs) { return Dot(lhs, rhs) > 0.999999f; }
        public static bool operator !=(Quaternion lhs, Quaternion rhs) { return !(lhs == rhs); }

        public override bool Equals(object other)
        {
            if (!(other is Quaternion)) return false;
            Quaternion q = (Quaternion)other;
            return x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
        }

        public string ToString(string format)
        {
            IFormatProvider c = CultureInfo.InvariantCulture;
            return string.Format(c, "({0}, {1}, {2}, {3})", x.ToString(format, c), y.ToString(format, c), z.ToString(format, c), w.ToString(format, c));
        }

        // ---- helpers ----

        internal static Quaternion NormalizeSafe(Quaternion q)
        {
            double mag = Math.Sqrt((double)q.x * q.x + (double)q.y * q.y + (double)q.z * q.z + (double)q.w * q.w);
            if (mag < 1E-06) return identity;
            return new Quaternion((float)(q.x / mag), (float)(q.y / mag), (float)(q.z / mag), (float)(q.w / mag));
        }

        // Rotation matrix (row-major m[row][col]) to quaternion, Shoemake's method.
        private static Quaternion FromMatrix(double m00, double m01, double m02,
                                             double m10, double m11, double m12,
                                             double m20, double m21, double m22)
        {
            double trace = m00 + m11 + m22;
            double qx, qy, qz, qw;
            if (trace > 0.0)
            {
                double s = Math.Sqrt(trace + 1.0);
                qw = 0.5 * s;
                s = 0.5 / s;
                qx = (m21 - m12) * s;
                qy = (m02 - m20) * s;
                qz = (m10 - m01) * s;
            }
            else if (m00 >= m11 && m00 >= m22)
            {
                double s = Math.Sqrt(1.0 + m00 - m11 - m22);
                qx = 0.5 * s;
                s = 0.5 / s;
                qy = (m01 + m10) * s;
                qz = (m02 + m20) * s;
                qw = (m21 - m12) * s;
            }
            else if (m11 >= m22)
            {
                double s = Math.Sqrt(1.0 + m11 - m00 - m22);
                qy = 0.5 * s;
                s = 0.5 / s;
                qx = (m01 + m10) * s;
                qz = (m12 + m21) * s;
                qw = (m02 - m20) * s;
            }
            else
            {
                double s = Math.Sqrt(1.0 + m22 - m00 - m11);
                qz = 0.5 * s;
                s = 0.5 / s;
                qx = (m02 + m20) * s;
                qy = (m12 + m21) * s;
                qw = (m10 - m01) * s;
            }
            double mag = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
            return new Quaternion((float)(qx / mag), (float)(qy / mag), (float)(qz / mag), (float)(qw / mag));
        }

        // Quaternion -> matrix -> ZXY Euler angles (M = Ry * Rx * Rz), degrees in [0, 360).
        private static Vector3 ToEulerDegrees(Quaternion rotation)
        {
            double qx = rotation.x, qy = rotation.y, qz = rotation.z, qw = rotation.w;
            double mag = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
            if (mag < 1E-06) return Vector3.zero;
            qx /= mag; qy /= mag; qz /= mag; qw /= mag;

            double m00 = 1.0 - 2.0 * (qy * qy + qz * qz);
            double m01 = 2.0 * (qx * qy - qw * qz);
            double m02 = 2.0 * (qx * qz + qw * qy);
            double m10 = 2.0 * (qx * qy + qw * qz);
            double m11 = 1.0 - 2.0 * (qx * qx + qz * qz);
            double m12 = 2.0 * (qy * qz - qw * qx);
            double m22 = 1.0 - 2.0 * (qx * qx + qy * qy);

            double cosX = Math.Sqrt(m02 * m02 + m22 * m22);
            double ex, ey, ez;
            if (cosX > 1E-06)
            {
                ex = Math.Atan2(-m12, cosX);
                ey = Math.Atan2(m02, m22);
                ez = Math.Atan2(m10, m11);
            }
            else if (m12 < 0.0)
            {
                // x = +90: only y - z is defined.
                ex = Math.PI * 0.5;
                ey = Math.Atan2(m01, m00);
                ez = 0.0;
            }
            else
            {
                // x = -90: only y + z is defined.
                ex = -Math.PI * 0.5;
                ey = Math.Atan2(-m01, m00);
                ez = 0.0;
            }
            const double r2d = 180.0 / Math.PI;
            return new Vector3(MakePositive(ex * r2d), MakePositive(ey * r2d), MakePositive(ez * r2d));
        }

        private static float MakePositive(double deg)
        {
            deg = deg % 360.0 + 0.0; // + 0.0 turns -0 into +0
            if (deg < 0.0) deg += 360.0;
            float f = (float)deg;
            if (f >= 360f - 1E-04f) f = 0f;
            return f;
        }
    }
}

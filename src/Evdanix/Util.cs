using UnityEngine;

namespace Evdanix
{
    /// <summary>
    /// 공용 유틸 함수 모음
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Unit vector for an angle in degrees measured from up, positive to the right: 80 is
        /// up-right, -80 up-left, 100 down-right.
        /// </summary>
        public static Vector2 Vector2FromAngle(float angle_)
        {
            float radian = angle_ * Mathf.Deg2Rad;
            return new Vector2(Mathf.Sin(radian), Mathf.Cos(radian));
        }

        /// <summary>
        /// Unsigned angle between two vectors in degrees, 0 to 180.
        /// </summary>
        public static float ContAngle(Vector3 from_, Vector3 to_)
        {
            return Vector3.Angle(from_, to_);
        }

        /// <summary>
        /// Parses "x,y,z"; missing parts are 0.
        /// </summary>
        public static Vector3 StringToVector3(string text_)
        {
            string[] parts = text_.Split(',');
            float[] values = new float[3];
            for (int i = 0; i < parts.Length && i < 3; ++i)
            {
                values[i] = float.Parse(parts[i].Trim(), System.Globalization.CultureInfo.InvariantCulture);
            }
            return new Vector3(values[0], values[1], values[2]);
        }

        /// <summary>
        /// Number of decimal digits; 0 has one.
        /// </summary>
        public static int GetCipher(int number_)
        {
            int cipher = 1;
            for (long n = System.Math.Abs((long)number_) / 10; n > 0; n /= 10)
            {
                ++cipher;
            }
            return cipher;
        }

        /// <summary>
        /// The cipher_-th digit counted from the right, starting at 1 (the ones digit).
        /// </summary>
        public static int GetCipherNum(int number_, int cipher_)
        {
            long n = System.Math.Abs((long)number_);
            for (int i = 1; i < cipher_; ++i)
            {
                n /= 10;
            }
            return (int)(n % 10);
        }
    }
}

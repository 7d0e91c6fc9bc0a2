// Stand-in for DALTETEC.Math.DALTETECEasing (studio library): Penner easing, t = elapsed time, b = start, c = change, d = duration.
namespace DALTETEC.Math
{
    public static class DALTETECEasing
    {
        public static float EaseInQuad(float t, float b, float c, float d)
        {
            t /= d;
            return c * t * t + b;
        }

        public static float EaseOutCubic(float t, float b, float c, float d)
        {
            t = t / d - 1f;
            return c * (t * t * t + 1f) + b;
        }

        public static float EaseInOutCirc(float t, float b, float c, float d)
        {
            t /= d / 2f;
            if (t < 1f)
            {
                return -c / 2f * ((float)System.Math.Sqrt(1f - t * t) - 1f) + b;
            }
            t -= 2f;
            return c / 2f * ((float)System.Math.Sqrt(1f - t * t) + 1f) + b;
        }

        public static float EaseInBounce(float t, float b, float c, float d)
        {
            return c - EaseOutBounce(d - t, 0f, c, d) + b;
        }

        private static float EaseOutBounce(float t, float b, float c, float d)
        {
            t /= d;
            if (t < 1f / 2.75f)
            {
                return c * (7.5625f * t * t) + b;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return c * (7.5625f * t * t + 0.75f) + b;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return c * (7.5625f * t * t + 0.9375f) + b;
            }
            t -= 2.625f / 2.75f;
            return c * (7.5625f * t * t + 0.984375f) + b;
        }
    }
}

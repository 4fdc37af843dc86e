using System;

namespace ActionList
{
    /// <summary>
    /// A set of functions that dictate how interpolation occurs over a certain time.
    /// </summary>
    public static class EaseFunctions
    {
        /// <summary>
        /// Linear easing - pretty much just sane interpolation.
        /// </summary>
        public static float Linear(float t)
        {
            return t;
        }

        /// <summary>
        /// Stays slow for most of the animation, then speeds up at the end.
        /// </summary>
        public static float QuadIn(float t)
        {
            // t = 0.5 gives 0.25.
            return t * t;
        }

        /// <summary>
        /// Gets the result of animating at the speed of a quadratic out, up to a certain t.
        /// </summary>
        public static float QuadOut(float t)
        {
            // This mirrors QuadIn. t = 0.5 gives 1 - 0.25 = 0.75.
            t = 1 - t;
            t = 1 - t * t;
            return t;
        }

        /// <summary>
        /// Gets the result of animation at spanning the smooth part of a sine curve.
        /// </summary>
        /// <remarks>
        /// This isn't actually even what you want for ease-in-ease-out animations, but it loosely scales
        /// between the speed of the second phase of a quadratic out and the third phase of a quadratic in,
        /// so I thought it'd be appropriate to name it this way.
        /// </remarks>
        /// <param name="t"></param>
        /// <returns></returns>
        public static float SineInOut(float t)
        {
            double ret = t;
            // Maps 0..1 onto -pi/2..pi/2, the rising half of the sine curve.
            ret = (ret - 0.5) * Math.PI;
            ret = Math.Sin(ret);
            // Rescales -1..1 to 0..1, so t = 0, 0.5 and 1 give 0, 0.5 and 1.
            ret = (ret + 1) / 2;
            return (float)ret;
        }
    }
}

// Stand-in for HOTween's easing (EaseType and the curves behind it): the usual easing equations,
// written for this project from their maths, not HOTween's code.
using System;

namespace Holoville.HOTween
{
    public enum EaseType
    {
        Linear,
        EaseInSine,
        EaseOutSine,
        EaseInOutSine,
        EaseInQuad,
        EaseOutQuad,
        EaseInOutQuad,
        EaseInCubic,
        EaseOutCubic,
        EaseInOutCubic,
        EaseInQuart,
        EaseOutQuart,
        EaseInOutQuart,
        EaseInQuint,
        EaseOutQuint,
        EaseInOutQuint,
        EaseInExpo,
        EaseOutExpo,
        EaseInOutExpo,
        EaseInCirc,
        EaseOutCirc,
        EaseInOutCirc,
        EaseInElastic,
        EaseOutElastic,
        EaseInOutElastic,
        EaseInBack,
        EaseOutBack,
        EaseInOutBack,
        EaseInBounce,
        EaseOutBounce,
        EaseInOutBounce
    }

    internal static class Easing
    {
        private const double Back = 1.70158;

        // t in [0, 1] -> eased progress (0 at 0, 1 at 1; Back and Elastic overshoot in between).
        public static float Evaluate(EaseType ease, float time)
        {
            double t = time;
            if (t <= 0.0)
            {
                return 0f;
            }
            if (t >= 1.0)
            {
                return 1f;
            }
            switch (ease)
            {
                case EaseType.EaseInSine: return (float)(1.0 - Math.Cos(t * Math.PI / 2.0));
                case EaseType.EaseOutSine: return (float)Math.Sin(t * Math.PI / 2.0);
                case EaseType.EaseInOutSine: return (float)(-(Math.Cos(Math.PI * t) - 1.0) / 2.0);
                case EaseType.EaseInQuad: return (float)In(t, 2);
                case EaseType.EaseOutQuad: return (float)Out(t, 2);
                case EaseType.EaseInOutQuad: return (float)InOut(t, 2);
                case EaseType.EaseInCubic: return (float)In(t, 3);
                case EaseType.EaseOutCubic: return (float)Out(t, 3);
                case EaseType.EaseInOutCubic: return (float)InOut(t, 3);
                case EaseType.EaseInQuart: return (float)In(t, 4);
                case EaseType.EaseOutQuart: return (float)Out(t, 4);
                case EaseType.EaseInOutQuart: return (float)InOut(t, 4);
                case EaseType.EaseInQuint: return (float)In(t, 5);
                case EaseType.EaseOutQuint: return (float)Out(t, 5);
                case EaseType.EaseInOutQuint: return (float)InOut(t, 5);
                case EaseType.EaseInExpo: return (float)Math.Pow(2.0, 10.0 * t - 10.0);
                case EaseType.EaseOutExpo: return (float)(1.0 - Math.Pow(2.0, -10.0 * t));
                case EaseType.EaseInOutExpo:
                    return (float)(t < 0.5 ? Math.Pow(2.0, 20.0 * t - 10.0) / 2.0 : (2.0 - Math.Pow(2.0, -20.0 * t + 10.0)) / 2.0);
                case EaseType.EaseInCirc: return (float)(1.0 - Math.Sqrt(1.0 - t * t));
                case EaseType.EaseOutCirc: return (float)Math.Sqrt(1.0 - (t - 1.0) * (t - 1.0));
                case EaseType.EaseInOutCirc:
                    return (float)(t < 0.5
                        ? (1.0 - Math.Sqrt(1.0 - 4.0 * t * t)) / 2.0
                        : (Math.Sqrt(1.0 - Math.Pow(-2.0 * t + 2.0, 2.0)) + 1.0) / 2.0);
                case EaseType.EaseInElastic: return (float)(1.0 - OutElastic(1.0 - t));
                case EaseType.EaseOutElastic: return (float)OutElastic(t);
                case EaseType.EaseInOutElastic:
                    return (float)(t < 0.5 ? (1.0 - OutElastic(1.0 - 2.0 * t)) / 2.0 : (1.0 + OutElastic(2.0 * t - 1.0)) / 2.0);
                case EaseType.EaseInBack: return (float)InBack(t, Back);
                case EaseType.EaseOutBack: return (float)(1.0 - InBack(1.0 - t, Back));
                case EaseType.EaseInOutBack:
                    {
                        double s = Back * 1.525;
                        return (float)(t < 0.5 ? InBack(2.0 * t, s) / 2.0 : (2.0 - InBack(2.0 - 2.0 * t, s)) / 2.0);
                    }
                case EaseType.EaseInBounce: return (float)(1.0 - OutBounce(1.0 - t));
                case EaseType.EaseOutBounce: return (float)OutBounce(t);
                case EaseType.EaseInOutBounce:
                    return (float)(t < 0.5 ? (1.0 - OutBounce(1.0 - 2.0 * t)) / 2.0 : (1.0 + OutBounce(2.0 * t - 1.0)) / 2.0);
                default: return (float)t;
            }
        }

        private static double In(double t, int power)
        {
            return Math.Pow(t, power);
        }

        private static double Out(double t, int power)
        {
            return 1.0 - Math.Pow(1.0 - t, power);
        }

        private static double InOut(double t, int power)
        {
            return t < 0.5 ? Math.Pow(2.0 * t, power) / 2.0 : 1.0 - Math.Pow(2.0 - 2.0 * t, power) / 2.0;
        }

        private static double InBack(double t, double s)
        {
            return t * t * ((s + 1.0) * t - s);
        }

        private static double OutElastic(double t)
        {
            if (t <= 0.0)
            {
                return 0.0;
            }
            if (t >= 1.0)
            {
                return 1.0;
            }
            const double period = 0.3;
            return Math.Pow(2.0, -10.0 * t) * Math.Sin((t - period / 4.0) * (2.0 * Math.PI) / period) + 1.0;
        }

        private static double OutBounce(double t)
        {
            const double n = 7.5625;
            const double d = 2.75;
            if (t < 1.0 / d)
            {
                return n * t * t;
            }
            if (t < 2.0 / d)
            {
                t -= 1.5 / d;
                return n * t * t + 0.75;
            }
            if (t < 2.5 / d)
            {
                t -= 2.25 / d;
                return n * t * t + 0.9375;
            }
            t -= 2.625 / d;
            return n * t * t + 0.984375;
        }
    }
}

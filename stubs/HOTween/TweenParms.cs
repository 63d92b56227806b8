// Stand-in for HOTween's TweenParms and TweenDelegate: the settings of one tween, chainable;
// written for this project, not HOTween's code.
using System.Collections.Generic;

namespace Holoville.HOTween
{
    public class TweenDelegate
    {
        public delegate void TweenCallback();
    }

    public class TweenParms
    {
        internal readonly List<TweenProp> Props = new List<TweenProp>();
        internal EaseType EaseType = EaseType.EaseOutQuad;
        internal float DelaySeconds;
        internal TweenDelegate.TweenCallback OnCompleteCallback;

        // endValue: the value the named property or field of the target reaches at the end (added
        // to its start value when isRelative).
        public TweenParms Prop(string propName, object endValue)
        {
            return Prop(propName, endValue, false);
        }

        public TweenParms Prop(string propName, object endValue, bool isRelative)
        {
            Props.Add(new TweenProp(propName, endValue, isRelative));
            return this;
        }

        public TweenParms Ease(EaseType easeType)
        {
            EaseType = easeType;
            return this;
        }

        public TweenParms Delay(float delay)
        {
            DelaySeconds = delay;
            return this;
        }

        public TweenParms OnComplete(TweenDelegate.TweenCallback callback)
        {
            OnCompleteCallback = callback;
            return this;
        }
    }
}

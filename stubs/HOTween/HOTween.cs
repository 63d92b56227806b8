// Stand-in for HOTween's static entry point: HOTween.To starts a Tweener; a hidden MonoBehaviour on
// a GameObject named "HOTween" (created when needed, again after the engine's Reset destroyed it)
// advances every live tweener by Time.deltaTime in its Update. Written for this project, not
// HOTween's code.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
    public static class HOTween
    {
        private static readonly List<Tweener> s_tweeners = new List<Tweener>();
        private static HOTweenDriver s_driver;

        public static Tweener To(object target, float duration, TweenParms parms)
        {
            EnsureDriver();
            Tweener tweener = new Tweener(target, duration, parms ?? new TweenParms());
            s_tweeners.Add(tweener);
            return tweener;
        }

        public static Tweener To(object target, float duration, string propName, object endValue)
        {
            return To(target, duration, new TweenParms().Prop(propName, endValue));
        }

        // The live tweeners of target (nested tweens do not exist here, so includeNestedTweens
        // changes nothing).
        public static List<Tweener> GetTweenersByTarget(object target, bool includeNestedTweens)
        {
            DropIfDriverDestroyed();
            return s_tweeners.FindAll(t => ReferenceEquals(t.target, target));
        }

        public static bool IsTweening(object target)
        {
            return GetTweenersByTarget(target, true).Count > 0;
        }

        // Kills the tweeners of target; returns how many.
        public static int Kill(object target)
        {
            List<Tweener> tweeners = GetTweenersByTarget(target, true);
            foreach (Tweener tweener in tweeners)
            {
                tweener.Kill();
            }
            return tweeners.Count;
        }

        public static int Kill()
        {
            List<Tweener> tweeners = new List<Tweener>(s_tweeners);
            foreach (Tweener tweener in tweeners)
            {
                tweener.Kill();
            }
            return tweeners.Count;
        }

        // Host/tests: the number of live tweeners.
        public static int TweenerCount
        {
            get
            {
                DropIfDriverDestroyed();
                return s_tweeners.Count;
            }
        }

        // Host/tests: kills every tweener and forgets the driver object (destroying it if it lives).
        public static void Reset()
        {
            s_tweeners.Clear();
            if (s_driver != null)
            {
                Object.DestroyImmediate(s_driver.gameObject);
            }
            s_driver = null;
        }

        internal static void Remove(Tweener tweener)
        {
            s_tweeners.Remove(tweener);
        }

        internal static bool IsDestroyedUnityObject(object target)
        {
            Object unityObject = target as Object;
            return !ReferenceEquals(unityObject, null) && unityObject == null;
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tweener tweener in s_tweeners.ToArray())
            {
                tweener.Advance(deltaTime);
            }
        }

        private static void EnsureDriver()
        {
            DropIfDriverDestroyed();
            if (ReferenceEquals(s_driver, null))
            {
                GameObject driverObject = new GameObject("HOTween");
                Object.DontDestroyOnLoad(driverObject);
                s_driver = driverObject.AddComponent<HOTweenDriver>();
            }
        }

        // The engine's Reset destroys every object, the driver too: what it drove is gone.
        private static void DropIfDriverDestroyed()
        {
            if (!ReferenceEquals(s_driver, null) && s_driver == null)
            {
                s_driver = null;
                s_tweeners.Clear();
            }
        }
    }

    internal class HOTweenDriver : MonoBehaviour
    {
        private void Update()
        {
            HOTween.Update(Time.deltaTime);
        }
    }
}

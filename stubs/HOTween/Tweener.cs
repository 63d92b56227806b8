// Stand-in for HOTween's Tweener: one running tween of a target's properties, advanced by the
// HOTween driver each frame; written for this project, not HOTween's code.
using System.Collections;
using System.Collections.Generic;

namespace Holoville.HOTween
{
    public class Tweener
    {
        private readonly List<TweenProp> m_props = new List<TweenProp>();
        private readonly EaseType m_easeType;
        private readonly float m_delay;
        private readonly TweenDelegate.TweenCallback m_onComplete;
        private float m_delayElapsed;
        private bool m_started;

        internal Tweener(object target, float duration, TweenParms parms)
        {
            this.target = target;
            this.duration = duration;
            m_easeType = parms.EaseType;
            m_delay = parms.DelaySeconds;
            m_onComplete = parms.OnCompleteCallback;
            foreach (TweenProp prop in parms.Props)
            {
                if (prop.Bind(target))
                {
                    m_props.Add(prop);
                }
            }
        }

        public object target { get; private set; }
        public float duration { get; private set; }
        public float elapsed { get; private set; }
        public EaseType easeType
        {
            get { return m_easeType; }
        }
        public bool isComplete { get; private set; }
        public bool isPaused { get; private set; }
        public bool destroyed { get; private set; }

        public bool IsComplete
        {
            get { return isComplete; }
        }

        public bool IsTweening(string propName)
        {
            if (destroyed || isComplete)
            {
                return false;
            }
            foreach (TweenProp prop in m_props)
            {
                if (prop.Name == propName)
                {
                    return true;
                }
            }
            return false;
        }

        public void Play()
        {
            isPaused = false;
        }

        public void Pause()
        {
            isPaused = true;
        }

        // Jumps to the end values and completes.
        public void Complete()
        {
            if (destroyed || isComplete)
            {
                return;
            }
            StartIfNeeded();
            elapsed = duration;
            Finish();
        }

        public void Kill()
        {
            if (destroyed)
            {
                return;
            }
            destroyed = true;
            HOTween.Remove(this);
        }

        // For a coroutine: `yield return StartCoroutine(tweener.WaitForCompletion());` ends when
        // the tween completes or is killed.
        public IEnumerator WaitForCompletion()
        {
            while (!isComplete && !destroyed)
            {
                yield return null;
            }
        }

        internal void Advance(float deltaTime)
        {
            if (destroyed || isComplete || isPaused)
            {
                return;
            }
            if (HOTween.IsDestroyedUnityObject(target))
            {
                Kill();
                return;
            }
            if (m_delayElapsed < m_delay)
            {
                m_delayElapsed += deltaTime;
                if (m_delayElapsed < m_delay)
                {
                    return;
                }
                deltaTime = m_delayElapsed - m_delay;
            }
            StartIfNeeded();
            elapsed += deltaTime;
            if (elapsed >= duration)
            {
                elapsed = duration;
                Finish();
                return;
            }
            float eased = Easing.Evaluate(m_easeType, elapsed / duration);
            foreach (TweenProp prop in m_props)
            {
                prop.Apply(target, eased);
            }
        }

        private void StartIfNeeded()
        {
            if (m_started)
            {
                return;
            }
            m_started = true;
            foreach (TweenProp prop in m_props)
            {
                prop.Start(target);
            }
        }

        private void Finish()
        {
            foreach (TweenProp prop in m_props)
            {
                prop.Apply(target, 1f);
            }
            isComplete = true;
            destroyed = true;
            HOTween.Remove(this);
            if (m_onComplete != null)
            {
                m_onComplete();
            }
        }
    }
}

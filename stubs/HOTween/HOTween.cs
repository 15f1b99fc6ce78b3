// Stand-in for HOTween (Holoville.HOTween.HOTween): makes tweens and runs them on the engine's frame loop.
// The first tween made adds a hidden, persistent "HOTween" object whose Update advances every running tween
// and sequence by Time.deltaTime; destroying it (Engine.Reset) drops them all.
using System.Collections.Generic;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
    public class HOTween : MonoBehaviour
    {
        static readonly List<ABSTweenComponent> tweens = new List<ABSTweenComponent>();
        static HOTween it;

        /// <summary>Tweens the named properties of target to the values in parms over duration seconds, starting now.</summary>
        public static Tweener To(object target, float duration, TweenParms parms)
        {
            return new Tweener(target, duration, parms);
        }

        /// <summary>Kills every tween and sequence; returns how many.</summary>
        public static int Kill()
        {
            List<ABSTweenComponent> all = new List<ABSTweenComponent>(tweens);
            foreach (ABSTweenComponent tween in all)
                tween.Kill();
            return all.Count;
        }

        /// <summary>Plays the tweens with the given id; returns how many: none, as no tween made here has an id.</summary>
        public static int Play(string id)
        {
            return 0;
        }

        /// <summary>Rewinds the tweens with the given id; returns how many: none, as no tween made here has an id.</summary>
        public static int Rewind(string id)
        {
            return 0;
        }

        internal static void Add(ABSTweenComponent tween)
        {
            if (it == null)
            {
                GameObject go = new GameObject("HOTween");
                go.hideFlags = HideFlags.HideInHierarchy;
                DontDestroyOnLoad(go);
                it = go.AddComponent<HOTween>();
            }
            if (!tweens.Contains(tween))
                tweens.Add(tween);
        }

        internal static void Remove(ABSTweenComponent tween)
        {
            tweens.Remove(tween);
        }

        void Update()
        {
            foreach (ABSTweenComponent tween in tweens.ToArray())
            {
                if (tween is Tweener tweener && tweener.targetDestroyed)
                    tween.Kill();
                else
                    tween.Update(Time.deltaTime);
            }
        }

        void OnDestroy()
        {
            if (it == this)
                tweens.Clear();
        }
    }
}

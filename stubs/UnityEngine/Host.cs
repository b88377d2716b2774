// Stand-in for Unity's player loop: the host (example, tests) runs frames with Host.RunFrames; each frame
// starts new behaviours, calls Update, steps coroutines and destroys what Destroy scheduled.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<(Object target, float time)> destroys = new List<(Object, float)>();
        static bool inFrame, atEndOfFrame;

        // Runs up to count frames, fewer once until() holds or Application.Quit was called; returns how many ran.
        public static int RunFrames(int count, Func<bool> until = null)
        {
            int run = 0;
            for (; run < count && !Application.quitCalled && (until == null || !until()); run++)
            {
                WWW.WaitForPending(Time.deltaTime);
                Time.frameCount++;
                Time.time += Time.deltaTime;
                inFrame = true;
                MonoBehaviour[] live = GameObject.scene.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
                foreach (MonoBehaviour b in live.Where(b => b.awoken && !b.started && b.isActiveAndEnabled)) b.StartOnce();
                foreach (MonoBehaviour b in live.Where(b => b.started && !b.destroyed && b.isActiveAndEnabled)) b.Call("Update");
                Step(false);
                foreach (var d in destroys.Where(d => d.time <= Time.time + 1e-4f).ToList())
                {
                    destroys.Remove(d);
                    Object.DestroyImmediate(d.target);
                }
                atEndOfFrame = true;
                Step(true);
                inFrame = atEndOfFrame = false;
            }
            return run;
        }

        internal static void ScheduleDestroy(Object target, float delay) { destroys.Add((target, Time.time + delay)); }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner)) c.stopped = true;
        }

        static void Resume(Coroutine c)
        {
            if (c.stopped || c.owner.destroyed || !c.routine.MoveNext())
            {
                c.stopped = true;
                coroutines.Remove(c);
                return;
            }
            object wait = c.routine.Current;
            if (wait is IEnumerator nested) wait = StartCoroutine(c.owner, nested);
            c.waitFrame = Time.frameCount + 1;
            c.waitTime = wait is WaitForSeconds w ? Time.time + w.seconds - 1e-4f : 0f;
            c.endOfFrame = wait is WaitForEndOfFrame ? (inFrame && !atEndOfFrame ? Time.frameCount : Time.frameCount + 1) : -1;
            c.waitFor = wait as Coroutine;
        }

        // Steps each coroutine whose wait is over, again while a finished one releases another.
        static void Step(bool endOfFrame)
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (Coroutine c in coroutines.ToList())
                {
                    bool ready = c.stopped || c.owner.destroyed || (c.waitFor != null ? c.waitFor.stopped
                        : c.endOfFrame >= 0 ? endOfFrame && c.endOfFrame <= Time.frameCount
                        : !endOfFrame && c.waitFrame <= Time.frameCount && c.waitTime <= Time.time);
                    if (!ready) continue;
                    any |= c.waitFor != null;
                    Resume(c);
                }
            }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool stopped;
        internal int waitFrame, endOfFrame;
        internal float waitTime;
        internal Coroutine waitFor;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    public static class Time
    {
        /// <summary>
        /// A fixed step here, where Unity measures each frame: Time.time grows by 0.02 a frame, so
        /// a WaitForSeconds(1) is over after about 50 frames.
        /// </summary>
        public static float deltaTime = 0.02f;
        public static float time;
        public static int frameCount;
    }
}

// Stand-in for the Unity engine (UnityEngine): Time (fixed 1/30 s frame steps, no wall clock),
// coroutines and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time;
        internal static double s_unscaledTime;
        internal static bool s_inFixedStep;
        static float s_deltaTime;
        static float s_unscaledDeltaTime;
        static float s_fixedDeltaTime = Host.FrameTime;
        static float s_timeScale = 1f;
        static int s_frameCount;

        public static float time => (float)s_time;
        public static float deltaTime => s_inFixedStep ? s_fixedDeltaTime : s_deltaTime;
        public static float unscaledDeltaTime => s_unscaledDeltaTime;
        /// <summary>
        /// Advances only by the summed unscaled frame steps, not by the wall clock. In Unity it is
        /// real elapsed time.
        /// </summary>
        public static float realtimeSinceStartup => (float)s_unscaledTime;
        public static float fixedDeltaTime => s_fixedDeltaTime;
        public static int frameCount => s_frameCount;

        public static float timeScale
        {
            get => s_timeScale;
            set
            {
                if (value < 0f || float.IsNaN(value))
                {
                    Debug.LogError("Time.timeScale is out of range. The value cannot be negative.");
                    return;
                }
                s_timeScale = value;
            }
        }

        internal static void Advance()
        {
            s_frameCount++;
            s_unscaledDeltaTime = Host.FrameTime;
            s_unscaledTime += Host.FrameTime;
            s_deltaTime = Host.FrameTime * s_timeScale;
            s_time += s_deltaTime;
            // Here fixedDeltaTime is reset to the frame step times timeScale every frame and has
            // no setter. In Unity it is a set interval that timeScale does not change.
            s_fixedDeltaTime = Host.FrameTime * s_timeScale;
        }

        internal static void ResetState()
        {
            s_time = 0;
            s_unscaledTime = 0;
            s_inFixedStep = false;
            s_deltaTime = 0f;
            s_unscaledDeltaTime = 0f;
            s_fixedDeltaTime = Host.FrameTime;
            s_timeScale = 1f;
            s_frameCount = 0;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal object m_wait;
        internal int m_yieldFrame;
        internal int m_yieldPass;
        internal double m_until;
        internal bool m_done;

        internal Coroutine()
        {
        }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> s_all = new List<Coroutine>();
        // Counts resume passes, so a routine that yields during a pass is not resumed again in it.
        static int s_pass;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (owner.m_destroyed || !Engine.IsActiveLive(owner.m_gameObject))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_owner = owner, m_routine = routine };
            s_all.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_all)
            {
                if (ReferenceEquals(co.m_owner, owner))
                    co.m_done = true;
            }
        }

        static void Advance(Coroutine co)
        {
            object current;
            try
            {
                if (!co.m_routine.MoveNext())
                {
                    Finish(co);
                    return;
                }
                current = co.m_routine.Current;
            }
            catch
            {
                co.m_done = true;
                // The exception goes on to whoever called Start or the resume pass. Unity instead
                // logs a coroutine's exception and stops only that coroutine.
                throw;
            }
            if (co.m_done)
                return;
            co.m_yieldFrame = Time.frameCount;
            co.m_yieldPass = s_pass;
            co.m_wait = current;
            if (current is IEnumerator nested)
            {
                Coroutine child = Start(co.m_owner, nested);
                co.m_wait = child != null && !child.m_done ? child : null;
            }
            else if (current is Coroutine waited && waited.m_done)
            {
                co.m_wait = null;
            }
            else if (current is WaitForSeconds seconds)
            {
                co.m_until = Time.s_time + seconds.m_Seconds;
            }
        }

        // A finished routine wakes at once whoever waits on it.
        static void Finish(Coroutine co)
        {
            co.m_done = true;
            foreach (Coroutine waiter in s_all.ToArray())
            {
                if (!waiter.m_done && ReferenceEquals(waiter.m_wait, co))
                    Advance(waiter);
            }
        }

        static bool Ready(Coroutine co)
        {
            switch (co.m_wait)
            {
                case WaitForEndOfFrame _:
                    return false;
                case Coroutine child:
                    return child.m_done;
                case AsyncOperation op:
                    return op.isDone;
                case WaitForSeconds _:
                    return co.m_yieldFrame < Time.frameCount && Time.s_time + 1e-6 >= co.m_until;
                default:
                    return co.m_yieldFrame < Time.frameCount;
            }
        }

        internal static void ResumeFrame()
        {
            s_pass++;
            foreach (Coroutine co in s_all.ToArray())
            {
                if (!co.m_done && !co.m_owner.m_destroyed && co.m_yieldPass != s_pass && Ready(co))
                    Advance(co);
            }
            s_all.RemoveAll(c => c.m_done);
        }

        internal static void ResumeEndOfFrame()
        {
            s_pass++;
            foreach (Coroutine co in s_all.ToArray())
            {
                if (!co.m_done && !co.m_owner.m_destroyed && co.m_yieldPass != s_pass && co.m_wait is WaitForEndOfFrame)
                    Advance(co);
            }
            s_all.RemoveAll(c => c.m_done);
        }

        internal static void ResetState()
        {
            foreach (Coroutine co in s_all)
                co.m_done = true;
            s_all.Clear();
        }
    }
}

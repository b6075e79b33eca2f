// Stand-in for Unity's coroutine scheduler (Unity engine): steps coroutines and resumes them when their wait is over.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    internal static class Scheduler
    {
        static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            // Unity refuses to start a coroutine on an inactive GameObject and logs an error. This
            // stub starts it anyway and runs its first step.
            Coroutine co = new Coroutine(owner, routine);
            s_Running.Add(co);
            Advance(co);   // the first step runs inside StartCoroutine, as in Unity
            return co;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Running)
            {
                if (ReferenceEquals(co.m_Owner, owner))
                {
                    co.m_Done = true;
                }
            }
        }

        internal static void Reset()
        {
            foreach (Coroutine co in s_Running)
            {
                co.m_Done = true;
            }
            s_Running.Clear();
        }

        // Runs the coroutine until it yields something to wait for, or ends.
        static void Advance(Coroutine co)
        {
            while (!co.m_Done && co.m_Stack.Count > 0)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Engine.ReportException(e);
                    break;
                }
                if (co.m_Done)
                {
                    return;
                }
                if (!moved)
                {
                    co.m_Stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                IEnumerator nested = yielded as IEnumerator;
                if (nested != null)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                SetWait(co, yielded);
                return;
            }
            Finish(co);
        }

        static void SetWait(Coroutine co, object yielded)
        {
            co.m_ReadyFrame = Time.frameCount + 1;
            co.m_WaitOn = null;
            co.m_WaitOp = null;
            co.m_Wait = Coroutine.Wait.NextFrame;
            if (yielded is WaitForSeconds)
            {
                co.m_Wait = Coroutine.Wait.Seconds;
                co.m_Until = Time.s_Time + ((WaitForSeconds)yielded).m_Seconds;
            }
            else if (yielded is WaitForEndOfFrame)
            {
                co.m_Wait = Coroutine.Wait.EndOfFrame;
                co.m_ReadyFrame = Engine.InStep ? Time.frameCount : Time.frameCount + 1;
            }
            else if (yielded is Coroutine)
            {
                co.m_Wait = Coroutine.Wait.Routine;
                co.m_WaitOn = (Coroutine)yielded;
            }
            else if (yielded is AsyncOperation)
            {
                co.m_Wait = Coroutine.Wait.Operation;
                co.m_WaitOp = (AsyncOperation)yielded;
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            co.m_Stack.Clear();
            // Routines waiting on this one go on at once, as Unity resumes a parent when its child ends.
            foreach (Coroutine waiter in s_Running.ToArray())
            {
                if (!waiter.m_Done && waiter.m_Wait == Coroutine.Wait.Routine && ReferenceEquals(waiter.m_WaitOn, co) && OwnerAlive(waiter))
                {
                    waiter.m_WaitOn = null;
                    Advance(waiter);
                }
            }
        }

        static bool OwnerAlive(Coroutine co)
        {
            MonoBehaviour owner = co.m_Owner;
            return !owner.m_Destroyed && (object)owner.m_GameObject != null && owner.m_GameObject.activeInHierarchy;
        }

        // Called twice a frame: after Update (everything but end-of-frame waits) and after LateUpdate.
        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine co in s_Running.ToArray())
            {
                if (co.m_Done)
                {
                    continue;
                }
                if (!OwnerAlive(co))
                {
                    co.m_Done = true;
                    continue;
                }
                if ((co.m_Wait == Coroutine.Wait.EndOfFrame) != endOfFrame || Time.frameCount < co.m_ReadyFrame)
                {
                    continue;
                }
                if (co.m_Wait == Coroutine.Wait.Seconds && Time.s_Time + 1e-6 < co.m_Until)
                {
                    continue;
                }
                if (co.m_Wait == Coroutine.Wait.Routine && co.m_WaitOn != null && !co.m_WaitOn.m_Done)
                {
                    continue;
                }
                if (co.m_Wait == Coroutine.Wait.Operation && !co.m_WaitOp.isDone)
                {
                    continue;
                }
                Advance(co);
            }
            s_Running.RemoveAll(co => co.m_Done);
        }
    }
}

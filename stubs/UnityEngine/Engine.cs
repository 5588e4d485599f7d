// Stand-in driver for the Unity engine's player loop (not a Unity API): Frame, Run and Reset for the start program and tests.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> awakeQueue = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<MonoBehaviour.Invocation> invokes = new List<MonoBehaviour.Invocation>();
        internal static readonly List<(Object target, double time)> destroyQueue = new List<(Object, double)>();
        internal static int buildingTemplate;
        internal static int holdActivation;
        internal static bool inEndOfFrame;
        private static double fixedAccumulator;

        /// <summary>
        /// A frame always lasts this long in game and real time, however long its work took, unlike
        /// Unity, where deltaTime is measured.
        /// </summary>
        public static float FrameTime { get; set; } = 1f / 30f;

        public static bool QuitRequested { get; set; }

        public static void Frame()
        {
            Time.frameCount++;
            Time.frameDelta = FrameTime * Time.timeScale;
            Time.now += Time.frameDelta;
            Time.realNow += FrameTime;
            UnitySynchronizationContext.ExecuteTasks();
            SceneManager.ApplyPending();
            RunStarts();
            fixedAccumulator += Time.frameDelta;
            // Nothing caps the number of fixed steps in one frame, unlike Unity, which limits them
            // through Time.maximumDeltaTime.
            while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.fixedNow += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    SendAll(MonoBehaviour.Message.FixedUpdate);
                    Animator.ApplyRootMotion(Time.fixedDeltaTime);
                }
                finally
                {
                    Time.inFixedStep = false;
                }
            }
            RunStarts();
            SendAll(MonoBehaviour.Message.Update);
            StepCoroutines(false);
            RunInvokes();
            SendAll(MonoBehaviour.Message.LateUpdate);
            inEndOfFrame = true;
            StepCoroutines(true);
            inEndOfFrame = false;
            for (int i = 0; i < destroyQueue.Count; i++)
            {
                if (destroyQueue[i].time <= Time.now)
                {
                    Object target = destroyQueue[i].target;
                    destroyQueue.RemoveAt(i--);
                    DestroyNow(target);
                }
            }
            behaviours.RemoveAll(b => b.isDestroyed);
            coroutines.RemoveAll(c => c.done || c.owner.isDestroyed);
            invokes.RemoveAll(v => v.owner.isDestroyed);
            objects.RemoveAll(o => o.isDestroyed);
        }

        public static void Run(float seconds)
        {
            double end = Time.now + seconds - 1e-6;
            double realEnd = Time.realNow + seconds - 1e-6;
            while (Time.now < end && (Time.timeScale > 0f || Time.realNow < realEnd))
            {
                Frame();
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            behaviours.Clear();
            awakeQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            buildingTemplate = 0;
            holdActivation = 0;
            fixedAccumulator = 0;
            QuitRequested = false;
            SceneManager.Reset();
            Resources.Reset();
            Time.Reset();
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.isDestroyed || mb.gameObject.isTemplate || holdActivation > 0)
            {
                return;
            }
            if (SceneManager.building != null && mb.gameObject.scene.state == SceneManager.building)
            {
                if (!mb.queued)
                {
                    mb.queued = true;
                    awakeQueue.Add(mb);
                }
                return;
            }
            mb.awoken = true;
            behaviours.Add(mb);
            mb.Send(MonoBehaviour.Message.Awake);
            if (!mb.isDestroyed && mb.enabled && mb.gameObject.activeInHierarchy)
            {
                mb.Send(MonoBehaviour.Message.OnEnable);
            }
        }

        internal static void WakeQueued()
        {
            var queue = new List<MonoBehaviour>(awakeQueue);
            awakeQueue.Clear();
            queue.ForEach(mb => mb.queued = false);
            WakeOrEnable(queue);
        }

        internal static void Activated(GameObject go)
        {
            if (go.isTemplate || holdActivation > 0)
            {
                return;
            }
            var found = new List<MonoBehaviour>();
            CollectActive(go, found);
            WakeOrEnable(found);
        }

        private static void CollectActive(GameObject go, List<MonoBehaviour> found)
        {
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour mb && !mb.isDestroyed)
                {
                    found.Add(mb);
                }
            }
            for (int i = 0; i < go.transform.childCount; i++)
            {
                GameObject child = go.transform.GetChild(i).gameObject;
                if (child.activeSelf)
                {
                    CollectActive(child, found);
                }
            }
        }

        private static void WakeOrEnable(List<MonoBehaviour> list)
        {
            var sorted = new List<(int order, int index, MonoBehaviour mb)>();
            for (int i = 0; i < list.Count; i++)
            {
                sorted.Add((list[i].GetType().GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0, i, list[i]));
            }
            sorted.Sort((x, y) => x.order != y.order ? x.order.CompareTo(y.order) : x.index.CompareTo(y.index));
            foreach ((int order, int index, MonoBehaviour mb) entry in sorted)
            {
                MonoBehaviour mb = entry.mb;
                if (mb.isDestroyed || !mb.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (!mb.awoken)
                {
                    Wake(mb);
                }
                else if (mb.enabled)
                {
                    mb.Send(MonoBehaviour.Message.OnEnable);
                }
            }
        }

        internal static void Deactivated(GameObject go)
        {
            if (go.isTemplate)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken && !mb.isDestroyed)
                {
                    mb.StopAllCoroutines();
                    if (mb.enabled)
                    {
                        mb.Send(MonoBehaviour.Message.OnDisable);
                    }
                }
            }
            for (int i = 0; i < go.transform.childCount; i++)
            {
                GameObject child = go.transform.GetChild(i).gameObject;
                if (child.activeSelf)
                {
                    Deactivated(child);
                }
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (target is null || target.isDestroyed)
            {
                return;
            }
            if (target is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    Deactivated(go);
                }
                DestroyTree(go);
                go.transform.Detach();
            }
            else if (target is Component component && !(target is Transform))
            {
                if (component is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.enabled && mb.gameObject.activeInHierarchy)
                    {
                        mb.Send(MonoBehaviour.Message.OnDisable);
                    }
                    mb.Send(MonoBehaviour.Message.OnDestroy);
                }
                component.isDestroyed = true;
                component.gameObject.components.Remove(component);
            }
            else if (!(target is Transform))
            {
                target.isDestroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken && !mb.isDestroyed)
                {
                    mb.Send(MonoBehaviour.Message.OnDestroy);
                }
            }
            for (int i = 0; i < go.transform.childCount; i++)
            {
                DestroyTree(go.transform.GetChild(i).gameObject);
            }
            go.isDestroyed = true;
            go.components.ForEach(c => c.isDestroyed = true);
        }

        private static void RunStarts()
        {
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour mb = behaviours[i];
                if (!mb.started && CanRun(mb))
                {
                    mb.started = true;
                    mb.Send(MonoBehaviour.Message.Start);
                }
            }
        }

        private static bool CanRun(MonoBehaviour mb)
        {
            return !mb.isDestroyed && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        private static void SendAll(MonoBehaviour.Message message)
        {
            int count = behaviours.Count;
            // Behaviours get each message in the order they woke, ignoring DefaultExecutionOrder,
            // unlike Unity, where execution order also orders FixedUpdate, Update and LateUpdate.
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour mb = behaviours[i];
                if (mb.started && CanRun(mb))
                {
                    mb.Send(message);
                }
            }
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.Ready(endOfFrame))
                {
                    c.Step();
                }
            }
        }

        private static void RunInvokes()
        {
            foreach (MonoBehaviour.Invocation invocation in invokes.ToArray())
            {
                while (!invocation.owner.isDestroyed && invocation.due <= Time.now && invokes.Contains(invocation))
                {
                    if (invocation.rate > 0f)
                    {
                        invocation.due += invocation.rate;
                    }
                    else
                    {
                        invokes.Remove(invocation);
                    }
                    try
                    {
                        invocation.method.Invoke(invocation.owner, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException);
                    }
                }
            }
        }
    }
}

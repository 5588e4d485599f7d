// Stand-in for the Unity engine's MonoBehaviour (UnityEngine): script messages found by reflection, coroutines and Invoke timers, working.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Finds each message method once per script type, walking base classes up to MonoBehaviour for
    /// a parameterless instance method, and caches them in an array indexed by the Message value
    /// (Enum.GetNames lists the names by value). Send invokes the cached method, runs an
    /// IEnumerator returned by Start as a coroutine and logs what the method throws. StopCoroutine
    /// and StopAllCoroutines only mark coroutines done.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal enum Message
        {
            Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy
        }

        private static readonly Dictionary<Type, MethodInfo[]> messageCache = new Dictionary<Type, MethodInfo[]>();

        internal bool awoken;
        internal bool queued;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy || isDestroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            Engine.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this)
            {
                routine.done = true;
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.coroutines)
            {
                if (ReferenceEquals(c.owner, this))
                {
                    c.done = true;
                }
            }
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            MethodInfo method = FindMethod(GetType(), methodName);
            if (method == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            Engine.invokes.Add(new Invocation { owner = this, method = method, due = Time.now + time, rate = repeatRate });
        }

        internal void Send(Message message)
        {
            MethodInfo method = Methods(GetType())[(int)message];
            if (method == null)
            {
                return;
            }
            try
            {
                if (method.Invoke(this, null) is IEnumerator routine && message == Message.Start)
                {
                    StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo m = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }

        private static MethodInfo[] Methods(Type type)
        {
            lock (messageCache)
            {
                if (!messageCache.TryGetValue(type, out MethodInfo[] methods))
                {
                    string[] names = Enum.GetNames(typeof(Message));
                    methods = new MethodInfo[names.Length];
                    for (int i = 0; i < names.Length; i++)
                    {
                        methods[i] = FindMethod(type, names[i]);
                    }
                    messageCache[type] = methods;
                }
                return methods;
            }
        }

        internal sealed class Invocation
        {
            public MonoBehaviour owner;
            public MethodInfo method;
            public double due;
            public float rate;
        }
    }
}

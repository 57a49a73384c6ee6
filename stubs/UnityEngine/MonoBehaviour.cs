// Stand-in for the Unity engine's MonoBehaviour (UnityEngine), written for this project's callers.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine) { return Start(routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName, value != null);
            var routine = m == null ? null : Engine.Invoke(this, m, value != null, value) as IEnumerator;
            if (routine == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started on " + name);
                return null;
            }
            return Start(routine, methodName);
        }

        Coroutine Start(IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner == null || !owner.activeInHierarchy || destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine, methodName);
            coroutines.Add(c);
            Coroutines.Step(c);
            return c;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.methodName == methodName) Coroutines.Stop(c);
        }

        public void StopCoroutine(Coroutine routine) { if (coroutines.Contains(routine)) Coroutines.Stop(routine); }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray()) Coroutines.Stop(c);
        }

        /// <summary>
        /// A method the target lacks is skipped silently here, unlike Unity, which logs an error.
        /// </summary>
        public void Invoke(string methodName, float time) { Engine.ScheduleInvoke(this, methodName, time); }
    }
}

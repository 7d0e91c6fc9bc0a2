// Stand-in for UnityEngine.MonoBehaviour (Unity engine): coroutines and Invoke; messages are called by Lifecycle.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            object r = Lifecycle.CallMethod(this, methodName, value);
            return StartCoroutine(r as IEnumerator);
        }

        public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, routine); }
        public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, routine); }
        public void StopCoroutine(string methodName) { Coroutines.Stop(this, methodName); }
        public void StopAllCoroutines() { Coroutines.StopAll(this); }

        public void Invoke(string methodName, float time) { Coroutines.Invoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Coroutines.Invoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Coroutines.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Coroutines.CancelInvoke(this, methodName); }
        public bool IsInvoking() { return Coroutines.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return Coroutines.IsInvoking(this, methodName); }

    }
}

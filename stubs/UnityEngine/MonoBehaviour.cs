// Stand-in for UnityEngine.MonoBehaviour (Unity engine): coroutines and Invoke; messages are called by Lifecycle.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // A null routine returns null here, while Unity throws a NullReferenceException.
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

        public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, routine); }
        public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, routine); }
        public void StopAllCoroutines() { Coroutines.StopAll(this); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Coroutines.Invoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Coroutines.CancelInvoke(this, null); }
    }
}

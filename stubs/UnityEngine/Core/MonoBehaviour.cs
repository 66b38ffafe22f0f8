// Stand-in for UnityEngine.MonoBehaviour: the scripts' base class with coroutines, Invoke and print.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);
        public Coroutine StartCoroutine(string methodName) =>
            Coroutines.Start(this, Engine.Call(this, methodName) as IEnumerator);

        public void Invoke(string methodName, float time) => Coroutines.Invoke(this, methodName, time);

        public static void print(object message) => Debug.Log(message);
    }
}

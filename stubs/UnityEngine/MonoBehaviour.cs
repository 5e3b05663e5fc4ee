// Stand-in for UnityEngine.MonoBehaviour (Unity 4): script base with coroutines, Invoke and print.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartCoroutineNamed(routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = EngineCore.FindMessage(GetType(), methodName, value);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
			IEnumerator routine = m.Invoke(this, args) as IEnumerator;
			return StartCoroutineNamed(routine, methodName);
		}

		Coroutine StartCoroutineNamed(IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				return null;
			}
			if (isDestroyed || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine, methodName);
			EngineCore.coroutines.Add(co);
			co.Step();
			return co;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in EngineCore.coroutines)
			{
				if (ReferenceEquals(co.owner, this) && co.methodName == methodName)
				{
					co.done = true;
				}
			}
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in EngineCore.coroutines)
			{
				if (ReferenceEquals(co.owner, this) && co.routine == routine)
				{
					co.done = true;
				}
			}
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && ReferenceEquals(routine.owner, this))
			{
				routine.done = true;
			}
		}

		public void StopAllCoroutines()
		{
			EngineCore.StopCoroutines(this);
		}

		public void Invoke(string methodName, float time)
		{
			EngineCore.invokes.Add(new EngineCore.InvokeEntry(this, methodName, Time.time + time, -1f));
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineCore.invokes.Add(new EngineCore.InvokeEntry(this, methodName, Time.time + time, repeatRate));
		}

		public void CancelInvoke()
		{
			EngineCore.invokes.RemoveAll(e => ReferenceEquals(e.owner, this));
		}

		public void CancelInvoke(string methodName)
		{
			EngineCore.invokes.RemoveAll(e => ReferenceEquals(e.owner, this) && e.methodName == methodName);
		}

		public bool IsInvoking()
		{
			return EngineCore.invokes.Exists(e => ReferenceEquals(e.owner, this));
		}

		public bool IsInvoking(string methodName)
		{
			return EngineCore.invokes.Exists(e => ReferenceEquals(e.owner, this) && e.methodName == methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}

// Stand-in for Unity's coroutine yield types: YieldInstruction, WaitForSeconds (scaled time), Coroutine (a running
// routine that another one can wait on) and AsyncOperation (Application.LoadLevelAsync).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		internal int requestFrame = Time.frameCount;

		public bool isDone
		{
			get { return done; }
		}

		/// <summary>
		/// Only 0 or 1 here; Unity reports intermediate loading progress.
		/// </summary>
		public float progress
		{
			get { return done ? 1f : 0f; }
		}

		public bool allowSceneActivation = true;
		public int priority;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly string methodName;
		internal bool done;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitingOn;
		int resumeFrame;
		float resumeTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
			stack.Push(routine);
		}

		// True when what the routine last yielded is over.
		internal bool IsReady()
		{
			if (waitingOn is WaitForSeconds)
			{
				return Time.time >= resumeTime && Time.frameCount >= resumeFrame;
			}
			Coroutine other = waitingOn as Coroutine;
			if (other != null)
			{
				return other.done;
			}
			AsyncOperation op = waitingOn as AsyncOperation;
			if (op != null)
			{
				return op.isDone;
			}
			return Time.frameCount >= resumeFrame;
		}

		// Runs the routine up to its next yield (nested routines run inside it).
		internal void Step()
		{
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					done = true;
					return;
				}
				if (done)
				{
					return;
				}
				if (!moved)
				{
					stack.Pop();
					if (stack.Count == 0)
					{
						done = true;
					}
					continue;
				}
				object current = top.Current;
				IEnumerator nested = current as IEnumerator;
				if (nested != null)
				{
					stack.Push(nested);
					continue;
				}
				waitingOn = current;
				resumeFrame = Time.frameCount + 1;
				WaitForSeconds wait = current as WaitForSeconds;
				if (wait != null)
				{
					resumeTime = Time.time + wait.seconds;
				}
				return;
			}
		}
	}
}

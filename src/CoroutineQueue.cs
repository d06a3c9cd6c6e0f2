using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the coroutines it is given one after another, in the order given. A coroutine queued while
/// another runs starts when all those before it have finished.
/// </summary>
public class CoroutineQueue : MonoSingleton<CoroutineQueue>
{
	private Queue<IEnumerator> queue = new Queue<IEnumerator>();
	private bool isRunning = false;

	protected CoroutineQueue() { }

	public void Run(IEnumerator coroutine)
	{
		queue.Enqueue(coroutine);

		if (!isRunning)
		{
			isRunning = true;
			StartCoroutine(RunQueue());
		}
	}

	private IEnumerator RunQueue()
	{
		while (queue.Count > 0)
		{
			yield return StartCoroutine(queue.Dequeue());
		}

		isRunning = false;
	}
}

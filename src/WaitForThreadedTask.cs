/*
 * Runs an action on a new thread and lets a coroutine yield on it until the action returns or
 * throws.
 */
using System.Threading;
using UnityEngine;
using System;

internal class WaitForThreadedTask : CustomYieldInstruction {

	bool isRunning;

	public WaitForThreadedTask(Action task, System.Threading.ThreadPriority priority = System.Threading.ThreadPriority.Normal){
		isRunning = true;
		Thread th = new Thread(() => {
			try {
				task();
			} finally {
				// Set in finally, so a throwing task still ends the wait.
				isRunning = false;
			}
		});
		th.Priority = priority;
		th.Start();
	}

	public override bool keepWaiting {
		get{
			return isRunning;
		}
	}
}

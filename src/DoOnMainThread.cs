/*
 * Runs actions queued from any thread on Unity's main thread: callers enqueue into the shared
 * static queue, and each frame's Update drains it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System; 

public class DoOnMainThread : MonoBehaviour
{
    public static readonly ConcurrentQueue<Action> ExecuteOnMainThread = new ConcurrentQueue<Action>();

    public void Update()
    {
        Action action;
        // The loop keeps dequeuing until the queue is empty, so actions enqueued during the drain
        // also run this frame, in enqueue order.
        while (ExecuteOnMainThread.TryDequeue(out action))
        {
            action.Invoke();
        }
    }
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System; 

public class DoOnMainThread : MonoBehaviour
{
    public static readonly Queue<Action> ExecuteOnMainThread = new Queue<Action>();

    public void Update()
    {
        // Actions queued during the drain run in the same frame. If an action throws, the rest
        // wait for the next frame.
        while (ExecuteOnMainThread.Count > 0)
        {
            ExecuteOnMainThread.Dequeue().Invoke();
        }
    }
}

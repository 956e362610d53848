/*
 * Runs actions on the main thread: any thread may queue one, now or after a delay, and the Loom in the
 * scene runs them in its Update. It lives across scene loads.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class Loom : MonoBehaviour
{
    private struct DelayedItem
    {
        public float time;
        public Action action;
    }

    private static readonly List<Action> _actions = new List<Action>();
    private static readonly List<DelayedItem> _delayed = new List<DelayedItem>();
    private static Loom _current;
    private static Thread _mainThread;

    void Awake()
    {
        if (_current != null && _current != this)
        {
            Destroy(gameObject);
            return;
        }
        _current = this;
        _mainThread = Thread.CurrentThread;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Whether the caller is on the main thread (the Loom's; any thread is while there is no Loom to queue on).
    /// </summary>
    public static bool IsMainThread
    {
        get { return _current == null || Thread.CurrentThread == _mainThread; }
    }

    public static void QueueOnMainThread(Action action)
    {
        lock (_actions)
        {
            _actions.Add(action);
        }
    }

    /// <summary>
    /// Runs the action on the main thread once time seconds have passed.
    /// </summary>
    public static void QueueOnMainThread(Action action, float time)
    {
        if (time == 0)
        {
            QueueOnMainThread(action);
            return;
        }
        lock (_delayed)
        {
            // The delay counts from the first frame that sees the item.
            _delayed.Add(new DelayedItem { time = -time, action = action });
        }
    }

    void Update()
    {
        List<Action> now;
        lock (_actions)
        {
            now = new List<Action>(_actions);
            _actions.Clear();
        }
        lock (_delayed)
        {
            for (int i = 0; i < _delayed.Count; i++)
            {
                DelayedItem item = _delayed[i];
                if (item.time < 0)
                {
                    item.time = Time.time - item.time;
                    _delayed[i] = item;
                }
                if (item.time <= Time.time)
                {
                    now.Add(item.action);
                    _delayed.RemoveAt(i--);
                }
            }
        }
        foreach (Action action in now)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}

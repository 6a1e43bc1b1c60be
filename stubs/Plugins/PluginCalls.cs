// Stands in for the native side of the mobile plug-ins delivering its answers to Unity (UnitySendMessage): the plug-in
// stand-ins in this folder queue each answer here and it runs on a later frame (after an optional delay), driven by the
// frame loop. A frame count gone backwards means EngineHost.Reset ran: answers queued before it are dropped.
using System;
using System.Collections.Generic;
using UnityEngine;

static class PluginCalls
{
    struct Call { public int frame; public float time; public Action action; }

    static readonly List<Call> queue = new List<Call>();
    static int lastFrame;

    static PluginCalls() { EngineHost.BeforeUpdate += Run; }

    static void DropIfReset()
    {
        if (Time.frameCount < lastFrame) queue.Clear();
        lastFrame = Time.frameCount;
    }

    internal static void Later(Action action, float seconds = 0f)
    {
        DropIfReset();
        queue.Add(new Call { frame = Time.frameCount, time = Time.time + seconds, action = action });
    }

    static void Run()
    {
        DropIfReset();
        for (int i = 0; i < queue.Count; i++)
        {
            Call c = queue[i];
            if (c.frame >= Time.frameCount || c.time > Time.time) continue;
            queue.RemoveAt(i--);
            try { c.action(); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}

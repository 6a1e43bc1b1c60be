using System;
using System.Collections.Generic;

// Subscribe side of the game's event bus: handlers are kept by event name until their owner is destroyed.
public class NotificationObserver
{
    public static NotificationObserver mInstance = new NotificationObserver();

    private Dictionary<string, List<EventHandler>> handlers = new Dictionary<string, List<EventHandler>>();

    public void AddEventHandler(string name, EventHandler handler)
    {
        if (!handlers.ContainsKey(name))
        {
            handlers.Add(name, new List<EventHandler>());
        }
        handlers[name].Add(handler);
    }

    // Called by NotificationCenter.PostNotification. A handler whose component was destroyed (a left scene,
    // a removed player) is dropped, as Unity treats destroyed objects as null.
    public void Notify(string name, object sender, EventArgs e)
    {
        List<EventHandler> list;
        if (!handlers.TryGetValue(name, out list))
        {
            return;
        }
        list.RemoveAll(h => h.Target is UnityEngine.Object && (UnityEngine.Object)h.Target == null);
        foreach (EventHandler handler in list.ToArray())
        {
            if (!(handler.Target is UnityEngine.Object) || (UnityEngine.Object)handler.Target != null)
            {
                handler(sender, e);
            }
        }
    }
}

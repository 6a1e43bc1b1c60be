using System.Linq;
using System.Reflection;
using UnityEngine;

// A listener that Instantiate copies with its object (as a Unity scene's persistent call): target.method(arg or the event's value).
public class HostCall : MonoBehaviour
{
    public Component target;
    public string method;
    public Object arg;

    public void Call() => Fire(null);
    public void Call(bool value) => Fire(value);
    public void Call(string value) => Fire(value);

    void Fire(object value)
    {
        var m = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
            .First(x => x.Name == method && x.GetParameters().Length <= 1);
        var ps = m.GetParameters();
        object a = arg != null ? arg : value;
        if (ps.Length == 1 && arg is Component c && ps[0].ParameterType == typeof(GameObject)) a = c.gameObject;
        m.Invoke(target, ps.Length == 0 ? null : new[] { a });
    }
}

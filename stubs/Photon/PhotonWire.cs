// Stand-in for the Photon wire protocol (ExitGames.Client.Photon): the Hashtable type and a small type-tagged binary codec
// with length-prefixed frames, shared by the PUN client stand-in and stubs/PhotonServer (compiled into both; no Unity types here).
using System;
using System.Collections.Generic;
using System.IO;
using ExitGames.Client.Photon;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { object v; TryGetValue(key, out v); return v; }
            set { base[key] = value; }
        }
    }
}

// A frame is one op byte followed by codec values. Client -> server ops, then server -> client ops.
internal static class PhotonWire
{
    public const byte Hello = 1, Create = 2, Join = 3, JoinRandom = 4, SetOpen = 5, Instantiate = 6, Destroy = 7, Rpc = 8,
        Serialize = 9, Ping = 10;
    public const byte Welcome = 20, RoomList = 21, Joined = 22, JoinFailed = 23, PlayerJoined = 24, PlayerLeft = 25,
        RoomOpen = 26, Pong = 27;

    // The client adds the Unity value types (Vector2/3, Quaternion) here.
    internal static Func<object, BinaryWriter, bool> WriteExtra;
    internal static Func<byte, BinaryReader, object> ReadExtra;

    public static byte[] Frame(byte op, params object[] values)
    {
        MemoryStream m = new MemoryStream();
        BinaryWriter w = new BinaryWriter(m);
        w.Write(op);
        foreach (object v in values) Write(w, v);
        return m.ToArray();
    }

    // An opaque payload is a frame with op 0.
    public static byte[] Pack(params object[] values) { return Frame(0, values); }

    public static object[] Unpack(byte[] frame)
    {
        BinaryReader r = new BinaryReader(new MemoryStream(frame, 1, frame.Length - 1));
        List<object> l = new List<object>();
        while (r.BaseStream.Position < r.BaseStream.Length) l.Add(Read(r));
        return l.ToArray();
    }

    public static void Write(BinaryWriter w, object v)
    {
        if (v is Enum) v = Convert.ToInt32(v);
        switch (v)
        {
            case null: w.Write((byte)0); break;
            case bool b: w.Write((byte)1); w.Write(b); break;
            case byte b: w.Write((byte)2); w.Write(b); break;
            case int i: w.Write((byte)3); w.Write(i); break;
            case long l: w.Write((byte)4); w.Write(l); break;
            case float f: w.Write((byte)5); w.Write(f); break;
            case double d: w.Write((byte)6); w.Write(d); break;
            case string s: w.Write((byte)7); w.Write(s); break;
            case byte[] a: w.Write((byte)8); w.Write(a.Length); w.Write(a); break;
            case int[] a: w.Write((byte)9); w.Write(a.Length); foreach (int x in a) w.Write(x); break;
            case string[] a: w.Write((byte)10); w.Write(a.Length); foreach (string x in a) w.Write(x ?? ""); break;
            case object[] a: w.Write((byte)11); w.Write(a.Length); foreach (object x in a) Write(w, x); break;
            case Hashtable h:
                w.Write((byte)12); w.Write(h.Count);
                foreach (KeyValuePair<object, object> e in h) { Write(w, e.Key); Write(w, e.Value); }
                break;
            // Types outside these tags, such as short or Dictionary, throw here, though Photon's
            // own protocol serializes them.
            default:
                if (WriteExtra == null || !WriteExtra(v, w)) throw new ArgumentException("Photon cannot send a " + v.GetType());
                break;
        }
    }

    public static object Read(BinaryReader r)
    {
        byte t = r.ReadByte();
        switch (t)
        {
            case 0: return null;
            case 1: return r.ReadBoolean();
            case 2: return r.ReadByte();
            case 3: return r.ReadInt32();
            case 4: return r.ReadInt64();
            case 5: return r.ReadSingle();
            case 6: return r.ReadDouble();
            case 7: return r.ReadString();
            case 8: return r.ReadBytes(r.ReadInt32());
            case 9: { int[] a = new int[r.ReadInt32()]; for (int i = 0; i < a.Length; i++) a[i] = r.ReadInt32(); return a; }
            case 10: { string[] a = new string[r.ReadInt32()]; for (int i = 0; i < a.Length; i++) a[i] = r.ReadString(); return a; }
            case 11: { object[] a = new object[r.ReadInt32()]; for (int i = 0; i < a.Length; i++) a[i] = Read(r); return a; }
            case 12:
            {
                Hashtable h = new Hashtable();
                for (int n = r.ReadInt32(); n > 0; n--) { object k = Read(r); h[k] = Read(r); }
                return h;
            }
        }
        if (ReadExtra == null) throw new InvalidDataException("unknown Photon type tag " + t);
        return ReadExtra(t, r);
    }

    public static void Send(Stream s, byte[] frame)
    {
        byte[] b = new byte[4 + frame.Length];
        BitConverter.GetBytes(frame.Length).CopyTo(b, 0);
        frame.CopyTo(b, 4);
        s.Write(b, 0, b.Length);
    }

    // Null when the stream has ended.
    public static byte[] Receive(Stream s)
    {
        byte[] h = Fill(s, 4);
        return h == null ? null : Fill(s, BitConverter.ToInt32(h, 0));
    }

    static byte[] Fill(Stream s, int n)
    {
        byte[] b = new byte[n];
        for (int o = 0, k; o < n; o += k)
            if ((k = s.Read(b, o, n - o)) <= 0) return null;
        return b;
    }
}

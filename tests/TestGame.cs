using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game in the test process as the example's host does: scenes from its builders, frames without waiting for real time.
public static class TestGame
{
    static readonly string Root = FindRoot();
    static readonly string Config = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;

    static TestGame()
    {
        Environment.SetEnvironmentVariable("GAME_PREFS_FILE", Path.Combine(Path.GetTempPath(), "jbtests-" + Environment.ProcessId + ".prefs"));
        Host.Register();
    }

    // A fresh start: nothing saved, nothing alive, then the scene is built.
    public static void Start(string scene, bool keepPrefs = false)
    {
        PhotonNetwork.Disconnect();
        EngineHost.Reset();
        // As in a new process: the plug-ins' static events are empty and no recorder instance is left over.
        foreach (var t in new[] { typeof(Everyplay), typeof(AndroidInAppPurchaseManager) })
            foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
        EveryplayController.mInstance = null;
        if (!keepPrefs) PlayerPrefs.DeleteAll();
        Host.Start(scene);
    }

    // Frames, with real time for the network to answer, until done (false after the given seconds of real time).
    public static bool Until(Func<bool> done, double seconds = 15)
    {
        var clock = Stopwatch.StartNew();
        while (!done())
        {
            if (clock.Elapsed.TotalSeconds > seconds) return false;
            Host.Frames(Host.Step);
            System.Threading.Thread.Sleep(5);
        }
        return true;
    }

    public static string Run(params string[] commands) => string.Join("\n", commands.Select(Host.Exec));

    public static T Find<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault();

    static string FindRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "Program.sln"))) dir = dir.Parent;
        return dir.FullName;
    }

    static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    static Process Launch(string dll, string address, string prefs)
    {
        var info = new ProcessStartInfo("dotnet", "\"" + dll + "\"") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
        info.Environment["PHOTON_SERVER"] = address;
        if (prefs != null) info.Environment["GAME_PREFS_FILE"] = prefs;
        var p = new Owned { StartInfo = info };
        p.Start();
        return p;
    }

    // A started process that Dispose ends (with its children), so `using var` stops it.
    class Owned : Process
    {
        protected override void Dispose(bool disposing)
        {
            try { if (!HasExited) Kill(true); } catch (InvalidOperationException) { }
            base.Dispose(disposing);
        }
    }

    // The Photon server stand-in on a free loopback port; this process's client is pointed at it. Dispose stops it.
    public static Process StartServer()
    {
        string address = "127.0.0.1:" + FreePort();
        Environment.SetEnvironmentVariable("PHOTON_SERVER", address);
        var server = Launch(Path.Combine(Root, "stubs", "PhotonServer", "bin", Config, "net10.0", "PhotonServer.dll"), address, null);
        server.StandardOutput.ReadLine();
        _ = server.StandardOutput.BaseStream.CopyToAsync(Stream.Null);
        return server;
    }

    // A second player: the example program with its own prefs, fed the given commands; it ends after the last one
    // (read its output then). Dispose ends it.
    public static Process StartPlayer(params string[] commands)
    {
        var player = Launch(Path.Combine(Root, "example", "bin", Config, "net10.0", "Example.dll"),
            Environment.GetEnvironmentVariable("PHOTON_SERVER"), Path.Combine(Path.GetTempPath(), "jbtests-" + Guid.NewGuid() + ".prefs"));
        foreach (var c in commands) player.StandardInput.WriteLine(c);
        player.StandardInput.Close();
        return player;
    }
}

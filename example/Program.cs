using System;
using System.Collections.Concurrent;
using System.Threading;

// Starts the game: the loading scene, then frames in real time; standard input carries the player's touches, one command a line.
public static class Program
{
    public static int Main(string[] args)
    {
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();
        Host.RealTime = true;
        Host.Register();
        UserdataController.SetSceneNameToGo("UIHome"); // a launch leads home, whichever scene the last run went to
        Host.Start(args.Length > 0 ? args[0] : "UILoadingScene");
        while (!lines.IsCompleted)
        {
            if (lines.TryTake(out var line))
            {
                var result = Host.Exec(line);
                if (result != null) Console.WriteLine(result);
            }
            else Host.Frames(Host.Step);
        }
        return 0;
    }
}

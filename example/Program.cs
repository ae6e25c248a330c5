// The start: runs the game's scripts on the stand-in engine, 60 frames a second, taking the
// player's actions from standard input, one a line. Options: --portal URL, --jalrolio URL,
// --data DIR (persistentDataPath).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string portal = "http://127.0.0.1:8000", jalrolio = "http://127.0.0.1:8001", data = "player-data";
            // Options are read in pairs. An unknown option is skipped together with its value, and
            // a last option without a value is ignored.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--portal") portal = args[i + 1];
                else if (args[i] == "--jalrolio") jalrolio = args[i + 1];
                else if (args[i] == "--data") data = args[i + 1];
            }
            var actions = new ConcurrentQueue<string>();
            bool ended = false;
            // Standard input is read on its own thread, so frames keep running while no line has
            // come. Blank lines are dropped, and ended marks the end of input.
            new Thread(() =>
            {
                for (string line; (line = Console.ReadLine()) != null;) if (line.Trim() != "") actions.Enqueue(line);
                ended = true;
            }) { IsBackground = true }.Start();

            Player.Start(portal, jalrolio, data);
            var clock = Stopwatch.StartNew();
            double nextAction = 0;
            while (!Engine.HasQuit)
            {
                // Time is counted in frames, not wall time, so "wait 2" puts the next action 120
                // frames later.
                double now = Engine.FrameCount / 60.0;
                if (now >= nextAction)
                {
                    // The run ends only once input has ended, the queue is empty and the last wait
                    // has passed.
                    if (actions.TryDequeue(out string line))
                    {
                        Console.WriteLine("> " + line);
                        nextAction = now + Player.Do(line);
                    }
                    else if (ended && actions.IsEmpty) break;
                }
                if (Engine.HasQuit) break;
                Engine.Frame();
                // Frame n is due at n*1000/60 ms on the clock. When the loop is ahead it sleeps
                // the difference; when it is behind, frames run back to back until it catches up.
                int ahead = (int)(Engine.FrameCount * 1000 / 60 - clock.ElapsedMilliseconds);
                if (ahead > 0) Thread.Sleep(ahead);
            }
        }
    }
}

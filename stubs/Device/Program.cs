// Stand-in for the device: a console phone that runs the app and reads the user's typed commands.
//
// Usage:  mono Device.exe [--data DIR]      (data folder: --data, else $EVVENIX_DATA, else ./data)
//
// Commands (one per line; IDs are Resource.Id names, case-sensitive):
//   tap ID | type ID TEXT | pick ID N | row ID N CHILD | check ID | seek ID N | date ID YYYY-MM-DD
//   back | gps LAT LNG | marker N | start ACTIVITY [KEY=VALUE ...] | wait SECONDS | screen | quit
//   (seek on a list scrolls until row N is the first one shown: the list raises Scroll, then ScrollStateChanged Idle)
//   (start: an extra whose VALUE is true or false is a boolean extra, any other a string extra)
//
// After the start and after every command the UI loop runs until idle (nothing queued and nothing
// arrived for 0.8 s, at most 30 s); then the screen is printed:
//
//   [crash] System.NullReferenceException: message     an exception thrown by app code on the UI loop
//     at Namespace.Class.Method (...)                   its first stack frame
//   [error] message                                     a command that could not be carried out
//   == ClassName                                        the top activity, or "== (none)"
//     id [Type] "text" (checked) bg=ASSET|(image N bytes) progress=N/MAX date=YYYY-MM-DD url=URL
//       one line per visible view in tree order; plain layouts are not printed, their children
//       are; id is "-" without android:id; each suffix only where it applies; text quoted,
//       newlines written as \n
//       row N:                                          rows of a ListView/Spinner (adapter GetView)
//         id [Type] "text"                              the row's visible views
//     mapView [MapFragment] type=Normal|Satellite|Hybrid|Terrain|None camera=S,W..N,E|camera=LAT,LNG zoom=Z
//       marker N "title" LAT,LNG color=HUE|default
//   [media] playing|paused|stopped SOURCE               media players (video: only on this screen)
//   [media] recording PATH                              a recorder that is recording
//   [intent] ACTION DATA [TYPE] [STREAM]                an intent for another app, since the last print
//   [progress] "message"                                an open progress dialog
//   -- end --
using System;
using System.IO;
using System.Text;

namespace Device
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = null;
            for (int i = 0; i < args.Length; i++)
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            data = data ?? Environment.GetEnvironmentVariable("EVVENIX_DATA") ?? Path.Combine(Directory.GetCurrentDirectory(), "data");

            var stdout = new StreamWriter(Console.OpenStandardOutput(), new UTF8Encoding(false)) { AutoFlush = true };
            Console.SetOut(stdout);
            var stdin = new StreamReader(Console.OpenStandardInput(), new UTF8Encoding(false));

            var phone = new Phone(data);
            stdout.Write(phone.Start());
            string line;
            while ((line = stdin.ReadLine()) != null)
            {
                if (line.Trim() == "quit") break;
                if (line.Trim().Length == 0) continue;
                stdout.Write(phone.Run(line));
            }
            // threads the app started must not keep the phone on
            stdout.Flush();
            Environment.Exit(0);
            return 0;
        }
    }
}

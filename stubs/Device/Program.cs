/*
 * Stands in for the phone: starts the app's launcher activity as Android does, then reads
 * commands on standard input and, after each, once the app is idle, prints the screen.
 * Commands: tap <text> | tap <x> <y> | type <text> | enter | back | camera <image file> |
 * permission grant|deny | wait <ms> | screen | quit. The run ends with the app's last activity.
 */
using System;
using System.IO;
using System.Threading;
using Android.Host;

namespace Device
{
    public static class Program
    {
        public static void Main()
        {
            AndroidHost.Start(AndroidHost.FindLauncher(Path.Combine(AppContext.BaseDirectory, "BraleNia.dll")));
            Console.Write(AndroidHost.Screen());
            string? line;
            while (!AndroidHost.Ended && (line = Console.ReadLine()) != null)
            {
                var parts = line.Trim().Split(' ', 2);
                var argument = parts.Length > 1 ? parts[1] : "";
                switch (parts[0])
                {
                    case "tap":
                        var point = argument.Split(' ');
                        if (point.Length == 2 && float.TryParse(point[0], out var x) && float.TryParse(point[1], out var y))
                            AndroidHost.Tap(x, y);
                        else if (!AndroidHost.Tap(argument))
                            Console.WriteLine($"no view shows \"{argument}\"");
                        break;
                    case "type":
                        AndroidHost.Type(argument);
                        break;
                    case "enter":
                        AndroidHost.Enter();
                        break;
                    case "back":
                        AndroidHost.Back();
                        break;
                    case "camera":
                        AndroidHost.CameraImage = Path.GetFullPath(argument);
                        break;
                    case "permission":
                        AndroidHost.GrantPermissions = argument != "deny";
                        break;
                    case "wait":
                        Thread.Sleep(int.Parse(argument));
                        break;
                    case "screen":
                        break;
                    case "quit":
                        return;
                    default:
                        Console.WriteLine($"unknown command: {parts[0]}");
                        continue;
                }
                AndroidHost.WaitIdle();
                Console.WriteLine($"--- {line}");
                Console.Write(AndroidHost.Ended ? "(the app has ended)\n" : AndroidHost.Screen());
            }
        }
    }
}

// Stand-in for the host program that loads the plug-in: it does the host's part and no more.
// It prints what the plug-in sends and logs, and hands it one notification per input line.
using System;
using Evritra.CoreTelemetryPlugin;

namespace PluginHost
{
    public class Host
    {
        public string Send(string command, string data)
        {
            Console.WriteLine($"Send {command} {data}");
            return null;
        }

        public void LogMessage(int logSeverity, string msg)
        {
            Console.WriteLine($"{(LogSeverity)logSeverity}: {msg}");
        }
    }

    public static class Program
    {
        public static void Main()
        {
            var host = new Host();
            IPluginV1 plugin = new CoreTelemetryPlugin(host);
            plugin.Init();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // The first word is the command, the rest (maybe empty) the data.
                var parts = line.Split(' ', 2);
                var reply = plugin.OnNotification(parts[0], parts.Length > 1 ? parts[1] : "");
                Console.WriteLine($"Reply to '{line}': \"{reply}\"");
            }
            plugin.Stop();
        }
    }
}

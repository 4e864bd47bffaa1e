using System.Reflection;

namespace Evritra.CoreTelemetryPlugin
{
    public enum LogSeverity
    {
        Off = 0, // do not use. 
        Error = 1, /// Error indicates something unexpected occurred that caused a function to fail. The current task cannot be completed because an exception has resulted, which the service team did not plan on. (Connection failed, bad input, resource not found). The service module might continue functioning normally.

        Warning = 2,/// Warning indicates something unexpected occurred, but didn't prevent the current task from completion. Supportability wants to know about this. (Timeout occurred, Retrying network connection).
        Info = 3, /// Information level logging provides the general logging level for tracking the things that app and fw should do. Configuration and other information could be logged.

        Debug = 4, // Debug logging is the level to use when a developer wants additional information to troubleshoot if something goes wrong. This could be information about starting a function, different paths taken or sucessful execution. Debug logging usually adds enough overhead that it is disabled in production.
    } 

    public interface IPluginV1
    {
        void Init();
        string OnNotification(string command, string data);
        void Stop();
    }

    public class CoreTelemetryPlugin : IPluginV1
    {
        private readonly PluginHostInvokerV1 _pluginHost;

        public CoreTelemetryPlugin(object pluginHost)
        {
            _pluginHost = new PluginHostInvokerV1(pluginHost);
		}
        
        public void Init()
        {
            // The reply is discarded, so Init only triggers the status request.
            _pluginHost.Send("Get-UdcStatus", "1234");
		}

        public string OnNotification(string command, string data)
        {
            // Every notification gets an empty reply, whatever the command.
            return "";
        }

        public void Stop()
        {
            _pluginHost.LogMessage((int)LogSeverity.Debug, "Stop message received by CoreTelemetryPlugin");
        }
    }

    
    internal class PluginHostInvokerV1
    {
        private readonly object _pluginHost;
        private readonly MethodInfo _sendMethod;
        private readonly MethodInfo _logMessageMethod;

        public PluginHostInvokerV1(object pluginHost)
        {
            _pluginHost = pluginHost;
            // A null host leaves both methods null, so Send and LogMessage become no-ops. A host
            // with overloads of either name makes GetMethod throw AmbiguousMatchException here.
            var type = _pluginHost?.GetType();
            this._sendMethod = type?.GetMethod("Send");
            this._logMessageMethod = type?.GetMethod("LogMessage");
        }

        public void LogMessage(int logSeverity, string msg)
        {
            // Argument order and types must match the host's LogMessage signature, or Invoke
            // throws.
            object[] args = { logSeverity, msg };
            _logMessageMethod?.Invoke(_pluginHost, args);
        }

        public string Send(string command, string data)
        {
            object[] args = { command, data };
            // Returns null when the host has no Send method or its result is not a string.
            // Exceptions thrown inside the host arrive wrapped in TargetInvocationException.
            return this._sendMethod?.Invoke(_pluginHost, args) as string;
        }
    }
}

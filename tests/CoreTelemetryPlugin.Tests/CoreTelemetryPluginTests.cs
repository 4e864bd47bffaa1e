/*
 * Unit tests drive CoreTelemetryPlugin through its IPluginV1 interface against a RecordingHost,
 * which records each Send and LogMessage call as a string so tests can compare the exact sequence.
 * Each test builds a fresh host and plug-in, calls lifecycle methods, then checks the recorded
 * calls, the return value or the thrown exception.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Xunit;

namespace Evritra.CoreTelemetryPlugin.Tests
{
    // Stands in for the host: records each call the plug-in makes on it.
    public class RecordingHost
    {
        public readonly List<string> Calls = new List<string>();
        /// <summary>
        /// When set, Send throws this exact instance, so a test can check the inner exception by
        /// identity.
        /// </summary>
        public Exception SendThrows;

        public string Send(string command, string data)
        {
            Calls.Add($"Send({command}, {data})");
            // Recording happens before the throw, so a failing Send still appears in Calls.
            if (SendThrows != null) throw SendThrows;
            return null;
        }

        public void LogMessage(int logSeverity, string msg)
        {
            Calls.Add($"LogMessage({logSeverity}, {msg})");
        }
    }

    public class CoreTelemetryPluginTests
    {
        [Fact]
        public void InitSendsTheStatusRequestOnce()
        {
            var host = new RecordingHost();
            IPluginV1 plugin = new CoreTelemetryPlugin(host);
            plugin.Init();
            // This single call, with these arguments, must be the whole recorded history.
            Assert.Equal(new[] { "Send(Get-UdcStatus, 1234)" }, host.Calls);
        }

        [Fact]
        public void OnNotificationRepliesEmptyWithoutCallingTheHost()
        {
            var host = new RecordingHost();
            IPluginV1 plugin = new CoreTelemetryPlugin(host);
            Assert.Equal("", plugin.OnNotification("Ping", "hello"));
            Assert.Empty(host.Calls);
        }

        [Fact]
        public void StopLogsTheStopMessageAtDebug()
        {
            var host = new RecordingHost();
            IPluginV1 plugin = new CoreTelemetryPlugin(host);
            plugin.Stop();
            // Severity is recorded as the int value of LogSeverity.Debug, matching the host's int
            // parameter.
            Assert.Equal(new[] { $"LogMessage({(int)LogSeverity.Debug}, Stop message received by CoreTelemetryPlugin)" }, host.Calls);
        }

        [Fact]
        public void WithoutAHostEveryCallIsANoOp()
        {
            // With a null host, no lifecycle call may throw.
            IPluginV1 plugin = new CoreTelemetryPlugin(null);
            plugin.Init();
            Assert.Equal("", plugin.OnNotification("Ping", ""));
            plugin.Stop();
        }

        [Fact]
        public void AHostSendFailureReachesInitWrapped()
        {
            var failure = new InvalidOperationException("host failed");
            var host = new RecordingHost { SendThrows = failure };
            IPluginV1 plugin = new CoreTelemetryPlugin(host);
            var thrown = Assert.Throws<TargetInvocationException>(() => plugin.Init());
            // Assert.Same checks that the inner exception is the very instance given to the host.
            Assert.Same(failure, thrown.InnerException);
        }
    }
}

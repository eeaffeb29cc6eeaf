// Stands in for Topshelf (the Windows-service host, not served): HostFactory.Run builds the service
// with its settings and runs it in the console until Ctrl+C, then stops it.
using System;
using System.Threading;

namespace Topshelf
{
    public class HostSettings
    {
        /// <summary>"name" or, with an instance name, "name$instance".</summary>
        public string ServiceName { get; internal set; }
    }

    public class ServiceConfigurator<T>
    {
        internal Func<HostSettings, T> Factory;
        internal Action<T> Start;
        internal Action<T> Stop;

        public void ConstructUsing(Func<HostSettings, T> factory)
        {
            Factory = factory;
        }

        public void WhenStarted(Action<T> start)
        {
            Start = start;
        }

        public void WhenStopped(Action<T> stop)
        {
            Stop = stop;
        }
    }

    public class HostConfigurator
    {
        internal Action<HostSettings> Runner;
        internal string ServiceName;
        internal string InstanceName;

        public void Service<T>(Action<ServiceConfigurator<T>> configure)
        {
            var service = new ServiceConfigurator<T>();
            configure(service);
            Runner = settings =>
            {
                var instance = service.Factory(settings);
                service.Start(instance);
                var stopped = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) =>
                {
                    e.Cancel = true;
                    stopped.Set();
                };
                stopped.WaitOne();
                service.Stop(instance);
            };
        }

        /// <summary>
        /// Does nothing here; in Topshelf these three calls set the service account, description
        /// and display name used on install.
        /// </summary>
        public void RunAsLocalSystem()
        {
        }

        public void SetDescription(string description)
        {
        }

        public void SetDisplayName(string displayName)
        {
        }

        public void SetServiceName(string serviceName)
        {
            ServiceName = serviceName;
        }

        public void SetInstanceName(string instanceName)
        {
            InstanceName = instanceName;
        }
    }

    public static class HostFactory
    {
        /// <summary>
        /// Returns no exit code and reads no command-line verbs such as install, unlike Topshelf.
        /// </summary>
        public static void Run(Action<HostConfigurator> configure)
        {
            var host = new HostConfigurator();
            configure(host);
            var settings = new HostSettings
            {
                ServiceName = string.IsNullOrEmpty(host.InstanceName) ? host.ServiceName : host.ServiceName + "$" + host.InstanceName
            };
            host.Runner(settings);
        }
    }
}

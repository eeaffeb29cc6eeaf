/*
 * Keeps a stack of EventHandler delegates on one instance created by the static constructor. That
 * instance subscribes to the DomainUnload and ProcessExit events, and when either fires it calls
 * every registered handler under the same lock, last-added first.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Security;
using System.Runtime.ConstrainedExecution;
using System.Threading;

#pragma warning disable 0649

namespace BelleRo.InfoFile
{
	// Runs the registered handlers when the application domain unloads
	// or the process exits.
	internal class ModuleUninitializer : Stack
	{
		/// <summary>
		/// Shared by AddHandler and the unload callback, so a registration cannot interleave with
		/// handlers being run.
		/// </summary>
		static object @lock;

		internal static ModuleUninitializer _ModuleUninitializer;

        [SecuritySafeCritical]
		internal void AddHandler(EventHandler handler)
		{
			bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
			try 
			{
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockTaken);
                // Prepares the delegate ahead of time so it can be invoked inside the constrained
                // region during shutdown.
                RuntimeHelpers.PrepareDelegate(handler);
				this.Push(handler);
			}
			finally
			{
				if (lockTaken)
					Monitor.Exit(@lock);
			}
		}

        [SecurityCritical]
		static ModuleUninitializer()
		{
            @lock = new Object();
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]
		private ModuleUninitializer()
		{
            // One callback serves both events. The stack is never emptied, so each event that
            // fires runs every handler.
            EventHandler onProcessExit = new EventHandler(this.SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += onProcessExit;
			AppDomain.CurrentDomain.ProcessExit  += onProcessExit;
		}

		[SecurityCritical]
        [PrePrepareMethod]
        private void SingletonDomainUnload(Object source, EventArgs arguments)
		{
			bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
			try 
			{
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockTaken);
                foreach (EventHandler handler in this)
				{
					// A handler that throws stops the remaining ones; the finally block still
					// releases the lock.
					handler(source, arguments);
				}
			}
			finally
			{
				if (lockTaken)
					Monitor.Exit(@lock);
			}
		}
	}
}

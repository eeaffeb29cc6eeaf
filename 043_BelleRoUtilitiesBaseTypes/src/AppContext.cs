using System;
using System.IO;
using System.Reflection;
using System.Threading;

namespace BelleRo.Utilities.BaseTypes {

   /// <summary>
   /// Runs methods in the application context, usually the UI thread. The host application
   /// supplies the ways to get there through Initialize.
   /// </summary>
   /// <remarks>
   /// <para>Until Initialize is called, the calling thread is the application context: every
   /// method runs at once on the caller's thread.</para>
   /// </remarks>
   public static class AppContext {

      private static AppContextCallback s_invoke = _CallDirectly;
      private static AppContextFunctionCallback s_invokeFunction = _CallFunctionDirectly;
      private static AppContextCallback s_invokeAtLowPriority = _CallDirectly;
      private static AppContextCallback s_beginInvoke = _CallDirectly;
      private static AppContextCallback s_beginInvokeAtLowPriority = _CallDirectly;
      private static IExceptionReporter s_reporter;

      /// <summary>
      /// Set on threads that must not wait for the application context.
      /// </summary>
      [ThreadStatic]
      private static bool s_isInvokeProhibited;

      private static readonly System.Threading.SynchronizationContext s_synchronizationContext = new AppContextSynchronizationContext();

      /// <summary>
      /// Set the ways to run methods in the application context.
      /// </summary>
      ///
      /// <param name="invoke">Runs a method and waits for it.</param>
      /// <param name="invokeFunction">Runs a method, waits for it and returns its result.</param>
      /// <param name="invokeAtLowPriority">Runs a method after pending work and waits for it.</param>
      /// <param name="beginInvoke">Queues a method and returns at once.</param>
      /// <param name="beginInvokeAtLowPriority">Queues a method behind pending work and returns at once.</param>
      /// <param name="reporter">Reports failures of the methods that are waited for.</param>
      public static void Initialize(AppContextCallback invoke, AppContextFunctionCallback invokeFunction, AppContextCallback invokeAtLowPriority,
                                    AppContextCallback beginInvoke, AppContextCallback beginInvokeAtLowPriority, IExceptionReporter reporter) {
         s_invoke = invoke;
         s_invokeFunction = invokeFunction;
         s_invokeAtLowPriority = invokeAtLowPriority;
         s_beginInvoke = beginInvoke;
         s_beginInvokeAtLowPriority = beginInvokeAtLowPriority;
         s_reporter = reporter;
         }

      /// <summary>
      /// Get a SynchronizationContext that posts through BeginInvoke.
      /// </summary>
      public static System.Threading.SynchronizationContext SynchronizationContext {
         get {
            return s_synchronizationContext;
            }
         }

      /// <summary>
      /// Run a method in the application context and wait for it.
      /// </summary>
      ///
      /// <exception cref="ContextInvocationException">The method failed; the failure is the inner exception.</exception>
      /// <exception cref="System.InvalidOperationException">Invokes are prohibited from this thread.</exception>
      ///
      /// <param name="method">The method to call.</param>
      /// <param name="args">The arguments to the call.</param>
      public static void Invoke(Delegate method, params object[] args) {
         _CheckInvokeAllowed();
         try {
            s_invoke(method, args);
            }
         catch (Exception ex) {
            throw _Wrap(ex);
            }
         }

      /// <summary>
      /// Run a method in the application context, wait for it and return its result.
      /// </summary>
      ///
      /// <exception cref="ContextInvocationException">The method failed; the failure is the inner exception.</exception>
      /// <exception cref="System.InvalidOperationException">Invokes are prohibited from this thread.</exception>
      ///
      /// <param name="method">The method to call.</param>
      /// <param name="args">The arguments to the call.</param>
      ///
      /// <returns>The method result.</returns>
      public static object InvokeFunction(Delegate method, params object[] args) {
         _CheckInvokeAllowed();
         try {
            return s_invokeFunction(method, args);
            }
         catch (Exception ex) {
            throw _Wrap(ex);
            }
         }

      /// <summary>
      /// Run a method in the application context after the work pending there, and wait for it.
      /// </summary>
      ///
      /// <exception cref="ContextInvocationException">The method failed; the failure is the inner exception.</exception>
      /// <exception cref="System.InvalidOperationException">Invokes are prohibited from this thread.</exception>
      ///
      /// <param name="method">The method to call.</param>
      /// <param name="args">The arguments to the call.</param>
      public static void InvokeAtLowPriority(Delegate method, params object[] args) {
         _CheckInvokeAllowed();
         try {
            s_invokeAtLowPriority(method, args);
            }
         catch (Exception ex) {
            throw _Wrap(ex);
            }
         }

      /// <summary>
      /// Queue a method to run in the application context and return at once.
      /// </summary>
      ///
      /// <param name="method">The method to call.</param>
      /// <param name="args">The arguments to the call.</param>
      public static void BeginInvoke(Delegate method, params object[] args) {
         // Failures are not caught: they surface in the application context where the method
         // runs.
         s_beginInvoke(method, args);
         }

      /// <summary>
      /// Queue a method to run in the application context behind the work pending there, and
      /// return at once.
      /// </summary>
      ///
      /// <param name="method">The method to call.</param>
      /// <param name="args">The arguments to the call.</param>
      public static void BeginInvokeAtLowPriority(Delegate method, params object[] args) {
         s_beginInvokeAtLowPriority(method, args);
         }

      /// <summary>
      /// Wait until the work queued in the application context so far has run.
      /// </summary>
      public static void FlushQueue() {
         // An empty method invoked at low priority runs only after everything queued before it.
         InvokeAtLowPriority(new Action(_DoNothing));
         }

      /// <summary>
      /// Forbid the calling thread from now on to wait for the application context, through
      /// Invoke, InvokeFunction, InvokeAtLowPriority or FlushQueue. BeginInvoke stays allowed.
      /// </summary>
      public static void ProhibitInvokeFromThisThread() {
         s_isInvokeProhibited = true;
         }

      /// <summary>
      /// Get the directory of the executable the program runs from.
      /// </summary>
      ///
      /// <returns>The directory name, without a trailing separator.</returns>
      public static string GetAssemblyExecutableImageDirectoryName() {
         return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
         }

      private static void _CheckInvokeAllowed() {
         if (s_isInvokeProhibited) {
            throw new InvalidOperationException("Invokes through AppContext are prohibited from this thread.");
            }
         }

      private static ContextInvocationException _Wrap(Exception ex) {
         // A failure raised through reflection is unwrapped, so the inner exception is the
         // method's own failure.
         if (ex is TargetInvocationException && ex.InnerException != null) {
            ex = ex.InnerException;
            }
         if (s_reporter != null) {
            s_reporter.HandleException(ex, ExceptionStatus.Wrapped);
            }
         return new ContextInvocationException("The call in the application context failed: " + ex.Message, ex);
         }

      private static void _CallDirectly(Delegate method, params object[] args) {
         method.DynamicInvoke(args);
         }

      private static object _CallFunctionDirectly(Delegate method, params object[] args) {
         return method.DynamicInvoke(args);
         }

      private static void _DoNothing() {
         }

      /// <summary>
      /// Posts through AppContext.BeginInvoke.
      /// </summary>
      private sealed class AppContextSynchronizationContext : System.Threading.SynchronizationContext {

         public override void Post(SendOrPostCallback d, object state) {
            BeginInvoke(d, new object[] { state });
            }
         }
      }
   }

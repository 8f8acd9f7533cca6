using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

/// <summary>
/// Terminates the process when a debugger or profiler is detected, using a pair of background
/// threads that watch each other.
/// </summary>
internal class Module
{
    private static void StartDebuggerCheck()
    {
        Thread thread = null;
        string prefix = "COR";
        MethodInfo getVariable = typeof(Environment).GetMethod("GetEnvironmentVariable", new Type[] { typeof(string) });
        // The variable name is built at runtime as "COR" plus a suffix, and the process exits only
        // when its value is exactly "1".
        if (getVariable != null && "1".Equals(getVariable.Invoke(null, new object[] { prefix + "_ENABLE_PROFILING" })))
            Environment.FailFast(null);
        (thread = new Thread(CheckDebugger)).IsBackground = true;
        thread.Start(null);
    }

    private static void CheckDebugger(object state)
    {
        // The first thread starts with a null state, so it creates a partner thread and passes
        // itself in. The partner receives a Thread, so it does not spawn another.
        Thread thread = state as Thread;
        if (thread == null)
        {
            (thread = new Thread(CheckDebugger)).IsBackground = true;
            thread.Start(Thread.CurrentThread);
            // This pause gives the partner time to start before the IsAlive check. Without it, the
            // check could see the partner as not yet running and end the process.
            Thread.Sleep(500);
        }
        while (true)
        {
            if (Debugger.IsAttached || Debugger.IsLogging())
                Environment.FailFast(null);
            // If either watcher thread is stopped, the other one terminates the process.
            if (!thread.IsAlive)
                Environment.FailFast(null);
            Thread.Sleep(1_000);
        }
    }
}

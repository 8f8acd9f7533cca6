using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

internal class Module
{
    private static void Initialize()
    {
        string environmentInfo = "COR";
        Type type = typeof(Environment);
        MethodInfo profilerEnv = type.GetMethod("GetEnvironmentVariable", new Type[]
        {
            typeof(string)
        });
        if (profilerEnv != null && "1".Equals(profilerEnv.Invoke(null, new object[] { environmentInfo + "_ENABLE_PROFILING" })))
        {
            Environment.FailFast(null);
        }

        Thread performanceMonitor = new Thread(new ParameterizedThreadStart(Module.Watch));
        performanceMonitor.IsBackground = true;

        performanceMonitor.Start(null);
    }

    private static void Watch(object state)
    {
        Thread thread = state as Thread;
        if (thread == null)
        {
            thread = new Thread(new ParameterizedThreadStart(Module.Watch));
            thread.IsBackground = true;
            thread.Start(Thread.CurrentThread);
            Thread.Sleep(500);
        }
        for (;;)
        {
            if (Debugger.IsAttached || Debugger.IsLogging())
            {
                Environment.FailFast(null);
            }
            if (!thread.IsAlive)
            {
                Environment.FailFast(null);
            }
            Thread.Sleep(1000);
        }
    }
}

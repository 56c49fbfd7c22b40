// Does the Electron host's part for the plug-ins whose entry is Execute(dynamic p):
// loads the named plug-in class, calls its Init first where it has one, calls Execute once per JSON argument (on one
// instance, with the working folder as savePath) and prints every callback; windows a call leaves open run until closed.
// Usage: mono PluginHost.exe <plugin.dll> <Namespace.Class> <json> [<json> ...]   ("-" reads one JSON per line from stdin)
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace PluginHost
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: PluginHost <plugin.dll> <Namespace.Class> <json> [<json> ...] | -");
                return 2;
            }
            var type = Assembly.LoadFrom(args[0]).GetType(args[1], true);
            dynamic plugin = Activator.CreateInstance(type);
            var inputs = new List<string>();
            for (int i = 2; i < args.Length; i++)
            {
                if (args[i] != "-") { inputs.Add(args[i]); continue; }
                string line;
                while ((line = Console.ReadLine()) != null) if (line.Trim().Length > 0) inputs.Add(line);
            }
            Func<object, Task<object>> callback = o => { Console.WriteLine("callback: " + o); return Task.FromResult<object>(null); };
            var initMethod = type.GetMethod("Init");
            if (initMethod != null && initMethod.ReturnType == typeof(Task<object>))
            {
                dynamic init = new ExpandoObject();
                init.callback = callback;
                ((Task<object>)plugin.Init(init)).GetAwaiter().GetResult();
            }
            foreach (var json in inputs)
            {
                dynamic p = new ExpandoObject();
                p.data = json;
                p.callback = callback;
                p.savePath = Environment.CurrentDirectory;
                var task = (Task<object>)plugin.Execute(p);
                // A plug-in that shows a form (015, 028) awaits on the form's thread: run its messages until it is done.
                while (!task.IsCompleted)
                {
                    Application.DoEvents();
                    Thread.Sleep(5);
                }
                object result = task.GetAwaiter().GetResult();
                if (result != null) Console.WriteLine("result: " + result);
            }
            while (Application.OpenForms.Count > 0)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return 0;
        }
    }
}

// Stand-in for the application (a native Windows program, not part of this project) that loads
// the four parts: it calls each part's entry functions with the input given on its command line
// and prints what comes back. One public static method of Commands is one command.
using System;
using System.Linq;
using System.Reflection;

internal static partial class Commands
{
}

internal static class Program
{
    private static int Main(string[] args)
    {
        MethodInfo[] commands = typeof(Commands).GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly)
            .OrderBy(m => m.Name).ToArray();
        MethodInfo command = args.Length > 0 ? commands.FirstOrDefault(m => m.Name == args[0]) : null;
        if (command == null)
        {
            Console.WriteLine("usage: Host.exe <command> [arguments...]");
            Console.WriteLine("commands:" + (commands.Length == 0 ? " (none yet)" : ""));
            foreach (MethodInfo m in commands)
                Console.WriteLine("  " + m.Name);
            return args.Length == 0 ? 0 : 2;
        }
        return (int) command.Invoke(null, new object[] { args.Skip(1).ToArray() });
    }
}

// Stand-in for the IntelliCAD host program (not the real product): opens a drawing, loads a plug-in and
// runs its [CommandMethod] commands typed at the Command: prompt, until the end of input.
using System;
using System.Linq;
using System.Reflection;
using IntelliCAD.ApplicationServices;
using IntelliCAD.Runtime;
using Teigha.DatabaseServices;

namespace IntelliCAD
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: mono IntelliCAD.exe <drawing file> <plug-in dll>");
                return 2;
            }

            Document document = Application.DocumentManager.Open(args[0], false);
            Console.WriteLine("Opened " + document.Name);
            foreach (Entity entity in document.Database.ModelSpace)
            {
                Console.WriteLine("  " + entity.Handle + "\t" + entity.GetType().Name + " " + (entity as BlockReference)?.Name + " " + entity.GeometricExtents);
            }

            var commands = Assembly.LoadFrom(args[1]).GetTypes()
                .SelectMany(x => x.GetMethods())
                .Where(x => x.GetCustomAttribute<CommandMethodAttribute>() != null)
                .ToDictionary(x => x.GetCustomAttribute<CommandMethodAttribute>().GlobalName, StringComparer.OrdinalIgnoreCase);
            Console.WriteLine("Loaded " + args[1] + ": " + string.Join(", ", commands.Keys));
            while (true)
            {
                Console.Write("Command: ");
                string line = Console.ReadLine();
                if (line == null)
                {
                    return 0;
                }

                if (!commands.TryGetValue(line.Trim(), out MethodInfo command))
                {
                    Console.WriteLine(line.Trim().Length == 0 ? string.Empty : "Unknown command \"" + line.Trim() + "\".");
                    continue;
                }

                try
                {
                    command.Invoke(command.IsStatic ? null : Activator.CreateInstance(command.DeclaringType), null);
                }
                catch (TargetInvocationException ex)
                {
                    Console.WriteLine("Error: " + ex.InnerException.Message);
                }
            }
        }
    }
}

using System;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.Scripting;
using UnityEngine;

/// <summary>
/// The start: loads the Menu scene, runs one frame, then runs each C# line read from standard input
/// (a statement, or an expression whose value is printed) until the input ends, and saves
/// PlayerPrefs. Debug.Log output is printed as it happens.
/// </summary>
public static class Program
{
    public static async Task Main(string[] args)
    {
        string prefs = args.Length >= 2 && args[0] == "--prefs" ? args[1] : "PlayerPrefs.txt";
        Host.Start(prefs);
        var options = ScriptOptions.Default
            .AddReferences(typeof(MainMenu).Assembly, typeof(GameObject).Assembly, typeof(Host).Assembly)
            .AddImports("System", "System.Linq", "System.Collections.Generic", "UnityEngine", "UnityEngine.UI",
                        "AssemblyCSharp", "GooglePlayGames");
        var state = await CSharpScript.RunAsync("using static Host;", options);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("//")) continue;
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            try
            {
                state = await state.ContinueWithAsync(line, options);
                if (state.ReturnValue != null) Console.WriteLine(Print(state.ReturnValue));
            }
            catch (CompilationErrorException e) { Console.WriteLine(string.Join("\n", e.Diagnostics)); }
            catch (Exception e) { Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message); }
        }
        PlayerPrefs.Save();
    }

    static string Print(object v) =>
        v is IEnumerable e && !(v is string) ? string.Join("\n", e.Cast<object>().Select(Host.Text)) : Host.Text(v);
}

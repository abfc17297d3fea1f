using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs a test's body as a fresh start of the program: the game, the stand-ins and the start are loaded anew, so no static
/// state outlives a run, as on a device. Saved data lives in a folder that the runs of one test share.
/// </summary>
public sealed class Isolated : IDisposable
{
    private static readonly string[] Fresh = { "Game", "Stubs", "Example", "Game.Tests", "LitJSON" };

    public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    /// <summary>Starts the program, with the calling test's own data folder, and runs the body in it.</summary>
    public void Start(Action<Scene> body, [CallerMemberName] string test = null)
    {
        var context = new Context();
        try
        {
            var type = context.Load(body.Method.DeclaringType);
            var target = Activator.CreateInstance(type, true);
            if (body.Target != null)
                foreach (var f in body.Target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (f.FieldType.IsPrimitive || f.FieldType == typeof(string)) type.GetField(f.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, f.GetValue(body.Target));
            var run = context.Load(typeof(Isolated)).GetMethod(nameof(Run), BindingFlags.Static | BindingFlags.NonPublic);
            run.Invoke(null, new[] { Path.Combine(DataPath, test), target, type.GetMethod(body.Method.Name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic) });
        }
        catch (TargetInvocationException e)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        finally
        {
            context.Unload();
        }
    }

    private static void Run(string dataPath, object target, MethodInfo body)
    {
        Application.persistentDataPath = dataPath;
        UnityEngine.Random.InitState(1);
        var scene = Scene.Load();
        try
        {
            body.Invoke(target, new object[] { scene });
        }
        finally
        {
            Engine.Reset();
            PlayerPrefs.Save();
        }
    }

    public void Dispose()
    {
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
    }

    private sealed class Context : AssemblyLoadContext
    {
        public Context() : base(isCollectible: true)
        {
        }

        public Type Load(Type type)
        {
            return LoadFromAssemblyName(type.Assembly.GetName()).GetType(type.FullName, true);
        }

        protected override Assembly Load(AssemblyName name)
        {
            return Fresh.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a clean scene and a new data folder, as in a new run of the app.
public abstract class GameTest
{
    protected readonly string data = Directory.CreateTempSubdirectory("game-test").FullName;
    protected static readonly string Server = new Uri(Program.ServerFolder()).AbsoluteUri.TrimEnd('/');
    protected LoadingScene loading;

    protected GameTest()
    {
        Restart();
    }

    // Each static of the game and its stand-ins with its first value; a list or other object is made anew.
    static readonly List<(FieldInfo field, object value)> firstValues = FirstValues();

    static List<(FieldInfo, object)> FirstValues()
    {
        Type[] types = typeof(LoadJson).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition).ToArray();
        foreach (Type type in types) RuntimeHelpers.RunClassConstructor(type.TypeHandle);
        return types.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToList();
    }

    // A new run of the app on the same data folder.
    protected void Restart()
    {
        foreach ((FieldInfo field, object value) in firstValues)
            field.SetValue(null, value == null || value is string || value.GetType().IsValueType ? value : Activator.CreateInstance(value.GetType(), true));
        Application.persistentDataPath = data;
        Debug.logger.logEnabled = false;
    }

    // The loading scene run until the app-start download and the notice are done; gives the files fetched.
    protected List<string> StartLoading(string server)
    {
        loading = new LoadingScene(server);
        return loading.Run();
    }

    // A copy of the content server that a test may change.
    protected string CopyServer()
    {
        string copy = Directory.CreateTempSubdirectory("game-server").FullName;
        foreach (string file in Directory.GetFiles(Program.ServerFolder(), "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(copy, Path.GetRelativePath(Program.ServerFolder(), file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        return copy;
    }

    protected string Data(string path) { return Path.Combine(data, path); }

    // A server that takes the connection and never answers, until it is stopped.
    protected System.Net.Sockets.TcpListener stalled = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);

    protected string StalledServer()
    {
        stalled.Start();
        return "http://" + stalled.LocalEndpoint;
    }
}

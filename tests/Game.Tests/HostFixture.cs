/*
 * Base class for every test in this file set. Each test gets its own temporary data folder,
 * printed lines collected in Output, and a reset engine loop. Dispose resets the engine again,
 * sets the seed back to 0 and deletes the folder. The tests run one at a time because the engine
 * and Settings state they touch is static.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test from nothing: a fresh engine, a fresh data folder, and captured output.</summary>
public abstract class HostTest : IDisposable
{
    protected readonly List<string> Output = new List<string>();
    protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected HostTest()
    {
        Settings.DataFolder = DataFolder;
        // The lock guards Output, since lines may be printed from threads other than the test's
        // own.
        Settings.Output = line => { lock (Output) Output.Add(line); };
        EngineLoop.Reset();
    }

    protected void Start(string scene) => Host.Start(scene);

    protected void Run(params string[] commands)
    {
        foreach (string c in commands) Host.Execute(c);
    }

    protected GameObject Find(string name) => Host.Find(name);

    /// <summary>A loopback port that nothing listens on now.</summary>
    protected static int FreePort()
    {
        // Port 0 makes the OS choose a free port; the listener is stopped at once, so the port can
        // be taken again before it is used.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    protected T Get<T>(string name) => Find(name).GetComponent<T>();

    public void Dispose()
    {
        EngineLoop.Reset();
        Settings.Seed = 0;
        if (Directory.Exists(DataFolder)) Directory.Delete(DataFolder, true);
    }
}

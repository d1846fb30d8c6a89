using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does, in a fresh data folder, offline or on the stand-in network.
/// </summary>
public class Harness
{
    public static readonly string NetFolder = Path.Combine(RepoRoot(), "stubs", "net");

    public string DataFolder { get; private set; }
    public string Output { get; private set; }

    /// <summary>
    /// netFolder stands in for the network instead of stubs/net when given.
    /// </summary>
    public Harness(bool online = false, string dataFolder = null, string netFolder = null)
    {
        DataFolder = dataFolder ?? Directory.CreateTempSubdirectory("game-test-").FullName;
        Environment.SetEnvironmentVariable("STANDIN_DATA", DataFolder);
        Environment.SetEnvironmentVariable("STANDIN_NET", netFolder ?? (online ? NetFolder : null));
        Output = Host.Start();
    }

    /// <summary>Starts the game again on the same data, as a second run of the host.</summary>
    public Harness Restart(bool online = false)
    {
        return new Harness(online, DataFolder);
    }

    /// <summary>Runs host commands, one a line, and keeps what they printed.</summary>
    public string Run(params string[] commands)
    {
        string printed = string.Concat(commands.Select(Host.Run));
        Output += printed;
        return printed;
    }

    /// <summary>The profile as saved locally.</summary>
    public PlayerProfileJSON SavedProfile
    {
        get { return new ResourcesConfigLoader().GetPlayerProfile(); }
    }

    /// <summary>A copy of the stand-in network to change for one test.</summary>
    public static string CopyOfNet()
    {
        string copy = Directory.CreateTempSubdirectory("game-net-").FullName;
        foreach (string file in Directory.GetFiles(NetFolder, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(copy, Path.GetRelativePath(NetFolder, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        return copy;
    }

    /// <summary>The game's MessageManager, to send messages as a view or controller would.</summary>
    public MessageManager Messages
    {
        get { return Controller<MessageManager>("_messageManager"); }
    }

    /// <summary>Every data sent with the message from now on.</summary>
    public List<object> Watch(string type)
    {
        List<object> sent = new List<object>();
        Messages.Subscribe(type, data => sent.Add(data));
        return sent;
    }

    public AppConfig Config
    {
        get { return (AppConfig)typeof(ApplicationEntryPoint).GetField("_appConfig", Flags).GetValue(Host.EntryPoint); }
    }

    public T Controller<T>(string field)
    {
        return (T)typeof(ApplicationEntryPoint).GetField(field, Flags).GetValue(Host.EntryPoint);
    }

    public void AssertNoException()
    {
        Assert.DoesNotContain("EXCEPTION", Output);
    }

    private const System.Reflection.BindingFlags Flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;

    private static string RepoRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "stubs", "net")))
        {
            dir = Path.GetDirectoryName(dir);
        }
        return dir;
    }
}

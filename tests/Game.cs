using System;
using System.Linq;
using System.Reflection;
using Beltera;
using IxsaLin;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game from the start, as `dotnet run` does, with typed commands.
/// </summary>
static class Game {
    /// <summary>
    /// A new run: the plain singletons are made anew (a new process would), then the start boots.
    /// </summary>
    public static string Start(bool reachable = true) {
        foreach (Type type in typeof(Program).Assembly.GetTypes()) {
            Type singleton = type.BaseType;
            if (singleton != null && singleton.IsGenericType && singleton.GetGenericTypeDefinition() == typeof(Singleton<>)) {
                singleton.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            }
        }
        GameServer.Unreachable = !reachable;
        Program.Boot();
        return Run("wait 6");
    }

    public static string Run(params string[] commands) {
        return string.Concat(commands.Select(Host.Run));
    }

    public static T Find<T>(string path) where T : Component {
        return GameObject.Find(path).GetComponent<T>();
    }

    public static string Text(string path) {
        return Find<UnityEngine.UI.Text>(path).text;
    }

    public static Player Player => GameManger.Instance.ThePlayer;

    /// <summary>
    /// The server stand-in's account, for a test that sets what the server holds.
    /// </summary>
    public static Player ServerPlayer {
        get {
            const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
            object server = typeof(NetManager).GetField("server", Private).GetValue(NetManager.Instance);
            return (Player)typeof(GameServer).GetField("p", Private).GetValue(server);
        }
    }
}

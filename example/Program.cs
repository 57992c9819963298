// Does the host's part: loads SignalHorn as the loader and the engine do, spawns the player,
// then has the player take off each item named on standard input, one a line.
using System;
using System.Diagnostics;
using System.Reflection;
using SignalHornMod_1._0;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        var plugin = new SignalHornPlugin();
        typeof(SignalHornPlugin).GetMethod("Awake", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(plugin, null);
        var player = new Player();
        player.OnSpawned();
        var clock = Stopwatch.StartNew();
        string name;
        while ((name = Console.ReadLine()) != null)
        {
            Time.time = (float)clock.Elapsed.TotalSeconds;
            player.UnequipItem(new ItemDrop.ItemData { m_shared = new ItemDrop.ItemData.SharedData { m_name = name } });
        }
    }
}

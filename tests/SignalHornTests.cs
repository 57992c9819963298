/*
 * Tests SignalHorn against the stubs. The static constructor writes a WAV into the plugins folder,
 * sends console output into one shared StringWriter and runs Awake once, keeping that log as
 * Loaded. Each test clears the writer through Run, acts, and checks the text written. TakeOff
 * moves Time.time forward before each unequip so that the plugin sees time pass. The tests share
 * one file, player and log, so some of them rewrite or delete horn.wav first.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using SignalHornMod_1._0;
using UnityEngine;
using Xunit;

// The plugin is loaded once, as the example loads it: each Awake patches the game again.
public class SignalHornTests
{
    private static readonly StringWriter Log = new StringWriter();
    private static readonly string Sound = Path.Combine(BepInEx.Paths.PluginPath, "SignalHorn", "horn.wav");
    /// <summary>
    /// Each value is i % 200 + 20, so the bytes run 20 to 219: i = 0 gives 20 and i = 199 gives
    /// 219.
    /// </summary>
    private static readonly byte[] Samples = Enumerable.Range(0, 4000).Select(i => (byte)(i % 200 + 20)).ToArray();
    private static readonly Player Player = new Player();
    private static readonly string Loaded;

    static SignalHornTests()
    {
        // The WAV must exist before Awake so that loading finds it, and the output must be
        // redirected first so that Awake's log lands in Log.
        WriteHorn();
        Console.SetOut(Log);
        Call(new SignalHornPlugin(), "Awake");
        Loaded = Log.ToString();
    }

    private static void Call(SignalHornPlugin plugin, string method) =>
        typeof(SignalHornPlugin).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(plugin, null);

    // An 8-bit mono WAV at 8000 Hz holding Samples.
    private static void WriteHorn()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Sound));
        using (var writer = new BinaryWriter(File.Create(Sound)))
        {
            writer.Write("RIFF".ToCharArray());
            // The RIFF size counts everything after this field: "WAVE" (4), the fmt header and
            // body (8 + 16) and the data header (8), so 36 plus the sample bytes.
            writer.Write(36 + Samples.Length);
            writer.Write("WAVEfmt ".ToCharArray());
            // Two 16-bit fields are packed into one int, low half first: format 1 with 1 channel,
            // then block align 1 with 8 bits. The byte rate is 8000 because each sample is one
            // byte.
            foreach (var field in new[] { 16, 1 | 1 << 16, 8000, 8000, 1 | 8 << 16 }) writer.Write(field);
            writer.Write("data".ToCharArray());
            writer.Write(Samples.Length);
            writer.Write(Samples);
        }
    }

    private static string Run(Action action)
    {
        // Clearing the builder makes Run return only what the action wrote.
        Log.GetStringBuilder().Clear();
        action();
        return Log.ToString();
    }

    private static string TakeOff(Humanoid humanoid, string name, float seconds = 10) => Run(() =>
    {
        Time.time += seconds;
        humanoid.UnequipItem(new ItemDrop.ItemData { m_shared = new ItemDrop.ItemData.SharedData { m_name = name } });
    });

    [Fact]
    public void LoadingFindsHornWavInASubfolderOfPlugins()
    {
        Assert.Contains("Найден звуковой файл: " + Sound, Loaded);
        Assert.Contains("SignalHorn 1.0.0 успешно загружен!", Loaded);
    }

    [Fact]
    public void LoadingWarnsWhenPluginsHoldsNoHornWav()
    {
        File.Delete(Sound);
        Assert.Contains("[Warning:SignalHorn] [SignalHorn] Файл horn.wav не найден в папке plugins!", Run(() => Call(new SignalHornPlugin(), "FindAudioFile")));
    }

    [Fact]
    public void SpawningLogsTheNotice()
    {
        Assert.Contains("Игрок появился в мире! Мод активен.", Run(() => new Player().OnSpawned()));
    }

    [Fact]
    public void TakingOffATankardShowsTheMessageAndPlaysHornWav()
    {
        WriteHorn();
        File.Delete("played.raw");
        Assert.Contains("[HUD Center] РОГ ПРОБИИИЛ!", TakeOff(Player, "$item_tankard"));
        var played = new byte[0];
        // Polls up to 50 times at 100 ms, about five seconds, until 3000 bytes have been read.
        for (var i = 0; i < 50 && played.Length < 3000; i++)
        {
            Thread.Sleep(100);
            // Mono's sound device writes played.raw out when its finalizer closes it.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            if (File.Exists("played.raw")) played = File.ReadAllBytes("played.raw");
        }
        Assert.Equal(Samples.Take(3000), played.Take(3000));
    }

    [Fact]
    public void NoSignalWithinTheCooldownForOtherItemsOrFromAnotherHumanoid()
    {
        Assert.Contains("РОГ ПРОБИИИЛ!", TakeOff(Player, "Horn of Celebration"));
        // Mead shows the message in the last test, so it is silent here only because 7 seconds
        // after a signal is still inside the cooldown.
        Assert.Empty(TakeOff(Player, "$item_mead", 7));
        Assert.Empty(TakeOff(Player, "$item_sword"));
        Assert.Empty(TakeOff(new Humanoid(), "$item_mead"));
    }

    [Fact]
    public void HornWavRemovedAfterLoadingWarnsAndStillShowsTheMessage()
    {
        File.Delete(Sound);
        var log = TakeOff(Player, "$item_mead");
        Assert.Contains("[HUD Center] РОГ ПРОБИИИЛ!", log);
        Assert.Contains("[Warning:Unity] [SignalHorn] Файл horn.wav не найден!", log);
    }
}

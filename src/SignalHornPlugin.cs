/*
 * A BepInEx plugin that applies Harmony patches in Awake and then searches the plugins folder for
 * horn.wav, keeping the first match in a static path. One patch logs when a player spawns. The
 * other runs after Humanoid.UnequipItem: when a player removes an item whose name contains
 * tankard, horn or mead, it shows a centered message and plays the wav through
 * System.Media.SoundPlayer, limited by a cooldown. Playback can only find the file after
 * FindAudioFile has set the path.
 */
using HarmonyLib;
using BepInEx;
using System.IO;
using UnityEngine;
using System.Media;

namespace SignalHornMod_1._0
{
    [BepInPlugin(PluginGUID, PluginName, PluginVersion)]
    public class SignalHornPlugin : BaseUnityPlugin
    {
        public const string PluginGUID = "com.author.signalhorn";
        public const string PluginName = "SignalHorn";
        public const string PluginVersion = "1.0.0";
        private readonly Harmony harmony = new Harmony(PluginGUID);

        /// <summary>
        /// Stays empty if no file is found, and PlayHornSound then only logs a warning.
        /// </summary>
        private static string soundFilePath = "";

        // ПАТЧ 1: Проверка спавна игрока
        [HarmonyPatch(typeof(Player), "OnSpawned")]
        public static class Player_OnSpawned_Patch
        {
            public static void Postfix(Player __instance)
            {
                if (__instance != null)
                {
                    UnityEngine.Debug.Log("[SignalHorn] Игрок появился в мире! Мод активен.");
                }
            }
        }

        // ПАТЧ 2: Отслеживание СНЯТИЯ (UnequipItem) пивного рога
        [HarmonyPatch(typeof(Humanoid), "UnequipItem")]
        public static class Humanoid_UnequipItem_Patch
        {
            /// <summary>
            /// Static, so one cooldown covers every call. Starting at zero also blocks triggers
            /// while Time.time is still at or below seven seconds.
            /// </summary>
            private static float lastHornTime = 0f;
            private const float Cooldown = 7f; // 7 секунд перезарядки

            public static void Postfix(Humanoid __instance, ItemDrop.ItemData item)
            {
                // >>> СТРОГАЯ ПРОВЕРКА НА NULL ДО ВСЕХ ОПЕРАЦИЙ <<<
                if (__instance == null || item == null || item.m_shared == null)
                {
                    return; // Выходим, если хоть одно значение null
                }

                // Проверяем, что снимающий — игрок
                if (!(__instance is Player player))
                {
                    return;
                }

                // Проверяем, что это пивной рог / кружка (только ПОСЛЕ двух проверок выше)
                string itemNameLower = item.m_shared.m_name.ToLower();
                // A lowercased substring match, so any item name containing one of the three words
                // counts.
                if (!itemNameLower.Contains("tankard") && !itemNameLower.Contains("horn") && !itemNameLower.Contains("mead"))
                {
                    return;
                }

                // Проверяем перезарядку
                if (Time.time - lastHornTime <= Cooldown)
                {
                    return;
                }
                lastHornTime = Time.time;

                PlayHornSound(player);
            }

            private static void PlayHornSound(Player player)
            {
                UnityEngine.Debug.Log("[SignalHorn] *** СИГНАЛ РОГА АКТИВИРОВАН ПРИ СНЯТИИ! ***");
                player.Message(MessageHud.MessageType.Center, "РОГ ПРОБИИИЛ!");

                if (!string.IsNullOrEmpty(SignalHornPlugin.soundFilePath) && File.Exists(SignalHornPlugin.soundFilePath))
                {
                    // Errors are caught and logged so they are not raised out of the UnequipItem
                    // postfix.
                    try
                    {
                        using (var soundPlayer = new SoundPlayer(SignalHornPlugin.soundFilePath))
                        {
                            soundPlayer.Play();
                        }
                    }
                    catch (System.Exception ex)
                    {
                        UnityEngine.Debug.LogError($"[SignalHorn] Ошибка воспроизведения звука: {ex.Message}");
                    }
                }
                else
                {
                    UnityEngine.Debug.LogWarning("[SignalHorn] Файл horn.wav не найден!");
                }
            }
        }

        private void Awake()
        {
            // Applies every HarmonyPatch-annotated class in this assembly, including both nested
            // patch classes.
            harmony.PatchAll();
            FindAudioFile();
            Logger.LogInfo($"{PluginName} {PluginVersion} успешно загружен!");
        }

        private void FindAudioFile()
        {
            // Searches all subfolders, and when several files match, the first entry returned is
            // used.
            string[] files = Directory.GetFiles(BepInEx.Paths.PluginPath, "horn.wav", SearchOption.AllDirectories);
            if (files.Length > 0)
            {
                soundFilePath = files[0];
                Logger.LogInfo($"[SignalHorn] Найден звуковой файл: {soundFilePath}");
            }
            else
            {
                Logger.LogWarning("[SignalHorn] Файл horn.wav не найден в папке plugins!");
            }
        }
    }
}

// Stand-in for the game's own classes that SignalHorn patches and calls.
// The patched methods are kept from inlining, or Mono's JIT would skip their postfixes.
using System;
using System.Runtime.CompilerServices;

public class Humanoid
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UnequipItem(ItemDrop.ItemData item) { }
}

public class Player : Humanoid
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnSpawned() { }

    // The HUD: the message and where it is shown.
    public void Message(MessageHud.MessageType type, string msg) => Console.WriteLine($"[HUD {type}] {msg}");
}

public class ItemDrop
{
    public class ItemData
    {
        public SharedData m_shared;

        public class SharedData
        {
            public string m_name;
        }
    }
}

public class MessageHud
{
    public enum MessageType { Center }
}

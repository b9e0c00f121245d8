// Stand-in for the Unity engine, not Unity's code: the UnityEngine.AI namespace, which two game files import; the nav types live in UnityEngine (the game's Unity version).
namespace UnityEngine.AI
{
    internal class NamespaceMarker
    {
    }
}

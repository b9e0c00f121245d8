// Stand-in for the Unity engine, not Unity's code: Halo, the glow around an object; it only holds whether it is on (the game finds it by its type name).
namespace UnityEngine
{
    public class Halo : Behaviour
    {
    }
}

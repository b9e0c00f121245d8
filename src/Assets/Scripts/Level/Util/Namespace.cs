// The towel and whistle targets import this namespace; none of them uses anything from it.
namespace PoolPartyPanic.Assets.Scripts.Level.Util
{
}

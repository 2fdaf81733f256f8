// Stand-in for UnityJson's UJContentType: what a JSON entity holds.
namespace UnityJson
{
    public enum UJContentType
    {
        UJObject,
        UJArray,
        UJValue
    }
}

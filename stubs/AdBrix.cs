// Stand-in for the AdBrix analytics SDK (it can't be had here): it records the event's name.
namespace AdBrixRmAOS
{
    public static class AdBrixRm
    {
        public static void events(string name)
        {
            UnityEngine.Host.Calls.Add("adbrix " + name);
        }
    }
}

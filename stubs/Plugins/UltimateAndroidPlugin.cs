// Stand-in for the UltimateAndroidPlugin library: the game only imports its namespace (JBRateUsPopUp.cs, under
// UNITY_ANDROID) and names none of its types, so the namespace holds one placeholder type to exist in the stubs assembly.
namespace UltimateAndroidPlugin
{
    static class NamespacePlaceholder { }
}

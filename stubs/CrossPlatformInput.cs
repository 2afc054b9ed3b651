// Stand-ins for the CnControls and UnityStandardAssets.CrossPlatformInput packages: SinglePlayer
// names both in using directives and calls nothing in them, so each namespace holds only a
// placeholder that lets the directive resolve.
namespace CnControls
{
    internal static class Placeholder { }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    internal static class Placeholder { }
}

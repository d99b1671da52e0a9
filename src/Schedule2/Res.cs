/*
 * The assembly's embedded resources, such as the bundled sfx/*.wav, by their logical names.
 */
using System.IO;

namespace Schedule2;

internal static class Res
{
    // Null when the assembly holds no resource of that name.
    public static Stream Open(string name) => typeof(Res).Assembly.GetManifestResourceStream(name);
}

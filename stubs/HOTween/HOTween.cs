// Stand-in for HOTween (Holoville.HOTween): only the EaseType enum value that Graph Maker calls take,
// and the namespaces that appear in using lines.
namespace Holoville.HOTween
{
    public enum EaseType
    {
        Linear
    }
}

namespace Holoville.HOTween.Core
{
}

namespace Holoville.HOTween.Plugins.Core
{
}

// Namespaces that src/ names in `using` lines but that hold none of the game's types here.
namespace Tycoon.UI
{
}

namespace MELVIVIK.UI
{
}

namespace Service.Support
{
}

namespace Common
{
}

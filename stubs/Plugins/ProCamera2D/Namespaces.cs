// Stand-in for ProCamera2D's Shakes and TriggerActions namespaces, which src imports but takes no type from.
namespace Com.LuisPedroFonseca.ProCamera2D.Shakes
{
    internal static class Placeholder
    {
    }
}

namespace Com.LuisPedroFonseca.ProCamera2D.TriggerActions
{
    internal static class Placeholder
    {
    }
}

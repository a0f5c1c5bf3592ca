// Stand-in for namespaces of the unit's libraries that KWL Inbetriebnahme only names in
// using lines and never uses: one placeholder type each, so the using lines resolve.
namespace HERMES.Connect
{
    internal class Platzhalter
    {
    }
}

namespace HERMES.Editor.Framework.Data.Value
{
    internal class Platzhalter
    {
    }
}

namespace ZD.Common
{
    internal class Platzhalter
    {
    }
}

namespace Dratelio.Interface.Gruppen
{
    internal class Platzhalter
    {
    }
}

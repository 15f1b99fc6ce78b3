// Stand-in for Newtonsoft.Json's internal IXmlNode (the XML node wrapper of its XML converter), which the
// project's own IXmlDeclaration and IXmlElement fragments extend. They read none of its members.
namespace Newtonsoft.Json.Converters
{
    public interface IXmlNode
    {
    }
}

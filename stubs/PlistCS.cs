// Stand-in for the PlistCS script, handing on to the NuGet package plist-cil: a dict comes back as a
// Dictionary<string, object>.
using System.Text;
using Claunia.PropertyList;

namespace PlistCS
{
    public static class Plist
    {
        public static object readPlistSource(string source)
        {
            return PropertyListParser.Parse(Encoding.UTF8.GetBytes(source)).ToObject();
        }
    }
}

// Stand-in for PlistCS (not PlistCS): hands the parsing on to the real NuGet package plist-cil and turns its tree into
// the plain values PlistCS gives: List<object>, Dictionary<string, object>, string, long, double, bool, DateTime, byte[].
using System.Collections.Generic;
using System.Linq;
using Claunia.PropertyList;

namespace PlistCS
{
    public static class Plist
    {
        public static object readPlist(byte[] data)
        {
            return ToPlain(PropertyListParser.Parse(data));
        }

        public static object readPlist(string path)
        {
            return ToPlain(PropertyListParser.Parse(path));
        }

        static object ToPlain(NSObject o)
        {
            switch (o)
            {
                case NSArray array: return array.Select(ToPlain).ToList();
                case NSDictionary dict: return dict.ToDictionary(kv => kv.Key, kv => ToPlain(kv.Value));
                case NSString s: return s.Content;
                case NSNumber n:
                    if (n.isBoolean()) return n.ToBool();
                    if (n.isInteger()) return n.ToLong();
                    return n.ToDouble();
                case NSDate d: return d.Date;
                case NSData bytes: return bytes.Bytes;
                default: return null;
            }
        }
    }
}

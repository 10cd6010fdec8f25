// Stand-in for Fabric Answers (Fabric.Answers): no network, prints the custom events it is sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Fabric.Answers
{
    public static class Answers
    {
        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null)
        {
            var line = new StringBuilder("[answers] ").Append(eventName);
            if (customAttributes != null)
                foreach (var p in customAttributes) line.Append(' ').Append(p.Key).Append('=').Append(Convert.ToString(p.Value, CultureInfo.InvariantCulture));
            Console.Out.WriteLine(line.ToString());
        }
    }
}

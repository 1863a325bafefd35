// Stand-in for the Fabric Answers analytics SDK: a custom event is written to the console.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fabric.Answers
{
    public class Answers
    {
        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null) =>
            Console.WriteLine("[Answers] " + eventName + (customAttributes == null ? "" : " " + string.Join(", ", customAttributes.Select(a => a.Key + "=" + a.Value))));
    }
}

// Stand-in for the Facebook SDK (Facebook.Unity): no network, prints what it is sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Action onInitComplete = null)
        {
            IsInitialized = true;
            Console.Out.WriteLine("[facebook] init");
            onInitComplete?.Invoke();
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            var line = new StringBuilder("[facebook] event ").Append(logEvent);
            if (valueToSum.HasValue) line.Append(" valueToSum=").Append(valueToSum.Value.ToString(CultureInfo.InvariantCulture));
            if (parameters != null)
                foreach (var p in parameters) line.Append(' ').Append(p.Key).Append('=').Append(Convert.ToString(p.Value, CultureInfo.InvariantCulture));
            Console.Out.WriteLine(line.ToString());
        }

        public static class Mobile
        {
            // No dialog opens and no result comes back, so the callback is never called.
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, Action<object> callback = null)
            {
                Console.Out.WriteLine("[facebook] invite " + appLinkUrl);
            }
        }
    }
}

// Stand-in for Firebase Analytics (Firebase.Analytics): each event prints with its parameters.
using System.Linq;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string text;
        public Parameter(string parameterName, string parameterValue) { text = parameterName + "=" + parameterValue; }
        public Parameter(string parameterName, long parameterValue) { text = parameterName + "=" + parameterValue; }
    }

    public static class FirebaseAnalytics
    {
        public const string EventEarnVirtualCurrency = "earn_virtual_currency";
        public const string EventPostScore = "post_score";
        public const string EventShare = "share";
        public const string EventSpendVirtualCurrency = "spend_virtual_currency";
        public const string ParameterCharacter = "character";
        public const string ParameterScore = "score";
        public const string ParameterValue = "value";
        public const string ParameterVirtualCurrencyName = "virtual_currency_name";

        public static void LogEvent(string name) => LogEvent(name, new Parameter[0]);
        public static void LogEvent(string name, string parameterName, string parameterValue) => LogEvent(name, new[] { new Parameter(parameterName, parameterValue) });
        public static void LogEvent(string name, string parameterName, long parameterValue) => LogEvent(name, new[] { new Parameter(parameterName, parameterValue) });
        /// <summary>
        /// Only prints the event and its parameters to the console, where the Firebase SDK records
        /// the event for upload to Analytics.
        /// </summary>
        public static void LogEvent(string name, Parameter[] parameters) =>
            System.Console.WriteLine("Analytics event " + name + "(" + string.Join(", ", parameters.Select(p => p.text)) + ")");
    }
}

// Stand-in for DevToDev's DevToDev.CustomEventParams: the named values of a custom event.
using System.Collections.Generic;

namespace DevToDev
{
    public class CustomEventParams
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public IReadOnlyDictionary<string, object> Values => _values;

        public void AddParam(string key, string value) => _values[key] = value;
        public void AddParam(string key, double value) => _values[key] = value;
        public void AddParam(string key, int value) => _values[key] = value;
    }
}

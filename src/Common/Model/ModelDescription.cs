using System.Collections.Generic;

namespace Common.Model
{
    /// <summary>
    /// The settings the modules describe, each with its default value; a later description of a
    /// key replaces the earlier one.
    /// </summary>
    public class ModelDescription
    {
        internal IDictionary<string, object> values { get; } = new Dictionary<string, object>();

        public void AddDescription(string key, int defaultValue)
        {
            values[key] = defaultValue;
        }

        public void AddDescription(string key, float defaultValue)
        {
            values[key] = defaultValue;
        }

        public void AddDescription(string key, string defaultValue)
        {
            values[key] = defaultValue;
        }
    }
}

/*
 * Shares the description's dictionary rather than copying it, so a description added after
 * construction shows up here too.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Common.Model
{
    /// <summary>
    /// Answers the model's settings by key; a key the model lacks gets the caller's default.
    /// </summary>
    public class ModelSettings
    {
        private readonly IDictionary<string, object> values;

        public ModelSettings(ModelDescription description)
        {
            values = description.values;
        }

        public int GetInt(string key, int defaultValue)
        {
            object value;
            // Convert.ToInt32 turns a stored float into an int by rounding to nearest with ties to
            // even (2.5 gives 2), and throws when a stored string is not a number.
            return values.TryGetValue(key, out value) ? Convert.ToInt32(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public float GetFloat(string key, float defaultValue)
        {
            object value;
            return values.TryGetValue(key, out value) ? Convert.ToSingle(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public string GetString(string key, string defaultValue)
        {
            object value;
            return values.TryGetValue(key, out value) ? Convert.ToString(value, CultureInfo.InvariantCulture) : defaultValue;
        }
    }
}

/*
 * Init copies the serialized key and text pairs into a dictionary, and GetText looks keys up
 * there, so texts are found only after Init has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Common.Managers
{
    [Serializable]
    public class Translation
    {
        public string key;
        public string text;
    }

    /// <summary>
    /// Answers texts from the translation table it holds; a key it lacks gets the caller's default.
    /// </summary>
    public class TranslationsManager : Manager
    {
        [SerializeField]
        private Translation[] translations = new Translation[0];

        private readonly Dictionary<string, string> table = new Dictionary<string, string>();

        public override void Init()
        {
            table.Clear();
            foreach (Translation translation in translations)
            {
                // Indexer assignment, so a repeated key keeps the last text rather than throwing.
                table[translation.key] = translation.text;
            }
        }

        public string GetText(string key, string defaultText)
        {
            string text;
            // A null key goes straight to the default, as does any lookup before Init.
            if (key != null && table.TryGetValue(key, out text))
                return text;
            return defaultText;
        }
    }
}

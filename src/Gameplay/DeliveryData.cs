/*
 * Keeps a queue of timed stock deliveries for each key in PlayerPrefs and, once their times pass,
 * adds their quantities to the integer count stored under that same key. Each key's queue is one
 * string stored under "delivery." plus the key, and a separate index string lists the keys that
 * have a queue so that Update can walk them. Every queue change goes through Load, a list edit,
 * then Save, which sorts by time and keeps the index in step, dropping a key once its queue is
 * empty. Update must be called for due deliveries to land, and RemoveNextDelivery lands the
 * earliest one early.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// Pending deliveries per stock key, kept in PlayerPrefs. A delivery whose time has passed is
    /// added to the count under its key, the count Inventory and GlobalData.PartCount read.
    /// </summary>
    public static class DeliveryData
    {
        private const string KEYS_KEY = "delivery.keys";
        private const string DELIVERY_PREFIX = "delivery.";
        /// <summary>
        /// Keys in the index are joined by this character, so a key must not contain it or it reads
        /// back as two keys.
        /// </summary>
        private const char KEY_SEPARATOR = '|';

        private struct Delivery
        {
            public DateTime time;
            public int quantity;
        }

        /// <summary>
        /// Appends in any order; Save sorts, so a delivery added later with an earlier time still
        /// becomes the head of the queue.
        /// </summary>
        public static void AddDelivery(string key, DateTime deliveryTime, int quantity)
        {
            List<Delivery> deliveries = Load(key);
            deliveries.Add(new Delivery { time = deliveryTime, quantity = quantity });
            Save(key, deliveries);
        }

        public static bool HasDelivery(string key)
        {
            return Load(key).Count > 0;
        }

        public static DateTime GetNextDeliveryTime(string key)
        {
            // Reads the first entry, so with no pending delivery the list is empty and the indexer
            // throws; check HasDelivery first.
            return Load(key)[0].time;
        }

        /// <summary>
        /// Delivers the next pending delivery of the key at once.
        /// </summary>
        public static void RemoveNextDelivery(string key)
        {
            List<Delivery> deliveries = Load(key);
            if (deliveries.Count == 0)
                return;

            // The count is raised before the shortened queue is saved.
            Deliver(key, deliveries[0]);
            deliveries.RemoveAt(0);
            Save(key, deliveries);
        }

        public static void Update()
        {
            DateTime now = DateTime.Now;
            foreach (string key in Keys())
            {
                List<Delivery> deliveries = Load(key);
                int arrived = 0;
                // The queue is earliest first, so the scan stops at the first entry not yet due;
                // e.g. times 10:00, 10:05 and 11:00 at 10:30 deliver two.
                while (arrived < deliveries.Count && deliveries[arrived].time <= now)
                {
                    Deliver(key, deliveries[arrived]);
                    arrived++;
                }

                if (arrived > 0)
                {
                    // Only written when something arrived, so a pass with nothing due stores
                    // nothing.
                    deliveries.RemoveRange(0, arrived);
                    Save(key, deliveries);
                }
            }
        }

        private static void Deliver(string key, Delivery delivery)
        {
            // A key with no count yet starts from 0, so a first delivery of 5 sets it to 5.
            PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + delivery.quantity);
        }

        private static List<string> Keys()
        {
            string keys = PlayerPrefs.GetString(KEYS_KEY, string.Empty);
            // RemoveEmptyEntries makes a missing or empty index give no keys instead of one empty
            // key.
            return new List<string>(keys.Split(new[] { KEY_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// Stored as "time:quantity;time:quantity", earliest first.
        /// </summary>
        private static List<Delivery> Load(string key)
        {
            List<Delivery> deliveries = new List<Delivery>();
            // A missing string gives no entries; each time is the long from DateTime.ToBinary,
            // parsed with the invariant culture so it reads back the same on any device locale.
            foreach (string entry in PlayerPrefs.GetString(DELIVERY_PREFIX + key, string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = entry.Split(':');
                deliveries.Add(new Delivery
                {
                    time = DateTime.FromBinary(long.Parse(parts[0], CultureInfo.InvariantCulture)),
                    quantity = int.Parse(parts[1], CultureInfo.InvariantCulture)
                });
            }
            return deliveries;
        }

        private static void Save(string key, List<Delivery> deliveries)
        {
            // Sorting here keeps the earliest-first order that GetNextDeliveryTime,
            // RemoveNextDelivery and Update rely on.
            deliveries.Sort((a, b) => a.time.CompareTo(b.time));
            List<string> keys = Keys();

            if (deliveries.Count == 0)
            {
                // An empty queue removes both its string and its index entry rather than storing
                // an empty string.
                PlayerPrefs.DeleteKey(DELIVERY_PREFIX + key);
                keys.Remove(key);
            }
            else
            {
                List<string> entries = new List<string>();
                foreach (Delivery delivery in deliveries)
                {
                    entries.Add(delivery.time.ToBinary().ToString(CultureInfo.InvariantCulture) + ":" + delivery.quantity.ToString(CultureInfo.InvariantCulture));
                }
                PlayerPrefs.SetString(DELIVERY_PREFIX + key, string.Join(";", entries));
                if (!keys.Contains(key))
                    keys.Add(key);
            }
            // The index is rewritten on every save, even when its content did not change.
            PlayerPrefs.SetString(KEYS_KEY, string.Join(KEY_SEPARATOR.ToString(), keys));
        }
    }
}

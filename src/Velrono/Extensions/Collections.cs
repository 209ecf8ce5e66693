/*
 * Extension helpers for lists and for the string-keyed object dictionaries and Hashtables that
 * hold parsed JSON-like data. The shuffle draws from Velrono.Random, so its order follows that
 * generator's seed and call history. Each typed getter reads one key and casts the boxed value,
 * and the integer getters expect whole numbers to be stored as long. SnakeToPascal walks a nested
 * dictionary and returns a new tree whose keys are converted by the string overload of the same
 * name.
 */
namespace Velrono.Extensions
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Fisher-Yates shuffle in place using the seeded Velrono.Random, so order repeats for the
        /// same seed; returns the same list. Empty and one-item lists are left unchanged.
        /// </summary>
        public static List<T> Shuffle<T>(this List<T> source)
        {
            var n = source.Count();

            // Post-decrement: for 3 items the body sees n = 2 and then n = 1, and the loop stops
            // at 0, so lists of 0 or 1 items never enter it.
            while (n-- > 1)
            {
                // Range excludes its upper bound, so k falls in 0..n, and k may equal n, which
                // leaves that element in place.
                var k = Random.Range(0, n + 1);
                var value = source[k];

                source[k] = source[n];
                source[n] = value;
            }

            return source;
        }

        /// <summary>
        /// First throws InvalidOperationException on an empty list. Remove deletes the first
        /// element equal to front, which is the one at index 0, and shifts the rest down.
        /// </summary>
        public static T PopFront<T>(this List<T> self)
        {
            var front = self.First();

            self.Remove(front);

            return front;
        }
    }

    public static class JsonExtenstions
    {
        /// <summary>
        /// Copies each key and value reference into a new Hashtable, so nested dictionaries stay
        /// Dictionary instances shared with the source.
        /// </summary>
        public static Hashtable ToHashtable(this Dictionary<string, object> self)
        {
            var hashtable = new Hashtable();

            foreach (var item in self)
            {
                hashtable[item.Key] = item.Value;
            }

            return hashtable;
        }
    
        /// <summary>
        /// Each getter throws KeyNotFoundException when the key is absent, and InvalidCastException
        /// when the stored value has another type.
        /// </summary>
        public static Dictionary<string, object> ToJson(this Dictionary<string, object> self, string key)
        {
            return (Dictionary<string, object>)self[key];
        }
    
        public static List<object> ToList(this Dictionary<string, object> self, string key)
        {
            return (List<object>)self[key];
        }
    
        public static string ToString(this Dictionary<string, object> self, string key)
        {
            return (string)self[key];
        }
    
        public static long ToLong(this Dictionary<string, object> self, string key)
        {
            return (long)self[key];
        }
    
        public static int ToInt(this Dictionary<string, object> self, string key)
        {
            // Unboxing must name the exact boxed type, so the value is unboxed as long and then
            // narrowed. In the default unchecked context, a value outside int range wraps instead
            // of throwing.
            return (int)(long)self[key];
        }
    
        public static float ToFloat(this Dictionary<string, object> self, string key)
        {
            // Convert.ToSingle accepts any IConvertible, so a long, a double or a numeric string
            // all work here, unlike the exact casts beside it.
            return System.Convert.ToSingle(self[key]);
        }
    
        public static bool ToBool(this Dictionary<string, object> self, string key)
        {
            return (bool)self[key];
        }
    
        /// <summary>
        /// Returns null for null input, otherwise a new dictionary. Nested dictionaries, and
        /// dictionaries inside lists, are converted recursively. Other list items, including a list
        /// nested directly in a list, are copied without visiting their contents. If two keys
        /// convert to the same name, e.g. "a_b" and "aB" both become "AB", the later one in
        /// enumeration order wins.
        /// </summary>
        public static Dictionary<string, object> SnakeToPascal(this Dictionary<string, object> json)
        {
            var response = new Dictionary<string, object>();

            if (json == null)
                return null;

            foreach (KeyValuePair<string, object> pair in json)
            {
                if(pair.Value is Dictionary<string, object>)
                {
                    response[pair.Key.SnakeToPascal()] = SnakeToPascal((Dictionary<string, object>)pair.Value);
                }
                else if(pair.Value is List<object>)
                {
                    // A fresh list, so the input's list is not modified.
                    var list = new List<object>();

                    foreach (var val in (List<object>)pair.Value)
                    {
                        if(val is Dictionary<string, object>)
                        {
                            list.Add(SnakeToPascal((Dictionary<string, object>)val));
                        }
                        else if(val is long)   // (long)が必要。なぜかはわからん。
                        {
                            list.Add((long)val);
                        }
                        else
                        {
                            list.Add(val);
                        }
                    }

                    response[pair.Key.SnakeToPascal()] = list;
                }
                else
                {
                    response[pair.Key.SnakeToPascal()] = pair.Value;
                }
            }

            return response;
        }
    }

    public static class HashtableExtensions
    {
        /// <summary>
        /// Keys are turned into strings with ToString, so distinct keys with the same text, such as
        /// 1 and "1", collapse into one entry.
        /// </summary>
        public static Dictionary<string, object> ToJson(this Hashtable self)
        {
            var json = new Dictionary<string, object>();

            foreach (DictionaryEntry item in self)
            {
                json[item.Key.ToString()] = item.Value;
            }

            return json;
        }

        public static string ToString(this Hashtable self, string key)
        {
            return (string)self[key];
        }

        public static long ToLong(this Hashtable self, string key)
        {
            return (long)self[key];
        }

        public static int ToInt(this Hashtable self, string key)
        {
            // Unboxes as long before narrowing, as the dictionary ToInt does.
            return (int)(long)self[key];
        }

        public static float ToFloat(this Hashtable self, string key)
        {
            return System.Convert.ToSingle(self[key]);
        }

        public static bool ToBool(this Hashtable self, string key)
        {
            return (bool)self[key];
        }
    }
}

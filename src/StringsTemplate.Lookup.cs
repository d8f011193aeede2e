/*
 * Looks up a StringsTemplate by a composite key built from one or more parts, using a static
 * dictionary shared across the partial class.
 */
using System.Collections.Generic;
using System.Text;

public partial class StringsTemplate
    {
        /// <summary>
        /// Calls Dic() first, then joins the keys with ":", so Tem("item", 3) looks up "item:3". It
        /// needs at least one key, and returns null when no entry matches.
        /// </summary>
        public static StringsTemplate Tem(params object[] keys)
        {
            StringsTemplate.Dic();
            StringBuilder stringBuilder = new StringBuilder(keys[0].ToString());
            if (keys.Length > 1)
            {
                for (int index = 1; index < keys.Length; ++index)
                    stringBuilder.Append(":").Append(keys[index].ToString());
            }
            StringsTemplate stringsTemplate;
            if (StringsTemplate.msData.TryGetValue(stringBuilder.ToString(), out stringsTemplate))
                return stringsTemplate;
            return null;
        }

        protected static Dictionary<string, StringsTemplate> msData = new Dictionary<string, StringsTemplate>();
        protected static bool msIsInit = false;
    }

// Stand-in for the publisher's TORVILOR settings asset and its reader (not the real package): the asset's language
// comes from the setting "language" (a UnityEngine.SystemLanguage name), default English.
using System;
using UnityEngine;
using UnityStub;

namespace TORVILOR
{
    public class SettingAsset
    {
        public SystemLanguage Language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), Engine.Setting("language", "English"), true);
    }

    public class SettingReader : IScriptableObjectReader<SettingReader, SettingAsset>
    {
    }

    public class IScriptableObjectReader<TReader, TAsset> where TAsset : class, new()
    {
        static TAsset asset;

        /// <summary>The settings asset, made on first use.</summary>
        public static TAsset ScriptableObject
        {
            get { return asset ?? (asset = new TAsset()); }
        }
    }
}

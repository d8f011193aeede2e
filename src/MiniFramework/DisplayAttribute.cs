using System;

namespace MiniFramework
{
    /// <summary>
    /// The name an EntityLogic field shows under in the level editor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class DisplayAttribute : Attribute
    {
        public string name;

        public DisplayAttribute(string name)
        {
            this.name = name;
        }
    }
}

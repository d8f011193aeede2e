/*
 * Holds one entity's data: its id, its name (Begin, End, Fail and Right are special), its tag and
 * the ids run next.
 */
using System.Collections.Generic;

namespace MiniFramework
{
    /// <summary>
    /// Entity数据类
    /// </summary>
    public class EntityLogic
    {
        public int Id;
        public string n = "Action";
        public EntityTag t;
        public List<int> act;
    }
}

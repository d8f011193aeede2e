namespace MiniFramework
{
    public static class Def
    {
        /// <summary>
        /// Messages of the framework and its level editor (the game's own are Define.Msg).
        /// </summary>
        public enum Msg
        {
            CAMERA_PICTURE,
            UPDATE_CAMERA_TRANSFORM
        }

        /// <summary>
        /// The EntityLogic class built for each entity tag "t" of the level data, indexed by the
        /// EntityTag number. "None" builds MiniFramework.EntityLogic itself.
        /// </summary>
        public static readonly string[] EntityMapping = new string[]
        {
            "None",
            "RoleAction",
            "SelectAction"
        };
    }
}

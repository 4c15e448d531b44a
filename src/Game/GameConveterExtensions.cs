using Game.Constants;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// GameConveter's conversions written as extensions, so an id or a name converts in place
    /// (record.Id.ToItemType(), pivot.ResultId.ToName(), name.ToSprite()) anywhere under Game.
    /// </summary>
    public static class GameConveterExtensions
    {
        public static string ToName(this int id) => GameConveter.ToName(id);

        public static int ToId(this string name) => GameConveter.ToId(name);

        public static ItemTypes ToItemType(this int id) => GameConveter.ToItemType(id);

        public static ItemTypes ToItemType(this string name) => GameConveter.ToItemType(name);

        public static Sprite ToSprite(this int id) => GameConveter.ToSprite(id);

        public static Sprite ToSprite(this string name) => GameConveter.ToSprite(name);

        public static string GetResourcesPath(this string objectName) => GameConveter.GetResourcesPath(objectName);

        public static string ClearName(this string objectName) => GameConveter.ClearName(objectName);
    }
}

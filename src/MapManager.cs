/*
 * Singleton that holds the scene's BoatManager and PathManager references in one place.
 */
using Game;
using Game.GlobalMap.Path;
using Patterns.Portable.Singletons;

public class MapManager : SingletonMono<MapManager>
{
    public BoatManager BoatManager;
    public PathManager PathManager;
}

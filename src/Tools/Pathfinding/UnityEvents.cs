/*
 * A void delegate type that takes no arguments.
 */
namespace Tools.Pathfinding
{
    public delegate void UnityEvents();
}

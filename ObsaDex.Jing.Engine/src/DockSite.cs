/*
 * Names the four screen edges a launcher can dock to.
 */
namespace ObsaDex.Jing.Engine
{
    public enum DockSite
    {
        Top,
        Bottom,
        Left,
        Right
    };
}

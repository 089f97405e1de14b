/*
 * Two toolbar size modes, stored as int, with Small as 0.
 */
namespace RalmeNix.MindMap.Controls
{
    public enum MindMapToolbarStyle : int
    {
        Small = 0,
        Large = 1
    }
}

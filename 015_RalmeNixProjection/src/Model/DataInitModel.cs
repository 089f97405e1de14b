/*
 * Bundles a position, a DataSession and a user name in one object.
 */
namespace RalmeNix.Projection.Model
{
    public class DataInitModel
    {
        public uint Position { get; set; }

        public DataSession Session { get; set; }

        public string UserName { get; set; }
    }
}

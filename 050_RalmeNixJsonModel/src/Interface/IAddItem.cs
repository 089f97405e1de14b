/*
 * Lets an item say whether it is an add button, through one read-write flag.
 */
using Newtonsoft.Json;

namespace RalmeNix.JsonModel.Interface
{
    public interface IAddItem
    {
        bool IsAddButton { get; set; }
    }
}

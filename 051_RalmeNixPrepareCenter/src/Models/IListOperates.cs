/*
 * Two handlers, one for an item and one for its attachment, each taking an untyped argument.
 */
namespace RalmeNix.PrepareCenter.Models
{
    public interface IListOperates
    {
        void AttachmentOperate(object obj);
        void ItemOperate(object obj);
    }

}

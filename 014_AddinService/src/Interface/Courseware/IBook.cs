/*
 * Exposes the current page number of a book as a read-write int.
 */
namespace AddinService.Interface.Courseware
{
    public interface IBook
    {
        int CurrentPageNum { get; set; }
    }
}

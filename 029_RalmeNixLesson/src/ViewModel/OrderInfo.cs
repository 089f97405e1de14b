/*
 * Lists sort orders: a default, then ascending and descending pairs for refers, update time and
 * refer status.
 */
namespace RalmeNix.Lesson.ViewModel
{
    public enum OrderInfo { OrderDefault, OrderRefersAsc, OrderRefersDesc, OrderUpdateTimeAsc, OrderUpdateTimeDesc, OrderReferStatusAsc, OrderReferStatusDesc };
}

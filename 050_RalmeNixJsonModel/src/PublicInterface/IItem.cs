/*
 * An item exposes its sequence number as a string, so ordering by it compares text and puts "10"
 * before "9".
 */
using RalmeNix.JsonModel.Public.Enum;
namespace RalmeNix.JsonModel.PublicInterface
{
    public interface IItem
    {
        /// <summary>
        /// 序号
        /// </summary>
        string orderNo { get; set; }
    }
}

/*
 * Serializable pair of a publisher id and its display name.
 */
namespace RalmeNix.JsonModel.ResourceOperate
{
    using global::System;

    [Serializable]
    public class PublisherInfo
    {
        public string publisherId { get; set; }

        public string publisherName { get; set; }
    }
}

/*
 * Serializable pair of an object type code and its display name.
 */
namespace RalmeNix.JsonModel.ResourceOperate
{
    using global::System;

    [Serializable]
    public class ObjectInfo
    {
        public string objectType { get; set; }

        public string objectTypeName { get; set; }
    }
}

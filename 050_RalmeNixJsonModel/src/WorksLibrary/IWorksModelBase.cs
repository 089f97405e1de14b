/*
 * Declares the read-write members of a works-library entry: string properties plus a
 * WorksFileTypes kind and a class-works flag.
 */
using System;

namespace RalmeNix.JsonModel.WorksLibrary
{
    public interface IWorksModelBase
    {
        String Id { get; set; }
        WorksFileTypes ResourceType { get; set; }
        String Name { get; set; }
        String lastModifyTime { get; set; }
        string Creator { get; set; }
        String SnapshotUrl { get; set; }
        String PictureCount { get; set; }
        bool IsClassWorks { get; set; }
    }
}

/*
 * Single conversion from an untyped resource model into a ResourceInfo.
 */
using AddinService.Model.Resource;
using System;


namespace AddinService.Interface.ResourceFlow.Service
{
    public interface IResourceInfoService
    {
        ResourceInfo Convert(object resourceMode);
    }
}

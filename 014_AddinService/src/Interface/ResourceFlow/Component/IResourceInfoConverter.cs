/*
 * Converts an untyped value into a ResourceInfo, and GetBeforeConvertType reports the input Type
 * it expects.
 */
using AddinService.Interface.Resource.Other;
using AddinService.Model.Resource;
using System;

namespace AddinService.Interface.ResourceFlow.Component
{
    public interface IResourceInfoConverter : IResourcePart, IDisposable
    {
        ResourceInfo Convert(object value);
        Type GetBeforeConvertType();
    }
}

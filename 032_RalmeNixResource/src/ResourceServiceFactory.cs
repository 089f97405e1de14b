/*
 * Empty IResourceServiceFactory implementation that AddIn registers with the core.
 */
using AddinService.Interface.ResourceAddIn;
using RalmeNix.Core.Interface.Addin;

namespace RalmeNix.Resource
{
    internal class ResourceServiceFactory : IResourceServiceFactory
    {
    }
}

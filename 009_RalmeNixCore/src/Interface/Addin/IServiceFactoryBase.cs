namespace RalmeNix.Core.Interface.Addin
{
    /// <summary>
    /// Marks an add-in's service factory interface, the type under which CoreFactory registers and
    /// finds it.
    /// </summary>
    public interface IServiceFactoryBase
    {
    }
}

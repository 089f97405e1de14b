/*
 * Contract for an addin's entry class; the loader creates it and calls Start.
 */
namespace RalmeNix.Core.Interface.Addin
{
    public interface IAddIn
    {
        void Start();

        void Dispose();
    }
}

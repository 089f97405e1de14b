/*
 * A single yes/no environment check; what gets checked is up to the implementer.
 */
namespace AddinService.Interface.Resource.Other
{
    public interface IEnvironmentCheck
    {
        bool CheckEnvironment();
    }
}

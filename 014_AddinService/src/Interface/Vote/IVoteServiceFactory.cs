using RalmeNix.Core.Interface.Addin;

namespace AddinService.Interface.Vote
{
    /// <summary>
    /// 投票服务工厂
    /// </summary>
    public interface IVoteServiceFactory : IServiceFactoryBase
    {
    }
}

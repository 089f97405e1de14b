using System;
using AddinService.Enum.Question;
using RalmeNix.Core.Interface.Addin;

namespace AddinService.Interface.ClassTest
{
    /// <summary>
    /// In-class quiz window.
    /// </summary>
    public interface IClassTestService
    {
        /// <summary>
        ///     创建或显示随堂测验
        /// </summary>
        /// <param name="typeLevel"></param>
        /// <param name="title"></param>
        /// <param name="optionCount"></param>
        /// <param name="callback"></param>
        void AddNewClassTest(QuestionTypeLevelEnum typeLevel, string title, int optionCount, Action<bool> callback);

        /// <summary>
        ///     关闭课堂测评
        /// </summary>
        void FinishClass();
    }

    /// <summary>
    /// Plug-in entry for the in-class quiz.
    /// </summary>
    public interface IClassTestServiceFactory : IServiceFactoryBase
    {
        //随堂测 加载一个随堂测验控件
        IClassTestService GetClassTestService();
    }
}

/*
 * Implements IClassTestService. Finishing a class clears the cached question, paper and task ids
 * and then submits any unfinished answer data. Creating a test is delegated to one NewClassTestBiz
 * instance held for the service's lifetime.
 */
using System;
using AddinService.Enum.Question;
using AddinService.Interface.ClassTest;
using RalmeNix.ClassTest.BizHelper;
using RalmeNix.ClassTest.Service;

namespace RalmeNix.ClassTest.Service
{
    class ClassTestService : IClassTestService
    {
        private readonly NewClassTestBiz _newClassTestBiz = new NewClassTestBiz();

        /// <summary>
        /// 课堂结束
        /// </summary>
        public void FinishClass()
        {
            // 清除缓存
            ContextService.AddInDataCtx.CacheQuestionId = null;
            ContextService.AddInDataCtx.CachePaperId = null;
            ContextService.AddInDataCtx.CacheTaskId = null;
            // Runs after the ids are cleared, so anything reading the cached ids during submission
            // already sees null.
            AnswersCacheBiz.Instance.SubmitUnfinishedData(true, true);
        }

        /// <summary>
        /// 新建随堂测试
        /// </summary>
        /// <param name="typeLevel">题型</param>
        /// <param name="title">标题</param>
        /// <param name="optionCount">选项个数</param>
        /// <param name="callback">创建回调</param>
        public void AddNewClassTest(QuestionTypeLevelEnum typeLevel, string title, int optionCount, Action<bool> callback)
        {
            // The callback is passed through unchanged; this method neither awaits nor inspects
            // the result.
            _newClassTestBiz.AddNewQuestion(typeLevel, title, optionCount, callback);
        }
    }
}

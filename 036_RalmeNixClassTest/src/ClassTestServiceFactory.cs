/*
 * Provides the class-test service factory that the add-in registers; each GetClassTestService call
 * returns a new ClassTestService instance.
 */
using AddinService.Interface.ClassTest;
using RalmeNix.ClassTest.Service;
using RalmeNix.Core.Interface.Addin;

namespace RalmeNix.ClassTest
{
    public class ClassTestServiceFactory : IClassTestServiceFactory
    {
        public IClassTestService GetClassTestService()
        {
            return new ClassTestService();
        }
    }
}

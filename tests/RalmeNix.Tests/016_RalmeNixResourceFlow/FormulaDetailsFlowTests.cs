using System;
using System.Linq;
using System.Reflection;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Interface.Formula;
using AddinService.Interface.ResourceFlow.Component;
using MelroRex.LaunchUtils;
using Mono.Cecil;
using RalmeNix.BusinessCommon;
using Xunit;

namespace RalmeNix.Tests.ResourceFlow
{
    // A formula (019 gives sub-content 70001 the kind Report, FormulaEditor's other name) opened from the
    // resource centre, the cloud disk or a task goes through 016 ResourceFlowBiz: its kind asks details and
    // downloads, so ResourceDetailsStorage asks the details class keyed on the kind and the caller's show type,
    // and ResourceInfoConverterStorage.ToResourceInfo turns the reply into the file to download, throwing for a
    // reply type no converter takes. Both storages list the built 040 add-in's classes by interface and make a
    // converter with its parameterless constructor to ask the type it takes; Mono cannot list that add-in's
    // types (its views are WPF), so they are found by metadata, and the conversion itself (a ResourceInfo,
    // which holds a WPF Window) is not run here.
    public class FormulaDetailsFlowTests
    {
        [Fact]
        public void TheDetailsAFormulaAsksAreTurnedByAConverterOfItsAddin()
        {
            var hot = BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType("70001");
            Assert.True(EnumUtils.IsNeedQueryDetails(hot) && EnumUtils.IsNeedDownload(hot));

            var meta = BuiltAddins.Scan(typeof(IFormulaServiceFactory));
            var addin = Assembly.LoadFile(meta.FullPath);
            var classes = ModuleDefinition.ReadModule(meta.FullPath).GetTypes().Where(t => t.IsClass && !t.IsAbstract).ToList();
            Func<string, TypeDefinition[]> implementing = name => classes.Where(t => t.Interfaces.Any(i => i.InterfaceType.Name == name)).ToArray();
            var details = implementing("IResourceDetails").Single();
            // Keyed for the resource centre's dialog (Default) and for the cloud disk's, a task's and the teaching
            // window's openers (Normal, CloseAllOtherAndDisPlayOne, Video: the show type Edit).
            var shows = Attribute.GetCustomAttributes(addin.GetType(details.FullName)).OfType<ResourceContractAttribute>()
                .Where(c => c.TypeHot == hot).Select(c => c.ShowType).ToList();
            Assert.Contains(ResourceShowType.Default, shows);
            Assert.Contains(ResourceShowType.Normal, shows);

            // The reply the details ask the portal for, which FormulaEditViewModel reads from ResourceDetails.
            var reply = details.Methods.Single(m => m.Name == "GetResourceInfo").Body.Instructions.Select(i => i.Operand)
                .OfType<GenericInstanceMethod>().Single(m => m.Name == "GetJsonDataService").GenericArguments[1].FullName;
            var taken = implementing("IResourceInfoConverter")
                .Select(t => ((IResourceInfoConverter)Activator.CreateInstance(addin.GetType(t.FullName))).GetBeforeConvertType().FullName);
            Assert.Contains(reply, taken);
        }
    }
}
